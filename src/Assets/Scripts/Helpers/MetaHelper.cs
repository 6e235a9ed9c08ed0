// The special perks (MightSurge, Berserker, Piercer, ...) of an axie's meta crystal: its rolled specials.
// No meta equipped (null), no perk.
public static class MetaHelper
{
    public static bool HasSpecialPerk(Meta meta, MetaTraitType metaTraitType)
    {
        return GetSpecial(meta, metaTraitType) != null;
    }

    public static float GetPerkFactor(Meta meta, MetaTraitType metaTraitType)
    {
        MetaTraitObj special = GetSpecial(meta, metaTraitType);
        // No such perk counts as a factor of 0.
        return special != null ? special.factor : 0f;
    }

    /// <summary>
    /// The first special of the given type is the one used; others of the same type are never read.
    /// </summary>
    private static MetaTraitObj GetSpecial(Meta meta, MetaTraitType metaTraitType)
    {
        if (meta != null && meta.metaObj != null && meta.metaObj.specials != null)
        {
            foreach (MetaTraitObj special in meta.metaObj.specials)
            {
                if (special.GetMetaTraitType() == metaTraitType)
                    return special;
            }
        }
        return null;
    }
}
