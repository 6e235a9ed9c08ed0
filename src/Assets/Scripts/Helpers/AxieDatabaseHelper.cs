/*
 * Holds the master data from the GetAll answer and answers lookups over it. Most getters search
 * the lists of database in order and return the first match, or null, 0 or "" when nothing
 * matches. Class and part bases are converted once and cached in two maps; SetGetAllData swaps in
 * new data and empties those caches. FetchDatabase links axies and gyms in place to their bases.
 * The filter methods build UI label arrays that start with "All" at index 0, and each has a
 * matching method that turns a selected index back into a value, where index 0 means no filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The master data store: filled from the GetAll answer, it answers every lookup of base data.
public class AxieDatabaseHelper
{
    /// <summary>
    /// The single store that every static method reads through.
    /// </summary>
    public static AxieDatabaseHelper instance = new AxieDatabaseHelper();

    /// <summary>
    /// Indexed by rank minus one, clamped into range.
    /// </summary>
    private static readonly string[] ITEM_RANK_NAMES = { "Common", "Rare", "Epic", "Legendary", "Mythic" };
    private static readonly string[] PART_STAGE_FILTERS = { "All", "Stage 1", "Stage 2" };

    /// <summary>
    /// Starts empty and is replaced whole by SetGetAllData.
    /// </summary>
    public GetAllResponseData database = new GetAllResponseData();
    /// <summary>
    /// A cache of converted class bases, filled lazily by GetAxieBase.
    /// </summary>
    public Dictionary<AxieClass, AxieBase> axieBaseMap = new Dictionary<AxieClass, AxieBase>();
    /// <summary>
    /// A cache of converted part bases keyed by part id, filled lazily by GetPartBase.
    /// </summary>
    public Dictionary<string, PartBase> partBaseMap = new Dictionary<string, PartBase>();

    public static void SetGetAllData(GetAllResponseData data)
    {
        instance.database = data;
        // New maps are needed so that bases converted from the previous data are not handed out
        // after the switch.
        instance.axieBaseMap = new Dictionary<AxieClass, AxieBase>();
        instance.partBaseMap = new Dictionary<string, PartBase>();
    }

    // Links the axies to their bases: the class base and each part's base.
    public static void FetchDatabase(List<Axie> axieList)
    {
        // This only links, so it changes the axies themselves. Null entries are skipped.
        foreach (Axie axie in axieList)
        {
            if (axie == null)
                continue;
            if (axie.parts != null)
            {
                foreach (Part part in axie.parts)
                {
                    // A part whose id is unknown gets a null base.
                    part.partBase = GetPartBase(part.id);
                }
            }
            AxieClass axieClass;
            // The class name is parsed ignoring case. A null or unknown type leaves axieBase as it
            // was.
            if (axie.type != null && Enum.TryParse(axie.type, true, out axieClass))
            {
                axie.axieBase = GetAxieBase(axieClass);
            }
        }
    }

    /// <summary>
    /// Each gym gets the base for its level. The trainer is linked by wrapping it in a one-item
    /// list for the axie overload.
    /// </summary>
    public static void FetchDatabase(List<GymObj> gymList)
    {
        foreach (GymObj gym in gymList)
        {
            gym.gymBaseObj = GetGymBase(gym.level);
            if (gym.trainer != null)
                FetchDatabase(new List<Axie> { gym.trainer });
        }
    }

    // ---- axies, parts, skills ----

    public static AxieBase GetAxieBase(AxieClass axieClass)
    {
        AxieBase axieBase;
        // Cache hits return the same instance that earlier calls got.
        if (instance.axieBaseMap.TryGetValue(axieClass, out axieBase))
            return axieBase;
        foreach (AxieBaseObj axieBaseObj in instance.database.axieBaseObjList)
        {
            // The class names are compared ignoring case. A class with no entry returns null and
            // is not cached, so every later call searches the list again.
            if (axieBaseObj.axieClass.Equals(axieClass.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // The data is converted into a new ScriptableObject instance, which is then
                // cached.
                axieBase = axieBaseObj.ConvertToBase(ScriptableObject.CreateInstance<AxieBase>());
                instance.axieBaseMap[axieClass] = axieBase;
                return axieBase;
            }
        }
        return null;
    }

    public static PartBase GetPartBase(string partId)
    {
        // The guard keeps null out of the dictionary, whose TryGetValue throws on a null key.
        if (partId == null)
            return null;
        PartBase partBase;
        if (instance.partBaseMap.TryGetValue(partId, out partBase))
            return partBase;
        foreach (PartBaseObj partBaseObj in instance.database.partBaseObjList)
        {
            if (partBaseObj.partId == partId)
            {
                // Cached like class bases; unknown ids are not cached and are searched again each
                // call.
                partBase = partBaseObj.ConvertToBase();
                instance.partBaseMap[partId] = partBase;
                return partBase;
            }
        }
        return null;
    }

    // The base parts: each part at its first evolution stage.
    public static List<PartBase> GetOriginalPartBaseList()
    {
        List<PartBase> partBaseList = new List<PartBase>();
        foreach (PartBaseObj partBaseObj in instance.database.partBaseObjList)
        {
            // A part is kept when GetPartId with stage 1 gives back its own id.
            if (SkillDescHelper.GetPartId(partBaseObj.partId, 1).Equals(partBaseObj.partId))
                partBaseList.Add(GetPartBase(partBaseObj.partId));
        }
        return partBaseList;
    }

    // A new skill each time: a part's skill keeps its own battle state.
    public static AxieSkillBase GetAxieSkillBase(PartBase partBase, int level)
    {
        if (partBase == null)
            return null;
        foreach (AxieSkillBaseObj axieSkillBaseObj in instance.database.axieSkillBaseObjList)
        {
            // The first entry with the same part id and this exact level is used. A level with no
            // entry returns null.
            if (axieSkillBaseObj.partId == partBase.partId && axieSkillBaseObj.level == level)
                return axieSkillBaseObj.ConvertToBase(partBase);
        }
        return null;
    }

    public static Sprite GetPartGemSprite(AxieClass axieClass)
    {
        // Loads the item sprite named "Gem" followed by the enum name of the class.
        return ResourceHelper.LoadItemSprite("Gem" + axieClass.ToString());
    }

    public static int GetMaxLevel()
    {
        // One more than the number of table entries: with 29 entries the max level is 30.
        return instance.database.axieExpTable.Count + 1;
    }

    public static int GetExpRequired(int levelIndex)
    {
        // The level index is clamped by GetTableValue, so indexes past either end read the first
        // or last entry.
        return GetTableValue(instance.database.axieExpTable, levelIndex);
    }

    public static int GetMaxPartLevel()
    {
        return instance.database.partExpTable.Count + 1;
    }

    public static int GetPartExpRequired(int levelIndex)
    {
        return GetTableValue(instance.database.partExpTable, levelIndex);
    }

    public static int GetSeasonExpRequired(int seasonLevel)
    {
        return GetTableValue(instance.database.seasonExpTable, seasonLevel);
    }

    private static int GetTableValue(List<int> table, int index)
    {
        // An empty table gives 0. With 5 entries, index -1 reads entry 0 and index 9 reads entry
        // 4.
        if (table.Count == 0)
            return 0;
        return table[Mathf.Clamp(index, 0, table.Count - 1)];
    }

    // ---- spirit and morph ----

    private static SpiritGradeBaseObj GetSpiritGradeBase(int grade, int tier)
    {
        foreach (SpiritGradeBaseObj spiritGradeBase in instance.database.spiritGradeBaseObjList)
        {
            // A row is matched on both grade and tier; the first match wins.
            if (spiritGradeBase.grade == grade && spiritGradeBase.tier == tier)
                return spiritGradeBase;
        }
        return null;
    }

    public static int GetMaxSpiritGrade()
    {
        // Gives 0 when there are no spirit grade rows.
        int maxGrade = 0;
        foreach (SpiritGradeBaseObj spiritGradeBase in instance.database.spiritGradeBaseObjList)
            maxGrade = Mathf.Max(maxGrade, spiritGradeBase.grade);
        return maxGrade;
    }

    public static int GetSpiritStoneRequired(int spiritGrade, int tier)
    {
        SpiritGradeBaseObj spiritGradeBase = GetSpiritGradeBase(spiritGrade, tier);
        return spiritGradeBase != null ? spiritGradeBase.spiritStoneRequired : 0;
    }

    public static int GetSpiritShardRequired(int spiritGrade)
    {
        // The shard cost is read from the row of tier 0 only, whatever the axie's tier.
        SpiritGradeBaseObj spiritGradeBase = GetSpiritGradeBase(spiritGrade, 0);
        return spiritGradeBase != null ? spiritGradeBase.spiritShardRequired : 0;
    }

    public static int GetMorphPartCount(int spiritGrade, int tier)
    {
        SpiritGradeBaseObj spiritGradeBase = GetSpiritGradeBase(spiritGrade, tier);
        return spiritGradeBase != null ? spiritGradeBase.morphPartCount : 0;
    }

    public static int GetAxieMorphedPartCount(Axie axie)
    {
        int count = 0;
        // A part counts as morphed when its morphPartId is not blank.
        foreach (Part part in axie.parts)
        {
            if (StringUtil.IsNotBlank(part.morphPartId))
                count++;
        }
        return count;
    }

    public static int GetMorphPartSpiritStoneRequired()
    {
        return instance.database.morphPartSpiritStoneRequired;
    }

    // Transfusion swaps the spirit grades of two axies: each grade is then worth the stones of the other
    // axie's tier. Above zero the swap costs that many stones, below zero it gives them back.
    public static int GetDeltaSpiritStone(int fromSpiritGrade, int toSpiritGrade, int fromTier, int toTier)
    {
        // Worked case: tier A costs 10 stones per grade and tier B costs 20. The from axie is
        // grade 2 on tier A and the to axie is grade 1 on tier B. Before the swap the grades hold
        // 20 + 20 = 40 stones. After it, grade 2 on tier B is worth 40 and grade 1 on tier A is
        // worth 10, so 50. The result is 10.
        int before = GetSpiritStoneInvested(fromSpiritGrade, fromTier) + GetSpiritStoneInvested(toSpiritGrade, toTier);
        int after = GetSpiritStoneInvested(fromSpiritGrade, toTier) + GetSpiritStoneInvested(toSpiritGrade, fromTier);
        return after - before;
    }

    private static int GetSpiritStoneInvested(int spiritGrade, int tier)
    {
        int total = 0;
        // The grades run from 0 up to but not including spiritGrade, so reaching grade 3 sums the
        // costs of grades 0, 1 and 2. A missing row adds 0.
        for (int grade = 0; grade < spiritGrade; grade++)
            total += GetSpiritStoneRequired(grade, tier);
        return total;
    }

    // ---- stages, monsters, starter axies, gyms, lands, accessories ----

    public static AxieStage GetAxieStage(int stageNo)
    {
        foreach (AxieStage axieStage in instance.database.axieStageList)
        {
            // The first stage with this number is returned, and its monsters are linked again on
            // every call.
            if (axieStage.stageNo == stageNo)
            {
                FetchDatabase(axieStage.monsters); // the stage's monsters, linked to their bases as the account's axies are
                return axieStage;
            }
        }
        return null;
    }

    public static int GetMaxStageLevel()
    {
        // Gives 0 when there are no stages.
        int maxStage = 0;
        foreach (AxieStage axieStage in instance.database.axieStageList)
            maxStage = Mathf.Max(maxStage, axieStage.stageNo);
        return maxStage;
    }

    public static int GetStageGroupCount()
    {
        return instance.database.stageGroupCount;
    }

    public static string GetMonsterBriefListResponse()
    {
        // Builds the same JSON shape as a brief-list answer, with only data set to the monster
        // list.
        GetAxieBriefListResponse response = new GetAxieBriefListResponse();
        response.data = instance.database.monsterList;
        return JsonUtility.ToJson(response);
    }

    public static ChimeraMap GetChimera(string image)
    {
        foreach (ChimeraMap chimeraMap in instance.database.chimeraMapList)
        {
            if (chimeraMap.image == image)
                return chimeraMap;
        }
        return null;
    }

    public static List<TeamObj> GetTeamList()
    {
        return instance.database.teamObjList;
    }

    public static StarterAxies GetStarterAxies()
    {
        StarterAxies starterAxies = new StarterAxies();
        // The wrapper is new on each call, but items is the database's own list, so changes to it
        // change the database.
        starterAxies.items = instance.database.starterAxieObjList;
        return starterAxies;
    }

    public static bool IsStarterAxie(string axieId)
    {
        foreach (StarterAxieObj starterAxie in instance.database.starterAxieObjList)
        {
            // The axie id is matched against each starter's cache id.
            if (starterAxie.starterAxieAxieCacheId == axieId)
                return true;
        }
        return false;
    }

    public static List<StarterAxieObj> GetStarterAxieListByStageUnlock(int stageNo)
    {
        List<StarterAxieObj> starterAxieList = new List<StarterAxieObj>();
        foreach (StarterAxieObj starterAxie in instance.database.starterAxieObjList)
        {
            if (starterAxie.stageUnlock == stageNo)
                starterAxieList.Add(starterAxie);
        }
        return starterAxieList;
    }

    // Gym levels start at 1.
    public static GymBaseObj GetGymBase(int level)
    {
        List<GymBaseObj> gymBaseObjList = instance.database.gymBaseObjList;
        // Level 1 reads index 0. Level 0, negative levels or levels past the list give null.
        return level >= 1 && level <= gymBaseObjList.Count ? gymBaseObjList[level - 1] : null;
    }

    public static LandBaseObj GetLandBaseByKey(string key)
    {
        foreach (LandBaseObj landBase in instance.database.landBaseObjList)
        {
            if (landBase.key == key)
                return landBase;
        }
        return null;
    }

    public static AccessoryBaseObj GetAccessoryBaseByKey(string key)
    {
        foreach (AccessoryBaseObj accessoryBase in instance.database.accessoryBaseObjList)
        {
            if (accessoryBase.key == key)
                return accessoryBase;
        }
        return null;
    }

    // ---- items ----

    public static ItemBaseObj GetItemBaseById(string id)
    {
        foreach (ItemBaseObj itemBase in instance.database.itemBaseObjList)
        {
            // These lookups scan the whole list and return the first match, so any duplicates
            // after it are never seen.
            if (itemBase.id == id)
                return itemBase;
        }
        return null;
    }

    public static ItemBaseObj GetItemBaseByName(string name)
    {
        foreach (ItemBaseObj itemBase in instance.database.itemBaseObjList)
        {
            if (itemBase.name == name)
                return itemBase;
        }
        return null;
    }

    public static ItemBaseObj GetItemBaseByType(string type)
    {
        foreach (ItemBaseObj itemBase in instance.database.itemBaseObjList)
        {
            // Returns the first item base of that type, not all of them.
            if (itemBase.type == type)
                return itemBase;
        }
        return null;
    }

    public static List<ItemBaseObj> GetItemBaseListByType(ItemBaseType type)
    {
        List<ItemBaseObj> itemBaseList = new List<ItemBaseObj>();
        foreach (ItemBaseObj itemBase in instance.database.itemBaseObjList)
        {
            if (itemBase.type == type.ToString())
                itemBaseList.Add(itemBase);
        }
        return itemBaseList;
    }

    public static string GetItemRankName(int rank)
    {
        // Rank 1 gives "Common" and rank 5 gives "Mythic". Ranks of 0 or less clamp to "Common",
        // and ranks of 6 or more clamp to "Mythic".
        return ITEM_RANK_NAMES[Mathf.Clamp(rank - 1, 0, ITEM_RANK_NAMES.Length - 1)];
    }

    public static Sprite GetItemRankSprite(int rank)
    {
        return ResourceHelper.LoadItemSprite("Rank" + GetItemRankName(rank));
    }

    // 0 stands for all categories.
    public static int GetItemCategoryIndexByName(string category)
    {
        ItemCategory itemCategory;
        // The name is matched case-sensitively. The category whose enum value is 0 maps to 1, so
        // any unknown name falls to 0.
        return Enum.TryParse(category, out itemCategory) ? (int)itemCategory + 1 : 0;
    }

    // The item types the marketplace lists, from 1 (0 stands for all).
    private static List<string> GetListableItemTypes()
    {
        List<string> types = new List<string>();
        // The empty string holds index 0 so that real types start at 1.
        types.Add("");
        foreach (ItemBaseObj itemBase in instance.database.itemBaseObjList)
        {
            // Types appear in the order their first listable item comes, each once. Only items
            // with listable above 0 count.
            if (itemBase.listable > 0 && !types.Contains(itemBase.type))
                types.Add(itemBase.type);
        }
        return types;
    }

    public static string GetListableItemTypeNameByIndex(int index)
    {
        List<string> types = GetListableItemTypes();
        // An index out of range gives "", the same as all types.
        return index >= 0 && index < types.Count ? types[index] : "";
    }

    public static int GetListableItemTypeIndexByName(string type)
    {
        // IndexOf gives -1 for an unknown type, which is raised to 0. "" also maps to 0.
        return Mathf.Max(0, GetListableItemTypes().IndexOf(type));
    }

    public static int GetMinPriceDelta()
    {
        return instance.database.minPriceDelta;
    }

    // Null when the scroll has no bases.
    public static List<ScrollBaseObj> GetScrollBasesByName(string name)
    {
        List<ScrollBaseObj> scrollBaseList = new List<ScrollBaseObj>();
        foreach (ScrollBaseObj scrollBase in instance.database.scrollBaseObjList)
        {
            if (scrollBase.name == name)
                scrollBaseList.Add(scrollBase);
        }
        // Callers get null, not an empty list, when no scroll has this name.
        return scrollBaseList.Count > 0 ? scrollBaseList : null;
    }

    public static int GetScrollMergeSpiritDustRequired()
    {
        return instance.database.scrollMergeSpiritDustRequired;
    }

    public static int GetScrollMergeShardRequired()
    {
        return instance.database.scrollMergeShardRequired;
    }

    // ---- metas ----

    // The metas that can be crafted: the lowest grade of each type (upgrades make the others), and the essence recipes.
    public static List<MetaBaseObj> GetCraftableMetaBaseList()
    {
        List<MetaBaseObj> metaBaseList = new List<MetaBaseObj>();
        foreach (MetaBaseObj metaBase in instance.database.metaBaseObjList)
        {
            // A grade is included when no base of its type has the grade just below it. With
            // grades 1, 2 and 4, both 1 and 4 are included.
            if (metaBase.type == "Essence" || GetMetaBaseByTypeAndGrade(metaBase.type, metaBase.grade - 1) == null)
                metaBaseList.Add(metaBase);
        }
        return metaBaseList;
    }

    public static MetaBaseObj GetMetaBaseByTypeAndGrade(string type, int grade)
    {
        foreach (MetaBaseObj metaBase in instance.database.metaBaseObjList)
        {
            if (metaBase.type == type && metaBase.grade == grade)
                return metaBase;
        }
        return null;
    }

    public static int GetMaxMetaGrade()
    {
        // Gives 0 when there are no metas.
        int maxGrade = 0;
        foreach (MetaBaseObj metaBase in instance.database.metaBaseObjList)
            maxGrade = Mathf.Max(maxGrade, metaBase.grade);
        return maxGrade;
    }

    // ---- primal cores ----

    // A new core each time (callers set its enchant), holding one effect.
    public static PrimalCoreObj GetPrimalCoreFromEffectBaseId(string primalEffectBaseId)
    {
        foreach (PrimalEffectBaseObj primalEffectBase in instance.database.primalEffectBaseObjList)
        {
            if (primalEffectBase.id != primalEffectBaseId)
                continue;
            // Each call builds a new core. The effect is a new object with four fields copied, but
            // the core base below is the database's own object.
            PrimalCoreObj primalCoreObj = new PrimalCoreObj();
            PrimalEffectBaseObj effect = new PrimalEffectBaseObj();
            effect.id = primalEffectBase.id;
            effect.primalEffectType = primalEffectBase.primalEffectType;
            effect.factor = primalEffectBase.factor;
            effect.primalEffectBasePrimalCoreBaseId = primalEffectBase.primalEffectBasePrimalCoreBaseId;
            primalCoreObj.primalEffectBases.Add(effect);
            foreach (PrimalCoreBaseObj primalCoreBase in instance.database.primalCoreBaseObjList)
            {
                // The loop does not stop at the first hit, so the last matching core base wins.
                // With no match, primalCoreBase is left as the new object's default.
                if (primalCoreBase.id == primalEffectBase.primalEffectBasePrimalCoreBaseId)
                    primalCoreObj.primalCoreBase = primalCoreBase;
            }
            return primalCoreObj;
        }
        return null;
    }

    public static PrimalEnchantBaseObj GetPrimalEnchantBasesByUniqueKey(string uniqueKey)
    {
        foreach (PrimalEnchantBaseObj primalEnchantBase in instance.database.primalEnchantBaseObjList)
        {
            if (primalEnchantBase.uniqueKey == uniqueKey)
                return primalEnchantBase;
        }
        return null;
    }

    public static int GetMaxPrimalGrade()
    {
        // Each table entry is the dust for one grade step, so the number of entries is the highest
        // grade.
        return instance.database.primalUpgradeDustTable.Count;
    }

    public static int GetPrimalUpgradeTotalDustRequired(int currentGrade, int gradesToAdd)
    {
        List<int> table = instance.database.primalUpgradeDustTable;
        int total = 0;
        // Worked case: currentGrade 2 with gradesToAdd 3 sums table[2] + table[3] + table[4]. The
        // sum stops early at the end of the table.
        for (int grade = currentGrade; grade < currentGrade + gradesToAdd && grade < table.Count; grade++)
            total += table[grade];
        return total;
    }

    // A reset gives back the dust spent on the grades.
    public static int GetPrimalResetDustObtained(int grade)
    {
        // For grade 3 this gives table[0] + table[1] + table[2].
        return GetPrimalUpgradeTotalDustRequired(0, grade);
    }

    // ---- quests, seasons, news, offers, profile icons ----

    public static List<string> GetQuestTypes()
    {
        List<string> types = new List<string>();
        foreach (QuestBaseObj questBase in instance.database.questBaseObjList)
        {
            // Types are listed once each, in the order they first appear.
            if (!types.Contains(questBase.type))
                types.Add(questBase.type);
        }
        return types;
    }

    public static List<QuestBaseObj> GetQuestBaseListByType(string type)
    {
        List<QuestBaseObj> questBaseList = new List<QuestBaseObj>();
        foreach (QuestBaseObj questBase in instance.database.questBaseObjList)
        {
            if (questBase.type == type)
                questBaseList.Add(questBase);
        }
        // Sorted by sequence, ascending. List.Sort is not stable, so entries with equal sequences
        // may come in any order.
        questBaseList.Sort((x, y) => x.sequence.CompareTo(y.sequence));
        return questBaseList;
    }

    private static List<string> GetQuestCategories()
    {
        // The list is rebuilt on each call in first-appearance order. The index and name lookups
        // below rely on this same order.
        List<string> categories = new List<string>();
        foreach (QuestBaseObj questBase in instance.database.questBaseObjList)
        {
            if (!categories.Contains(questBase.category))
                categories.Add(questBase.category);
        }
        return categories;
    }

    public static int GetQuestCategoryListCount()
    {
        return GetQuestCategories().Count;
    }

    public static int GetQuestCategoryIndexByName(string category)
    {
        // Gives -1 for an unknown category.
        return GetQuestCategories().IndexOf(category);
    }

    public static string GetQuestCategoryByIndex(int index)
    {
        List<string> categories = GetQuestCategories();
        return index >= 0 && index < categories.Count ? categories[index] : "";
    }

    public static List<SeasonEntryObj> GetSeasonList()
    {
        return instance.database.seasonEntryObjList;
    }

    public static SeasonEntryObj GetActiveSeason()
    {
        foreach (SeasonEntryObj season in instance.database.seasonEntryObjList)
        {
            // The first season whose active flag equals 1; null when none is active.
            if (season.active == 1)
                return season;
        }
        return null;
    }

    public static List<NewsEntryObj> GetNewsList()
    {
        return instance.database.newsEntryObjList;
    }

    public static List<OfferBaseObj> GetOfferList()
    {
        return instance.database.offerBaseObjList;
    }

    public static OfferBaseObj GetSingleOfferBaseByItemBaseId(string itemBaseId)
    {
        foreach (OfferBaseObj offerBase in instance.database.offerBaseObjList)
        {
            // The first offer whose item base id matches.
            if (itemBaseId == offerBase.offerBaseItemBaseId)
                return offerBase;
        }
        return null;
    }

    // The shop tabs are the offer categories in the order they first come.
    public static int GetShopCategoryIndexByName(string category)
    {
        List<string> categories = new List<string>();
        foreach (OfferBaseObj offerBase in instance.database.offerBaseObjList)
        {
            if (!categories.Contains(offerBase.category))
                categories.Add(offerBase.category);
        }
        // Gives -1 for a category no offer has.
        return categories.IndexOf(category);
    }

    public static ProfileIconBaseObj GetProfileIconById(string profileIconId)
    {
        foreach (ProfileIconBaseObj profileIconBase in instance.database.profileIconBaseObjList)
        {
            if (profileIconBase.profileIconId == profileIconId)
                return profileIconBase;
        }
        return null;
    }

    // The icons every player has.
    public static List<ProfileIconBaseObj> GetGlobalProfileIconList()
    {
        List<ProfileIconBaseObj> profileIconList = new List<ProfileIconBaseObj>();
        foreach (ProfileIconBaseObj profileIconBase in instance.database.profileIconBaseObjList)
        {
            // Only icons whose global flag is above 0 are kept.
            if (profileIconBase.global > 0)
                profileIconList.Add(profileIconBase);
        }
        return profileIconList;
    }

    public static List<ProfileIconBaseObj> GetGlobalAndAccountProfileIconList()
    {
        List<ProfileIconBaseObj> profileIconList = GetGlobalProfileIconList();
        // The account's icons are added after the global ones. Unknown ids are skipped, and since
        // both lists hold the same database objects, Contains stops an icon from being listed
        // twice.
        foreach (AccountProfileIconObj accountProfileIcon in AxieSessionHelper.GetAccountProfileIcons())
        {
            ProfileIconBaseObj profileIconBase = GetProfileIconById(accountProfileIcon.profileIconId);
            if (profileIconBase != null && !profileIconList.Contains(profileIconBase))
                profileIconList.Add(profileIconBase);
        }
        return profileIconList;
    }

    // ---- filters: labels with "All" first, and the value of each index (index 0: no filter) ----

    private static string[] GetEnumFilters<T>() where T : struct, Enum
    {
        // "All" comes first, then the enum names in the order Enum.GetNames gives them, leaving
        // out "None".
        List<string> filters = new List<string>();
        filters.Add("All");
        foreach (string name in Enum.GetNames(typeof(T)))
        {
            if (!name.Equals("None"))
                filters.Add(name);
        }
        return filters.ToArray();
    }

    private static T GetEnumFilterValue<T>(int index) where T : struct, Enum
    {
        string[] filters = GetEnumFilters<T>();
        // Index 0 or an index out of range parses "None", so every enum used here must declare a
        // None member.
        return (T)Enum.Parse(typeof(T), index > 0 && index < filters.Length ? filters[index] : "None");
    }

    public static string[] GetClassFilters()
    {
        return GetEnumFilters<AxieClass>();
    }

    public static string[] GetLevelFilters()
    {
        List<string> filters = new List<string>();
        filters.Add("All");
        // "All" comes first, then each level from 1 to GetMaxLevel.
        for (int level = 1; level <= GetMaxLevel(); level++)
            filters.Add(level.ToString());
        return filters.ToArray();
    }

    public static string[] GetPartClassFilters()
    {
        return GetEnumFilters<AxieClass>();
    }

    public static AxieClass GetPartClassFilterValue(int index)
    {
        return GetEnumFilterValue<AxieClass>(index);
    }

    public static string[] GetPartTypeFilters()
    {
        return GetEnumFilters<PartType>();
    }

    public static PartType GetPartTypeFilterValue(int index)
    {
        return GetEnumFilterValue<PartType>(index);
    }

    public static string[] GetPartStageFilters()
    {
        // These labels are fixed. The stage value equals the index, so 0 is all, 1 is stage 1 and
        // 2 is stage 2.
        return PART_STAGE_FILTERS;
    }

    public static int GetPartStageFilterValue(int index)
    {
        return index;
    }

    public static string[] GetActiveFilters()
    {
        return GetEnumFilters<ActiveSkillEffectType>();
    }

    public static ActiveSkillEffectType GetActiveFilterValue(int index)
    {
        return GetEnumFilterValue<ActiveSkillEffectType>(index);
    }

    public static string[] GetPassiveFilters()
    {
        return GetEnumFilters<PassiveSkillEffectType>();
    }

    public static PassiveSkillEffectType GetPassiveFilterValue(int index)
    {
        return GetEnumFilterValue<PassiveSkillEffectType>(index);
    }

    public static string[] GetTriggerEventFilters()
    {
        return GetEnumFilters<TriggerEventType>();
    }

    public static TriggerEventType GetTriggerEventFilterValue(int index)
    {
        return GetEnumFilterValue<TriggerEventType>(index);
    }

    public static string[] GetTriggerEffectFilters()
    {
        return GetEnumFilters<ActiveSkillEffectType>();
    }

    public static ActiveSkillEffectType GetTriggerEffectFilterValue(int index)
    {
        return GetEnumFilterValue<ActiveSkillEffectType>(index);
    }

    public static string[] GetPrimalEffectFilters()
    {
        return GetEnumFilters<PrimalEffectType>();
    }

    public static PrimalEffectType GetPrimalEffectFilterValue(int index)
    {
        return GetEnumFilterValue<PrimalEffectType>(index);
    }

    public static string[] GetMetaEffectFilters()
    {
        return GetEnumFilters<MetaTraitType>();
    }

    public static MetaTraitType GetMetaEffectFilterValue(int index)
    {
        return GetEnumFilterValue<MetaTraitType>(index);
    }

    // The meta types (not the essence recipes).
    public static string[] GetMetaTypeFilters()
    {
        List<string> filters = new List<string>();
        filters.Add("All");
        foreach (MetaBaseObj metaBase in instance.database.metaBaseObjList)
        {
            // Essence is left out, and each type is listed once in first-appearance order.
            if (metaBase.type != "Essence" && !filters.Contains(metaBase.type))
                filters.Add(metaBase.type);
        }
        return filters.ToArray();
    }

    public static string GetMetaTypeFilterValue(int index)
    {
        string[] filters = GetMetaTypeFilters();
        // Index 0 or an index out of range gives "", meaning no type filter.
        return index > 0 && index < filters.Length ? filters[index] : "";
    }

    public static int GetMetaGradeFilterValue(int index)
    {
        // The grade equals the index, and 0 means all grades.
        return index;
    }

    // The tiers of the core bases in order; the first tier has no suffix.
    private static List<string> GetPrimalTiers()
    {
        // Each core base is wrapped in a throwaway core only to read its tier through GetTier and
        // GetTierInt.
        List<PrimalCoreObj> primalCores = new List<PrimalCoreObj>();
        foreach (PrimalCoreBaseObj primalCoreBase in instance.database.primalCoreBaseObjList)
        {
            PrimalCoreObj primalCoreObj = new PrimalCoreObj();
            primalCoreObj.primalCoreBase = primalCoreBase;
            primalCores.Add(primalCoreObj);
        }
        // Sorting by the tier number first makes the distinct tiers below come out in ascending
        // order.
        primalCores.Sort((x, y) => x.GetTierInt().CompareTo(y.GetTierInt()));
        List<string> tiers = new List<string>();
        foreach (PrimalCoreObj primalCoreObj in primalCores)
        {
            if (!tiers.Contains(primalCoreObj.GetTier()))
                tiers.Add(primalCoreObj.GetTier());
        }
        return tiers;
    }

    public static string[] GetPrimalTierFilters()
    {
        List<string> filters = new List<string>();
        filters.Add("All");
        foreach (string tier in GetPrimalTiers())
            filters.Add(tier.Equals("") ? "I" : tier);
        return filters.ToArray();
    }

    public static string GetPrimalTierFilterValue(int index)
    {
        List<string> tiers = GetPrimalTiers();
        // The index is shifted by one to step over "All": index 1 reads tiers[0], and index 0
        // gives "".
        return index > 0 && index <= tiers.Count ? tiers[index - 1] : "";
    }

    public static string[] GetPrimalGradeFilters()
    {
        List<string> filters = new List<string>();
        filters.Add("All");
        // The labels run from "+0" to the max grade, so there are max grade + 1 entries after
        // "All".
        for (int grade = 0; grade <= GetMaxPrimalGrade(); grade++)
            filters.Add("+" + grade);
        return filters.ToArray();
    }

    public static int GetPrimalGradeFilterValue(int index)
    {
        // Index 1 maps to grade 0. Index 0, the "All" entry, maps to -1.
        return index - 1;
    }
}
