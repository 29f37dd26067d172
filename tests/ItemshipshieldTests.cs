/*
 * Tests the mod's shield item from start to end: each case starts the mod on a fresh HostCoreAPI,
 * loads one variant of the shipped item JSON and checks what the item reports through the
 * attachable interface. A static temporary folder stands in for the game's assets and holds empty
 * texture files. The texture cases depend on which of those files exist, so adding or removing one
 * there changes what several cases expect. Stack attributes are given as "name=value" words.
 */
using shipshieldslots;
using shipshieldslots.items;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.GameContent;
using Vintagestory.Host;
using Xunit;

public class ItemshipshieldTests
{
    /// <summary>
    /// LoadItem takes the domain from the folder two levels above this file, here
    /// "shipshieldslots", so loaded codes and shapes read "shipshieldslots:...".
    /// </summary>
    static readonly string ItemJson = Path.Combine(AppContext.BaseDirectory, "assets", "shipshieldslots", "itemtypes", "shipshield.json");

    // The game's textures that these tests have; any other texture file is missing.
    static readonly string GameAssets = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Empty files are enough because HostCoreAPI.Exists only checks that a file is present. They
    /// go under "game" because a location with no domain is looked up there.
    /// </summary>
    static ItemshipshieldTests()
    {
        foreach (var texture in new[] { "block/metal/sheet/iron1.png", "block/wood/debarked/oak.png", "item/tool/shield/wood.png", "item/tool/shield/leather/red.png", "item/tool/shield/ornate/red.png" })
        {
            var file = Path.Combine(GameAssets, "game", "textures", texture);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "");
        }
    }

    // As the example does: the mod's Start, then the shipped item JSON, then a stack with attributes.
    static ItemStack Stack(string variant, string attributes = "")
    {
        // A new host per call, so item classes registered by one test never leak into another.
        var api = new HostCoreAPI();
        api.AssetFolders.Add(GameAssets);
        new shipshieldslotsModSystem().Start(api);
        var stack = new ItemStack(api.LoadItem(ItemJson, variant));
        // Each word must hold an '=', or parts[1] throws. A value may not contain a space, since
        // the words are split on spaces.
        foreach (var attribute in attributes.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = attribute.Split('=');
            stack.Attributes.SetString(parts[0], parts[1]);
        }
        return stack;
    }

    static Dictionary<string, string> Textures(ItemStack stack)
    {
        // The cast needs the JSON's "class" to name the type that Start registered.
        var shield = (Itemshipshield)stack.Item;
        var textures = new Dictionary<string, CompositeTexture>();
        shield.CollectTextures(stack, new Shape(), shield.GetTexturePrefixCode(stack), textures);
        // Compares paths as strings, so the expected values are the exact texts the item builds.
        return textures.ToDictionary(texture => texture.Key, texture => texture.Value.Base.ToString());
    }

    [Fact]
    public void StartRegistersTheShieldClass()
    {
        var api = new HostCoreAPI();
        new shipshieldslotsModSystem().Start(api);

        // The key must match the "class" in the item JSON, or LoadItem in the other tests finds no
        // type.
        Assert.IsAssignableFrom<IAttachableToEntity>(Activator.CreateInstance(api.ItemClasses["Itemshipshield"]));
    }

    [Fact]
    public void MountsOnABoatSlotThatTheJsonHolds()
    {
        var stack = Stack("woodmetalleather", "wood=oak metal=iron color=red deco=ornate");
        var shield = (Itemshipshield)stack.Item;

        Assert.True(shield.IsAttachable(new EntityBoat(), stack));
        Assert.False(shield.IsAttachable(new Entity(), stack));
        Assert.Equal("shipshield", shield.GetCategoryCode(stack));
        // This line runs before Textures in the next assertion. That order is what makes the
        // expected texture keys end in the slot code "shield-port".
        Assert.Equal("shipshieldslots:item/shield-port", shield.GetAttachedShape(stack, "shield-port").Base.ToString());
        Assert.Equal(new Dictionary<string, string>
        {
            ["rimshield-port"] = "block/metal/sheet/iron1.png",
            ["frontshield-port"] = "item/tool/shield/ornate/red.png",
            ["backshield-port"] = "item/tool/shield/wood.png",
            ["handleshield-port"] = "block/metal/sheet/iron1.png",
        }, Textures(stack));
    }

    [Fact]
    public void SlotThatTheJsonLacksTakesTheItemShape()
    {
        var stack = Stack("metal");

        Assert.Equal("shipshieldslots:item/shipshield", ((Itemshipshield)stack.Item).GetAttachedShape(stack, "shield-bow").Base.ToString());
        // The slot "shield-bow" has no shape in the JSON, so the keys end in "default". The keys
        // are also compared in order.
        Assert.Equal(["rimdefault", "frontdefault", "backdefault", "handledefault"], Textures(stack).Keys);
    }

    [Fact]
    public void FixedShapeWinsThenTheFirstMatchingWildcard()
    {
        var stack = Stack("metal");
        var shield = (Itemshipshield)stack.Item;
        var firstMatch = new CompositeShape();
        shield.AttachedShapeBySlotCode = new()
        {
            ["oar-*"] = new CompositeShape(),
            ["shield-*"] = firstMatch,
            ["shield-port"] = new CompositeShape(),
        };
        // "shield-*" is inserted before "shield-port", and the first matching entry wins, so the
        // wildcard beats the exact key here.
        Assert.Same(firstMatch, shield.GetAttachedShape(stack, "shield-port"));

        // Once AttachedShape is set, the same shape is returned for every slot and the map is
        // ignored.
        shield.AttachedShape = new CompositeShape();
        Assert.Same(shield.AttachedShape, shield.GetAttachedShape(stack, "shield-port"));
    }

    /// <summary>
    /// For example, woodmetal with deco=ornate expects an ornate front over an oak back. The same
    /// variant without deco expects oak on both sides. With wood=redwood, which has no texture
    /// file, both sides are expected to fall back to iron. Leather with color=blue and no wood
    /// expects the generic planks on the front.
    /// </summary>
    [Theory]
    [InlineData("woodmetalleather", "wood=oak metal=iron color=red", "item/tool/shield/leather/red.png", "item/tool/shield/wood.png")]
    [InlineData("woodmetal", "wood=oak metal=iron color=red deco=ornate", "item/tool/shield/ornate/red.png", "block/wood/debarked/oak.png")]
    [InlineData("metal", "metal=iron", "block/metal/sheet/iron1.png", "block/metal/sheet/iron1.png")]
    [InlineData("woodmetal", "wood=oak metal=iron", "block/wood/debarked/oak.png", "block/wood/debarked/oak.png")]
    [InlineData("woodmetal", "wood=redwood metal=iron", "block/metal/sheet/iron1.png", "block/metal/sheet/iron1.png")]
    [InlineData("woodmetalleather", "color=blue", "block/wood/planks/generic.png", "item/tool/shield/wood.png")]
    public void FrontAndBackFollowTheConstructionAndAttributes(string variant, string attributes, string front, string back)
    {
        var textures = Textures(Stack(variant, attributes));

        Assert.Equal(front, textures["frontdefault"]);
        Assert.Equal(back, textures["backdefault"]);
    }
}
