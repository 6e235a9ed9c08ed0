using System;
using System.Collections.Generic;

public static class QuestHelper
{
    // Quest types whose progress the account stat keeps under another name; every other type
    // is counted in the stat field of its own name (first letter lower case).
    private static readonly Dictionary<QuestBaseType, string> statNameByType = new Dictionary<QuestBaseType, string>
    {
        { QuestBaseType.BlessingStreak, "blessingCount" },
        { QuestBaseType.ArenaPointReached, "arenaPoints" },
        { QuestBaseType.DojoPointGained, "dojoPoints" },
        { QuestBaseType.ExplorePointGained, "explorePoints" },
        { QuestBaseType.WildHuntStageCleared, "latestStageCleared" },
        { QuestBaseType.WildHuntBattleWon, "wildHuntWon" },
        { QuestBaseType.DojoChallengeWon, "challengeWon" },
        { QuestBaseType.DojoChallengeCount, "challengeCount" },
        { QuestBaseType.ArenaChallengeWon, "arenaWon" },
        { QuestBaseType.ArenaChallengeCount, "arenaCount" },
        { QuestBaseType.PremiumSeasonLevel, "seasonLevel" },
    };

    public static int GetCurrentProgress(string questType, AccountStatObj accountStat)
    {
        // Throws unless questType is an exact QuestBaseType name (case included) or a number.
        QuestBaseType type = (QuestBaseType)Enum.Parse(typeof(QuestBaseType), questType);
        string statName;
        if (!statNameByType.TryGetValue(type, out statName))
        {
            statName = char.ToLower(questType[0]) + questType.Substring(1);
        }
        // Reads a public field by name: with no such field GetField returns null and this throws;
        // the field must be an int to unbox.
        return (int)typeof(AccountStatObj).GetField(statName).GetValue(accountStat);
    }
}
