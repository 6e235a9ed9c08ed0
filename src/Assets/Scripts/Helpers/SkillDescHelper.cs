using System.Text.RegularExpressions;

// Skill texts and part ids. A part id names its evo stage: the base id is stage 1, "<base id>-N" is stage N
// (e.g. "horn-imp" and "horn-imp-2").
public static class SkillDescHelper
{
    private static readonly Regex EVO_SUFFIX = new Regex("-([0-9]+)$");

    public static string GetPartId(string partId, int evoLevel)
    {
        // Strips any -N first, so GetPartId("horn-imp-3", 2) gives "horn-imp-2", and an evoLevel
        // of 1 or less gives the base id.
        string baseId = EVO_SUFFIX.Replace(partId, "");
        return evoLevel > 1 ? baseId + "-" + evoLevel : baseId;
    }

    public static int GetEvoLevel(string partId)
    {
        Match match = EVO_SUFFIX.Match(partId);
        return match.Success ? int.Parse(match.Groups[1].Value) : 1;
    }

    public static string GetEnchantTypeName(PrimalEnchantType primalEnchantType)
    {
        return SplitWords(primalEnchantType.ToString());
    }

    // "BreakMoon" -> "Break Moon"
    internal static string SplitWords(string name)
    {
        // Spaces go only where a lower case letter meets a capital; digits and runs of capitals
        // stay joined.
        return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
    }
}
