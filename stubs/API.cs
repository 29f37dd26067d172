// Stand-in for the game's modding API (the Vintagestory.* namespaces), not the game: only the members
// that the mod calls, written from its callers.
using System.Numerics;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Vintagestory.API.Client;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.Datastructures;
using Vintagestory.API.Server;

namespace Vintagestory.API.Common
{
    public abstract class ModSystem
    {
        public virtual void Start(ICoreAPI api) { }
        public virtual void StartServerSide(ICoreServerAPI api) { }
        public virtual void StartClientSide(ICoreClientAPI api) { }
    }

    public interface ICoreAPI
    {
        ILogger Logger { get; }
        IAssetManager Assets { get; }
        void RegisterItemClass(string className, Type itemType);
    }

    public interface ILogger
    {
        void Notification(string message);
    }

    public interface IAssetManager
    {
        bool Exists(AssetLocation location);
    }

    public class CollectibleObject
    {
        public AssetLocation Code { get; set; }
        public JsonObject Attributes { get; set; }
    }

    public class Item : CollectibleObject
    {
        protected ICoreAPI api;
        public CompositeShape Shape { get; set; }
        public ModelTransform FpHandTransform { get; set; } = new ModelTransform();

        public virtual void OnLoaded(ICoreAPI api)
        {
            this.api = api;
        }
    }

    public class Block : CollectibleObject
    {
        public CompositeShape Shape { get; set; }
    }

    public class ModelTransform
    {
        public Vector3 Translation { get; set; }
    }

    public enum EnumItemClass { Block, Item }

    public class ItemStack
    {
        public ItemStack(Item item)
        {
            Item = item;
            Class = EnumItemClass.Item;
        }

        public EnumItemClass Class { get; }
        public Item Item { get; }
        public Block Block { get; }
        public CollectibleObject Collectible => Class == EnumItemClass.Block ? Block : Item;
        public TreeAttribute Attributes { get; } = new TreeAttribute();
    }

    public class AssetLocation
    {
        private readonly string location;

        /// <summary>
        /// This stub keeps the text exactly as given, so ToString returns it unchanged and
        /// "item/shield" stays without a domain. The game's AssetLocation splits off the domain,
        /// defaulting it to "game", and prints "domain:path".
        /// </summary>
        public AssetLocation(string location)
        {
            this.location = location;
        }

        public override string ToString() => location;
    }

    public class CompositeShape
    {
        public AssetLocation Base { get; set; }
    }

    public class CompositeTexture
    {
        public CompositeTexture(AssetLocation location)
        {
            Base = location;
        }

        public AssetLocation Base { get; }
    }

    public class Shape { }

    public interface IAttachableToEntity
    {
        bool IsAttachable(Entity toEntity, ItemStack itemStack);
        string GetCategoryCode(ItemStack stack);
        string[] GetDisableElements(ItemStack stack);
        string[] GetKeepElements(ItemStack stack);
        CompositeShape GetAttachedShape(ItemStack stack, string slotCode);
        string GetTexturePrefixCode(ItemStack stack);
        void CollectTextures(ItemStack stack, Shape gearShape, string texturePrefixCode, Dictionary<string, CompositeTexture> intoDict);
    }
}

namespace Vintagestory.API.Common.Entities
{
    public class Entity { }
}

namespace Vintagestory.API.Client
{
    public interface ICoreClientAPI : Common.ICoreAPI { }
}

namespace Vintagestory.API.Server
{
    public interface ICoreServerAPI : Common.ICoreAPI { }
}

namespace Vintagestory.API.Datastructures
{
    /// <summary>A part of a JSON file; a key that is absent gives one whose AsObject returns default.</summary>
    public class JsonObject
    {
        private readonly JToken token;

        public JsonObject(JToken token)
        {
            this.token = token;
        }

        public JsonObject this[string key] => new JsonObject((token as JObject)?[key]);

        public T AsObject<T>() => token == null ? default : token.ToObject<T>();
    }

    /// <summary>The attribute tree that an ItemStack carries.</summary>
    public class TreeAttribute
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public string GetString(string key, string defaultValue = null) => strings.TryGetValue(key, out var value) ? value : defaultValue;

        public void SetString(string key, string value) => strings[key] = value;
    }
}

namespace Vintagestory.API.Util
{
    public static class WildcardUtil
    {
        /// <summary>Whether the whole text matches the pattern, where each * stands for any run of characters.</summary>
        public static bool Match(string pattern, string text) =>
            Regex.IsMatch(text, "^" + Regex.Escape(pattern).Replace(@"\*", ".*") + "$");
    }
}

namespace Vintagestory.GameContent
{
    public class ItemShield : API.Common.Item
    {
        // Filling the creative inventory is the game's work.
        public void AddAllTypesToCreativeInventory() { }
    }

    public class EntityBoat : Entity { }
}
