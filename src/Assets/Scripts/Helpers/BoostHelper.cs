using UnityEngine;

// Atia's blessing: each day of the blessing streak adds a share of AXP and of shards won, up to a streak cap.
// The shares and the cap are formula settings.
public static class BoostHelper
{
    public static float GetAxpBoost(int streak)
    {
        return GetBoostDays(streak) * AxieFormulaHelper.GetFloat("AXP_BOOST_PER_STREAK", 0.05f);
    }

    public static float GetShardBoost(int streak)
    {
        return GetBoostDays(streak) * AxieFormulaHelper.GetFloat("SHARD_BOOST_PER_STREAK", 0.05f);
    }

    private static int GetBoostDays(int streak)
    {
        // Negative streaks count as 0 days. E.g. streak 14 with the defaults gives 10 days, a 0.5
        // AXP boost.
        return Mathf.Clamp(streak, 0, AxieFormulaHelper.GetInt("MAX_BOOST_STREAK", 10));
    }
}
