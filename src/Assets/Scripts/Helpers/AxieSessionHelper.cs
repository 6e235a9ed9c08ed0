/*
 * Keeps the player's session state in one MonoBehaviour singleton that stays alive across scene
 * loads. The static getters and setters all dereference instance, so Awake must have run before
 * any of them is called. Wallet, teams, axies and items live only in memory, while settings, the
 * collect time, tokens and fallback team choices are also written to PlayerPrefs and read back on
 * each get. SetAccountItemsList indexes account items by item base id and by item type, and the
 * primal core and meta crystal views are built from those indexes and cached. Team editing works
 * on copies: SetCurrentEditTeam snapshots a team into an edit copy and a revert copy, the slot
 * setters rewrite the edit copy's comma-separated fields, and IsCurrentEditTeamDirty compares the
 * two copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AxieSessionHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and read by every static accessor. It is null until then, so calling
    /// any static method earlier throws a NullReferenceException.
    /// </summary>
    public static AxieSessionHelper instance = null;

    /// <summary>
    /// Current battle mode. Each of the SetWildHunt, SetDojo, SetArena, SetSparDojo and
    /// SetSparArena methods overwrites it with one value, so only the matching Is* check is true at
    /// a time.
    /// </summary>
    public BattleType battleType;
    /// <summary>
    /// Server-provided settings list. The setting readers below fall back to fixed defaults
    /// whenever it is null or has no items.
    /// </summary>
    public SettingList clientSettings;
    public TeamSetupObj dojoOffTeam;
    public TeamSetupObj updatedTeam;
    public string soloAxieId;
    /// <summary>
    /// Mirror of the NEWS_SEQ PlayerPrefs key; GetNewsSequence overwrites it from storage on every
    /// call.
    /// </summary>
    public int newsSequence;
    public bool loggedIn;
    /// <summary>
    /// shake, fastMode, autoBattle and autoRetry cache PlayerPrefs values. Their getters reload
    /// from storage each time, so a value assigned directly to the field, without its setter, is
    /// lost on the next get.
    /// </summary>
    public bool shake;
    public bool fastMode;
    public bool autoBattle;
    public int autoRetry;
    /// <summary>
    /// Cached copy of the accessToken key. Unlike the flag getters, a missing key leaves this
    /// in-memory value unchanged instead of resetting it.
    /// </summary>
    public string accessToken;
    public string transactionId;
    public ArenaProfileObj offArenaProfile;
    public ArenaProfileObj defArenaProfile;
    /// <summary>
    /// Starts at -1 and only changes through SetBaseLoadedVersion.
    /// </summary>
    public int baseLoadedVersion = -1;
    public string accountWalletId;
    public string tracker;
    public string ssoClient;
    /// <summary>
    /// Minutes after the last collect before IsTimeToCollect returns true; 240 minutes is four
    /// hours.
    /// </summary>
    public static int AUTO_COLLECT_DELAY_MINS = 240;
    /// <summary>
    /// Minutes after the last collect before IsAllowedToCollect returns true.
    /// </summary>
    public static int MANUAL_COLLECT_DELAY_MINS = 5;

    public AccountWalletObj accountWallet;
    public AxieStage axieStage;
    public BattleSessionObj battleSession;
    public List<ModeBaseObj> modes;
    public List<AccountProfileIconObj> accountProfileIconList;
    /// <summary>
    /// Item base id to items grouping, rebuilt by SetAccountItemsList and null until its first
    /// call. Quantity lookups by base read only the first item in each list.
    /// </summary>
    public Dictionary<string, List<AccountItemObj>> accountItemsListItemBaseIdMap;
    /// <summary>
    /// Item type name to items grouping, keyed by ItemBase.type. GetAccountItemByType and
    /// GetAccountItemsByType look it up with ItemBaseType.ToString().
    /// </summary>
    public Dictionary<string, List<AccountItemObj>> accountItemsListTypeMap;
    public List<AccountItemObj> accountItemsList;
    /// <summary>
    /// enlistedAxieIds is the committed set and editEnlistedAxieIds a working copy. Both are kept
    /// sorted so that IsEnlistAxieIdsEdited can compare them position by position.
    /// </summary>
    public List<string> enlistedAxieIds;
    public List<string> editEnlistedAxieIds;
    public List<Axie> fullAxieList;
    /// <summary>
    /// Caches derived from accountItemsList. SetAccountItemsList resets both, rebuilds only the
    /// primal core list, and leaves metas to GetMetaList or ReloadMetaList.
    /// </summary>
    public List<PrimalCoreObj> fullPrimalCoreList;
    public List<MetaObj> fullMetaList;
    public List<GymOwnerSessionObj> gymOwnerSessionList;
    public TeamSetupObj defaultTeam;
    /// <summary>
    /// currentEditTeam is the mutable copy of the team being edited; revertEditTeam keeps the same
    /// starting values untouched.
    /// </summary>
    public TeamSetupObj revertEditTeam;
    public TeamSetupObj currentEditTeam;
    public TeamSetupObj selectedTeam;
    public List<TeamSetupObj> teamList;
    /// <summary>
    /// Id lookup built together with teamList by SetTeamList.
    /// </summary>
    public Dictionary<string, TeamSetupObj> teamMap;
    public Axie bossAxie;
    /// <summary>
    /// Fallback default-team axie ids read from the PlayerPrefs keys axie1 to axie3. It is null
    /// when any of the three keys is missing.
    /// </summary>
    public string[] playerPrefsAxieIds;
    public string profileAxieId;
    public string profileIconId;
    public string sessionId;
    public string lastEvent;
    public int eventCount;
    public Axie trainingAxieRef;
    public Part trainingPartRef;
    public GymObj trainingGymRef;
    public OfferBaseObj purchaseOfferRef;
    public CompetitionObj competition;
    /// <summary>
    /// In-memory copy of LAST_COLLECT_TIMESTAMP, refreshed by every GetLastCollectTimestamp call.
    /// </summary>
    public long lastCollectTimestamp;

    void Awake()
    {
        // The first copy becomes the singleton and survives scene loads. Any copy created later
        // destroys its own GameObject, so the session already stored is never replaced.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public static bool IsAllowedToCollect()
    {
        long unixNow = DateUtil.GetCurrentUnixTimestamp();
        // Manual collection opens MANUAL_COLLECT_DELAY_MINS after the stored last collect. The
        // check is inclusive, so it is allowed at exactly that moment. With no stored timestamp
        // the base time is 0.
        long collectTimeStamp = DateUtil.AddMinutesToUnixTimestamp(GetLastCollectTimestamp(), MANUAL_COLLECT_DELAY_MINS);

        if (unixNow >= collectTimeStamp)
        {
            return true;
        }
        return false;
    }

    public static bool IsTimeToCollect()
    {
        long unixNow = DateUtil.GetCurrentUnixTimestamp();
        // Same comparison as IsAllowedToCollect with the longer AUTO_COLLECT_DELAY_MINS window, so
        // a collect at time T becomes due again 240 minutes later.
        long collectTimeStamp = DateUtil.AddMinutesToUnixTimestamp(GetLastCollectTimestamp(), AUTO_COLLECT_DELAY_MINS);

        if (unixNow >= collectTimeStamp)
        {
            return true;
        }
        return false;
    }

    public static long GetLastCollectTimestamp()
    {
        //playerprefs
        if (PlayerPrefs.HasKey("LAST_COLLECT_TIMESTAMP"))
        {
            // A missing key is first written as 0, so later calls take this parse path, and an
            // empty stored string also yields 0. long.Parse throws on any other text that is not a
            // number.
            string stamp = PlayerPrefs.GetString("LAST_COLLECT_TIMESTAMP");
            if (stamp != null && !stamp.Equals(""))
            {
                instance.lastCollectTimestamp = long.Parse(stamp);
            }
            else
            {
                instance.lastCollectTimestamp = 0;
            }
        }
        else
        {
            SetLastCollectTimestamp(0);
        }

        return instance.lastCollectTimestamp;
    }

    public static void SetLastCollectTimestamp(long timestamp)
    {
        instance.lastCollectTimestamp = timestamp;
        // Stored as a decimal string, which is the form GetLastCollectTimestamp parses back.
        PlayerPrefs.SetString("LAST_COLLECT_TIMESTAMP", timestamp + "");
    }
    
    public static int GetAvailableEnergy()
    {
        // Remaining energy is energyLimit minus today's dailyEnergyCount: a limit of 20 with 7
        // used gives 13. It needs a wallet with AccountStat set, and a count above the limit gives
        // a negative result.
        AccountWalletObj accountWallet = GetAccountWallet();
        int curEnergy = accountWallet.AccountStat.dailyEnergyCount;
        return accountWallet.energyLimit - curEnergy;
    }

    public static int GetAvailableExploreCount()
    {
        // Same pattern for explore: enlistLimit minus dailyExploreCount, so 5 minus 2 gives 3.
        AccountWalletObj accountWallet = GetAccountWallet();
        int curEnergy = accountWallet.AccountStat.dailyExploreCount;
        return accountWallet.enlistLimit - curEnergy;
    }

    public static void SetUpdatedTeam(TeamSetupObj updatedTeam)
    {
        instance.updatedTeam = updatedTeam;
    }
    
    public static TeamSetupObj GetUpdatedTeam()
    {
        return instance.updatedTeam;
    }

    public static void SetModes(List<ModeBaseObj> modes)
    {
        instance.modes = modes;
    }

    public static List<ModeBaseObj> GetModes()
    {
        return instance.modes;
    }

    public static void SetOffArenaProfile(ArenaProfileObj offArenaProfile)
    {
        instance.offArenaProfile = offArenaProfile;
    }

    public static ArenaProfileObj GetOffArenaProfile()
    {
        return instance.offArenaProfile;
    }

    public static void SetDefArenaProfile(ArenaProfileObj defArenaProfile)
    {
        instance.defArenaProfile = defArenaProfile;
    }

    public static ArenaProfileObj GetDefArenaProfile()
    {
        return instance.defArenaProfile;
    }

    public static bool GetResolveDNS()
    {
        //make default value as true
        if (!PlayerPrefs.HasKey("RESOLVEDNS"))
        {
            return true;
        }

        return (PlayerPrefs.GetInt("RESOLVEDNS") == 1);
    }

    public static bool GetShowStarterAxies()
    {
        if (PlayerPrefs.HasKey("STARTERAXIE"))
        {
            bool showStarterAxie = (PlayerPrefs.GetInt("STARTERAXIE") == 1);
            // A stored choice to hide starters is overridden when the player has fewer than three
            // non-starter axies. With two non-starters, for example, the flag is forced back to
            // true and saved. This needs fullAxieList to be set, because
            // GetAxieListWithoutStarterAxies iterates it.
            if (!showStarterAxie)
            {
                if (GetAxieListWithoutStarterAxies().Count < 3)
                {
                    SetShowStarterAxies(true);
                    return true;
                }
            }
            return showStarterAxie;
        }
        else
        {
            // The first call with no key saves the default of showing starters.
            SetShowStarterAxies(true);
        }
        return true;
    }

    public static void SetShowStarterAxies(bool showStarterAxies)
    {
        // Stored as 1 or 0, the form GetShowStarterAxies reads back.
        PlayerPrefs.SetInt("STARTERAXIE", showStarterAxies ? 1 : 0);
    }

    public static void SetAutoBattle(bool autoBattle)
    {
        instance.autoBattle = autoBattle;
        PlayerPrefs.SetInt("AUTOBATTLE", autoBattle ? 1 : 0);
    }

    public static bool GetAutoBattle()
    {
        // Always reloads from PlayerPrefs before returning, defaulting to false when the key is
        // absent.
        RetrieveAutoBattle();
        return instance.autoBattle;
    }

    private static void RetrieveAutoBattle()
    {
        instance.autoBattle = false;

        if (PlayerPrefs.HasKey("AUTOBATTLE"))
        {
            instance.autoBattle = (PlayerPrefs.GetInt("AUTOBATTLE") == 1);
        }
    }

    public static void SetAutoRetry(int autoRetry)
    {
        instance.autoRetry = autoRetry;
        // Stored as the raw integer count.
        PlayerPrefs.SetInt("AUTORETRY", autoRetry);
    }

    public static int GetAutoRetry()
    {
        // Reloads from storage, defaulting to 0 retries when the key was never set.
        RetrieveAutoRetry();
        return instance.autoRetry;
    }

    private static void RetrieveAutoRetry()
    {
        instance.autoRetry = 0;

        if (PlayerPrefs.HasKey("AUTORETRY"))
        {
            instance.autoRetry = PlayerPrefs.GetInt("AUTORETRY");
        }
    }

    public static void SetSSOClient(string ssoClient)
    {
        instance.ssoClient = ssoClient;
    }

    public static string GetSSOClient()
    {
        return instance.ssoClient;
    }

    public static void SetTracker(string tracker)
    {
        instance.tracker = tracker;
    }

    public static string GetSoloAxieId()
    {
        return instance.soloAxieId;
    }

    public static void SetSoloAxieId(string soloAxieId)
    {
        instance.soloAxieId = soloAxieId;
    }

    public static string GetTracker()
    {
        return instance.tracker;
    }

    public static void SetSessionId(string sessionId)
    {
        instance.sessionId = sessionId;
    }

    public static string GetSessionId()
    {
        return instance.sessionId;
    }

    public static void SetLastEvent(string lastEvent)
    {
        instance.lastEvent = lastEvent;
    }

    public static string GetLastEvent()
    {
        return instance.lastEvent;
    }

    public static void SetEventCount(int eventCount)
    {
        instance.eventCount = eventCount;
    }

    public static int GetEventCount()
    {
        return instance.eventCount;
    }

    public static void SetNewsSequence(int newsSequence)
    {
        instance.newsSequence = newsSequence;
        PlayerPrefs.SetInt("NEWS_SEQ", newsSequence);
    }

    public static int GetNewsSequence()
    {
        // Resets to 0 first, so a missing key yields 0 rather than the value from an earlier call.
        instance.newsSequence = 0;

        if (PlayerPrefs.HasKey("NEWS_SEQ"))
        {
            instance.newsSequence = PlayerPrefs.GetInt("NEWS_SEQ");
        }
        return instance.newsSequence;
    }

    public static string GetK()
    {
        return(PlayerPrefs.GetString("k"));
    }

    public static void SetFastMode(bool fastMode)
    {
        instance.fastMode = fastMode;
        PlayerPrefs.SetInt("FASTMODE", fastMode ? 1 : 0);
    }

    public static bool GetShakeMode()
    {
        RetrieveShakeMode();
        return instance.shake;
    }

    private static void RetrieveShakeMode()
    {
        // Shake defaults to on when never stored, while fast mode and auto battle default to off.
        instance.shake = true;

        if (PlayerPrefs.HasKey("SHAKE"))
        {
            instance.shake = (PlayerPrefs.GetInt("SHAKE") == 1);
        }
    }

    public static bool GetFastMode()
    {
        RetrieveFastMode();
        return instance.fastMode;
    }

    private static void RetrieveFastMode()
    {
        instance.fastMode = false;

        if (PlayerPrefs.HasKey("FASTMODE"))
        {
            instance.fastMode = (PlayerPrefs.GetInt("FASTMODE") == 1);
        }
    }

    public static void SetClientSettings(SettingList settingList)
    {
        instance.clientSettings = settingList;
    }

    public static long GetEventStart()
    {
        // Each setting reader needs a non-empty settings list. -999 is the no-value marker both
        // from the lookup and as this method's own fallback, so callers see -999 whether the list
        // is empty or the key is missing.
        if (instance.clientSettings != null && instance.clientSettings.items != null && instance.clientSettings.items.Count > 0)
        {
            long outValue = instance.clientSettings.GetLongValue(ClientSettingConstants.EVENT_START);

            if (outValue != -999)
            {
                return outValue;
            }
        }

        return -999;
    }

    public static long GetEventEnd()
    {
        if (instance.clientSettings != null && instance.clientSettings.items != null && instance.clientSettings.items.Count > 0)
        {
            long outValue = instance.clientSettings.GetLongValue(ClientSettingConstants.EVENT_END);

            if (outValue != -999)
            {
                return outValue;
            }
        }

        return -999;
    }

    public static bool ShouldDisplayEvent()
    {
        //check within event time
        long eventStart = GetEventStart();
        long eventEnd = GetEventEnd();
        // Both bounds must be set; the -999 marker is negative and fails this check. The window
        // includes its start and excludes its end: with start 100 and end 200, the event shows at
        // 100 and at 199 but not at 200.
        if (eventStart >= 0 && eventEnd >= 0)
        {
            long currentTime = DateUtil.GetCurrentUnixTimestamp();

            if (currentTime >= eventStart && eventEnd > currentTime)
            {
                return true;
            }
        }

        return false;
    }

    public static bool ShouldDisplayValor()
    {
        SeasonEntryObj season = AxieDatabaseHelper.GetActiveSeason();
        // Only an active season whose type begins with SeasonPass turns the valor display on; no
        // active season returns false.
        if (season != null && season.type.StartsWith("SeasonPass"))
        {
            return true;
        }

        return false;
    }
    
    public static int GetClientBaseVersion()
    {
        if (instance.clientSettings != null && instance.clientSettings.items != null && instance.clientSettings.items.Count > 0)
        {
            // A missing base version falls back to 99999 instead of passing the -999 marker on.
            int outValue = instance.clientSettings.GetIntValue(ClientSettingConstants.BASE_VERSION);

            if (outValue != -999)
            {
                return outValue;
            }
        }
        return 99999;

    }

    public static int GetClientMinVersion()
    {
        if (instance.clientSettings != null && instance.clientSettings.items != null && instance.clientSettings.items.Count > 0)
        {
            // Same 99999 fallback when the minimum version is not set.
            int outValue = instance.clientSettings.GetIntValue(ClientSettingConstants.MIN_VERSION);

            if (outValue != -999)
            {
                return outValue;
            }
        }

        return 99999;
    }

    public static int GetMaintenanceFlag()
    {
        if (instance.clientSettings != null && instance.clientSettings.items != null && instance.clientSettings.items.Count > 0)
        {
            // Without a configured value the maintenance flag reads as 0.
            int outValue = instance.clientSettings.GetIntValue(ClientSettingConstants.MAINTENANCE);

            if (outValue != -999)
            {
                return outValue;
            }
        }
        return 0;
    }

    public static string GetMaintenanceMessage()
    {
        if (instance.clientSettings != null && instance.clientSettings.items != null && instance.clientSettings.items.Count > 0)
        {
            string outValue = instance.clientSettings.GetStringValue(ClientSettingConstants.MAINTENANCE_MSG);

            // A non-null setting string is returned as is; null means no message.
            if (outValue != null)
            {
                return outValue;
            }
        }
        return null;
    }

    public static void SetBaseLoadedVersion(int baseLoadedVersion)
    {
        instance.baseLoadedVersion = baseLoadedVersion;
    }

    public static int GetBaseLoadedVersion()
    {
        return instance.baseLoadedVersion;
    }

    public static void SetAccountProfileIconList(List<AccountProfileIconObj> accountProfileIcons)
    {
        instance.accountProfileIconList = accountProfileIcons;
    }

    public static void SetAccountItemsList(List<AccountItemObj> accountItemsList)
    {
        // Both indexes are recreated from scratch, so groupings from an earlier list never
        // survive. The stored list is the caller's own object, not a copy.
        instance.accountItemsListItemBaseIdMap = new Dictionary<string, List<AccountItemObj>>();
        instance.accountItemsListTypeMap = new Dictionary<string, List<AccountItemObj>>();
        instance.accountItemsList = accountItemsList;

        foreach (AccountItemObj accountItemObj in accountItemsList)
        {
            // Items that share an item base id end up in one list in input order: two entries with
            // base id A give map[A] = [first, second], and quantity lookups then read only the
            // first.
            string itemBaseId = accountItemObj.accountItemItemBaseId;
            List<AccountItemObj> accountItemsListForItemBase;
            if (instance.accountItemsListItemBaseIdMap.ContainsKey(itemBaseId))
            {
                accountItemsListForItemBase = instance.accountItemsListItemBaseIdMap[itemBaseId];
            }
            else
            {
                accountItemsListForItemBase = new List<AccountItemObj>();
                instance.accountItemsListItemBaseIdMap.Add(itemBaseId, accountItemsListForItemBase);
            }
            accountItemsListForItemBase.Add(accountItemObj);

            //Added accountItemsListTypeMap because some same item types might not have the same itemBase id
            string itemType = accountItemObj.ItemBase.type;
            // Every item needs a non-null ItemBase, because its type supplies this second key.
            List<AccountItemObj> accountItemsListForItemType;
            if (instance.accountItemsListTypeMap.ContainsKey(itemType))
            {
                accountItemsListForItemType = instance.accountItemsListTypeMap[itemType];
            }
            else
            {
                accountItemsListForItemType = new List<AccountItemObj>();
                instance.accountItemsListTypeMap.Add(itemType, accountItemsListForItemType);
            }

            accountItemsListForItemType.Add(accountItemObj);
        }
        // Clearing both caches makes GetPrimalCoreList rebuild right away from the new type index.
        // Metas stay empty until GetMetaList or ReloadMetaList rebuilds them.
        instance.fullPrimalCoreList = new List<PrimalCoreObj>();
        instance.fullMetaList = new List<MetaObj>();
        GetPrimalCoreList();
    }
    
    public static List<AccountItemObj> GetOnSaleItemList()
    {
        List<AccountItemObj> onSaleItemList = new List<AccountItemObj>();

        foreach (AccountItemObj accountItemObj in GetAccountItemsList())
        {
            // Filters the live account item list through each item's IsOnSale; the list must
            // already be set by SetAccountItemsList.
            if (accountItemObj.IsOnSale())
            {
                onSaleItemList.Add(accountItemObj);
            }
        }

        return onSaleItemList;
    }

    public static List<AccountItemObj> GetListableItemList()
    {
        List<AccountItemObj> onSaleItemList = new List<AccountItemObj>();

        foreach (AccountItemObj accountItemObj in GetAccountItemsList())
        {
            // An item counts as listable when ItemBase.listable is positive.
            if (accountItemObj.ItemBase.listable > 0)
            {
                onSaleItemList.Add(accountItemObj);
            }
        }

        return onSaleItemList;
    }

    public static List<AccountItemObj> GetAccountItemsList()
    {
        return instance.accountItemsList;
    }

    public static int GetValidAccountItemsCount()
    {
        int validAccountItemsCount = 0;

        // Counts only entries with a positive quantity, so entries at zero are ignored; returns 0
        // before any item list is set.
        if (instance.accountItemsList != null)
        {
            foreach (AccountItemObj accountItemObj in instance.accountItemsList)
            {
                if (accountItemObj.quantity > 0)
                {
                    validAccountItemsCount++;
                }
            }
        }

        return validAccountItemsCount;
    }

    public static AccountItemObj GetAccountItemByType(ItemBaseType type)
    {
        // Uses the enum name as the type key and returns the first item of that type, or null when
        // the type has no items.
        if (!instance.accountItemsListTypeMap.ContainsKey(type.ToString()))
        {
            return null;
        }
        List<AccountItemObj> accountItemObjList = instance.accountItemsListTypeMap[type.ToString()];
        if (accountItemObjList.Count > 0)
        {
            return accountItemObjList[0];
        }
        return null;

    }

    public static List<AccountItemObj> GetAccountItemsByType(ItemBaseType type)
    {
        // Returns the index's own list when the type is present, so a caller that changes it also
        // changes the shared index. An absent type gets a fresh empty list.
        if (!instance.accountItemsListTypeMap.ContainsKey(type.ToString()))
        {
            return new List<AccountItemObj>();
        }
        return instance.accountItemsListTypeMap[type.ToString()];
    }

    public static AccountItemObj GetAccountItemById(string accountItemId)
    {
        List<AccountItemObj> accountItemList = instance.accountItemsList;
        // Linear scan by account item id; the first match wins.
        for (int i = 0; i < accountItemList.Count; i++)
        {
            if (accountItemList[i].id.Equals(accountItemId))
            {
                return accountItemList[i];
            }
        }
        return null;
    }

    public static int GetAccountItemQuantityByType(ItemBaseType type)
    {
        // Resolves the type to its item base through AxieDatabaseHelper, then reads the base-id
        // index rather than the type index, so only items of that exact base count. An unknown
        // type or a base with no items returns 0.
        ItemBaseObj itemBaseObj = AxieDatabaseHelper.GetItemBaseByType(type.ToString());

        if (itemBaseObj != null)
        {
            if (!instance.accountItemsListItemBaseIdMap.ContainsKey(itemBaseObj.id))
            {
                return 0;
            }
            List<AccountItemObj> accountItemObjList = instance.accountItemsListItemBaseIdMap[itemBaseObj.id];
            if (accountItemObjList.Count > 0)
            {
                return accountItemObjList[0].quantity;
            }
        }

        return 0;
    }

    public static void ReduceAccountItemQuantityByType(ItemBaseType type, int quantity)
    {
        ItemBaseObj itemBaseObj = AxieDatabaseHelper.GetItemBaseByType(type.ToString());

        // The item base must already be in the index, because the dictionary indexer throws
        // KeyNotFoundException otherwise. Only the first item of that base is reduced.
        List<AccountItemObj> accountItemObjList = instance.accountItemsListItemBaseIdMap[itemBaseObj.id];
        if (accountItemObjList.Count > 0)
        {
            int itemQuantity = accountItemObjList[0].quantity - quantity;
            accountItemObjList[0].quantity = itemQuantity;
        }
    }

    public static void ReduceAccountItemQuantityByItemBase(ItemBaseObj itemBase, int quantity)
    {
        // Same first-entry reduction, keyed directly by the given item base, which must already be
        // indexed.
        List<AccountItemObj> accountItemObjList = instance.accountItemsListItemBaseIdMap[itemBase.id];
        if (accountItemObjList.Count > 0)
        {
            int itemQuantity = accountItemObjList[0].quantity - quantity;
            accountItemObjList[0].quantity = itemQuantity;
        }
    }

    public static void AddAccountItemQuantity(List<AccountItemObj> addedAccountItemList)
    {
        foreach (AccountItemObj addedAccountItem in addedAccountItemList)
        {
            bool foundItem = false;
            // An item with a matching account item id has its quantity increased, so 3 held plus 2
            // received makes 5. Items with no match are appended as new entries.
            foreach (AccountItemObj existingAccountItem in instance.accountItemsList)
            {
                if (existingAccountItem.id.Equals(addedAccountItem.id))
                {
                    int newQuantity = existingAccountItem.quantity + addedAccountItem.quantity;
                    existingAccountItem.quantity = newQuantity;
                    foundItem = true;
                    break;
                }
            }

            if (!foundItem)
            {
                instance.accountItemsList.Add(addedAccountItem);
            }
        }

        // The rebuild is needed because appended items are not yet in either index, and the primal
        // core cache is derived from that index.
        SetAccountItemsList(instance.accountItemsList);
    }

    public static int GetAccountItemQuantityByItemBaseId(string itemBaseId)
    {
        if (!instance.accountItemsListItemBaseIdMap.ContainsKey(itemBaseId))
        {
            return 0;
        }
        // Quantity of the first item grouped under the given base id, or 0 when there is none.
        List<AccountItemObj> accountItemObjList = instance.accountItemsListItemBaseIdMap[itemBaseId];
        if (accountItemObjList.Count > 0)
        {
            return accountItemObjList[0].quantity;
        }

        return 0;
    }

    public static List<AccountProfileIconObj> GetAccountProfileIcons()
    {
        return instance.accountProfileIconList;
    }

    public static bool HasProfileIcon(string profileIconId)
    {
        // The icon list must have been set; the loop throws on null.
        foreach (AccountProfileIconObj accountProfileIcon in instance.accountProfileIconList)
        {
            if (accountProfileIcon.profileIconId.Equals(profileIconId))
            {
                return true;
            }
        }
        return false;
    }

    public static void SetAxieList(List<Axie> inAxieList)
    {
        instance.fullAxieList = inAxieList;
    }

    public static List<string> GetEditEnlistedAxieIds()
    {
        return instance.editEnlistedAxieIds;
    }

    public static void SetEnlistedAxies(List<Axie> enlistedAxies)
    {
        List<string> enlistedAxieIds = new List<string>();
        foreach (Axie axie in enlistedAxies)
        {
            enlistedAxieIds.Add(axie.id);
        }
        // Ids are sorted with string.CompareTo, so the committed list and the edit list share one
        // order.
        enlistedAxieIds.Sort((o1, o2) => o1.CompareTo(o2));
        instance.enlistedAxieIds = enlistedAxieIds;
    }

    public static void ResetEditEnlistedAxieIds()
    {
        List<string> editEnlistedAxieIds = new List<string>();
        // Copies the committed ids into a new list, discarding pending edits; SetEnlistedAxies
        // must have run first.
        foreach (string enlistedAxieId in instance.enlistedAxieIds)
        {
            editEnlistedAxieIds.Add(enlistedAxieId);
        }
        editEnlistedAxieIds.Sort((o1, o2) => o1.CompareTo(o2));
        instance.editEnlistedAxieIds = editEnlistedAxieIds;

    }

    public static bool AddAxieIdToEditEnlistedAxieIds(string axieId)
    {
        // Duplicates are rejected, and the list is sorted again after each change. The bool tells
        // the caller whether anything changed.
        if (!instance.editEnlistedAxieIds.Contains(axieId))
        {
            instance.editEnlistedAxieIds.Add(axieId);
            instance.editEnlistedAxieIds.Sort((o1, o2) => o1.CompareTo(o2));
            return true;
        }
        return false;
    }

    public static bool RemoveAxieIdFromEditEnlistedAxieIds(string axieId)
    {
        if (instance.editEnlistedAxieIds.Contains(axieId))
        {
            instance.editEnlistedAxieIds.Remove(axieId);
            instance.editEnlistedAxieIds.Sort((o1, o2) => o1.CompareTo(o2));
            return true;
        }
        return false;
    }

    public static bool IsEnlistAxieIdsEdited()
    {
        // Both lists are sorted, so comparing by position is the same as comparing as sets:
        // committed [a,b] and edit [a,c] differ at index 1. Any difference in length counts as
        // edited.
        if (instance.editEnlistedAxieIds.Count == instance.enlistedAxieIds.Count)
        {
            for (int i = 0; i < instance.editEnlistedAxieIds.Count; i++)
            {
                if (!instance.editEnlistedAxieIds[i].Equals(instance.enlistedAxieIds[i]))
                {
                    return true;
                }
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    public static List<Axie> GetAxieListWithoutStarterAxies()
    {
        List<Axie> nonStarterAxieList = new List<Axie>();
        foreach(Axie axie in instance.fullAxieList)
        {
            // Starter status comes from AxieDatabaseHelper.IsStarterAxie for each axie id.
            if (!AxieDatabaseHelper.IsStarterAxie(axie.id))
            {
                nonStarterAxieList.Add(axie);
            }
        }

        return nonStarterAxieList;
    }

    public static List<Axie> GetAxieList()
    {
        return instance.fullAxieList;
    }

    public static void UpdateShardSpent(int totalShard)
    {
        // Spending is recorded in all three stat windows and then subtracted from the balance.
        // Spending 50 with 200 shards raises each spend counter by 50 and leaves 150.
        instance.accountWallet.AccountStat.dailySpendShard += totalShard; //for shard deduction. primal cores
        instance.accountWallet.AccountStat.weeklySpendShard += totalShard;
        instance.accountWallet.AccountStat.seasonSpendShard += totalShard;

        UpdateShardAmount(-totalShard);
        
    }

    public static void UpdateGemSpent(int totalGem)
    {
        // Same flow for gems: each spend counter rises by the amount, and UpdateGemAmount receives
        // its negation.
        instance.accountWallet.AccountStat.dailySpendGem += totalGem;
        instance.accountWallet.AccountStat.weeklySpendGem += totalGem;
        instance.accountWallet.AccountStat.seasonSpendGem += totalGem;

        UpdateGemAmount(-totalGem);
    }

    public static void UpdateAccountQuestClaim(string questType)
    {
        instance.accountWallet.AccountQuestClaim.IncreaseSequenceClaimByType(questType);
    }

    public static void UpdateOfferPurchaseCount(string offerId, int purchaseQuantity)
    {
        // Offers are matched by offerBaseId. An unknown id creates a new record and appends it to
        // the wallet, creating the list container first if needed.
        AccountOfferObj  accountOfferObj = FindAccountOffer(offerId);

        if (accountOfferObj != null)
        {
            DateTime unixNowDay = DateUtil.GetStartOfDayUTCWithDayOffSet(0);
            DateTime unixLastPurchasedDate = DateUtil.UnixTimeStampToDateTimeUtc(accountOfferObj.lastPurchasedDate);

            int surviving_quantity = 0;
            // The previous count survives only if the last purchase was on or after the start of
            // today in UTC, so the count restarts each day. With 2 bought yesterday, buying 1 now
            // stores 1; with 2 bought earlier today, it stores 3.
            if (unixLastPurchasedDate >= unixNowDay)
            {
                surviving_quantity = accountOfferObj.purchasedQuantity;
            }

            accountOfferObj.purchasedQuantity = surviving_quantity + purchaseQuantity;
            accountOfferObj.lastPurchasedDate = DateUtil.GetCurrentUnixTimestamp();
        }
        else
        {
            int surviving_quantity = 0;
            accountOfferObj = new AccountOfferObj();
            accountOfferObj.offerBaseId = offerId;

            accountOfferObj.purchasedQuantity = surviving_quantity + purchaseQuantity;
            accountOfferObj.lastPurchasedDate = DateUtil.GetCurrentUnixTimestamp();

            if (instance.accountWallet.AccountOffers == null)
            {
                instance.accountWallet.AccountOffers = new AccountOfferObjList();
            }

            if (instance.accountWallet.AccountOffers.items == null)
            {
                instance.accountWallet.AccountOffers.items = new List<AccountOfferObj>();
            }

            instance.accountWallet.AccountOffers.items.Add(accountOfferObj);
        }
    }

    public static AccountOfferObj FindAccountOffer(string id)
    {
        if (instance.accountWallet.AccountOffers != null && instance.accountWallet.AccountOffers.items != null && instance.accountWallet.AccountOffers.items.Count > 0)
        {
            for (int i = 0; i < instance.accountWallet.AccountOffers.items.Count; i++)
            {
                if (instance.accountWallet.AccountOffers.items[i].offerBaseId.Equals(id))
                {
                    return instance.accountWallet.AccountOffers.items[i];
                }
            }
        }

        return null;
    }

    public static void UpdateGenericItemResponse(GenericItemResponseData data)
    {
        // Only positive amounts are applied, so zero or negative fields in the response never
        // change balances. Icons and items are applied last, and item handling also rebuilds the
        // indexes and metas.
        if (data.shardObtained > 0)
        {
            UpdateShardAmount(data.shardObtained);
        }

        if (data.gemObtained > 0)
        {
            UpdateGemAmount(data.gemObtained);
        }

        if (data.energyObtained > 0)
        {
            UpdateEnergyRestore(data.energyObtained);
        }

        if (data.dojoPointsObtained > 0)
        {
            UpdateDojoPointsAmount(data.dojoPointsObtained);
        }

        if (data.exploreObtained > 0)
        {
            UpdateExplorePointsAmount(data.exploreObtained);
        }

        if (data.valorObtained > 0)
        {
            UpdateValorAmount(data.valorObtained);
        }

        if (data.seasonPointsObtained > 0)
        {
            UpdateSeasonPointsAmount(data.seasonPointsObtained);
        }

        if (data.profileIconsObtained != null && data.profileIconsObtained.Count > 0)
        {
            UpdateObtainedProfileIcons(data.profileIconsObtained);
        }

        if (data.obtainedItems != null && data.obtainedItems.Count > 0)
        {
            UpdateObtainedItems(data.obtainedItems);
        }
    }

    public static void UpdateObtainedProfileIcons(List<string> obtainedProfileIconList)
    {
        foreach(string obtainedProfileIcon in obtainedProfileIconList)
        {
            // HasProfileIcon checks the list as it grows, so an icon repeated within the same
            // input is added only once.
            if (!HasProfileIcon(obtainedProfileIcon))
            {
                AccountProfileIconObj obtainedProfileIconObj = new AccountProfileIconObj();
                obtainedProfileIconObj.profileIconId = obtainedProfileIcon;
                instance.accountProfileIconList.Add(obtainedProfileIconObj);
            }
        }
    }

    public static void UpdateObtainedItems(List<AccountItemObj> obtainedAccountItemList)
    {
        foreach(AccountItemObj obtainedItem in obtainedAccountItemList)
        {
            // An existing id gains the obtained quantity; a new id is appended as the obtained
            // object itself.
            AccountItemObj foundItem = FindAccountItem(obtainedItem.id);
            if (foundItem != null)
            {
                foundItem.quantity += obtainedItem.quantity;
            }
            else
            {
                instance.accountItemsList.Add(obtainedItem);
            }
        }

        // Rebuilding the indexes and then the metas keeps lookups and meta crystal views in line
        // with the changed quantities.
        SetAccountItemsList(instance.accountItemsList);
        ReloadMetaList();
    }

    public static AccountItemObj FindAccountItem(string id)
    {
        if (instance.accountItemsList != null && instance.accountItemsList.Count > 0)
        {
            for (int i = 0; i < instance.accountItemsList.Count; i++)
            {
                if (instance.accountItemsList[i].id.Equals(id))
                {
                    return instance.accountItemsList[i];
                }
            }
        }

        return null;
    }

    public static void UpdateShardAmount(int deltaAmount)
    {
        // deltaAmount is signed: positive values grant and negative values spend.
        instance.accountWallet.shardAmount = instance.accountWallet.shardAmount + deltaAmount;
    }

    public static void UpdateGemAmount(int deltaAmount)
    {
        instance.accountWallet.gemAmount = instance.accountWallet.gemAmount + deltaAmount;
    }

    public static void UpdateValorAmount(int deltaAmount)
    {
        // Valor is tracked both as a season stat and on the arena profile, and both rise together.
        instance.accountWallet.AccountStat.seasonValor += deltaAmount;
        instance.accountWallet.ArenaProfile.valorPoints += deltaAmount;
    }
    
    public static void UpdateDojoPointsAmount(int deltaAmount)
    {
        // Dojo points go to the season total, the running total and the arena profile alike;
        // explore points below follow the same three-way update.
        instance.accountWallet.AccountStat.seasonDojoPoints += deltaAmount;
        instance.accountWallet.AccountStat.dojoPoints += deltaAmount;
        instance.accountWallet.ArenaProfile.dojoPoints += deltaAmount;
    }

    public static void UpdateExplorePointsAmount(int deltaAmount)
    {
        instance.accountWallet.AccountStat.seasonExplorePoints += deltaAmount;
        instance.accountWallet.AccountStat.explorePoints += deltaAmount;
        instance.accountWallet.ArenaProfile.explorePoints += deltaAmount;
    }

    public static void UpdateSeasonPointsAmount(int deltaAmount)
    {
        // Season point bookkeeping is handed to SeasonHelper together with the wallet stats.
        SeasonHelper.UpdateSeasonPointGained(instance.accountWallet.AccountStat, deltaAmount);
    }

    public static void UpdateEnergyUsage(int usedAmount)
    {
        // Usage raises the daily, weekly and season energy counters by the same amount.
        instance.accountWallet.AccountStat.dailyEnergyCount = instance.accountWallet.AccountStat.dailyEnergyCount + usedAmount;
        instance.accountWallet.AccountStat.weeklyEnergyCount = instance.accountWallet.AccountStat.weeklyEnergyCount + usedAmount;
        instance.accountWallet.AccountStat.seasonEnergyCount = instance.accountWallet.AccountStat.seasonEnergyCount + usedAmount;
    }

    public static void UpdateEnergyRestore(int restoredAmount)
    {
        // Restoring lowers the used-energy count, floored at 0: with 7 used, restoring 3 leaves 4,
        // while restoring 7 or 10 leaves 0.
        instance.accountWallet.AccountStat.dailyEnergyCount = (restoredAmount < instance.accountWallet.AccountStat.dailyEnergyCount) ? instance.accountWallet.AccountStat.dailyEnergyCount - restoredAmount : 0;
    }
    public static void UpdateAxieInList(AxieExtDataObj extData)
    {
        // Updates the first axie with a matching id in place, then passes a one-element list to
        // AxieDatabaseHelper.FetchDatabase, or an empty list when nothing matched.
        List<Axie> axieList = new List<Axie>();
        foreach (Axie axie in instance.fullAxieList)
        {
            if (axie.id.Equals(extData.axieId))
            {
                axie.level = extData.level;
                axie.exp = extData.exp;
                axieList.Add(axie);
                break;
            }
        }

        AxieDatabaseHelper.FetchDatabase(axieList);
    }

    public static void UpdateAxieInList(AxiePartExtDataObj partExtData)
    {
        List<Axie> axieList = new List<Axie>();
        foreach(Axie axie in instance.fullAxieList)
        {
            if (axie.id.Equals(partExtData.axieId))
            {
                foreach(Part part in axie.parts)
                {
                    // Both ids go through SkillDescHelper.GetPartId with 1 before the comparison,
                    // so a part matches on the converted ids, not on the raw strings.
                    string partId = SkillDescHelper.GetPartId(part.id, 1);
                    string itemBaseId = SkillDescHelper.GetPartId(partExtData.partId, 1);
                    if (partId.Equals(itemBaseId))
                    {
                        part.level = partExtData.level;
                        part.exp = partExtData.exp;
                        // Clearing calculated before GetAxieSkillBase makes the part rebuild its
                        // skill data from the new level and exp.
                        part.calculated = false;
                        part.GetAxieSkillBase(axie.isMonster);
                        break;
                    }
                }
                axieList.Add(axie);
                break;
            }
        }

        AxieDatabaseHelper.FetchDatabase(axieList);
    }

    public static void UpdateAxieMorphIdInList(string axieId, string partType, string morphId)
    {
        List<Axie> axieList = new List<Axie>();
        foreach (Axie axie in instance.fullAxieList)
        {
            if (axie.id.Equals(axieId))
            {
                foreach (Part part in axie.parts)
                {
                    // Every part of the given type gets the morph id, not just the first.
                    if (part.type.Equals(partType))
                    {
                        part.morphPartId = morphId;
                    }
                }
                axieList.Add(axie);
                break;
            }
        }

        AxieDatabaseHelper.FetchDatabase(axieList);

        // After FetchDatabase, each part of the updated axie recomputes its skill base.
        foreach(Axie axie in axieList)
        {
            foreach(Part part in axie.parts)
            {
                part.GetAxieSkillBase(false);
            }
        }
    }

    public static List<string> GetCurrentEditTeamConfigs()
    {
        TeamSetupObj teamSetupObj = GetCurrentEditTeam();

        List<string> teamConfigs;

        if (teamSetupObj != null)
        {
            // Splitting yields one entry per slot. With no team being edited, three 'null'
            // placeholders stand in so slot indexing still works.
            teamConfigs = new List<string>(teamSetupObj.configs.Split(','));
        }
        else
        {
            teamConfigs = new List<string>();
            teamConfigs.Add("null");
            teamConfigs.Add("null");
            teamConfigs.Add("null");
        }
        return teamConfigs;
    }

    public static List<string> GetCurrentEditTeamMetaIds()
    {
        TeamSetupObj teamSetupObj = GetCurrentEditTeam();

        List<string> teamMetaIds;

        if (teamSetupObj != null)
        {
            // An edit team without metaIds also gets three 'null' placeholders.
            if (teamSetupObj.metaIds != null)
            {
                teamMetaIds = new List<string>(teamSetupObj.metaIds.Split(','));
            }
            else
            {
                teamMetaIds = new List<string>();
                teamMetaIds.Add("null");
                teamMetaIds.Add("null");
                teamMetaIds.Add("null");
            }
        }
        else
        {
            teamMetaIds = new List<string>();
            teamMetaIds.Add("null");
            teamMetaIds.Add("null");
            teamMetaIds.Add("null");
        }
        return teamMetaIds;
    }

    public static bool IsMetaCrystalBeingUsed(string metaId)
    {
        foreach (TeamSetupObj teamSetupObj in AxieSessionHelper.GetTeamList())
        {
            if (teamSetupObj != null)
            {
                // Matching is by whole comma-separated token: metaIds 'm1,null,m2' contains 'm2'
                // but not 'm'. Teams without metaIds are skipped.
                if (teamSetupObj.metaIds != null && Array.IndexOf(teamSetupObj.metaIds.Split(','), metaId) >= 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static bool IsPrimalCoreBeingUsed(string primalCoreId)
    {
        foreach(TeamSetupObj teamSetupObj in AxieSessionHelper.GetTeamList())
        {
            if (teamSetupObj != null)
            {
                // Same whole-token check over every team's primalCoreIds, which must be non-null
                // here.
                if (Array.IndexOf(teamSetupObj.primalCoreIds.Split(','), primalCoreId) >= 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static List<string> GetCurrentEditTeamPrimalCoreIds()
    {
        TeamSetupObj teamSetupObj = GetCurrentEditTeam();

        List<string> teamPrimalCoreIds;

        if (teamSetupObj != null)
        {
            teamPrimalCoreIds = new List<string>(teamSetupObj.primalCoreIds.Split(','));
        }
        else
        {
            teamPrimalCoreIds = new List<string>();
            teamPrimalCoreIds.Add("null");
            teamPrimalCoreIds.Add("null");
            teamPrimalCoreIds.Add("null");
        }
        return teamPrimalCoreIds;
    }

    public static string GetCurrentEditTeamSkills()
    {
        TeamSetupObj teamSetupObj = GetCurrentEditTeam();

        if (teamSetupObj != null)
        {
            return teamSetupObj.skills;
        }
        else
        {
            // Three 'null' slot entries when no team is being edited.
            return "null,null,null";
        }
    }

    public static string GetCurrentEditTeamSkillBySlotAndPartIndex(int slotIndex, int partIndex)
    {
        TeamSetupObj teamSetupObj = GetCurrentEditTeam();

        List<string> teamSkillStrList;

        if (teamSetupObj != null)
        {
            teamSkillStrList = new List<string>(teamSetupObj.skills.Split(','));
        }
        else
        {
            teamSkillStrList = new List<string>();
            teamSkillStrList.Add("null");
            teamSkillStrList.Add("null");
            teamSkillStrList.Add("null");
        }

        // skills holds one entry per slot, and each slot holds colon-separated part codes. A
        // 'null' slot splits into one element and reads as '00'. For
        // '12:00:00:00:00:00,null,null', slot 0 part 0 gives '12' and slot 1 gives '00'.
        string[] teamSkillCore = teamSkillStrList[slotIndex].Split(':');
        if (teamSkillCore.Length <= 1)
        {
            return "00";
        }

        // partIndex must fall within the slot's part count.
        string specificSkill = teamSkillCore[partIndex];
        if (specificSkill.Equals("null"))
        {
            return "00";
        }

        return specificSkill;
    }

    public static List<string> GetArenaDefTeamPrimalCoreIds()
    {
        TeamSetupObj teamSetupObj = GetArenaDefTeam();

        List<string> teamPrimalCoreIds;

        if (teamSetupObj != null)
        {
            teamPrimalCoreIds = new List<string>(teamSetupObj.primalCoreIds.Split(','));
        }
        else
        {
            teamPrimalCoreIds = new List<string>();
            teamPrimalCoreIds.Add("null");
            teamPrimalCoreIds.Add("null");
            teamPrimalCoreIds.Add("null");
        }
        return teamPrimalCoreIds;
    }

    public static List<string> GetArenaDefTeamMetaIds()
    {
        TeamSetupObj teamSetupObj = GetArenaDefTeam();

        List<string> teamMetaIds;

        if (teamSetupObj != null)
        {
            // metaIds must be non-null on a stored arena defense team, because no placeholder is
            // substituted here.
            teamMetaIds = new List<string>(teamSetupObj.metaIds.Split(','));
        }
        else
        {
            teamMetaIds = new List<string>();
            teamMetaIds.Add("null");
            teamMetaIds.Add("null");
            teamMetaIds.Add("null");
        }
        return teamMetaIds;
    }

    public static List<string> GetDefaultTeamPrimalCoreIds()
    {
        TeamSetupObj teamSetupObj = GetDefaultTeam();

        List<string> teamPrimalCoreIds;

        if (teamSetupObj != null)
        {
            teamPrimalCoreIds = new List<string>(teamSetupObj.primalCoreIds.Split(','));
        }
        else
        {
            teamPrimalCoreIds = new List<string>();
            teamPrimalCoreIds.Add("null");
            teamPrimalCoreIds.Add("null");
            teamPrimalCoreIds.Add("null");
        }
        return teamPrimalCoreIds;
    }

    public static List<string> GetDefaultTeamMetaIds()
    {
        TeamSetupObj teamSetupObj = GetDefaultTeam();

        List<string> teamMetaIds;

        if (teamSetupObj != null)
        {
            teamMetaIds = new List<string>(teamSetupObj.metaIds.Split(','));
        }
        else
        {
            teamMetaIds = new List<string>();
            teamMetaIds.Add("null");
            teamMetaIds.Add("null");
            teamMetaIds.Add("null");
        }
        return teamMetaIds;
    }

    public static TeamSetupObj GetTeamOfEquippedPrimalCoreId(string primalCoreId)
    {
        foreach (TeamSetupObj teamSetupObj in instance.teamList)
        {
            // Returns the first team in teamList order that holds the core.
            if (Array.IndexOf(teamSetupObj.primalCoreIds.Split(','), primalCoreId) >= 0)
            {
                return teamSetupObj;
            }
        }
        return null;
    }

    public static List<string> GetAllEquippedPrimalCoreIds()
    {
        List<string> outEquippedPrimalCoreIdList = new List<string>();

        foreach (TeamSetupObj teamSetupObj in instance.teamList)
        {
            string[] teamParsedPrimalCores = teamSetupObj.primalCoreIds.Split(',');

            foreach (string core in teamParsedPrimalCores)
            {
                // Collects distinct real core ids across all teams, skipping empty and 'null'
                // slots: teams 'c1,null,c2' and 'c2,,c3' give [c1,c2,c3].
                if (core != null && !core.Equals("") && !core.Equals("null") && !outEquippedPrimalCoreIdList.Contains(core))
                {
                    outEquippedPrimalCoreIdList.Add(core);
                }
            }
        }

        return outEquippedPrimalCoreIdList;
    }

    public static List<string> GetAllEquippedMetaIds()
    {
        List<string> outEquippedMetaIdList = new List<string>();

        foreach (TeamSetupObj teamSetupObj in instance.teamList)
        {
            // Teams without metaIds add nothing.
            string[] teamParsedMetas = (teamSetupObj.metaIds != null) ? teamSetupObj.metaIds.Split(',') : new string[0];

            foreach (string meta in teamParsedMetas)
            {
                if (meta != null && !meta.Equals("") && !meta.Equals("null") && !outEquippedMetaIdList.Contains(meta))
                {
                    outEquippedMetaIdList.Add(meta);
                }
            }
        }

        return outEquippedMetaIdList;
    }

    public static List<PrimalCoreObj> GetArenaDefTeamPrimalCores()
    {
        List<PrimalCoreObj> arenaDefTeamPrimalCores = new List<PrimalCoreObj>();
        foreach (string arenaDefTeamPrimalCoreId in GetArenaDefTeamPrimalCoreIds())
        {
            // The result keeps slot positions. Unset slots and ids no longer among owned cores
            // both become null entries, so index i still matches slot i.
            if (arenaDefTeamPrimalCoreId != null && !arenaDefTeamPrimalCoreId.Equals("") && !arenaDefTeamPrimalCoreId.Equals("null"))
            {
                PrimalCoreObj primalCoreObj = GetPrimalCoreById(arenaDefTeamPrimalCoreId);
                if (primalCoreObj != null)
                {
                    arenaDefTeamPrimalCores.Add(primalCoreObj);
                }
                else
                {
                    arenaDefTeamPrimalCores.Add(null);
                }
            }
            else
            {
                arenaDefTeamPrimalCores.Add(null);
            }
        }

        return arenaDefTeamPrimalCores;
    }

    public static List<PrimalCoreObj> GetDefaultTeamPrimalCores()
    {
        List<PrimalCoreObj> defaultTeamPrimalCores = new List<PrimalCoreObj>();
        foreach (string defaultTeamPrimalCoreId in GetDefaultTeamPrimalCoreIds())
        {
            if (defaultTeamPrimalCoreId != null && !defaultTeamPrimalCoreId.Equals("") && !defaultTeamPrimalCoreId.Equals("null"))
            {
                PrimalCoreObj primalCoreObj = GetPrimalCoreById(defaultTeamPrimalCoreId);
                if (primalCoreObj != null)
                {
                    defaultTeamPrimalCores.Add(primalCoreObj);
                }
                else
                {
                    defaultTeamPrimalCores.Add(null);
                }
            }
            else
            {
                defaultTeamPrimalCores.Add(null);
            }
        }

        return defaultTeamPrimalCores;
    }

    public static List<MetaObj> GetArenaDefTeamMetas()
    {
        List<MetaObj> arenaDefTeamMetas = new List<MetaObj>();
        foreach (string arenaDefTeamMetaId in GetArenaDefTeamMetaIds())
        {
            // Same slot-aligned mapping for meta crystals, resolved through the meta list, which
            // is built on first use.
            if (arenaDefTeamMetaId != null && !arenaDefTeamMetaId.Equals("") && !arenaDefTeamMetaId.Equals("null"))
            {
                MetaObj metaObj = GetMetaById(arenaDefTeamMetaId);
                if (metaObj != null)
                {
                    arenaDefTeamMetas.Add(metaObj);
                }
                else
                {
                    arenaDefTeamMetas.Add(null);
                }
            }
            else
            {
                arenaDefTeamMetas.Add(null);
            }
        }

        return arenaDefTeamMetas;
    }
    
    public static List<MetaObj> GetDefaultTeamMetas()
    {
        List<MetaObj> defaultTeamMetas = new List<MetaObj>();
        foreach (string defaultTeamMetaId in GetDefaultTeamMetaIds())
        {
            if (defaultTeamMetaId != null && !defaultTeamMetaId.Equals("") && !defaultTeamMetaId.Equals("null"))
            {
                MetaObj metaObj = GetMetaById(defaultTeamMetaId);
                if (metaObj != null)
                {
                    defaultTeamMetas.Add(metaObj);
                }
                else
                {
                    defaultTeamMetas.Add(null);
                }
            }
            else
            {
                defaultTeamMetas.Add(null);
            }
        }

        return defaultTeamMetas;
    }

    public static List<MetaObj> GetCurrentEditTeamMetas()
    {
        List<MetaObj> currentEditTeamMetas = new List<MetaObj>();
        foreach (string currentEditTeamMetaId in GetCurrentEditTeamMetaIds())
        {
            if (currentEditTeamMetaId != null && !currentEditTeamMetaId.Equals("") && !currentEditTeamMetaId.Equals("null"))
            {
                MetaObj metaObj = GetMetaById(currentEditTeamMetaId);
                if (metaObj != null)
                {
                    currentEditTeamMetas.Add(metaObj);
                }
                else
                {
                    currentEditTeamMetas.Add(null);
                }
            }
            else
            {
                currentEditTeamMetas.Add(null);
            }
        }

        return currentEditTeamMetas;
    }

    public static List<PrimalCoreObj> GetCurrentEditTeamPrimalCores()
    {
        List<PrimalCoreObj> currentEditTeamPrimalCores = new List<PrimalCoreObj>();
        foreach (string currentEditTeamPrimalCoreId in GetCurrentEditTeamPrimalCoreIds())
        {
            if (currentEditTeamPrimalCoreId != null && !currentEditTeamPrimalCoreId.Equals("") && !currentEditTeamPrimalCoreId.Equals("null"))
            {
                PrimalCoreObj primalCoreObj = GetPrimalCoreById(currentEditTeamPrimalCoreId);
                if (primalCoreObj != null)
                {
                    currentEditTeamPrimalCores.Add(primalCoreObj);
                }
                else
                {
                    currentEditTeamPrimalCores.Add(null);
                }
            }
            else
            {
                currentEditTeamPrimalCores.Add(null);
            }
        }

        return currentEditTeamPrimalCores;
    }

    public static int GetSequenceClaimByType(string type)
    {
        AccountWalletObj accountWalletObj = GetAccountWallet();

        // Returns 0 when no wallet or quest claim data is loaded.
        if (accountWalletObj != null && accountWalletObj.AccountQuestClaim != null)
        {
            return accountWalletObj.AccountQuestClaim.GetSequenceClaimByType(type);
        }

        return 0;
    }

    public static void UpdateAccountItem(AccountItemObj accountItemObj)
    {
        //Used when the same type of item is put to another slot
        if (instance.accountItemsList != null && instance.accountItemsList.Count > 0)
        {
            // Replaces every entry that has the same id with the given object, then rebuilds the
            // indexes and metas. Nothing happens when the list is null or empty.
            for (int i = 0; i < instance.accountItemsList.Count; i++)
            {
                if (instance.accountItemsList[i].id.Equals(accountItemObj.id))
                {
                    instance.accountItemsList[i] = accountItemObj;
                }
            }
            SetAccountItemsList(instance.accountItemsList);
            ReloadMetaList();
        }

    }

    public static void AddAccountItem(List<AccountItemObj> accountItemList)
    {
        //Used when buying a meta crystal
        if (instance.accountItemsList != null && instance.accountItemsList.Count > 0)
        {
            // The rebuild indexes the appended items. The call has no effect while the current
            // list is null or empty.
            instance.accountItemsList.AddRange(accountItemList);
            SetAccountItemsList(instance.accountItemsList);
            ReloadMetaList();
        }
    }

    public static List<MetaObj> ReloadMetaList()
    {
        // Always rebuilds from meta crystal items with a positive quantity, unlike GetMetaList,
        // which reuses a non-empty cache.
        List<AccountItemObj> accountItemList = GetAccountItemsByType(ItemBaseType.MetaCrystal);

        List<MetaObj> metaList = new List<MetaObj>();
        foreach (AccountItemObj accountItem in accountItemList)
        {
            if (accountItem.quantity > 0)
            {
                MetaObj metaObj = new MetaObj(accountItem);
                metaList.Add(metaObj);
            }
        }

        instance.fullMetaList = metaList;

        SortMetaList();

        return metaList;
    }

    public static List<AccountItemObj> GetScrollList()
    {
        List<AccountItemObj> accountItemList = GetAccountItemsByType(ItemBaseType.MorphScroll);

        return accountItemList;
    }

    public static List<MetaObj> GetMetaList()
    {
        // A non-empty cache is returned as is. An empty one is rebuilt on each call, so an account
        // with no meta crystals rebuilds on every lookup.
        if (instance.fullMetaList != null && instance.fullMetaList.Count > 0)
        {
            return instance.fullMetaList;
        }

        List<AccountItemObj> accountItemList = GetAccountItemsByType(ItemBaseType.MetaCrystal);

        List<MetaObj> metaList = new List<MetaObj>();
        foreach(AccountItemObj accountItem in accountItemList)
        {
            if (accountItem.quantity > 0)
            {
                MetaObj metaObj = new MetaObj(accountItem);
                metaList.Add(metaObj);
            }
        }

        instance.fullMetaList = metaList;

        SortMetaList();

        return metaList;
    }

    public static void SortMetaList()
    {
        //descending rank from rarest
        if (instance.fullMetaList != null && instance.fullMetaList.Count > 0)
        {
            // Higher ItemBase.rank sorts first. Equal ranks have no guaranteed order, because
            // List.Sort is not stable.
            instance.fullMetaList.Sort((x, y) => y.accountItemObj.ItemBase.rank.CompareTo(x.accountItemObj.ItemBase.rank));
        }
    }

    public static void RemoveAccountItemFromAccountItemList(string accountItemId)
    {
        if (instance.accountItemsList != null && instance.accountItemsList.Count > 0)
        {
            // Builds a filtered new list instead of removing in place, so a list reference
            // obtained earlier still holds the removed item. Every entry with the id is dropped.
            List<AccountItemObj> newAccountItemsList = new List<AccountItemObj>();
            
            foreach (AccountItemObj accountItemObj in instance.accountItemsList)
            {
                if (!accountItemObj.id.Equals(accountItemId))
                {
                    newAccountItemsList.Add(accountItemObj);
                }
            }

            SetAccountItemsList(newAccountItemsList);

            ReloadMetaList();
        }
    }

    public static List<PrimalCoreObj> GetPrimalCoreList()
    {
        // A non-empty cache is reused. Otherwise the list is rebuilt from primal core items with a
        // positive quantity through ConvertFromAccountItem.
        if (instance.fullPrimalCoreList != null && instance.fullPrimalCoreList.Count > 0)
        {
            return instance.fullPrimalCoreList;
        }

        List<AccountItemObj> accountItemList = GetAccountItemsByType(ItemBaseType.PrimalCore);

        List<PrimalCoreObj> primalCoreList = new List<PrimalCoreObj>();
        foreach (AccountItemObj accountItem in accountItemList)
        {
            if (accountItem.quantity > 0)
            {
                PrimalCoreObj primalCoreObj = new PrimalCoreObj();

                primalCoreObj.ConvertFromAccountItem(accountItem);

                primalCoreList.Add(primalCoreObj);
            }

        }

        // Sorts by tier descending, then by grade descending: cores with (tier, grade) of (1,2),
        // (3,0) and (3,4) come out as (3,4), (3,0), (1,2).
        primalCoreList.Sort((x, y) => { var tierXInt = x.GetTierInt(); var tierYInt = y.GetTierInt(); var ret = tierYInt.CompareTo(tierXInt); return ret == 0 ? y.grade.CompareTo(x.grade) : ret; });

        instance.fullPrimalCoreList = primalCoreList;

        return primalCoreList;
    }

    public static List<PrimalCoreObj> GetRawPrimalCoresByRarity(int rankIndex)
    {
        List<PrimalCoreObj> rawPrimalCores = new List<PrimalCoreObj>();

        List<PrimalCoreObj> allPrimalCores = GetPrimalCoreList();

        List<string> currentEditTeamPrimalCoreIds = GetCurrentEditTeamPrimalCoreIds();

        foreach (PrimalCoreObj primalCoreObj in allPrimalCores)
        {
            // Keeps grade-0 cores of the given rank that are not already slotted in the team being
            // edited, compared by account item id.
            if (primalCoreObj.grade == 0 && primalCoreObj.accountItemObj.ItemBase.rank == rankIndex && !currentEditTeamPrimalCoreIds.Contains(primalCoreObj.accountItemObj.id))
            {
                rawPrimalCores.Add(primalCoreObj);
            }
        }

        return rawPrimalCores;
    }

    public static string[] GetCurrentEditTeamAxieIds()
    {
        TeamSetupObj teamSetupObj = GetCurrentEditTeam();

        if (teamSetupObj != null)
        {
            return teamSetupObj.axieIds.Split(',');
        }
        else
        {
            return "null,null,null".Split(',');
        }
    }

    public static string[] GetDefaultTeamAxieIds()
    {
        TeamSetupObj teamSetupObj = GetDefaultTeam();

        if (teamSetupObj != null)
        {
            return teamSetupObj.axieIds.Split(',');
        }
        else
        {
            // Without a default team, the ids come from PlayerPrefs, loaded once and then cached.
            // The result is null when any saved slot is missing.
            if (instance.playerPrefsAxieIds == null || instance.playerPrefsAxieIds.Length == 0)
            {
                RetrievePlayerPrefsAxieIds();
            }

            return instance.playerPrefsAxieIds;
        }
    }

    public static string[] GetArenaDefTeamAxieIds()
    {
        TeamSetupObj teamSetupObj = GetArenaDefTeam();

        if (teamSetupObj != null)
        {
            return teamSetupObj.axieIds.Split(',');
        }
        else
        {
            // Three null ids, which GetAxieById never matches, so GetArenaDefTeamAxies returns an
            // empty list.
            return new string[3];
        }
    }

    public static List<Axie> GetCurrentEditTeamAxies()
    {
        List<Axie> currentEditTeamAxies = new List<Axie>();

        foreach (string currentEditTeamAxieId in GetCurrentEditTeamAxieIds())
        {
            Axie axie = GetAxieById(currentEditTeamAxieId);
            // A missing axie stays as a null entry so the list keeps its slot positions. The other
            // team axie lists drop missing axies instead.
            if (axie != null)
            {
                currentEditTeamAxies.Add(axie);
            }
            else
            {
                currentEditTeamAxies.Add(null);
            }
        }

        return currentEditTeamAxies;
    }

    public static List<Axie> GetTeamAxies(TeamSetupObj team)
    {
        List<Axie> teamAxies = new List<Axie>();

        string[] teamAxieIds = team.axieIds.Split(',');

        foreach (string teamAxieId in teamAxieIds)
        {
            Axie axie = GetAxieById(teamAxieId);
            if (axie != null)
            {
                teamAxies.Add(axie);
            }
        }

        return teamAxies;
    }


    public static List<Axie> GetDojoOffTeamAxies()
    {
        List<Axie> dojoOffTeamAxies = new List<Axie>();
        
        // A dojo offense team must have been set first.
        string[] dojoOffTeamAxieIds = GetDojoOffTeam().axieIds.Split(',');
      
        foreach (string dojoOffTeamAxieId in dojoOffTeamAxieIds)
        {
            Axie axie = GetAxieById(dojoOffTeamAxieId);
            if (axie != null)
            {
                dojoOffTeamAxies.Add(axie);
            }
        }
     
        return dojoOffTeamAxies;
    }

    public static List<Axie> GetDefaultTeamAxies()
    {
        List<Axie> defaultTeamAxies = new List<Axie>();

        // The empty-array fallback covers the PlayerPrefs path returning null.
        foreach (string defaultTeamAxieId in GetDefaultTeamAxieIds() ?? new string[0])
        {
            Axie axie = GetAxieById(defaultTeamAxieId);
            if (axie != null)
            {
                defaultTeamAxies.Add(axie);
            }
        }

        return defaultTeamAxies;
    }

    public static List<Axie> GetArenaDefTeamAxies()
    {
        List<Axie> arenaDefTeamAxies = new List<Axie>();

        foreach (string arenaDefTeamAxieId in GetArenaDefTeamAxieIds())
        {
            Axie axie = GetAxieById(arenaDefTeamAxieId);
            if (axie != null)
            {
                arenaDefTeamAxies.Add(axie);
            }
        }

        return arenaDefTeamAxies;
    }

    public static string GetProfileIconId()
    {
        // Resolved lazily: an empty cached id is filled from the wallet's profileIconId, or else
        // from the saved profileIcon key. The wallet must be set.
        if (instance.profileIconId == null || instance.profileIconId.Equals(""))
        {
            if (AxieSessionHelper.GetAccountWallet().profileIconId != null)
            {
                instance.profileIconId = AxieSessionHelper.GetAccountWallet().profileIconId;
            }
            else
            {
                RetrievePlayerPrefsProfileIconId();
            }
        }

        return instance.profileIconId;
    }

    public static MetaObj GetMetaById(string metaId)
    {
        // Goes through GetMetaList, so the first lookup may build the meta cache.
        foreach (MetaObj meta in GetMetaList())
        {
            if (meta.accountItemObj.id.Equals(metaId))
            {
                return meta;
            }
        }
        return null;
    }

    public static PrimalCoreObj GetPrimalCoreById(string primalCoreId)
    {
        foreach (PrimalCoreObj primalCore in GetPrimalCoreList())
        {
            if (primalCore.accountItemObj.id.Equals(primalCoreId))
            {
                return primalCore;
            }
        }
        return null;
    }

    public static Axie GetAxieById(string axieId)
    {
        // The axie list must be set; a null axieId never matches.
        foreach (Axie axie in instance.fullAxieList)
        {
            if (axie.id.Equals(axieId))
            {
                return axie;
            }
        }
        return null;
    }

    private static void RetrievePlayerPrefsAxieIds()
    {
        bool missingAxieId = false;
        instance.playerPrefsAxieIds = new string[3];

        if (PlayerPrefs.HasKey("axie1"))
        {
            instance.playerPrefsAxieIds[0] = PlayerPrefs.GetString("axie1");
        }
        else
        {
            missingAxieId = true;
        }

        if(PlayerPrefs.HasKey("axie2"))
        {
            instance.playerPrefsAxieIds[1] = PlayerPrefs.GetString("axie2");
        }
        else
        {
            missingAxieId = true;
        }
            
        if (PlayerPrefs.HasKey("axie3"))
        {
            instance.playerPrefsAxieIds[2] = PlayerPrefs.GetString("axie3");
        }
        else
        {
            missingAxieId = true;
        }

        // Any missing key discards all three values, so the fallback is all or nothing.
        if (missingAxieId)
        {
            instance.playerPrefsAxieIds = null;
        }
    }

    public static void SetPlayerPrefsAxieIds(string[] axieIds)
    {
        // Arrays shorter than three are ignored, and entries beyond the third are not stored.
        if (axieIds.Length >= 3)
        {
            instance.playerPrefsAxieIds = new string[3];

            PlayerPrefs.SetString("axie1", axieIds[0]);
            instance.playerPrefsAxieIds[0] = axieIds[0];

            PlayerPrefs.SetString("axie2", axieIds[1]);
            instance.playerPrefsAxieIds[1] = axieIds[1];

            PlayerPrefs.SetString("axie3", axieIds[2]);
            instance.playerPrefsAxieIds[2] = axieIds[2];
        }
    }

    public static void SetProfileIconId(string iconId)
    {
        // A null id is ignored, leaving both storage and the cache unchanged.
        if (iconId != null)
        {
            PlayerPrefs.SetString("profileIcon", iconId);
            instance.profileIconId = iconId;
        }
    }

    public static void SetProfileAxieId(string axieId)
    {
        if (axieId != null)
        {
            PlayerPrefs.SetString("profileAxie", axieId);
            instance.profileAxieId = axieId;
        }
    }

    private static void RetrievePlayerPrefsProfileIconId()
    {
        if (PlayerPrefs.HasKey("profileIcon"))
        {
            instance.profileIconId = PlayerPrefs.GetString("profileIcon");
        }
        else
        {
            instance.profileIconId = null;
        }
    }

    private static void RetrievePlayerPrefsProfileAxieId()
    {
        if (PlayerPrefs.HasKey("profileAxie"))
        {
            instance.profileAxieId = PlayerPrefs.GetString("profileAxie");
        }
        else
        {
            instance.profileAxieId = null;
        }
    }

    public static AccountWalletObj GetAccountWallet()
    {
        return instance.accountWallet;
    }

    public static void SetAccountWallet(AccountWalletObj inAccountWallet)
    {
        instance.accountWallet = inAccountWallet;
    }

    public static AxieStage GetAxieStage()
    {
        return instance.axieStage;
    }

    public static void SetAxieStage(AxieStage inAxieStage)
    {
        instance.axieStage = inAxieStage;
    }

    public static BattleSessionObj GetBattleSession()
    {
        return instance.battleSession;
    }

    public static void SetBattleSession(BattleSessionObj inBattleSession)
    {
        instance.battleSession = inBattleSession;
    }

    public static TeamSetupObj GetDojoOffTeam()
    {
        return instance.dojoOffTeam;
    }

    public static void SetDojoOffTeam(TeamSetupObj dojoOffTeam)
    {
        instance.dojoOffTeam = dojoOffTeam;
    }

    public static bool IsWildHunt()
    {
        // Compares the stored enum value for equality, so a battle mode counts only after its Set*
        // method has run.
        return instance.battleType.Equals(BattleType.WildHunt);
    }

    public static void SetWildHunt()
    {
        instance.battleType = BattleType.WildHunt;
    }

    public static bool IsDojo()
    {
        return instance.battleType.Equals(BattleType.ChallengeDojo);
    }

    public static void SetDojo()
    {
        instance.battleType = BattleType.ChallengeDojo;
    }

    public static bool IsArena()
    {
        return instance.battleType.Equals(BattleType.Arena);
    }

    public static void SetArena()
    {
        instance.battleType = BattleType.Arena;
    }

    public static bool IsSparDojo()
    {
        return instance.battleType.Equals(BattleType.SparDojo);
    }

    public static void SetSparDojo()
    {
        instance.battleType = BattleType.SparDojo;
    }

    public static bool IsSparArena()
    {
        return instance.battleType.Equals(BattleType.SparArena);
    }

    public static void SetSparArena()
    {
        instance.battleType = BattleType.SparArena;
    }

    public static bool LoggedIn()
    {
        return instance.loggedIn;
    }

    public static void SetLoggedIn(bool isLoggedIn)
    {
        instance.loggedIn = isLoggedIn;
    }

    public static string GetAccessToken()
    {
        // Reloads from storage when the key exists; otherwise keeps the in-memory token, which
        // RemoveAccessToken clears.
        RetrieveAccessToken();
        return instance.accessToken;
    }

    public static void SetAccessToken(string accessToken)
    {
        // Written to PlayerPrefs and to memory together, so a later get also finds it in a new
        // session.
        StoreAccessToken(accessToken);
        instance.accessToken = accessToken;
    }

    public static string GetTransactionId()
    {
        RetrieveTransactionId();
        return instance.transactionId;
    }

    public static void SetTransactionId(string transactionId)
    {
        StoreTransactionId(transactionId);
        instance.transactionId = transactionId;
    }

    private static void StoreTransactionId(string transactionId)
    {
        PlayerPrefs.SetString("transactionId", transactionId);
    }

    private static void RetrieveTransactionId()
    {
        if (PlayerPrefs.HasKey("transactionId"))
        {
            instance.transactionId = PlayerPrefs.GetString("transactionId");
        }
    }

    public static void RemoveTransactionId()
    {
        // Deleting the key stops GetTransactionId from reloading it, and the in-memory copy is
        // cleared as well.
        PlayerPrefs.DeleteKey("transactionId");
        instance.transactionId = null;
    }

    public static void RemoveAccessToken()
    {
        PlayerPrefs.DeleteKey("accessToken");
        instance.accessToken = null;
    }

    private static void StoreAccessToken(string accessToken)
    {
        PlayerPrefs.SetString("accessToken", accessToken);
    }

    private static void RetrieveAccessToken()
    {
        if (PlayerPrefs.HasKey("accessToken"))
        {
            instance.accessToken = PlayerPrefs.GetString("accessToken");
        }
    }

    public static Axie GetTrainingAxie()
    {
        return instance.trainingAxieRef;
    }

    public static void SetTrainingAxie(Axie axieRef)
    {
        instance.trainingAxieRef = axieRef;
    }

    public static Part GetTrainingPart()
    {
        return instance.trainingPartRef;
    }

    public static void SetTrainingPart(Part partRef)
    {
        instance.trainingPartRef = partRef;
    }

    public static GymObj GetTrainingGym()
    {
        return instance.trainingGymRef;
    }

    public static void SetTrainingGym(GymObj gymRef)
    {
        instance.trainingGymRef = gymRef;
    }
    
    public static OfferBaseObj GetPurchaseOffer()
    {
        return instance.purchaseOfferRef;
    }

    public static void SetPurchaseOffer(OfferBaseObj offerRef)
    {
        instance.purchaseOfferRef = offerRef;
    }

    public static List<GymOwnerSessionObj> GetGymOwnerSessionList()
    {
        return instance.gymOwnerSessionList;
    }

    public static void SetGymOwnerSessionList(List<GymOwnerSessionObj> gymOwnerSessionList)
    {
        instance.gymOwnerSessionList = gymOwnerSessionList;
    }

    public static TeamSetupObj GetTeamById(string teamId)
    {
        // Returns null before SetTeamList has built the map, or for an unknown id.
        if (instance.teamMap != null && instance.teamMap.ContainsKey(teamId))
        {
            return instance.teamMap[teamId];
        }
        return null;
    }

    public static List<TeamSetupObj> GetTeamList()
    {
        return instance.teamList;
    }

    public static void SetTeamList(List<TeamSetupObj> teamList)
    {
        // The map is rebuilt from the new list, and Dictionary.Add throws ArgumentException if two
        // teams share an id. The axie list must be set first, because validity depends on
        // GetAxieById.
        instance.teamList = teamList;
        instance.teamMap = new Dictionary<string, TeamSetupObj>();

        foreach (TeamSetupObj teamSetupObj in teamList)
        {
            instance.teamMap.Add(teamSetupObj.id, teamSetupObj);
            string[] teamAxieIds = teamSetupObj.axieIds.Split(',');
            Axie axie1 = GetAxieById(teamAxieIds[0]);
            Axie axie2 = GetAxieById(teamAxieIds[1]);
            Axie axie3 = GetAxieById(teamAxieIds[2]);

            // isValid is only ever set to true here, and only when all three axie ids resolve.
            // Each axieIds value must split into at least three entries.
            if (axie1 != null && axie2 != null && axie3 != null)
            {
                teamSetupObj.isValid = true;
            }
        }
    }

    public static TeamSetupObj GetDefaultTeam()
    {
        AccountWalletObj accountWalletObj = GetAccountWallet();

        // accountWalletDefaultTeamId must be non-null; an empty id means there is no default team.
        if (accountWalletObj != null && !accountWalletObj.accountWalletDefaultTeamId.Equals(""))
        {
            return GetTeamById(accountWalletObj.accountWalletDefaultTeamId);
        }

        return null;
    }

    public static TeamSetupObj GetArenaDefTeam()
    {
        AccountWalletObj accountWalletObj = GetAccountWallet();
        if (accountWalletObj != null && accountWalletObj.ArenaProfile != null && accountWalletObj.ArenaProfile.arenaProfileDefTeamId != null && !accountWalletObj.ArenaProfile.arenaProfileDefTeamId.Equals(""))
        {
            return GetTeamById(accountWalletObj.ArenaProfile.arenaProfileDefTeamId);
        }

        return null;
    }

    public static void SetSelectedTeam(TeamSetupObj teamSetupObj)
    {
        instance.selectedTeam = teamSetupObj;
    }

    public static TeamSetupObj GetSelectedTeam()
    {
        return instance.selectedTeam;
    }

    public static void SetCurrentEditTeam(TeamSetupObj teamSetupObj)
    {
        // Two separate copies are made, so edits to the current copy never touch the team in
        // teamList or the revert copy. Only id and the five string fields are copied.
        instance.currentEditTeam = new TeamSetupObj();
        instance.currentEditTeam.id = teamSetupObj.id;
        instance.currentEditTeam.axieIds = teamSetupObj.axieIds;
        instance.currentEditTeam.primalCoreIds = teamSetupObj.primalCoreIds;
        instance.currentEditTeam.metaIds = teamSetupObj.metaIds;
        instance.currentEditTeam.configs = teamSetupObj.configs;
        instance.currentEditTeam.skills = teamSetupObj.skills;

        instance.revertEditTeam = new TeamSetupObj();
        instance.revertEditTeam.id = teamSetupObj.id;
        instance.revertEditTeam.axieIds = teamSetupObj.axieIds;
        instance.revertEditTeam.primalCoreIds = teamSetupObj.primalCoreIds;
        instance.revertEditTeam.metaIds = teamSetupObj.metaIds;
        instance.revertEditTeam.configs = teamSetupObj.configs;
        instance.revertEditTeam.skills = teamSetupObj.skills;
    }
    
    public static TeamSetupObj GetCurrentEditTeam()
    {
        return instance.currentEditTeam;
    }

    public static TeamSetupObj GetRevertEditTeam()
    {
        return instance.revertEditTeam;
    }

    public static void SetCurrentEditTeamConfig(int slotIndex, string config)
    {
        // Each slot setter splits the comma-separated field, replaces one slot and joins the parts
        // again: configs 'a,b,c' with slot 1 set to 'x' becomes 'a,x,c'. slotIndex must fall
        // within the existing slot count.
        string[] teamConfigs = instance.currentEditTeam.configs.Split(',');
        teamConfigs[slotIndex] = config;
        instance.currentEditTeam.configs = string.Join(",", teamConfigs);
    }
 
    public static void SetCurrentEditTeamPrimalCore(int slotIndex, string primalCoreId)
    {
        string[] teamPrimalCoreIds = instance.currentEditTeam.primalCoreIds.Split(',');
        teamPrimalCoreIds[slotIndex] = primalCoreId;
        instance.currentEditTeam.primalCoreIds = string.Join(",", teamPrimalCoreIds);
    }

    public static void SetCurrentEditTeamMeta(int slotIndex, string metaId)
    {
        // A missing metaIds is treated as three 'null' slots, so the first meta assignment creates
        // the field.
        string[] teamMetaIds = (instance.currentEditTeam.metaIds != null) ? instance.currentEditTeam.metaIds.Split(',') : "null,null,null".Split(',');

        teamMetaIds[slotIndex] = metaId;
        instance.currentEditTeam.metaIds = string.Join(",", teamMetaIds);
    }

    public static void ResetCurrentEditTeamMeta(int slotIndex)
    {
        string[] teamMetaIds = instance.currentEditTeam.metaIds.Split(',');
        teamMetaIds[slotIndex] = "null";
        instance.currentEditTeam.metaIds = string.Join(",", teamMetaIds);
    }

    public static void ResetCurrentEditTeamSkill(int slotIndex)
    {
        string[] teamSkills = instance.currentEditTeam.skills.Split(',');
        // Clearing a slot writes six '00' part codes.
        teamSkills[slotIndex] = "00:00:00:00:00:00";
        instance.currentEditTeam.skills = string.Join(",", teamSkills);
    }

    public static void SetCurrentEditTeamSkill(int slotIndex, int partIndex, int skillIndex, int levelIndex)
    {
        string[] teamSkills = instance.currentEditTeam.skills.Split(',');
        string teamSlotSkills = teamSkills[slotIndex];

        // A 'null' slot is expanded to six '00' codes before a part is set. The part code is
        // skillIndex followed by levelIndex, so skill 2 at level 1 on part 3 of
        // '00:00:00:00:00:00' gives '00:00:00:21:00:00'.
        if (teamSlotSkills.Equals("null"))
        {
            teamSlotSkills = "00:00:00:00:00:00";
        }

        string[] teamSkillsArray = teamSlotSkills.Split(':');
        teamSkillsArray[partIndex] = skillIndex.ToString() + levelIndex.ToString();
        teamSkills[slotIndex] = string.Join(":", teamSkillsArray);
        instance.currentEditTeam.skills = string.Join(",", teamSkills);
    }

    public static void SetCurrentEditTeamAxie(int slotIndex, string axieId)
    {
        string[] teamAxieIds = instance.currentEditTeam.axieIds.Split(',');
        teamAxieIds[slotIndex] = axieId;
        instance.currentEditTeam.axieIds = string.Join(",", teamAxieIds);
    }

    public static bool IsCurrentEditTeamDirty()
    {
        TeamSetupObj currentEditTeam = instance.currentEditTeam;
        TeamSetupObj revertEditTeam = instance.revertEditTeam;

        // The axie, core, config and skill strings must be non-null on the edit copy. metaIds is
        // compared with the static string.Equals, so two nulls count as equal.
        bool sameAxieIds = (currentEditTeam.axieIds.Equals(revertEditTeam.axieIds));
        bool sameCores = (currentEditTeam.primalCoreIds.Equals(revertEditTeam.primalCoreIds));
        bool sameConfigs = (currentEditTeam.configs.Equals(revertEditTeam.configs));
        bool sameSkills = (currentEditTeam.skills.Equals(revertEditTeam.skills));
        bool sameMetas = string.Equals(currentEditTeam.metaIds, revertEditTeam.metaIds);

        if (sameAxieIds && sameCores && sameConfigs && sameSkills && sameMetas)
        {
            return false;
        }
        return true;
    }
}
