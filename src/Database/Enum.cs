/*
 * Defines int-backed enumerations for quests, battle modes, parts, skill and trait effects,
 * classes, AI choices, triggers, items, primal effects, battle events, gems and a few settings.
 * Most members take implicit values counted from zero in declaration order, so inserting or moving
 * a member renumbers every member after it. Only EnvironmentType, PriceType and MixerType pin
 * explicit numbers. Several enums reuse names with different numbers, so converting between them
 * must go by name, not by integer cast.
 */
using System;

/// <summary>
/// Values run in blocks: general quests 0–14, season quests 15–58, weekly 59–99, daily 100–140,
/// then the trailing season progress members 141–145.
/// </summary>
public enum QuestBaseType : int
{
    // GENERAL QUEST //
    DailyLoginStreak,
    BlessingStreak,
    PrimalChestOpened,
    ArenaPointReached,
    DojoPointGained,
    ExplorePointGained,
    WildHuntStageCleared,
    WildHuntBattleWon,
    WildHuntCount,
    EnlistAxieCount,
    DojoChallengeWon,
    DojoChallengeCount,
    ArenaChallengeWon,
    ArenaChallengeCount,
    HonorPlateCount,

    // SEASON QUEST //
    SeasonExplorePoints,
    SeasonArenaPoints,
    SeasonDojoPoints,
    SeasonWildHuntWon,
    SeasonWildHuntCount,
    SeasonChallengeWon,
    SeasonChallengeCount,
    SeasonArenaWon,
    SeasonArenaCount,
    SeasonEnergyCount,
    SeasonHonorPlateCount,
    SeasonComboStreak,
    SeasonDamage,
    SeasonHeal,
    SeasonShield,
    SeasonMatchStar,
    SeasonMatchSun,
    SeasonMatchMoon,
    SeasonMatchPower,
    SeasonUseSkill,
    SeasonSpendShard,
    SeasonSpendGem,
    SeasonBreakShield,
    SeasonLifesteal,
    SeasonHighestDamage,
    SeasonHighestHeal,
    SeasonHighestShield,
    SeasonHighestLifesteal,
    /// <summary>
    /// The nine class win members follow AxieClass order, Plant through Dawn. SeasonPlantWon is 43
    /// and AxieClass.Bird is 7, and 43 + 7 = 50 is SeasonBirdWon. WeeklyPlantWon (84) and
    /// DailyPlantWon (125) line up with AxieClass the same way.
    /// </summary>
    SeasonPlantWon,
    SeasonReptileWon,
    SeasonDuskWon,
    SeasonBeastWon,
    SeasonBugWon,
    SeasonMechWon,
    SeasonAquaWon,
    SeasonBirdWon,
    SeasonDawnWon,
    SeasonCritical,
    SeasonDodge,
    SeasonScoutCount,
    SeasonExploreCount,
    SeasonStaminaUsed,
    SeasonHeartUsed,
    SeasonTilesExplored,

    // WEEKLY QUEST //
    WeeklyWildHuntWon,
    WeeklyWildHuntCount,
    WeeklyChallengeWon,
    WeeklyChallengeCount,
    WeeklyArenaWon,
    WeeklyArenaCount,
    WeeklyEnergyCount,
    WeeklyHonorPlateCount,
    WeeklyComboStreak,
    WeeklyDamage,
    WeeklyHeal,
    WeeklyShield,
    WeeklyMatchStar,
    WeeklyMatchSun,
    WeeklyMatchMoon,
    WeeklyMatchPower,
    WeeklyUseSkill,
    WeeklySpendShard,
    WeeklySpendGem,
    WeeklyBreakShield,
    WeeklyLifesteal,
    WeeklyHighestDamage,
    WeeklyHighestHeal,
    WeeklyHighestShield,
    WeeklyHighestLifesteal,
    WeeklyPlantWon,
    WeeklyReptileWon,
    WeeklyDuskWon,
    WeeklyBeastWon,
    WeeklyBugWon,
    WeeklyMechWon,
    WeeklyAquaWon,
    WeeklyBirdWon,
    WeeklyDawnWon,
    WeeklyCritical,
    WeeklyDodge,
    WeeklyScoutCount,
    WeeklyExploreCount,
    WeeklyStaminaUsed,
    WeeklyHeartUsed,
    WeeklyTilesExplored,

