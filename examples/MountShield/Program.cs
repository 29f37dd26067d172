// Does the game's part: starts the mod, loads the shield from its item JSON and mounts it on a boat slot.
using shipshieldslots;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.GameContent;
using Vintagestory.Host;

if (args.Length < 3)
{
    Console.Error.WriteLine("usage: MountShield <item JSON> <variant> <slot code> [name=value ...]");
    return 1;
}

var api = new HostCoreAPI();
// The game's assets folder, where its textures are; without it each texture falls back to the default.
if (Environment.GetEnvironmentVariable("GAME_ASSETS") is string gameAssets) api.AssetFolders.Add(gameAssets);
var mod = new shipshieldslotsModSystem();
mod.Start(api);
mod.StartClientSide(api);

var item = api.LoadItem(args[0], args[1]);
var stack = new ItemStack(item);
foreach (var attribute in args.Skip(3))
{
    var parts = attribute.Split('=', 2);
    stack.Attributes.SetString(parts[0], parts[1]);
}

var shield = (IAttachableToEntity)item;
Console.WriteLine($"attachable to a boat: {shield.IsAttachable(new EntityBoat(), stack)}");
Console.WriteLine($"attachable to another entity: {shield.IsAttachable(new Entity(), stack)}");
Console.WriteLine($"category: {shield.GetCategoryCode(stack)}");
Console.WriteLine($"disabled elements: {string.Join(", ", shield.GetDisableElements(stack) ?? [])}");
Console.WriteLine($"kept elements: {string.Join(", ", shield.GetKeepElements(stack) ?? [])}");
// The shape comes first: it writes the shape suffix that CollectTextures reads.
Console.WriteLine($"shape for {args[2]}: {shield.GetAttachedShape(stack, args[2]).Base}");

var textures = new Dictionary<string, CompositeTexture>();
shield.CollectTextures(stack, new Shape(), shield.GetTexturePrefixCode(stack), textures);
foreach (var (key, texture) in textures)
{
    Console.WriteLine($"texture {key}: {texture.Base}");
}
return 0;
