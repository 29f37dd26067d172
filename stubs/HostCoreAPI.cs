// Stand-in for the object the game hands to a mod's Start, not the game: it keeps the registered item
// classes, writes notifications to the console, finds assets in folders and does the game's part of
// loading an item.
using Newtonsoft.Json.Linq;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Datastructures;

namespace Vintagestory.Host;

public class HostCoreAPI : ICoreClientAPI, ILogger, IAssetManager
{
    /// <summary>Folders that hold one folder per asset domain, such as the game's assets folder.</summary>
    public List<string> AssetFolders { get; } = new List<string>();

    public Dictionary<string, Type> ItemClasses { get; } = new Dictionary<string, Type>();

    public ILogger Logger => this;

    public IAssetManager Assets => this;

    /// <summary>Whether a file "domain/path" is in one of the asset folders; the domain defaults to "game".</summary>
    public bool Exists(AssetLocation location)
    {
        string[] parts = location.ToString().Split(':', 2);
        string domain = parts.Length == 2 ? parts[0] : "game";
        return AssetFolders.Any(folder => File.Exists(Path.Combine(folder, domain, parts[^1])));
    }

    public void Notification(string message) => Console.WriteLine(message);

    public void RegisterItemClass(string className, Type itemType) => ItemClasses[className] = itemType;

    /// <summary>
    /// Creates one variant of the item in an item JSON file through the class registered under its
    /// "class", with the code "domain:code-variant", the domain being the assets folder's name.
    /// </summary>
    public Item LoadItem(string jsonPath, string variant)
    {
        var json = JObject.Parse(File.ReadAllText(jsonPath));
        if (!json["variantgroups"].SelectMany(group => group["states"]).Any(state => (string)state == variant))
        {
            throw new ArgumentException($"{variant} is no variant of {jsonPath}");
        }

        string domain = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(jsonPath))));
        var item = (Item)Activator.CreateInstance(ItemClasses[(string)json["class"]]);
        item.Code = new AssetLocation($"{domain}:{json["code"]}-{variant}");
        item.Attributes = new JsonObject(json["attributes"]);
        item.Shape = new CompositeShape { Base = new AssetLocation((string)json["shape"]["base"]) };
        item.OnLoaded(this);
        return item;
    }
}
