public static class SeasonHelper
{
    // Season points fill the current season level; each full level's points carry over to the next one.
    public static void UpdateSeasonPointGained(AccountStatObj accountStat, int deltaAmount)
    {
        accountStat.seasonPoint += deltaAmount;
        int expRequired = AxieDatabaseHelper.GetSeasonExpRequired(accountStat.seasonLevel);
        // Levelling stops where expRequired is 0 or less. E.g. if every level needs 100, 230
        // points give two levels up with 30 kept.
        while (expRequired > 0 && accountStat.seasonPoint >= expRequired)
        {
            accountStat.seasonPoint -= expRequired;
            accountStat.seasonLevel++;
            expRequired = AxieDatabaseHelper.GetSeasonExpRequired(accountStat.seasonLevel);
        }
    }
}