    // DAILY QUEST //
    DailyWildHuntWon,
    DailyWildHuntCount,
    DailyChallengeWon,
    DailyChallengeCount,
    DailyArenaWon,
    DailyArenaCount,
    DailyEnergyCount,
    DailyHonorPlateCount,
    DailyComboStreak,
    DailyDamage,
    DailyHeal,
    DailyShield,
    DailyMatchStar,
    DailyMatchSun,
    DailyMatchMoon,
    DailyMatchPower,
    DailyUseSkill,
    DailySpendShard,
    DailySpendGem,
    DailyBreakShield,
    DailyLifesteal,
    DailyHighestDamage,
    DailyHighestHeal,
    DailyHighestShield,
    DailyHighestLifesteal,
    DailyPlantWon,
    DailyReptileWon,
    DailyDuskWon,
    DailyBeastWon,
    DailyBugWon,
    DailyMechWon,
    DailyAquaWon,
    DailyBirdWon,
    DailyDawnWon,
    DailyCritical,
    DailyDodge,
    DailyScoutCount,
    DailyExploreCount,
    DailyStaminaUsed,
    DailyHeartUsed,
    DailyTilesExplored,

    /// <summary>
    /// These come after the daily block, so adding any daily, weekly or season quest above shifts
    /// them from their current 141–145.
    /// </summary>
    SeasonPoint,
    SeasonLevel,
    SeasonValor,
    SeasonGemBought,
    PremiumSeasonLevel
}
/// <summary>
/// None is the last member (20), so an unset ModeType defaults to Headstrong (0), not None.
/// </summary>
public enum ModeType : int
{
    Headstrong,
    Weakstart,
    Nullshield,
    Bloodmoon,
    Bomber,
    Slasher,
    TriggerOverload,
    Overheal,
    Piercer,
    ShieldBash,
    MightSurge,
    HealSurge,
    ShieldSurge,
    Resourceful,
    Berserker,
    MetalArmor,
    CrossSlasher,
    Thunderstrike,
    ManaVoid,
    ManaSwap,
    None,

}
/// <summary>
/// None is 6, so default(PartType) is Mouth.
/// </summary>
public enum PartType : int
{
    Mouth,
    Horn,
    Back,
    Tail,
    Ears,
    Eyes,
    None,
}
/// <summary>
/// None is 0 here, so an unset value means no effect. BreakMoon through BreakRandom are 24–28 and
/// follow PrimalEnchantType's order (0–4), so a value here is 24 more than its enchant counterpart.
/// </summary>
public enum ActiveSkillEffectType : int
{
    None,
    Damage,
    Shield,
    Heal,
    BreakShield,
    StealHealth,
    GainMoon,
    GainStar,
    GainSun,
    GainRandom,
    StealMoon,
    StealStar,
    StealSun,
    StealRandom,
    DestroyMoon,
    DestroyStar,
    DestroySun,
    DestroyRandom,
    ConvertMoonToStar,
    ConvertMoonToSun,
    ConvertStarToMoon,
    ConvertStarToSun,
    ConvertSunToMoon,
    ConvertSunToStar,
    BreakMoon,
    BreakStar,
    BreakSun,
    BreakPower,
    BreakRandom,
}
/// <summary>
/// Numbers do not match MetaTraitType. IncHealth is 1 here because None takes 0, and
/// IncSkillAffinity comes before IncDodgeRate here but after IncAccuracyRate there.
/// </summary>
public enum PassiveSkillEffectType : int
{
    None,
    IncHealth,
    IncSpeed,
    IncSkill,
    IncMorale,
    DecHealth,
    DecSpeed,
    DecSkill,
    DecMorale,
    SwapHealthToSpeed,
    SwapHealthToSkill,
    SwapHealthToMorale,
    SwapSpeedToHealth,
    SwapSpeedToSkill,
    SwapSpeedToMorale,
    SwapSkillToHealth,
    SwapSkillToSpeed,
    SwapSkillToMorale,
    SwapMoraleToHealth,
    SwapMoraleToSpeed,
    SwapMoraleToSkill,
    IncMaxHealth,
    IncDamage,
    IncHealPower,
    IncShieldPower,
    IncSkillAffinity,
    IncDodgeRate,
    IncAccuracyRate,
    IncCriticalRate,
    IncDefenseRate,
    IncSun,
    IncMoon,
    IncStar,
    IncPower
}
/// <summary>
/// None is 9 and comes last, so default(AxieClass) is Plant.
/// </summary>
public enum AxieClass : int
{
    Plant,
    Reptile,
    Dusk,
    Beast,
    Bug,
    Mech,
    Aquatic,
    Bird,
    Dawn,
    None,
}
public enum SkillAIType : int
{
    Never,
    Immediate,
    Random,
}
public enum BlockAIType : int
{
    Never,
    Low,
    Normal,
    High,
}
public enum SkillEffectType : int
{
    None,
    Active,
    Passive,
    Trigger
}
public enum TriggerEventType : int
{
    None,
    EndTurn,
    BreakSun,
    BreakMoon,
    BreakStar,
    BreakPower,
    Attack,
    EnemyHeal,
    EnemyShield,
    ReceiveDamage,
    ReceiveHeal,
    ReceiveShield,
    ReceiveShieldBreak,
    BreakShield,
    Dodge,
    DealCritical,
    ReceiveLifeSteal,
    LifeSteal,
}
public enum ItemCategory : int
{
    Consumable,
    Artifact,
    Chest,
    PrimalCore,
    MetaEssence,
    Material
}
public enum ItemMetadataName : int
{
    Feature,
    Battle,
    Experience,
    Duration,
    Enlist,
    Primal,
    Grade,
    Energy,
    AXP,
    Shard,
    Level,
    Parts,
    Part,
    Enchant,
}
public enum ItemBaseType : int
{
    None,
    Icon,
    Shard,
    AuthBadge,
    AxpBooster,
    ShardBooster,
    ExpBooster,
    AuthCharm,
    TransCrystal,
    EnergyPack,
    PrimalChest,
    PrimalChest2,
    PrimalCore,
    PrimalDust,
    MetaCrystal,
    FieryEssence,
    GlacierEssence,
    CresenceEssence,
    MetaFragment,
    SpiritStone,
    SpiritScroll,
    SpiritDust,
    MorphScroll,
    PrimeCrystal,
    PrimeCrystal2,
    PrimeCrystal3,
    SeasonPass0,
    SeasonPass1,
    SeasonPass2,
    SeasonPass3,
    SeasonPass4,
    SeasonPass5,
    SeasonPass6,
    SeasonPass7,
    SeasonPass8,
    SeasonPass9,
    GrowthPass0,
    GrowthPass1,
    GrowthPass2,
    GrowthPass3,
    GrowthPass4,
    GrowthPass5,
    GrowthPass6,
    GrowthPass7,
    GrowthPass8,
    GrowthPass9
}
/// <summary>
/// Shares names with ActiveSkillEffectType in a different order. StealHealth (4) comes before
/// BreakShield (5) here, and DestroyMoon is 6 here but 14 there.
/// </summary>
public enum PrimalEffectType : int
{
    None,
    Damage,

