/*
 * Every loader except the last prefixes a folder name to the key and calls Resources.Load<Sprite>,
 * so the key must equal the asset's path under that folder, without file extension. The loaders
 * keep no state and can be called in any order. LoadResourceSprite returns nothing; it hands the
 * name to APIHelper.DownloadImage and passes the resulting sprite on through a callback.
 */
using UnityEngine;
using UnityEngine.Events;

// The game's images, kept in Resources/ by kind and named after the key the data carries.
public static class ResourceHelper
{
    public static Sprite LoadItemSprite(string name)
    {
        // Resources.Load returns null when no Sprite exists at the path, so callers of each loader
        // must handle a missing image.
        return Resources.Load<Sprite>("Items/" + name);
    }

    public static Sprite LoadStatSprite(string name)
    {
        return Resources.Load<Sprite>("Stats/" + name);
    }

    public static Sprite LoadEffectSprite(string effectType)
    {
        return Resources.Load<Sprite>("PrimalEffects/" + effectType);
    }

    public static Sprite LoadEnchantSprite(string enchantType)
    {
        return Resources.Load<Sprite>("PrimalEnchants/" + enchantType);
    }

    public static Sprite LoadPrimalSprite(string name)
    {
        return Resources.Load<Sprite>("PrimalCores/" + name);
    }

    public static Sprite LoadMetaSprite(string name)
    {
        return Resources.Load<Sprite>("Metas/" + name);
    }

    public static Sprite LoadGemSprite(string affinity)
    {
        return Resources.Load<Sprite>("Gems/" + affinity);
    }

    public static Sprite LoadProfileIconSprite(string profileIconId)
    {
        return Resources.Load<Sprite>("ProfileIcons/" + profileIconId);
    }

    public static Sprite LoadQuestsSprite(string questType)
    {
        return Resources.Load<Sprite>("Quests/" + questType);
    }

    public static Sprite LoadDojoSprite(string image)
    {
        return Resources.Load<Sprite>("Dojos/" + image);
    }

    public static Sprite LoadModeSprite(string modeType)
    {
        return Resources.Load<Sprite>("Modes/" + modeType);
    }

    public static Sprite LoadLandSprite(string imageUrl)
    {
        return Resources.Load<Sprite>("Lands/" + imageUrl);
    }

    public static Sprite LoadLandIconsSprite(string iconUrl)
    {
        return Resources.Load<Sprite>("LandIcons/" + iconUrl);
    }

    public static Sprite LoadAccessorySprite(string key)
    {
        return Resources.Load<Sprite>("Accessories/" + key);
    }

    // Images not shipped with the game (info pages) are downloaded from the resource server.
    public static void LoadResourceSprite(string resourceName, UnityAction<Sprite> callbackAction)
    {
        // DownloadImage also passes back a name, which is dropped here; the caller's callback
        // receives only the sprite.
        APIHelper.DownloadImage(resourceName, (name, sprite) => callbackAction(sprite));
    }
}
