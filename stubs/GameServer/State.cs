// Stand-in for the game's back end: the state it keeps in memory, as seed.json gives it, and the bookkeeping
// helpers its calls share (spending and granting currencies and items).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
    public class Seed
    {
        public string playerId;          // the account every Sky Mavis sign-in (GetTokenAccount) answers
        public string launcherToken;     // the token GetAccountByAccessToken accepts (the launcher's -token)
        public string noWalletCode;      // a sign-in code answered "3" (no wallet)
        public int listSeconds;          // how long a marketplace listing runs
        public int scoutSeconds;         // how long a scouting takes
        public int battleSeconds;        // how long a battle session lasts
        public int sessionSeconds;       // how long a sign-in (its session and access token) lasts
        public int scoutEnergyRequired;  // energy a scouting (or rescouting) costs
        public int arenaPointsPerWin;    // arena points won (lost) per arena battle
        public int exploreEnergyRequired; // energy (or honor plates) an explore costs before accessories
        public int blessingShards;       // what a blessing gives
        public int axpPerWin;            // AXP each axie that fought gains from an arena or dojo win
        public int axpPerChimera;        // AXP the exploring axie gains for each chimera beaten, paid on harvest
        public string dojoKeeperId;      // the account a given-up dojo goes back to
        public List<ExploreLootObj> blessingItems;
        public List<ExploreMapNodeObj> exploreDrops; // what the explored nodes hold, in turn
        public SettingList clientSettings;
        public SettingList formulaSettings;
        public GetAllResponseData master;
        public List<Account> accounts;
        public List<GymObj> gyms;
        public List<GymEarning> gymEarnings;
        public List<MarketplaceItemObj> marketplaceItems;
        public List<Bid> marketplaceBids;
        public List<ScoutSessionObj> scoutSessions;
        public List<ArenaPointAuditObj> arenaHistory;
        public List<ModeBaseObj> modes;
    }

    public class Account
    {
        public AccountWalletObj wallet;
        public List<string> enlisted = new List<string>();
    }

    public class Bid
    {
        public string marketplaceItemId;
        public MarketplaceItemBidObj bid;
    }

    public class GymEarning
    {
        public string gymOwnerSessionId;
        public int shardEarned;
        public int dojoPointEarned;
        public int honorCoreEarned;
    }

    // A battle started and not yet ended, and what it was started for.
    class Battle
    {
        public BattleSessionObj session;
        public Account account;
        public AxieStage stage;
        public GymObj gym;
        public Account opponent;
        public Axie axie; // the one axie a dojo is challenged with: its master on a win
    }

    readonly Dictionary<string, Battle> battles = new Dictionary<string, Battle>();

    // Chance in the forges: a meta upgrade succeeds each time its upgrade rates add up to a whole (0.5: every second
    // try); a merged scroll's part (by the scroll bases' rates) and a crafted meta's trait factors (within their
    // ranges) are drawn from a fixed-seed random.
    float upgradeLuck;
    readonly Random mergeLuck = new Random(1);

    Account Acc(string walletId) => State.accounts.FirstOrDefault(a => a.wallet.id == walletId) ?? throw new Refusal("Account not found");

    static Axie AxieOf(Account account, string axieId)
        => account.wallet.accountAxies.FirstOrDefault(a => a.id == axieId) ?? throw new Refusal("Axie not found");

    static AccountItemObj ItemOf(Account account, string accountItemId)
        => account.wallet.accountItems.FirstOrDefault(i => i.id == accountItemId) ?? throw new Refusal("Item not found");

    static AccountItemObj ItemOfType(Account account, string itemBaseType)
        => account.wallet.accountItems.FirstOrDefault(i => i.ItemBase != null && i.ItemBase.type == itemBaseType);

    ItemBaseObj ItemBase(Func<ItemBaseObj, bool> match) => State.master.itemBaseObjList.FirstOrDefault(match) ?? throw new Refusal("Item base not found");

    static AccountWalletMiniObj Mini(Account account) => Json.Copy<AccountWalletMiniObj>(account.wallet);

    int Formula(string name, int fallback)
    {
        int value;
        string text = State.formulaSettings.GetStringValue(name);
        return text != null && int.TryParse(text, out value) ? value : fallback;
    }

    static void SpendShards(Account account, int amount)
    {
        if (account.wallet.shardAmount < amount) throw new Refusal("Not enough shards");
        account.wallet.shardAmount -= amount;
        account.wallet.AccountStat.seasonSpendShard += amount;
    }

    static void SpendGems(Account account, int amount)
    {
        if (account.wallet.gemAmount < amount) throw new Refusal("Not enough gems");
        account.wallet.gemAmount -= amount;
        account.wallet.AccountStat.seasonSpendGem += amount;
    }

    static void SpendEnergy(Account account, int amount)
    {
        AccountStatObj stat = account.wallet.AccountStat;
        if (account.wallet.energyLimit - stat.dailyEnergyCount < amount) throw new Refusal("Not enough energy");
        stat.dailyEnergyCount += amount;
        stat.weeklyEnergyCount += amount;
        stat.seasonEnergyCount += amount;
    }

    // Takes quantity off an account item (the part not on sale); the item goes when none is left.
    static void SpendItem(Account account, AccountItemObj item, int quantity)
    {
        if (item == null || item.quantity - item.onSaleQuantity < quantity) throw new Refusal("Not enough " + (item?.ItemBase?.name ?? "items"));
        item.quantity -= quantity;
        if (item.quantity <= 0) account.wallet.accountItems.Remove(item);
    }

    // Adds quantity of an item base: to the stack of that base, or as a new account item when it has its
    // own metadatas (primal cores, metas, scrolls). The answer lists the item with the quantity obtained.
    AccountItemObj GrantItem(Account account, ItemBaseObj itemBase, int quantity, GenericItemResponseData obtained, AccountItemMetadataObjList metadatas = null)
    {
        AccountItemObj item = metadatas == null ? account.wallet.accountItems.FirstOrDefault(i => i.accountItemItemBaseId == itemBase.id && (i.ItemMetadatas == null || i.ItemMetadatas.items == null || i.ItemMetadatas.items.Count == 0)) : null;
        if (item == null)
        {
            item = new AccountItemObj { id = NewId(), accountItemItemBaseId = itemBase.id, ItemBase = itemBase, ItemMetadatas = metadatas ?? new AccountItemMetadataObjList { items = new List<AccountItemMetadataObj>() } };
            account.wallet.accountItems.Add(item);
        }
        item.quantity += quantity;
        if (obtained != null)
            obtained.obtainedItems.Add(Portion(item, quantity));
        return item;
    }

    // A copy of an item standing for quantity of it, none on sale: what an answer lists as obtained or listed.
    static AccountItemObj Portion(AccountItemObj item, int quantity)
    {
        AccountItemObj portion = Json.Copy<AccountItemObj>(item);
        portion.quantity = quantity;
        portion.onSaleQuantity = 0;
        return portion;
    }

    // A reward by name: the currencies of ItemName, else the item base of that name.
    void Reward(Account account, string name, int quantity, GenericItemResponseData obtained)
    {
        if (string.IsNullOrEmpty(name) || quantity == 0) return;
        AccountStatObj stat = account.wallet.AccountStat;
        switch (name)
        {
            case "Shard": account.wallet.shardAmount += quantity; obtained.shardObtained += quantity; break;
            case "Gem": account.wallet.gemAmount += quantity; obtained.gemObtained += quantity; break;
            case "SeasonPoint": stat.seasonPoint += quantity; obtained.seasonPointsObtained += quantity; break;
            case "Valor": stat.seasonValor += quantity; obtained.valorObtained += quantity; break;
            case "Energy": stat.dailyEnergyCount = Math.Max(0, stat.dailyEnergyCount - quantity); obtained.energyObtained += quantity; break;
            case "Explore": stat.explorePoints += quantity; stat.seasonExplorePoints += quantity; obtained.exploreObtained += quantity; break;
            default: GrantItem(account, ItemBase(b => b.name == name), quantity, obtained); break;
        }
    }

    void RewardIcon(Account account, string profileIconId, GenericItemResponseData obtained)
    {
        if (string.IsNullOrEmpty(profileIconId) || account.wallet.accountProfileIcons.Any(i => i.profileIconId == profileIconId)) return;
        account.wallet.accountProfileIcons.Add(new AccountProfileIconObj { profileIconId = profileIconId });
        obtained.profileIconsObtained.Add(profileIconId);
    }

    static GenericItemResponseData Obtained() => new GenericItemResponseData { profileIconsObtained = new List<string>(), obtainedItems = new List<AccountItemObj>() };

    static AxieExtDataObj ExtData(Axie axie) => new AxieExtDataObj
    {
        axieId = axie.id, level = axie.level, exp = axie.exp, spiritGrade = axie.spiritGrade, mastery = axie.mastery,
        AxiePartExtData = new AxiePartExtDataListObj { items = axie.parts.Select(p => PartExtData(axie, p)).ToArray() },
    };

    static AxiePartExtDataObj PartExtData(Axie axie, Part part) => new AxiePartExtDataObj { axieId = axie.id, partId = part.id, level = part.level, exp = part.exp };

    // Exp added to an axie or part, levelled up along its exp table (the table holds the exp from each level to the next).
    static void AddExp(ref int level, ref int exp, int gained, List<int> table)
    {
        exp += gained;
        while (level - 1 < table.Count && exp >= table[level - 1])
        {
            exp -= table[level - 1];
            level++;
        }
    }

    TeamSetupObj TeamOf(Account account, string teamSetupId)
        => account.wallet.accountTeams.FirstOrDefault(t => t.id == teamSetupId) ?? throw new Refusal("Team not found");

    // A team's fields from a create/update request, its axie states from the account's axies.
    void FillTeam(Account account, TeamSetupObj team, Call call)
    {
        team.axieIds = call.D("axieIds");
        team.primalCoreIds = call.D("primalCoreIds");
        team.metaIds = call.D("metaIds");
        team.configs = call.D("configs");
        team.skills = call.D("skills");
        Axie[] axies = LinkAxies(account, team);
        team.isValid = axies.Length == 3 && axies.All(a => a != null);
    }

    // A team's axie states from its axie ids and the account's axies (an axie no longer owned: none).
    static Axie[] LinkAxies(Account account, TeamSetupObj team)
    {
        Axie[] axies = (team.axieIds ?? "").Split(',').Select(id => account.wallet.accountAxies.FirstOrDefault(a => a.id == id)).ToArray();
        team.axie1State = axies.ElementAtOrDefault(0);
        team.axie2State = axies.ElementAtOrDefault(1);
        team.axie3State = axies.ElementAtOrDefault(2);
        return axies;
    }

    static TeamSetupObj DefaultTeam(Account account) => account.wallet.accountTeams.FirstOrDefault(t => t.id == account.wallet.accountWalletDefaultTeamId);

    List<Axie> DefaultTeamAxies(Account account)
    {
        TeamSetupObj team = DefaultTeam(account);
        return team == null ? new List<Axie>() : new[] { team.axie1State, team.axie2State, team.axie3State }.Where(a => a != null).Select(a => AxieOf(account, a.id)).ToList();
    }

    Battle BattleOf(Call call)
    {
        Battle battle;
        if (!battles.TryGetValue(call.D("battleSessionId") ?? "", out battle) || battle.account != call.account) throw new Refusal("Battle session not found");
        return battle;
    }

    // Records the result the client sends: the player is side 0, so the opponent losing (1) is a win.
    Battle EndOf(Call call)
    {
        Battle battle = BattleOf(call);
        if (battle.session.result != 0) throw new Refusal("Battle already ended");
        battle.session.result = call.N("loserIndex") == 1 ? 1 : 2;
        return battle;
    }

    // The seed names what other objects hold by id (an item's base, a team's axies, a stage's monsters, a listing's
    // seller and item, a dojo's owner and trainer): fills them in, as the back end's relations would.
    void Link()
    {
        Seed s = State;
        foreach (Account account in s.accounts)
        {
            AccountWalletObj wallet = account.wallet;
            foreach (AccountItemObj item in wallet.accountItems)
            {
                item.ItemBase = s.master.itemBaseObjList.First(b => b.id == item.accountItemItemBaseId);
                item.ItemMetadatas = item.ItemMetadatas ?? new AccountItemMetadataObjList { items = new List<AccountItemMetadataObj>() };
            }
            foreach (TeamSetupObj team in wallet.accountTeams) LinkAxies(account, team);
            wallet.profileCachedAxie = AxieOf(account, wallet.profileAxieId);
            wallet.ArenaProfile.AccountWallet = Mini(account);
            wallet.ArenaProfile.offTeam = TeamOf(account, wallet.ArenaProfile.arenaProfileOffTeamId);
            wallet.ArenaProfile.defTeam = TeamOf(account, wallet.ArenaProfile.arenaProfileDefTeamId);
        }
        foreach (AxieStage stage in s.master.axieStageList)
            stage.monsters = stage.monsters.Select(m => s.master.monsterList.First(x => x.id == m.id)).ToList();
        foreach (TeamObj team in s.master.teamObjList)
        {
            team.axies = team.axieIds.Split(',').Select(id => AxieOf(Acc(team.accountWalletId), id)).ToList();
            team.profileAxie = team.axies[0];
        }
        foreach (GymObj gym in s.gyms.Where(g => g.ownerAccount != null))
        {
            gym.trainer = AxieOf(Acc(gym.ownerAccount.id), gym.trainer.id);
            if (gym.trainerMetaId != null) gym.trainerMetaAccountItem = ItemOf(Acc(gym.ownerAccount.id), gym.trainerMetaId);
            gym.ownerAccount = Mini(Acc(gym.ownerAccount.id));
        }
        foreach (MarketplaceItemObj listing in s.marketplaceItems)
        {
            Account seller = Acc(listing.AccountWallet.id);
            listing.AccountWallet = Mini(seller);
            listing.AccountItem = Portion(ItemOf(seller, listing.AccountItem.id), listing.AccountItem.quantity);
        }
        foreach (Bid bid in s.marketplaceBids)
        {
            MarketplaceItemObj listing = ListingOf(bid.marketplaceItemId);
            bid.bid.AccountWallet = Mini(Acc(bid.bid.accountWalletId));
            bid.bid.MarketplaceItem = MiniOf(listing);
            if (bid.bid.status == 1) listing.latestBid = Json.Copy<MarketplaceItemBidObj>(bid.bid);
            listing.bidCount++;
        }
    }

    // ---- helpers of the routes ----

    ArenaPointAuditObj ArenaResult(Account account, Battle battle, int delta)
    {
        ArenaProfileObj profile = account.wallet.ArenaProfile;
        ArenaPointAuditObj audit = new ArenaPointAuditObj { id = NewId(), action = "Arena", type = account == battle.account ? "Offense" : "Defense", relatedId = battle.session.id, timestamp = Now,
            fromTier = profile.tier, toTier = profile.tier, fromPoint = profile.arenaPoints, toPoint = Math.Max(0, profile.arenaPoints + delta), arenaPointAuditAccountWalletId = account.wallet.id,
            BattleSession = new BattleSessionMiniObj { id = battle.session.id } };
        profile.arenaPoints = audit.toPoint;
        account.wallet.AccountStat.arenaPoints = audit.toPoint;
        State.arenaHistory.Add(audit);
        return audit;
    }

    // What each axie that fought gains: axpPerWin on a win.
    List<AxpInfoObj> AxpInfo(List<Axie> axies, bool won)
        => axies.Select(a => new AxpInfoObj { axieId = a.id, currentAxp = a.gainedAxp, gainedAxp = GainAxp(a, won ? State.axpPerWin : 0), axpCap = a.axpCap }).ToList();

    // AXP kept on the axie, up to what it can still gain (remainAxp); answers what was gained.
    static int GainAxp(Axie axie, int axp)
    {
        axp = Math.Min(axp, axie.remainAxp);
        axie.gainedAxp += axp;
        axie.remainAxp -= axp;
        return axp;
    }

    GymObj GymOf(string gymId) => State.gyms.FirstOrDefault(g => g.id == gymId) ?? throw new Refusal("Dojo not found");

    // A won dojo goes to the account, the axie its master; the old owner is paid what the dojo earned.
    void SetDojoMaster(Battle battle, Axie axie)
    {
        GymObj gym = battle.gym;
        if (gym.ownerAccount != null) Collect(Acc(gym.ownerAccount.id), gym.gymOwnerSessionId, true);
        gym.ownerAccount = Mini(battle.account);
        gym.gymOwnerSessionId = NewId();
        gym.trainer = axie;
        gym.trainerMetaId = gym.gymTrainerPrimalEffectId = gym.trainerPrimalEnchantKey = gym.trainerSkill = gym.trainerConfig = null; // the old master's
        gym.trainerMetaAccountItem = null;
        State.gymEarnings.Add(new GymEarning { gymOwnerSessionId = gym.gymOwnerSessionId });
    }

    // Pays out what a dojo the account holds has earned; abandoning also gives the dojo up.
    CollectGymEarningResponseData Collect(Account account, string gymOwnerSessionId, bool abandon)
    {
        GymObj gym = State.gyms.FirstOrDefault(g => g.gymOwnerSessionId == gymOwnerSessionId && g.ownerAccount?.id == account.wallet.id) ?? throw new Refusal("Dojo not held");
        GymEarning earning = State.gymEarnings.First(e => e.gymOwnerSessionId == gymOwnerSessionId);
        CollectGymEarningResponseData data = new CollectGymEarningResponseData { shardEarned = earning.shardEarned, dojoPointEarned = earning.dojoPointEarned, honorCoreEarned = earning.honorCoreEarned };
        account.wallet.shardAmount += earning.shardEarned;
        account.wallet.AccountStat.dojoPoints += earning.dojoPointEarned;
        account.wallet.AccountStat.seasonDojoPoints += earning.dojoPointEarned;
        if (earning.honorCoreEarned > 0) GrantItem(account, ItemBase(b => b.type == "AuthBadge"), earning.honorCoreEarned, null);
        earning.shardEarned = earning.dojoPointEarned = earning.honorCoreEarned = 0;
        if (abandon)
        {
            Account keeper = Acc(State.dojoKeeperId); // a given-up dojo goes back to the keeper, its first axie the master
            gym.ownerAccount = Mini(keeper);
            gym.trainer = keeper.wallet.accountAxies[0];
            gym.trainerSkill = "";
            earning.gymOwnerSessionId = gym.gymOwnerSessionId = NewId();
        }
        return data;
    }

    // Claims the next quest of a sequence whose progress is reached: its rewards, and the claim counted by its type.
    void ClaimQuest(Account account, QuestBaseObj quest, GenericItemResponseData obtained)
    {
        System.Reflection.FieldInfo claimed = typeof(AccountQuestClaimObj).GetField(quest.type) ?? throw new Refusal("Quest not found");
        int count = (int)claimed.GetValue(account.wallet.AccountQuestClaim);
        if (quest.sequence <= count) throw new Refusal("Quest already claimed");
        if (quest.type == "PremiumSeasonLevel" && account.wallet.AccountStat.seasonPassEnabled == 0) throw new Refusal("Season pass required");
        if (quest.sequence > count + 1 || QuestHelper.GetCurrentProgress(quest.type, account.wallet.AccountStat) < quest.required) throw new Refusal("Quest not completed");
        claimed.SetValue(account.wallet.AccountQuestClaim, count + 1);
        Reward(account, "Shard", quest.rewardShard, obtained);
        Reward(account, "Gem", quest.rewardGem, obtained);
        Reward(account, "SeasonPoint", quest.rewardSeasonPoint, obtained);
        Reward(account, "Valor", quest.rewardValor, obtained);
        Reward(account, quest.rewardItemName, quest.rewardItemQuantity, obtained);
        RewardIcon(account, quest.rewardProfileIconId, obtained);
    }

    GenericItemResponse ClaimAll(Account account, Func<QuestBaseObj, bool> which)
    {
        GenericItemResponseData obtained = Obtained();
        foreach (QuestBaseObj quest in State.master.questBaseObjList.Where(which).OrderBy(q => q.sequence))
        {
            try { ClaimQuest(account, quest, obtained); } catch (Refusal) { }
        }
        return new GenericItemResponse { data = obtained };
    }

    static AccountMailObj MailOf(Account account, string id) => account.wallet.accountMails.FirstOrDefault(m => m.id == id) ?? throw new Refusal("Mail not found");

    // Opens or consumes an item: energy and shard packs give what their metadata says, boosters start their boost,
    // chests give primal cores (the effects in turn).
    GenericItemResponseData UseItem(Account account, AccountItemObj item, int quantity)
    {
        SpendItem(account, item, quantity);
        GenericItemResponseData obtained = Obtained();
        List<ItemBaseMetadataObj> metadatas = item.ItemBase.metadatas?.items?.ToList() ?? new List<ItemBaseMetadataObj>();
        float Factor(string name) => metadatas.FirstOrDefault(m => m.name == name)?.factor ?? 0;
        AccountStatObj stat = account.wallet.AccountStat;
        long end = Now + (long)Factor("Duration") * quantity;
        switch (item.ItemBase.type)
        {
            case "EnergyPack": Reward(account, "Energy", (int)Factor("Energy") * quantity, obtained); break;
            case "Shard": Reward(account, "Shard", (int)Factor("Shard") * quantity, obtained); break;
            case "ExpBooster": stat.expMultiplier = Factor("Experience"); stat.expBoostStartDate = Now; stat.expBoostEndDate = end; break;
            case "AxpBooster": stat.axpMultiplier = Factor("AXP"); stat.axpBoostStartDate = Now; stat.axpBoostEndDate = end; break;
            case "ShardBooster": stat.shardMultiplier = Factor("Shard"); stat.shardBoostStartDate = Now; stat.shardBoostEndDate = end; break;
            default:
                if (metadatas.Any(m => m.name == "Feature" && m.value == "Laboratory"))
                {
                    // researched in the laboratory: gives what its other metadatas name (item name or currency, factor each)
                    foreach (ItemBaseMetadataObj m in metadatas.Where(m => m.name != "Feature")) Reward(account, m.name, (int)m.factor * quantity, obtained);
                    break;
                }
                if (item.ItemBase.category != "Chest") throw new Refusal("This item cannot be used");
                ItemBaseObj coreBase = ItemBase(b => b.type == "PrimalCore");
                for (int i = 0; i < quantity; i++)
                {
                    PrimalEffectBaseObj effect = State.master.primalEffectBaseObjList[stat.primalChestOpened++ % State.master.primalEffectBaseObjList.Count];
                    GrantItem(account, coreBase, 1, obtained, new AccountItemMetadataObjList { items = new List<AccountItemMetadataObj> {
                        new AccountItemMetadataObj { name = "Grade", factor = 0 }, new AccountItemMetadataObj { name = "Primal", value = effect.id, factor = effect.factor } } });
                }
                break;
        }
        return obtained;
    }

    static AccountItemMetadataObj Metadata(AccountItemObj item, string name)
    {
        AccountItemMetadataObj metadata = item.ItemMetadatas.GetMetadataByName(name);
        if (metadata == null) item.ItemMetadatas.items.Add(metadata = new AccountItemMetadataObj { name = name });
        return metadata;
    }

    // An item's own metadatas as its base describes them (a merged scroll names its part).
    static AccountItemMetadataObjList Copy(ItemBaseObj itemBase)
        => new AccountItemMetadataObjList { items = (itemBase.metadatas?.items ?? new ItemBaseMetadataObj[0]).Select(m => new AccountItemMetadataObj { name = m.name, value = m.value, factor = m.factor }).ToList() };

    MetaBaseObj MetaOf(AccountItemObj item) => State.master.metaBaseObjList.FirstOrDefault(m => m.name == item.ItemBase?.name) ?? throw new Refusal("Not a meta");

    GetMarketplaceItemsResponse Listings(Func<MarketplaceItemObj, bool> which) => new GetMarketplaceItemsResponse { data = State.marketplaceItems.Where(which).ToList() };

    static MarketplaceItemMiniObj MiniOf(MarketplaceItemObj listing)
        => new MarketplaceItemMiniObj { endDate = listing.endDate, AccountWallet = listing.AccountWallet, AccountItem = listing.AccountItem, ItemBase = listing.AccountItem.ItemBase };

    MarketplaceItemObj ListingOf(string id) => State.marketplaceItems.FirstOrDefault(m => m.id == id) ?? throw new Refusal("Listing not found");

    MarketplaceItemObj OwnListing(Call call)
    {
        MarketplaceItemObj listing = ListingOf(call.D("marketplaceItemId"));
        if (listing.AccountWallet.id != call.account.wallet.id) throw new Refusal("Not your listing");
        return listing;
    }

    // An ended listing still to collect: sold (with a bid) or to return (none).
    static MarketplaceItemObj EndedListing(MarketplaceItemObj listing, bool sold)
    {
        if (listing.status != 1 || listing.endDate > Now) throw new Refusal("Auction has not ended");
        if ((listing.latestBid != null) != sold) throw new Refusal(sold ? "Item was not sold" : "Item was sold");
        return listing;
    }

    Bid OwnBid(Call call)
        => State.marketplaceBids.FirstOrDefault(b => b.bid.id == call.D("marketplaceItemBidId") && b.bid.accountWalletId == call.account.wallet.id) ?? throw new Refusal("Bid not found");

    ScoutSessionObj ScoutOf(Call call, string id)
        => State.scoutSessions.FirstOrDefault(x => x.id == id && x.accountWalletID == call.account.wallet.id) ?? throw new Refusal("Scouting session not found");

    ScoutSessionObj ExploreOf(Call call)
        => State.scoutSessions.FirstOrDefault(x => x.exploreSession?.id == call.D("exploreSessionId") && x.accountWalletID == call.account.wallet.id) ?? throw new Refusal("Explore session not found");

    // The lands are scouted in turn.
    string NextLand(Account account)
    {
        List<LandBaseObj> lands = State.master.landBaseObjList;
        return lands[account.wallet.AccountStat.seasonScoutCount % lands.Count].key;
    }

    void SpeedScout(Account account, ScoutSessionObj scout)
    {
        if (scout.completeDate <= Now) throw new Refusal("Scouting is already complete");
        SpendGems(account, Formula("SPEED_SCOUT_GEM_COST", 10));
        scout.completeDate = Now;
    }

    void Rescout(Account account, ScoutSessionObj scout)
    {
        if (scout.exploreSession != null) throw new Refusal("Already exploring");
        SpendEnergy(account, State.scoutEnergyRequired);
        scout.landKeys = NextLand(account);
        account.wallet.AccountStat.seasonScoutCount++;
        scout.timestamp = Now;
        scout.completeDate = Now + State.scoutSeconds;
        scout.expiryDate = scout.completeDate + 86400;
    }

    // A wallet as a leaderboard shows it: no items, axies, teams or mails.
    static AccountWalletObj Brief(AccountWalletObj wallet)
    {
        AccountWalletObj brief = Json.Copy<AccountWalletObj>(Json.Copy<AccountWalletMiniObj>(wallet));
        brief.AccountStat = wallet.AccountStat;
        brief.profileCachedAxie = wallet.profileCachedAxie;
        return brief;
    }

    // A board ranks the accounts that have scored; the others are unranked.
    IEnumerable<AccountWalletObj> Ranked(Func<AccountWalletObj, int> points) => State.accounts.Select(a => a.wallet).Where(a => points(a) > 0).OrderByDescending(points);

    GetValorLeaderboardResponse Valor(Func<AccountWalletObj, int> points)
    {
        List<AccountWalletObj> ranked = Ranked(points).ToList();
        float total = Math.Max(1, ranked.Sum(points));
        return new GetValorLeaderboardResponse { data = new ValorLeaderboardNodeObjListWrapper { listAccountWallets = new ValorLeaderboardNodeObjList { items = ranked
            .Select((a, i) => new ValorLeaderboardNodeObj { id = a.id, rank = i + 1, nickname = a.nickname, valorPoints = points(a), rate = points(a) / total, profileIconId = a.profileIconId }).ToArray() } } };
    }
}