    Shield,

    Heal,

    StealHealth,

    BreakShield,

    DestroyMoon,

    DestroyStar,

    DestroySun,

    DestroyRandom,

    GainMoon,

    GainStar,

    GainSun,

    GainRandom,

    StealMoon,

    StealStar,

    StealSun,

    StealRandom,
}
public enum PrimalEnchantType : int
{
    BreakMoon,
    BreakStar,
    BreakSun,
    BreakPower,
    BreakRandom,
}
/// <summary>
/// None is last (41), so the default is IncHealth. MightSurge, ShieldBash and the other mode-like
/// names carry numbers unrelated to ModeType: MightSurge is 33 here but 10 in ModeType.
/// </summary>
public enum MetaTraitType: int
{
    IncHealth,
    IncSpeed,
    IncSkill,
    IncMorale,
    DecHealth,
    DecSpeed,
    DecSkill,
    DecMorale,
    SwapHealthToSpeed,
    SwapHealthToSkill,
    SwapHealthToMorale,
    SwapSpeedToHealth,
    SwapSpeedToSkill,
    SwapSpeedToMorale,
    SwapSkillToHealth,
    SwapSkillToSpeed,
    SwapSkillToMorale,
    SwapMoraleToHealth,
    SwapMoraleToSpeed,
    SwapMoraleToSkill,
    IncMaxHealth,
    IncDamage,
    IncHealPower,
    IncShieldPower,
    IncDodgeRate,
    IncAccuracyRate,
    IncSkillAffinity,
    IncCriticalRate,
    IncDefenseRate,
    IncSun,
    IncMoon,
    IncStar,
    IncPower,
    MightSurge,
    HealSurge,
    ShieldSurge,
    Berserker,
    ShieldBash,
    Piercer,
    Overheal,
    Assassin,
    None,
}
public enum BattleEventType : int
{
    Damage,
    Heal,
    Shield,
    GainResources,
    DestroyResources,
    StealResources,
    ConvertResources,
    StealHealth,
    BreakShield,
    BreakBoardGems,
    ConsumeResources,
}
/// <summary>
/// Pending is 0, so a freshly created status reads as Pending.
/// </summary>
public enum BattleEventStatus : int
{
    Pending,
    Progressing,
    Completed
}
public enum BattleType : int
{
    WildHunt,
    Arena,
    ChallengeDojo,
    SparDojo,
    SparArena
}
/// <summary>
/// Power through Sun are the four gem kinds 0–3. Rainbow is 4 and Random is 5.
/// </summary>
public enum AxieGemType : int
{
    Power,
    Moon,
    Star,
    Sun,
    Rainbow,
    Random
}
public enum BattleStatus
{
    NotStarted,
    Started,
    End
}
public enum EnvironmentType
{
    /// <summary>
    /// Explicit numbers keep Dev at 0 and Prod at 1 even if members are reordered.
    /// </summary>
    Dev = 0,
    Prod = 1
}
public enum PriceType
{
    Shard = 0,
    Gem = 1
}
public enum MixerType
{
    Axie = 0,
    Chimera = 1
}
