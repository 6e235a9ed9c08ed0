using System;

// The game's formula values: the formula settings (name/value pairs) that ListSettings hands to SetFormula.
// A value missing from the settings, or asked for before they arrive, is its default.
public static class AxieFormulaHelper
{
    private static SettingList formulaSettings;

    public static void SetFormula(SettingList settingList)
    {
        formulaSettings = settingList;
    }

    public static int GetSpeedScoutGemCost()
    {
        return GetInt("SPEED_SCOUT_GEM_COST", 10);
    }

    public static int GetCampExploreGemCost()
    {
        return GetInt("CAMP_EXPLORE_GEM_COST", 10);
    }

    // Free arena battles a day.
    public static int GetArenaChallengeLimit()
    {
        return GetInt("ARENA_CHALLENGE_LIMIT", 5);
    }

    public static float GetBossModifier()
    {
        return GetFloat("BOSS_MODIFIER", 1f);
    }

    // Whether Atia's blessing boosts AXP too (it always boosts shards).
    public static bool GetBoosAxpAtia()
    {
        // Only a stored 1 counts as true; 0, any other number or a missing value gives false.
        return GetInt("BOOST_AXP_ATIA", 0) == 1;
    }

    // Item base types.
    public static string GetSeasonPassType()
    {
        return GetString("SEASON_PASS_TYPE", ItemBaseType.SeasonPass0.ToString());
    }

    public static string GetSeasonScrollType()
    {
        return GetString("SEASON_SCROLL_TYPE", ItemBaseType.SeasonPass0.ToString());
    }

    public static string GetAirdropItemType()
    {
        return GetString("AIRDROP_ITEM_TYPE", ItemBaseType.Shard.ToString());
    }

    // The land icon of the current event.
    public static string GetEventType()
    {
        return GetString("EVENT_TYPE", "");
    }

    internal static int GetInt(string name, int defaultValue)
    {
        // -999 marks a missing value: absent settings and a -999 from GetIntValue both give
        // defaultValue, so a stored -999 reads as the default.
        int value = HasSettings() ? formulaSettings.GetIntValue(name) : -999;
        return value != -999 ? value : defaultValue;
    }

    internal static float GetFloat(string name, float defaultValue)
    {
        // Same -999 rule for floats, compared exactly.
        float value = HasSettings() ? formulaSettings.GetFloatValue(name) : -999;
        return value != -999 ? value : defaultValue;
    }

    private static string GetString(string name, string defaultValue)
    {
        // For strings, null marks a missing value.
        string value = HasSettings() ? formulaSettings.GetStringValue(name) : null;
        return value != null ? value : defaultValue;
    }

    private static bool HasSettings()
    {
        // Settings count as present only once both the list and its items exist; until then every
        // getter returns its default.
        return formulaSettings != null && formulaSettings.items != null;
    }
}
