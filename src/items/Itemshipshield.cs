/*
 * A shield item that can also be attached to boats as gear, and can only be attached to boats.
 * GetAttachedShape chooses the attached shape. When that shape comes from the item's
 * "attachableToEntity" attributes, it also writes the shape file's name onto the stack as
 * "shapeSuffix". CollectTextures reads that suffix and appends it to every texture key it writes,
 * falling back to "default" when the suffix was never set. For each shield part,
 * loadTextureWithFallback picks the first existing texture from a list of candidates built from
 * the stack's wood, metal, color and deco attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.Datastructures;
using Vintagestory.API.Util;
using Vintagestory.GameContent;

namespace shipshieldslots.items;

class Itemshipshield : ItemShield, IAttachableToEntity
{
    float offY;
    float curOffY;
    ICoreClientAPI capi;
    private Dictionary<string, Dictionary<string, int>> durabilityGains;

    public override void OnLoaded(ICoreAPI api)
    {
        base.OnLoaded(api);

        // Both the stored and current vertical offsets start at the first-person hand translation
        // Y.
        curOffY = offY = FpHandTransform.Translation.Y;
        // On the server this cast yields null, so capi only holds a value client-side.
        capi = api as ICoreClientAPI;

        durabilityGains = Attributes["durabilityGains"].AsObject<Dictionary<string, Dictionary<string, int>>>();

        AddAllTypesToCreativeInventory();

    }

    public string CategoryCode { get; set; }
    public CompositeShape AttachedShape { get; set; }
    public string[] DisableElements { get; set; }
    public string[] KeepElements { get; set; }
    public string TexturePrefixCode { get; set; }
    public OrderedDictionary<string, CompositeShape> AttachedShapeBySlotCode { get; set; }

    //class for reading from shapeBySlot
    public class SlotShapeData
    {
        public string? Base { get; set; }
    }

    public string GetTexturePrefixCode(ItemStack stack)
    {
        return "";
    }

    public CompositeShape GetAttachedShape(ItemStack stack, string slotCode)
    {
        // Shapes are chosen in order: a fixed AttachedShape, then a wildcard slot match, then the
        // attribute table, then the item's or block's own shape.
        if (AttachedShape != null) return AttachedShape;

        if (AttachedShapeBySlotCode != null)
        {
            foreach (var val in AttachedShapeBySlotCode)
            {
                // Keys are wildcard patterns checked in insertion order, so the first matching
                // pattern wins even if a later one is more specific.
                if (WildcardUtil.Match(val.Key, slotCode))
                {
                    return val.Value;
                }
            }
        }

        JsonObject shapeByCodeJ = stack.Collectible?.Attributes?["attachableToEntity"];

        if (shapeByCodeJ != null)
        {
            var shapeByCode = shapeByCodeJ["attachedShapeBySlotCode"]?.AsObject<Dictionary<string, SlotShapeData>>();

            // Unlike the wildcard table above, this table needs the slot code as an exact key.
            if (shapeByCode != null && shapeByCode.ContainsKey(slotCode))
            {
                string? baseShape = shapeByCode[slotCode]?.Base;

                if (!string.IsNullOrEmpty(baseShape))
                {
                    // For example, a base of "item/shipshield/round" gives "round".
                    string lastSegment = baseShape.Split('/').Last();

                    // This changes the stack itself; CollectTextures later builds its texture keys
                    // from this suffix.
                    stack.Attributes.SetString("shapeSuffix", lastSegment);

                    return new CompositeShape { Base = new AssetLocation(baseShape) };
                }
            }
        }

        // Neither table gave a shape, so the stack's own block or item shape is used.
        if (stack.Class == EnumItemClass.Block)
        {
            return stack.Block.Shape;
        }
        else
        {
            return stack.Item.Shape;
        }
    }

    public void CollectTextures(ItemStack stack, Shape gearShape, string texturePrefixCode, Dictionary<string, CompositeTexture> intoDict)
    {
        // Missing attributes fall back to these defaults, so every path below can still be built.
        string wood = stack.Attributes.GetString("wood", "generic");
        string metal = stack.Attributes.GetString("metal", "bismuthbronze1");
        string color = stack.Attributes.GetString("color", "none");
        string deco = stack.Attributes.GetString("deco", "none");
        string collectionCode = stack.Collectible.Code?.ToString() ?? string.Empty;
        string shapeSuffix = stack.Attributes.GetString("shapeSuffix", "default");

        // Each part gets candidate paths in order of preference. Front: a leather code without
        // ornate deco tries only the leather color texture. Generic wood with no color tries metal
        // sheet first, and any other wood with no color tries debarked wood first. Any color tries
        // the ornate and then the leather textures before wood and metal. For example, wood "oak",
        // metal "iron" and color "none" on a non-leather code try "block/wood/debarked/oak.png"
        // first.
        var textures = new Dictionary<string, CompositeTexture>
        {
            ["rim"] = loadTextureWithFallback(new[] {
                $"block/metal/sheet/{metal}1.png",
                $"item/tool/shield/metal/{metal}.png"
            }, "rim"),

            ["front"] = loadTextureWithFallback(
                collectionCode.Contains("leather") && deco != "ornate" ? new[] {
                    $"item/tool/shield/leather/{color}.png"
                } :
                wood == "generic" && color == "none" ? new[] {
                    $"block/metal/sheet/{metal}1.png",
                    $"block/wood/debarked/{wood}.png",
                    $"item/tool/shield/wood.png"
                } :
                color == "none" ? new[] {
                    $"block/wood/debarked/{wood}.png",
                    $"block/metal/sheet/{metal}1.png",
                    $"item/tool/shield/wood.png"
                } : new[] {
                    $"item/tool/shield/ornate/{color}.png",
                    $"item/tool/shield/leather/{color}.png",
                    $"block/wood/debarked/{wood}.png",
                    $"block/metal/sheet/{metal}1.png",
                    $"item/tool/shield/wood.png"
                }, "front"),

            ["back"] = loadTextureWithFallback(
                collectionCode.Contains("leather") && collectionCode.Contains("wood") ? new[] {
                    $"item/tool/shield/wood.png"
                } :
                wood == "generic" || (wood == "wood" && collectionCode.Contains("wood")) ? new[] {
                    $"block/metal/sheet/{metal}1.png",
                    $"item/tool/shield/metal/{metal}.png",
                    $"item/tool/shield/wood.png"
                } :
                wood == "generic" || (wood == "wood" && !collectionCode.Contains("wood")) ? new[] {
                    $"block/metal/sheet/{metal}1.png",
                    $"item/tool/shield/metal/{metal}.png"
                } : new[] {
                    $"block/wood/debarked/{wood}.png",
                    $"block/metal/sheet/{metal}1.png",
                    $"item/tool/shield/metal/{metal}.png",
                    $"item/tool/shield/wood.png"
                }, "back"),

            ["handle"] = loadTextureWithFallback(new[] {
                $"block/metal/sheet/{metal}1.png",
                $"item/tool/shield/metal/{metal}.png"
            }, "handle")
        };

        // Объединяем в базовый словарь
        foreach (var kvp in textures)
        {
            // For example, "rim" with suffix "round" becomes "rimround", or "rimdefault" without a
            // suffix; existing keys in intoDict are overwritten.
            var key = $"{kvp.Key}{shapeSuffix}";
            intoDict[key] = kvp.Value;
        }
    }

    public string GetCategoryCode(ItemStack stack)
    {
        // Always returns this fixed category, whatever the stack or the CategoryCode property
        // holds.
        return "shipshield";
    }

    public string[] GetDisableElements(ItemStack stack)
    {
        return DisableElements;
    }

    public string[] GetKeepElements(ItemStack stack)
    {
        return KeepElements;
    }

    public bool IsAttachable(Entity toEntity, ItemStack itemStack)
    {
        // Only boat entities accept this item.
        if (toEntity is EntityBoat)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tries the paths in order and returns a CompositeTexture for the first whose texture file exists.
    /// A missing file is logged and the next path is tried.
    /// </summary>
    private CompositeTexture loadTextureWithFallback(string[] paths, string texturePart)
    {
        // Paths are tried in list order, so the earlier entries take priority.
        foreach (var path in paths)
        {
            try
            {
                // Building the texture does not check its file, so a missing one is thrown for here.
                if (!api.Assets.Exists(new AssetLocation("textures/" + path))) throw new FileNotFoundException(path);
                // Only reached when the asset exists under the "textures/" prefix that the check
                // above adds.
                return new CompositeTexture(new AssetLocation(path));
            }
            catch
            {
                // Every exception, including the not-found one thrown above, is logged and
                // skipped.
                api.Logger.Notification($"ShipShields: [{texturePart}] Failed to load texture: {path}. Trying next...");
            }
        }

        // Used only when no listed file exists, so a texture is always returned.
        string defaultTexturePath = "block/wood/planks/generic.png";
        // Runs when no candidate exists, including when the path list is empty.
        api.Logger.Notification($"ShipShields: [{texturePart}] All paths failed. Using default texture: {defaultTexturePath}");

        return new CompositeTexture(new AssetLocation(defaultTexturePath));
    }
}
