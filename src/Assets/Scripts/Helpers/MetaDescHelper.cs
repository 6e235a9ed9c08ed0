// Texts of a meta crystal's traits and specials. GetMetaTraitDesc is a format of {0} the factor rolled,
// {1} the least and {2} the most it can roll. Stat traits (Inc/Dec/Swap of Health, Speed, Skill, Morale) and
// gem traits (IncSun, IncMoon, IncStar, IncPower) are points; the rate traits (IncMaxHealth to IncDefenseRate)
// and the specials are shares.
public static class MetaDescHelper
{
    /// <summary>
    /// Inc is dropped, Dec reads as an enemy's stat and Swap is dropped; specials are only split
    /// into words. E.g. DecSpeed gives "Enemy Speed".
    /// </summary>
    public static string GetMetaTraitName(MetaTraitType metaTraitType)
    {
        string name = metaTraitType.ToString();
        if (name.StartsWith("Inc"))
            return SkillDescHelper.SplitWords(name.Substring(3));
        if (name.StartsWith("Dec"))
            return "Enemy " + SkillDescHelper.SplitWords(name.Substring(3));
        if (name.StartsWith("Swap"))
            return SkillDescHelper.SplitWords(name.Substring(4));
        return SkillDescHelper.SplitWords(name);
    }

    public static string GetMetaTraitDesc(MetaTraitType metaTraitType)
    {
        // None has no text, so formatting it gives an empty string.
        if (metaTraitType == MetaTraitType.None)
            return "";

        // Relies on enum order: IncMaxHealth to IncDefenseRate declared in a row, and every
        // special declared from MightSurge on.
        bool isShare = (metaTraitType >= MetaTraitType.IncMaxHealth && metaTraitType <= MetaTraitType.IncDefenseRate) || metaTraitType >= MetaTraitType.MightSurge;
        // Shares print as percents, so a factor of 0.15 shows as 15%.
        string range = isShare ? " ({1:0%} - {2:0%})" : " ({1:0} - {2:0})";
        switch (metaTraitType)
        {
            case MetaTraitType.MightSurge:
                return "+{0:0%} damage per 20 gems held" + range;
            case MetaTraitType.HealSurge:
                return "+{0:0%} healing per 20 gems held" + range;
            case MetaTraitType.ShieldSurge:
                return "+{0:0%} shielding per 20 gems held" + range;
            case MetaTraitType.Berserker:
                return "+{0:0%} damage per 10% health lost" + range;
            case MetaTraitType.ShieldBash:
                return "Adds {0:0%} of own shield to damage" + range;
            case MetaTraitType.Piercer:
                return "Breaking shields deals {0:0%} as damage" + range;
            case MetaTraitType.Overheal:
                return "{0:0%} of overhealing becomes shield" + range;
            case MetaTraitType.Assassin:
                return "Ignores {0:0%} of enemy defense" + range;
        }

        string name = metaTraitType.ToString();
        // Swap traits carry no sign.
        string sign = name.StartsWith("Dec") ? "-" : name.StartsWith("Swap") ? "" : "+";
        return sign + (isShare ? "{0:0%}" : "{0:0}") + range;
    }
}
