/*
 * Keeps one account's quest counters as public int fields, and lets callers read or raise any one
 * of them by passing a quest type name as a string. Both methods turn that string into a
 * QuestBaseType with Enum.Parse. Each then uses a hand-written switch that maps every enum label
 * to the field with the identical name, so the string, the enum member and the field name must all
 * match exactly. GetSequenceClaimByType only reads a field and falls back to 0 for a label it does
 * not list. IncreaseSequenceClaimByType adds exactly one and does nothing for an unlisted label.
 * Both switches list the same labels in different orders, so a new quest type needs a field plus a
 * case in each switch.
 */
using System;
/// <summary>
/// [Serializable] lets serializers that honor the attribute read and write the public fields by
/// name. Renaming a field changes the key it maps to, and data stored under the old name would stop
/// filling it.
/// </summary>
[Serializable]
public class AccountQuestClaimObj
{
    /// <summary>
    /// id and the wallet-id string below are plain strings carried along with the counters. Neither
    /// switch in this class reads or writes them, so they hold whatever the deserializer or a
    /// caller assigned.
    /// </summary>
    public string id;
    public string accountQuestClaimedAccountWalletId;
    /// <summary>
    /// The fields from here down to HonorPlateCount have no Season, Weekly or Daily prefix. Each is
    /// an int that starts at 0 on a new object, and since every field is public it can be changed
    /// by IncreaseSequenceClaimByType or by direct assignment.
    /// </summary>
    public int DailyLoginStreak;
    public int BlessingStreak;
    public int PrimalChestOpened;
    public int ArenaPointReached;
    public int DojoPointGained;
    public int ExplorePointGained;
    public int WildHuntStageCleared;
    public int WildHuntBattleWon;
    public int WildHuntCount;
    public int EnlistAxieCount;
    public int DojoChallengeWon;
    public int DojoChallengeCount;
    public int ArenaChallengeWon;
    public int ArenaChallengeCount;
    public int HonorPlateCount;
    /// <summary>
    /// From here to SeasonDodge are the Season-prefixed counters. Most have Weekly and Daily twins
    /// further down with the same suffix, and the three are independent fields: raising
    /// SeasonArenaWon leaves WeeklyArenaWon and DailyArenaWon untouched.
    /// </summary>
    public int SeasonExplorePoints;
    public int SeasonArenaPoints;
    public int SeasonDojoPoints;
    public int SeasonWildHuntWon;
    public int SeasonWildHuntCount;
    public int SeasonChallengeWon;
    public int SeasonChallengeCount;
    public int SeasonArenaWon;
    public int SeasonArenaCount;
    public int SeasonEnergyCount;
    public int SeasonHonorPlateCount;
    public int SeasonComboStreak;
    /// <summary>
    /// IncreaseSequenceClaimByType takes no amount, so SeasonDamage, SeasonHeal and SeasonShield
    /// rise by exactly 1 per call like every other counter. Recording a quantity such as 250 would
    /// take 250 calls or a direct assignment.
    /// </summary>
    public int SeasonDamage;
    public int SeasonHeal;
    public int SeasonShield;
    public int SeasonMatchStar;
    public int SeasonMatchSun;
    public int SeasonMatchMoon;
    public int SeasonMatchPower;
    public int SeasonUseSkill;
    /// <summary>
    /// The Scout, Explore, Stamina, Heart and Tiles counters sit in the middle of each prefixed
    /// block here. Their increment cases, however, are grouped at the end of
    /// IncreaseSequenceClaimByType, so adding a field like these means adding a case in both
    /// switches.
    /// </summary>
    public int SeasonScoutCount;
    public int SeasonExploreCount;
    public int SeasonStaminaUsed;
    public int SeasonHeartUsed;
    public int SeasonTilesExplored;
    public int SeasonSpendShard;
    public int SeasonSpendGem;
    public int SeasonBreakShield;
    public int SeasonLifesteal;
    /// <summary>
    /// The Highest fields get no special handling. IncreaseSequenceClaimByType adds one to them as
    /// to any other counter, and nothing in this class compares a new value against the stored one.
    /// </summary>
    public int SeasonHighestDamage;
    public int SeasonHighestHeal;
    public int SeasonHighestShield;
    public int SeasonHighestLifesteal;
    /// <summary>
    /// The nine Won counters from SeasonPlantWon to SeasonDawnWon each have one case in both
    /// methods. A type name that differs only in letter case, such as "seasonplantwon", is rejected
    /// by Enum.Parse before any case is reached.
    /// </summary>
    public int SeasonPlantWon;
    public int SeasonReptileWon;
    public int SeasonDuskWon;
    public int SeasonBeastWon;
    public int SeasonBugWon;
    public int SeasonMechWon;
    public int SeasonAquaWon;
    public int SeasonBirdWon;
    public int SeasonDawnWon;
    public int SeasonCritical;
    public int SeasonDodge;
    /// <summary>
    /// The Weekly-prefixed counters mirror the Season block field for field. No method here lowers
    /// a value, so starting them over means assigning 0 directly or replacing the whole object.
    /// </summary>
    public int WeeklyWildHuntWon;
    public int WeeklyWildHuntCount;
    public int WeeklyChallengeWon;
    public int WeeklyChallengeCount;
    public int WeeklyArenaWon;
    public int WeeklyArenaCount;
    public int WeeklyEnergyCount;
    public int WeeklyHonorPlateCount;
    public int WeeklyComboStreak;
    public int WeeklyDamage;
    public int WeeklyHeal;
    public int WeeklyShield;
    public int WeeklyMatchStar;
    public int WeeklyMatchSun;
    public int WeeklyMatchMoon;
    public int WeeklyMatchPower;
    public int WeeklyUseSkill;
    public int WeeklyScoutCount;
    public int WeeklyExploreCount;
    public int WeeklyStaminaUsed;
    public int WeeklyHeartUsed;
    public int WeeklyTilesExplored;
    public int WeeklySpendShard;
    public int WeeklySpendGem;
    public int WeeklyBreakShield;
    public int WeeklyLifesteal;
    public int WeeklyHighestDamage;
    public int WeeklyHighestHeal;
    public int WeeklyHighestShield;
    public int WeeklyHighestLifesteal;
    public int WeeklyPlantWon;
    public int WeeklyReptileWon;
    public int WeeklyDuskWon;
    public int WeeklyBeastWon;
    public int WeeklyBugWon;
    public int WeeklyMechWon;
    public int WeeklyAquaWon;
    public int WeeklyBirdWon;
    public int WeeklyDawnWon;
    public int WeeklyCritical;
    public int WeeklyDodge;
    /// <summary>
    /// The Daily-prefixed counters repeat the same suffixes a third time. DailyLoginStreak near the
    /// top is a separate field with no Weekly or Season counterpart and is not part of this block.
    /// </summary>
    public int DailyWildHuntWon;
    public int DailyWildHuntCount;
    public int DailyChallengeWon;
    public int DailyChallengeCount;
    public int DailyArenaWon;
    public int DailyArenaCount;
    public int DailyEnergyCount;
    public int DailyHonorPlateCount;
    public int DailyComboStreak;
    public int DailyDamage;
    public int DailyHeal;
    public int DailyShield;
    public int DailyMatchStar;
    public int DailyMatchSun;
    public int DailyMatchMoon;
    public int DailyMatchPower;
    public int DailyUseSkill;
    public int DailyScoutCount;
    public int DailyExploreCount;
    public int DailyStaminaUsed;
    public int DailyHeartUsed;
    public int DailyTilesExplored;
    public int DailySpendShard;
    public int DailySpendGem;
    public int DailyBreakShield;
    public int DailyLifesteal;
    public int DailyHighestDamage;
    public int DailyHighestHeal;
    public int DailyHighestShield;
    public int DailyHighestLifesteal;
    public int DailyPlantWon;
    public int DailyReptileWon;
    public int DailyDuskWon;
    public int DailyBeastWon;
    public int DailyBugWon;
    public int DailyMechWon;
    public int DailyAquaWon;
    public int DailyBirdWon;
    public int DailyDawnWon;
    public int DailyCritical;
    public int DailyDodge;
    /// <summary>
    /// These five fields close the list and have no Daily or Weekly twins. SeasonLevel and
    /// PremiumSeasonLevel change by one per call naming them, and nothing here derives a level from
    /// SeasonPoint.
    /// </summary>
    public int SeasonPoint;
    public int SeasonLevel;
    public int SeasonValor;
    public int SeasonGemBought;
    public int PremiumSeasonLevel;
    /// <summary>
    /// Returns the counter whose field name equals type. This Enum.Parse overload is case-sensitive
    /// and throws ArgumentNullException for null and ArgumentException for an empty string or a
    /// name that is not a QuestBaseType member, so a bad name never reaches the default 0. Example:
    /// after two IncreaseSequenceClaimByType("DailyLoginStreak") calls on a fresh object,
    /// GetSequenceClaimByType("DailyLoginStreak") returns 2.
    /// </summary>
    public int GetSequenceClaimByType(string type)
    {
        // Enum.Parse also accepts a numeric string such as "7" and casts it to QuestBaseType
        // without checking that a member has that value. An undefined number falls through every
        // case to the default below.
        switch((QuestBaseType)Enum.Parse(typeof(QuestBaseType), type))
        {
            // Each case returns the field with exactly the label's name. Since int is a value
            // type, the caller gets a copy, and changing the result does not touch the stored
            // counter.
            case QuestBaseType.DailyLoginStreak:
                return DailyLoginStreak;
            case QuestBaseType.BlessingStreak:
                return BlessingStreak;
            case QuestBaseType.PrimalChestOpened:
                return PrimalChestOpened;
            // ArenaPointReached, DojoPointGained and ExplorePointGained are three distinct
            // counters. ExplorePointGained is read here but is the last case in
            // IncreaseSequenceClaimByType, which changes nothing because each label appears once
            // per switch.
            case QuestBaseType.ArenaPointReached:
                return ArenaPointReached;
            case QuestBaseType.DojoPointGained:
                return DojoPointGained;
            case QuestBaseType.ExplorePointGained:
                return ExplorePointGained;
            // The unprefixed WildHunt, Dojo and Arena counters are separate from the prefixed
            // WildHunt, Challenge and Arena counters further down. A request for "WildHuntCount"
            // never returns SeasonWildHuntCount.
            case QuestBaseType.WildHuntStageCleared:
                return WildHuntStageCleared;
            case QuestBaseType.WildHuntBattleWon:
                return WildHuntBattleWon;
            case QuestBaseType.WildHuntCount:
                return WildHuntCount;
            case QuestBaseType.EnlistAxieCount:
                return EnlistAxieCount;
            case QuestBaseType.DojoChallengeWon:
                return DojoChallengeWon;
            case QuestBaseType.DojoChallengeCount:
                return DojoChallengeCount;
            case QuestBaseType.ArenaChallengeWon:
                return ArenaChallengeWon;
            case QuestBaseType.ArenaChallengeCount:
                return ArenaChallengeCount;
            case QuestBaseType.HonorPlateCount:
                return HonorPlateCount;
            // The Season read cases start here. In this method the Season, Weekly and Daily cases
            // follow field declaration order, while IncreaseSequenceClaimByType moves the Scout,
            // Explore, Stamina, Heart and Tiles cases to its end.
            case QuestBaseType.SeasonExplorePoints:
                return SeasonExplorePoints;
            case QuestBaseType.SeasonArenaPoints:
                return SeasonArenaPoints;
            case QuestBaseType.SeasonDojoPoints:
                return SeasonDojoPoints;
            case QuestBaseType.SeasonWildHuntWon:
                return SeasonWildHuntWon;
            case QuestBaseType.SeasonWildHuntCount:
                return SeasonWildHuntCount;
            case QuestBaseType.SeasonChallengeWon:
                return SeasonChallengeWon;
            case QuestBaseType.SeasonChallengeCount:
                return SeasonChallengeCount;
            case QuestBaseType.SeasonArenaWon:
                return SeasonArenaWon;
            case QuestBaseType.SeasonArenaCount:
                return SeasonArenaCount;
            case QuestBaseType.SeasonEnergyCount:
                return SeasonEnergyCount;
            case QuestBaseType.SeasonHonorPlateCount:
                return SeasonHonorPlateCount;
            case QuestBaseType.SeasonComboStreak:
                return SeasonComboStreak;
            case QuestBaseType.SeasonDamage:
                return SeasonDamage;
            case QuestBaseType.SeasonHeal:
                return SeasonHeal;
            case QuestBaseType.SeasonShield:
                return SeasonShield;
            // Star, Sun, Moon and Power match counters are four separate fields, each read by its
            // own case. No case returns a combined total, so a sum of all four takes four calls.
            case QuestBaseType.SeasonMatchStar:
                return SeasonMatchStar;
            case QuestBaseType.SeasonMatchSun:
                return SeasonMatchSun;
            case QuestBaseType.SeasonMatchMoon:
                return SeasonMatchMoon;
            case QuestBaseType.SeasonMatchPower:
                return SeasonMatchPower;
            // SeasonUseSkill is read here between the Match and Scout cases, in field order. Its
            // increment case instead follows SeasonDodge, with no effect on which label matches.
            case QuestBaseType.SeasonUseSkill:
                return SeasonUseSkill;
            case QuestBaseType.SeasonScoutCount:
                return SeasonScoutCount;
            case QuestBaseType.SeasonExploreCount:
                return SeasonExploreCount;
            case QuestBaseType.SeasonStaminaUsed:
                return SeasonStaminaUsed;
            case QuestBaseType.SeasonHeartUsed:
                return SeasonHeartUsed;
            case QuestBaseType.SeasonTilesExplored:
                return SeasonTilesExplored;
            case QuestBaseType.SeasonSpendShard:
                return SeasonSpendShard;
            case QuestBaseType.SeasonSpendGem:
                return SeasonSpendGem;
            case QuestBaseType.SeasonBreakShield:
                return SeasonBreakShield;
            case QuestBaseType.SeasonLifesteal:
                return SeasonLifesteal;
            // The Highest cases return the stored int unchanged. That value is whatever increments
            // or direct assignments left in the field, and 0 on an untouched object.
            case QuestBaseType.SeasonHighestDamage:
                return SeasonHighestDamage;
            case QuestBaseType.SeasonHighestHeal:
                return SeasonHighestHeal;
            case QuestBaseType.SeasonHighestShield:
                return SeasonHighestShield;
            case QuestBaseType.SeasonHighestLifesteal:
                return SeasonHighestLifesteal;
            case QuestBaseType.SeasonPlantWon:
                return SeasonPlantWon;
            case QuestBaseType.SeasonReptileWon:
                return SeasonReptileWon;
            case QuestBaseType.SeasonDuskWon:
                return SeasonDuskWon;
            case QuestBaseType.SeasonBeastWon:
                return SeasonBeastWon;
            case QuestBaseType.SeasonBugWon:
                return SeasonBugWon;
            case QuestBaseType.SeasonMechWon:
                return SeasonMechWon;
            case QuestBaseType.SeasonAquaWon:
                return SeasonAquaWon;
            case QuestBaseType.SeasonBirdWon:
                return SeasonBirdWon;
            case QuestBaseType.SeasonDawnWon:
                return SeasonDawnWon;
            case QuestBaseType.SeasonCritical:
                return SeasonCritical;
            case QuestBaseType.SeasonDodge:
                return SeasonDodge;
            // The Weekly cases start here and map one-to-one to the Weekly fields. The Season case
            // with the same suffix is never consulted, so "WeeklyArenaWon" returns 0 on an object
            // where only SeasonArenaWon was raised.
            case QuestBaseType.WeeklyWildHuntWon:
                return WeeklyWildHuntWon;
            case QuestBaseType.WeeklyWildHuntCount:
                return WeeklyWildHuntCount;
            case QuestBaseType.WeeklyChallengeWon:
                return WeeklyChallengeWon;
            case QuestBaseType.WeeklyChallengeCount:
                return WeeklyChallengeCount;
            case QuestBaseType.WeeklyArenaWon:
                return WeeklyArenaWon;
            case QuestBaseType.WeeklyArenaCount:
                return WeeklyArenaCount;
            case QuestBaseType.WeeklyEnergyCount:
                return WeeklyEnergyCount;
            case QuestBaseType.WeeklyHonorPlateCount:
                return WeeklyHonorPlateCount;
            case QuestBaseType.WeeklyComboStreak:
                return WeeklyComboStreak;
            case QuestBaseType.WeeklyDamage:
                return WeeklyDamage;
            case QuestBaseType.WeeklyHeal:
                return WeeklyHeal;
            case QuestBaseType.WeeklyShield:
                return WeeklyShield;
            case QuestBaseType.WeeklyMatchStar:
                return WeeklyMatchStar;
            case QuestBaseType.WeeklyMatchSun:
                return WeeklyMatchSun;
            case QuestBaseType.WeeklyMatchMoon:
                return WeeklyMatchMoon;
            case QuestBaseType.WeeklyMatchPower:
                return WeeklyMatchPower;
            case QuestBaseType.WeeklyUseSkill:
                return WeeklyUseSkill;
            case QuestBaseType.WeeklyScoutCount:
                return WeeklyScoutCount;
            case QuestBaseType.WeeklyExploreCount:
                return WeeklyExploreCount;
            case QuestBaseType.WeeklyStaminaUsed:
                return WeeklyStaminaUsed;
            case QuestBaseType.WeeklyHeartUsed:
                return WeeklyHeartUsed;
            case QuestBaseType.WeeklyTilesExplored:
                return WeeklyTilesExplored;
            case QuestBaseType.WeeklySpendShard:
                return WeeklySpendShard;
            case QuestBaseType.WeeklySpendGem:
                return WeeklySpendGem;
            case QuestBaseType.WeeklyBreakShield:
                return WeeklyBreakShield;
            case QuestBaseType.WeeklyLifesteal:
                return WeeklyLifesteal;
            case QuestBaseType.WeeklyHighestDamage:
                return WeeklyHighestDamage;
            case QuestBaseType.WeeklyHighestHeal:
                return WeeklyHighestHeal;
            case QuestBaseType.WeeklyHighestShield:
                return WeeklyHighestShield;
            case QuestBaseType.WeeklyHighestLifesteal:
                return WeeklyHighestLifesteal;
            case QuestBaseType.WeeklyPlantWon:
                return WeeklyPlantWon;
            case QuestBaseType.WeeklyReptileWon:
                return WeeklyReptileWon;
            case QuestBaseType.WeeklyDuskWon:
                return WeeklyDuskWon;
            case QuestBaseType.WeeklyBeastWon:
                return WeeklyBeastWon;
            case QuestBaseType.WeeklyBugWon:
                return WeeklyBugWon;
            case QuestBaseType.WeeklyMechWon:
                return WeeklyMechWon;
            case QuestBaseType.WeeklyAquaWon:
                return WeeklyAquaWon;
            case QuestBaseType.WeeklyBirdWon:
                return WeeklyBirdWon;
            case QuestBaseType.WeeklyDawnWon:
                return WeeklyDawnWon;
            case QuestBaseType.WeeklyCritical:
                return WeeklyCritical;
            case QuestBaseType.WeeklyDodge:
                return WeeklyDodge;
            // The Daily cases start here. For an object whose DailyWildHuntWon is 1 and
            // WeeklyWildHuntWon is 4, "DailyWildHuntWon" returns 1 and "WeeklyWildHuntWon" returns
            // 4.
            case QuestBaseType.DailyWildHuntWon:
                return DailyWildHuntWon;
            case QuestBaseType.DailyWildHuntCount:
                return DailyWildHuntCount;
            case QuestBaseType.DailyChallengeWon:
                return DailyChallengeWon;
            case QuestBaseType.DailyChallengeCount:
                return DailyChallengeCount;
            case QuestBaseType.DailyArenaWon:
                return DailyArenaWon;
            case QuestBaseType.DailyArenaCount:
                return DailyArenaCount;
            case QuestBaseType.DailyEnergyCount:
                return DailyEnergyCount;
            case QuestBaseType.DailyHonorPlateCount:
                return DailyHonorPlateCount;
            case QuestBaseType.DailyComboStreak:
                return DailyComboStreak;
            case QuestBaseType.DailyDamage:
                return DailyDamage;
            case QuestBaseType.DailyHeal:
                return DailyHeal;
            case QuestBaseType.DailyShield:
                return DailyShield;
            case QuestBaseType.DailyMatchStar:
                return DailyMatchStar;
            case QuestBaseType.DailyMatchSun:
                return DailyMatchSun;
            case QuestBaseType.DailyMatchMoon:
                return DailyMatchMoon;
            case QuestBaseType.DailyMatchPower:
                return DailyMatchPower;
            case QuestBaseType.DailyUseSkill:
                return DailyUseSkill;
            case QuestBaseType.DailyScoutCount:
                return DailyScoutCount;
            case QuestBaseType.DailyExploreCount:
                return DailyExploreCount;
            case QuestBaseType.DailyStaminaUsed:
                return DailyStaminaUsed;
            case QuestBaseType.DailyHeartUsed:
                return DailyHeartUsed;
            case QuestBaseType.DailyTilesExplored:
                return DailyTilesExplored;
            case QuestBaseType.DailySpendShard:
                return DailySpendShard;
            case QuestBaseType.DailySpendGem:
                return DailySpendGem;
            case QuestBaseType.DailyBreakShield:
                return DailyBreakShield;
            case QuestBaseType.DailyLifesteal:
                return DailyLifesteal;
            case QuestBaseType.DailyHighestDamage:
                return DailyHighestDamage;
            case QuestBaseType.DailyHighestHeal:
                return DailyHighestHeal;
            case QuestBaseType.DailyHighestShield:
                return DailyHighestShield;
            case QuestBaseType.DailyHighestLifesteal:
                return DailyHighestLifesteal;
            case QuestBaseType.DailyPlantWon:
                return DailyPlantWon;
            case QuestBaseType.DailyReptileWon:
                return DailyReptileWon;
            case QuestBaseType.DailyDuskWon:
                return DailyDuskWon;
            case QuestBaseType.DailyBeastWon:
                return DailyBeastWon;
            case QuestBaseType.DailyBugWon:
                return DailyBugWon;
            case QuestBaseType.DailyMechWon:
                return DailyMechWon;
            case QuestBaseType.DailyAquaWon:
                return DailyAquaWon;
            case QuestBaseType.DailyBirdWon:
                return DailyBirdWon;
            case QuestBaseType.DailyDawnWon:
                return DailyDawnWon;
            case QuestBaseType.DailyCritical:
                return DailyCritical;
            case QuestBaseType.DailyDodge:
                return DailyDodge;
            // The five season-wide values are read like all the other counters. SeasonLevel is
            // returned exactly as stored, with no link to SeasonPoint.
            case QuestBaseType.SeasonPoint:
                return SeasonPoint;
            case QuestBaseType.SeasonLevel:
                return SeasonLevel;
            case QuestBaseType.SeasonValor:
                return SeasonValor;
            case QuestBaseType.SeasonGemBought:
                return SeasonGemBought;
            case QuestBaseType.PremiumSeasonLevel:
                return PremiumSeasonLevel;
            // Reached only by a parsed QuestBaseType that no case lists, such as an undefined
            // numeric string or any enum member without a case here. Such types read as 0, which
            // cannot be told apart from a counter that really is 0.
            default:
                return 0;
        }
    }
    /// <summary>
    /// Adds one to the counter named by type. It parses with the same Enum.Parse call, so it throws
    /// on the same null, empty or unknown names as GetSequenceClaimByType. It covers the same
    /// labels in a different order but has no default, so a parsed value without a case leaves
    /// every field unchanged and returns normally. Example: DailyArenaWon at 2 becomes 3, and a
    /// following Get with "DailyArenaWon" returns 3.
    /// </summary>
    public void IncreaseSequenceClaimByType(string type)
    {
        // Parsing happens before any field is touched, so a failed parse throws and leaves the
        // object unchanged.
        switch((QuestBaseType)Enum.Parse(typeof(QuestBaseType), type))
        {
            case QuestBaseType.DailyLoginStreak:
                // In an unchecked context, the C# default, += 1 on an int wraps from int.MaxValue
                // to int.MinValue instead of throwing. This holds for every case in this switch.
                DailyLoginStreak += 1;
                break;
            // Streak counters such as BlessingStreak and DailyLoginStreak only move up by one
            // here. Nothing in this class sets a streak back to 0.
            case QuestBaseType.BlessingStreak:
                BlessingStreak += 1;
                break;
            case QuestBaseType.PrimalChestOpened:
                PrimalChestOpened += 1;
                break;
            case QuestBaseType.ArenaPointReached:
                ArenaPointReached += 1;
                break;
            case QuestBaseType.DojoPointGained:
                DojoPointGained += 1;
                break;
            // ExplorePointGained is missing from this run of unprefixed cases because it is
            // handled by the final case of the switch. Case order does not affect which label
            // matches.
            case QuestBaseType.WildHuntStageCleared:
                WildHuntStageCleared += 1;
                break;
            case QuestBaseType.WildHuntBattleWon:
                WildHuntBattleWon += 1;
                break;
            case QuestBaseType.WildHuntCount:
                WildHuntCount += 1;
                break;
            case QuestBaseType.EnlistAxieCount:
                EnlistAxieCount += 1;
                break;
            case QuestBaseType.DojoChallengeWon:
                DojoChallengeWon += 1;
                break;
            case QuestBaseType.DojoChallengeCount:
                DojoChallengeCount += 1;
                break;
            case QuestBaseType.ArenaChallengeWon:
                ArenaChallengeWon += 1;
                break;
            case QuestBaseType.ArenaChallengeCount:
                ArenaChallengeCount += 1;
                break;
            case QuestBaseType.HonorPlateCount:
                HonorPlateCount += 1;
                break;
            // The Season increments begin with SeasonArenaPoints. SeasonExplorePoints is handled
            // near the end of the switch, after the Season Scout and Tiles cases.
            case QuestBaseType.SeasonArenaPoints:
                SeasonArenaPoints += 1;
                break;
            case QuestBaseType.SeasonDojoPoints:
                SeasonDojoPoints += 1;
                break;
            case QuestBaseType.SeasonWildHuntWon:
                SeasonWildHuntWon += 1;
                break;
            case QuestBaseType.SeasonWildHuntCount:
                SeasonWildHuntCount += 1;
                break;
            case QuestBaseType.SeasonChallengeWon:
                SeasonChallengeWon += 1;
                break;
            case QuestBaseType.SeasonChallengeCount:
                SeasonChallengeCount += 1;
                break;
            case QuestBaseType.SeasonArenaWon:
                SeasonArenaWon += 1;
                break;
            case QuestBaseType.SeasonArenaCount:
                SeasonArenaCount += 1;
                break;
            case QuestBaseType.SeasonEnergyCount:
                SeasonEnergyCount += 1;
                break;
            case QuestBaseType.SeasonHonorPlateCount:
                SeasonHonorPlateCount += 1;
                break;
            case QuestBaseType.SeasonComboStreak:
                SeasonComboStreak += 1;
                break;
            // Because the method takes no amount, one call moves SeasonDamage from, say, 10 to 11,
            // whatever quantity the caller had in mind.
            case QuestBaseType.SeasonDamage:
                SeasonDamage += 1;
                break;
            case QuestBaseType.SeasonHeal:
                SeasonHeal += 1;
                break;
            case QuestBaseType.SeasonShield:
                SeasonShield += 1;
                break;
            case QuestBaseType.SeasonMatchStar:
                SeasonMatchStar += 1;
                break;
            case QuestBaseType.SeasonMatchSun:
                SeasonMatchSun += 1;
                break;
            case QuestBaseType.SeasonMatchMoon:
                SeasonMatchMoon += 1;
                break;
            case QuestBaseType.SeasonMatchPower:
                SeasonMatchPower += 1;
                break;
            case QuestBaseType.SeasonSpendShard:
                SeasonSpendShard += 1;
                break;
            case QuestBaseType.SeasonSpendGem:
                SeasonSpendGem += 1;
                break;
            case QuestBaseType.SeasonBreakShield:
                SeasonBreakShield += 1;
                break;
            case QuestBaseType.SeasonLifesteal:
                SeasonLifesteal += 1;
                break;
            // The Highest cases add one like every other case and never compare against the
            // current value. A Highest counter therefore grows on each call naming it.
            case QuestBaseType.SeasonHighestDamage:
                SeasonHighestDamage += 1;
                break;
            case QuestBaseType.SeasonHighestHeal:
                SeasonHighestHeal += 1;
                break;
            case QuestBaseType.SeasonHighestShield:
                SeasonHighestShield += 1;
                break;
            case QuestBaseType.SeasonHighestLifesteal:
                SeasonHighestLifesteal += 1;
                break;
            case QuestBaseType.SeasonPlantWon:
                SeasonPlantWon += 1;
                break;
            case QuestBaseType.SeasonReptileWon:
                SeasonReptileWon += 1;
                break;
            case QuestBaseType.SeasonDuskWon:
                SeasonDuskWon += 1;
                break;
            case QuestBaseType.SeasonBeastWon:
                SeasonBeastWon += 1;
                break;
            case QuestBaseType.SeasonBugWon:
                SeasonBugWon += 1;
                break;
            case QuestBaseType.SeasonMechWon:
                SeasonMechWon += 1;
                break;
            case QuestBaseType.SeasonAquaWon:
                SeasonAquaWon += 1;
                break;
            case QuestBaseType.SeasonBirdWon:
                SeasonBirdWon += 1;
                break;
            case QuestBaseType.SeasonDawnWon:
                SeasonDawnWon += 1;
                break;
            case QuestBaseType.SeasonCritical:
                SeasonCritical += 1;
                break;
            case QuestBaseType.SeasonDodge:
                SeasonDodge += 1;
                break;
            // SeasonUseSkill appears here after SeasonDodge but just after SeasonMatchPower in
            // GetSequenceClaimByType. WeeklyUseSkill and DailyUseSkill are shifted the same way,
            // and position is irrelevant to matching.
            case QuestBaseType.SeasonUseSkill:
                SeasonUseSkill += 1;
                break;
            // Weekly increments touch only Weekly fields. Counting one event toward season, week
            // and day takes three calls with the three prefixed names, such as SeasonArenaWon,
            // WeeklyArenaWon and DailyArenaWon, each going from 0 to 1.
            case QuestBaseType.WeeklyWildHuntWon:
                WeeklyWildHuntWon += 1;
                break;
            case QuestBaseType.WeeklyWildHuntCount:
                WeeklyWildHuntCount += 1;
                break;
            case QuestBaseType.WeeklyChallengeWon:
                WeeklyChallengeWon += 1;
                break;
            case QuestBaseType.WeeklyChallengeCount:
                WeeklyChallengeCount += 1;
                break;
            case QuestBaseType.WeeklyArenaWon:
                WeeklyArenaWon += 1;
                break;
            case QuestBaseType.WeeklyArenaCount:
                WeeklyArenaCount += 1;
                break;
            case QuestBaseType.WeeklyEnergyCount:
                WeeklyEnergyCount += 1;
                break;
            case QuestBaseType.WeeklyHonorPlateCount:
                WeeklyHonorPlateCount += 1;
                break;
            case QuestBaseType.WeeklyComboStreak:
                WeeklyComboStreak += 1;
                break;
            case QuestBaseType.WeeklyDamage:
                WeeklyDamage += 1;
                break;
            case QuestBaseType.WeeklyHeal:
                WeeklyHeal += 1;
                break;
            case QuestBaseType.WeeklyShield:
                WeeklyShield += 1;
                break;
            case QuestBaseType.WeeklyMatchStar:
                WeeklyMatchStar += 1;
                break;
            case QuestBaseType.WeeklyMatchSun:
                WeeklyMatchSun += 1;
                break;
            case QuestBaseType.WeeklyMatchMoon:
                WeeklyMatchMoon += 1;
                break;
            case QuestBaseType.WeeklyMatchPower:
                WeeklyMatchPower += 1;
                break;
            case QuestBaseType.WeeklySpendShard:
                WeeklySpendShard += 1;
                break;
            case QuestBaseType.WeeklySpendGem:
                WeeklySpendGem += 1;
                break;
            case QuestBaseType.WeeklyBreakShield:
                WeeklyBreakShield += 1;
                break;
            case QuestBaseType.WeeklyLifesteal:
                WeeklyLifesteal += 1;
                break;
            case QuestBaseType.WeeklyHighestDamage:
                WeeklyHighestDamage += 1;
                break;
            case QuestBaseType.WeeklyHighestHeal:
                WeeklyHighestHeal += 1;
                break;
            case QuestBaseType.WeeklyHighestShield:
                WeeklyHighestShield += 1;
                break;
            case QuestBaseType.WeeklyHighestLifesteal:
                WeeklyHighestLifesteal += 1;
                break;
            case QuestBaseType.WeeklyPlantWon:
                WeeklyPlantWon += 1;
                break;
            case QuestBaseType.WeeklyReptileWon:
                WeeklyReptileWon += 1;
                break;
            case QuestBaseType.WeeklyDuskWon:
                WeeklyDuskWon += 1;
                break;
            case QuestBaseType.WeeklyBeastWon:
                WeeklyBeastWon += 1;
                break;
            case QuestBaseType.WeeklyBugWon:
                WeeklyBugWon += 1;
                break;
            case QuestBaseType.WeeklyMechWon:
                WeeklyMechWon += 1;
                break;
            case QuestBaseType.WeeklyAquaWon:
                WeeklyAquaWon += 1;
                break;
            case QuestBaseType.WeeklyBirdWon:
                WeeklyBirdWon += 1;
                break;
            case QuestBaseType.WeeklyDawnWon:
                WeeklyDawnWon += 1;
                break;
            case QuestBaseType.WeeklyCritical:
                WeeklyCritical += 1;
                break;
            case QuestBaseType.WeeklyDodge:
                WeeklyDodge += 1;
                break;
            case QuestBaseType.WeeklyUseSkill:
                WeeklyUseSkill += 1;
                break;
            // The Daily increments begin here. DailyScoutCount through DailyTilesExplored are
            // placed after PremiumSeasonLevel further down.
            case QuestBaseType.DailyWildHuntWon:
                DailyWildHuntWon += 1;
                break;
            case QuestBaseType.DailyWildHuntCount:
                DailyWildHuntCount += 1;
                break;
            case QuestBaseType.DailyChallengeWon:
                DailyChallengeWon += 1;
                break;
            case QuestBaseType.DailyChallengeCount:
                DailyChallengeCount += 1;
                break;
            case QuestBaseType.DailyArenaWon:
                DailyArenaWon += 1;
                break;
            case QuestBaseType.DailyArenaCount:
                DailyArenaCount += 1;
                break;
            case QuestBaseType.DailyEnergyCount:
                DailyEnergyCount += 1;
                break;
            case QuestBaseType.DailyHonorPlateCount:
                DailyHonorPlateCount += 1;
                break;
            case QuestBaseType.DailyComboStreak:
                DailyComboStreak += 1;
                break;
            case QuestBaseType.DailyDamage:
                DailyDamage += 1;
                break;
            case QuestBaseType.DailyHeal:
                DailyHeal += 1;
                break;
            case QuestBaseType.DailyShield:
                DailyShield += 1;
                break;
            case QuestBaseType.DailyMatchStar:
                DailyMatchStar += 1;
                break;
            case QuestBaseType.DailyMatchSun:
                DailyMatchSun += 1;
                break;
            case QuestBaseType.DailyMatchMoon:
                DailyMatchMoon += 1;
                break;
            case QuestBaseType.DailyMatchPower:
                DailyMatchPower += 1;
                break;
            case QuestBaseType.DailySpendShard:
                DailySpendShard += 1;
                break;
            case QuestBaseType.DailySpendGem:
                DailySpendGem += 1;
                break;
            case QuestBaseType.DailyBreakShield:
                DailyBreakShield += 1;
                break;
            case QuestBaseType.DailyLifesteal:
                DailyLifesteal += 1;
                break;
            case QuestBaseType.DailyHighestDamage:
                DailyHighestDamage += 1;
                break;
            case QuestBaseType.DailyHighestHeal:
                DailyHighestHeal += 1;
                break;
            case QuestBaseType.DailyHighestShield:
                DailyHighestShield += 1;
                break;
            case QuestBaseType.DailyHighestLifesteal:
                DailyHighestLifesteal += 1;
                break;
            case QuestBaseType.DailyPlantWon:
                DailyPlantWon += 1;
                break;
            case QuestBaseType.DailyReptileWon:
                DailyReptileWon += 1;
                break;
            case QuestBaseType.DailyDuskWon:
                DailyDuskWon += 1;
                break;
            case QuestBaseType.DailyBeastWon:
                DailyBeastWon += 1;
                break;
            case QuestBaseType.DailyBugWon:
                DailyBugWon += 1;
                break;
            case QuestBaseType.DailyMechWon:
                DailyMechWon += 1;
                break;
            case QuestBaseType.DailyAquaWon:
                DailyAquaWon += 1;
                break;
            case QuestBaseType.DailyBirdWon:
                DailyBirdWon += 1;
                break;
            case QuestBaseType.DailyDawnWon:
                DailyDawnWon += 1;
                break;
            case QuestBaseType.DailyCritical:
                DailyCritical += 1;
                break;
            case QuestBaseType.DailyDodge:
                DailyDodge += 1;
                break;
            case QuestBaseType.DailyUseSkill:
                DailyUseSkill += 1;
                break;
            // These season-wide values advance by one per call. SeasonLevel going from 4 to 5
            // takes exactly one call naming "SeasonLevel" and does not depend on SeasonPoint.
            case QuestBaseType.SeasonPoint:
                SeasonPoint += 1;
                break;
            case QuestBaseType.SeasonLevel:
                SeasonLevel += 1;
                break;
            case QuestBaseType.SeasonValor:
                SeasonValor += 1;
                break;
            case QuestBaseType.SeasonGemBought:
                SeasonGemBought += 1;
                break;
            case QuestBaseType.PremiumSeasonLevel:
                PremiumSeasonLevel += 1;
                break;
            // This trailing run handles the Scout, Explore, Stamina, Heart and Tiles counters for
            // Daily, then Weekly, then Season, followed by SeasonExplorePoints and
            // ExplorePointGained. None of these labels appears earlier in this switch, so each
            // still has exactly one case.
            case QuestBaseType.DailyScoutCount:
                DailyScoutCount += 1;
                break;
            case QuestBaseType.DailyExploreCount:
                DailyExploreCount += 1;
                break;
            case QuestBaseType.DailyStaminaUsed:
                DailyStaminaUsed += 1;
                break;
            case QuestBaseType.DailyHeartUsed:
                DailyHeartUsed += 1;
                break;
            case QuestBaseType.DailyTilesExplored:
                DailyTilesExplored += 1;
                break;
            case QuestBaseType.WeeklyScoutCount:
                WeeklyScoutCount += 1;
                break;
            case QuestBaseType.WeeklyExploreCount:
                WeeklyExploreCount += 1;
                break;
            case QuestBaseType.WeeklyStaminaUsed:
                WeeklyStaminaUsed += 1;
                break;
            case QuestBaseType.WeeklyHeartUsed:
                WeeklyHeartUsed += 1;
                break;
            case QuestBaseType.WeeklyTilesExplored:
                WeeklyTilesExplored += 1;
                break;
            case QuestBaseType.SeasonScoutCount:
                SeasonScoutCount += 1;
                break;
            case QuestBaseType.SeasonExploreCount:
                SeasonExploreCount += 1;
                break;
            case QuestBaseType.SeasonStaminaUsed:
                SeasonStaminaUsed += 1;
                break;
            case QuestBaseType.SeasonHeartUsed:
                SeasonHeartUsed += 1;
                break;
            case QuestBaseType.SeasonTilesExplored:
                SeasonTilesExplored += 1;
                break;
            case QuestBaseType.SeasonExplorePoints:
                SeasonExplorePoints += 1;
                break;
            // This is the last case. A parsed value matching no label, such as an undefined
            // numeric string, leaves the switch with no field changed and no exception.
            case QuestBaseType.ExplorePointGained:
                ExplorePointGained += 1;
                break;
        }
    }
}
