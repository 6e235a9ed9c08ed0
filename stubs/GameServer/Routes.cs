// Stand-in for the game's back end: one route per service name the client calls (APIHelper's *_SERVICE_NAME),
// each doing the bookkeeping of its request on the in-memory state and answering the client's response class.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
    Dictionary<string, Func<Call, object>> Routes()
    {
        Seed s = State;
        Func<Call, object> GetAccount = c => new GetAccountWalletResponse { data = new GetAccountWalletResponseData { getAccountWallet = Acc(c.Q("id")).wallet } };
        return new Dictionary<string, Func<Call, object>>
        {
            // ---- sign-in, settings, master data ----
            ["get-token-account"] = c =>
            {
                if (string.IsNullOrEmpty(c.Q("code"))) throw new Refusal("Invalid code", "2");
                if (c.Q("code") == s.noWalletCode) throw new Refusal("No wallet linked to this account", "3");
                return SignIn(Player);
            },
            ["get-account-by-token"] = c => SignInByToken(c.Q("accessToken"), false),
            ["get-account-by-access-token"] = c => SignInByToken(c.Q("accessToken"), true),
            ["list-settings"] = c => new ListSettingsResponse { data = new ListSettingsResponseData { listClientSettings = s.clientSettings, listFormulaSettings = s.formulaSettings } },
            ["get-all"] = c => new GetAllResponse { data = s.master },
            ["check-heartbeat"] = c => new GenericResponse(),

            // ---- account ----
            ["get-account"] = GetAccount,
            ["get-account-full"] = GetAccount,
            ["get-account-items"] = c => { Acc(c.Q("id")); return new GetAccountItemsResponse(); },
            ["update-profile-icon-id"] = c =>
            {
                if (!c.account.wallet.accountProfileIcons.Any(i => i.profileIconId == c.Q("profileIconId")) && !s.master.profileIconBaseObjList.Any(b => b.profileIconId == c.Q("profileIconId") && b.global == 1))
                    throw new Refusal("Profile icon not owned");
                c.account.wallet.profileIconId = c.Q("profileIconId");
                return new GenericResponse();
            },

            // ---- axies ----
            ["get-axie-detail"] = c => { if (!s.accounts.Any(a => a.wallet.accountAxies.Any(x => x.id == c.Q("axieId")))) throw new Refusal("Axie not found"); return new GetAxieDetailResponse(); },
            ["get-axie-brief-list"] = c =>
            {
                List<Axie> axies = Acc(c.Q("accountWalletId")).wallet.accountAxies.Where(a => c.Q("delegated") != "true") // none delegated to the player
                    .Where(a => c.Q("axieClass") == null || string.Equals(a.type, c.Q("axieClass"), StringComparison.OrdinalIgnoreCase))
                    .Where(a => c.Q("axiePart") == null || a.parts.Any(p => p.id == c.Q("axiePart"))).ToList();
                int from = int.Parse(c.Q("from") ?? "0"), size = int.Parse(c.Q("size") ?? "100");
                return new GetAxieListResponse { data = axies.Skip(from).Take(size).ToList(), total = axies.Count };
            },
            ["get-axie-list"] = c =>
            {
                Account account = Acc(c.Q("accountWalletId"));
                List<Axie> axies = account.wallet.accountAxies.Where(a => account.enlisted.Contains(a.id)).ToList();
                if (c.Q("starter") == "true")
                    axies.AddRange(s.master.starterAxieObjList.Where(x => x.stageUnlock <= account.wallet.AccountStat.latestStageCleared).Select(x => x.axie));
                return new GetAxieListResponse { data = axies, total = axies.Count };
            },
            ["update-enlist-axie"] = c =>
            {
                List<string> ids = c.data["axieIds"].ToObject<List<string>>();
                if (ids.Count > c.account.wallet.enlistLimit) throw new Refusal("Enlist limit reached");
                ids.ForEach(id => AxieOf(c.account, id));
                c.account.enlisted = ids;
                c.account.wallet.AccountStat.enlistAxieCount = ids.Count;
                return new GenericResponse();
            },
            ["transfer-exp"] = c =>
            {
                // swaps level, exp, spirit grade and mastery (and the parts' level and exp if the crystal says Parts);
                // the spirit grades then cost (or give back) the stones of the other axie's tier
                Axie from = AxieOf(c.account, c.D("fromAxieId")), to = AxieOf(c.account, c.D("toAxieId"));
                AccountItemObj crystal = c.account.wallet.accountItems.FirstOrDefault(i => i.accountItemItemBaseId == c.D("itemBaseId"));
                SpendItem(c.account, crystal, 1);
                Func<int, int, int> stones = (grade, tier) => s.master.spiritGradeBaseObjList.Where(g => g.grade < grade && g.tier == tier).Sum(g => g.spiritStoneRequired);
                int delta = stones(from.spiritGrade, to.tier) + stones(to.spiritGrade, from.tier) - stones(from.spiritGrade, from.tier) - stones(to.spiritGrade, to.tier);
                if (delta > 0) SpendItem(c.account, ItemOfType(c.account, "SpiritStone"), delta);
                else if (delta < 0) GrantItem(c.account, ItemBase(b => b.type == "SpiritStone"), -delta, Obtained());
                (from.level, to.level, from.exp, to.exp, from.spiritGrade, to.spiritGrade, from.mastery, to.mastery) = (to.level, from.level, to.exp, from.exp, to.spiritGrade, from.spiritGrade, to.mastery, from.mastery);
                if (crystal.ItemBase.metadatas.items.Any(m => m.name == "Parts" && m.factor > 0))
                    for (int i = 0; i < Math.Min(from.parts.Length, to.parts.Length); i++)
                        (from.parts[i].level, to.parts[i].level, from.parts[i].exp, to.parts[i].exp) = (to.parts[i].level, from.parts[i].level, to.parts[i].exp, from.parts[i].exp);
                return new TransferExpResponse { data = new TransferExpResponseData { fromAxieExtData = ExtData(from), toAxieExtData = ExtData(to), obtainedItems = new List<AccountItemObj>() } };
            },
            ["refine-spirit"] = c =>
            {
                Axie axie = AxieOf(c.account, c.D("axieId"));
                SpiritGradeBaseObj grade = s.master.spiritGradeBaseObjList.FirstOrDefault(g => g.grade == axie.spiritGrade && g.tier == axie.tier) ?? throw new Refusal("Max spirit grade reached");
                SpendItem(c.account, ItemOfType(c.account, "SpiritStone"), grade.spiritStoneRequired);
                SpendShards(c.account, grade.spiritShardRequired);
                axie.spiritGrade++;
                axie.level = 1; // reborn: back to level 1, as the client shows
                return new GenericResponse();
            },
            ["morph-part"] = c =>
            {
                Axie axie = AxieOf(c.account, c.D("axieId"));
                AccountItemObj scroll = ItemOf(c.account, c.D("accountItemId"));
                string partId = scroll.ItemMetadatas.GetMetadataByName("Part")?.value ?? throw new Refusal("Not a morph scroll");
                PartBaseObj morph = s.master.partBaseObjList.First(p => p.partId == partId);
                Part part = axie.parts.FirstOrDefault(p => s.master.partBaseObjList.Any(b => b.partId == p.id && b.partType == morph.partType)) ?? throw new Refusal("No part to morph");
                SpendItem(c.account, ItemOfType(c.account, "SpiritStone"), s.master.morphPartSpiritStoneRequired);
                SpendItem(c.account, scroll, 1);
                part.morphPartId = partId;
                return new GenericResponse();
            },

            // ---- teams ----
            ["create-team"] = c =>
            {
                if (c.account.wallet.accountTeams.Count >= c.account.wallet.teamLimit) throw new Refusal("Team limit reached");
                TeamSetupObj team = new TeamSetupObj { id = NewId(), teamName = "Team " + (c.account.wallet.accountTeams.Count + 1), active = 1 };
                FillTeam(c.account, team, c);
                c.account.wallet.accountTeams.Add(team);
                return new GenericTeamResponse { data = team };
            },
            ["update-team"] = c => { TeamSetupObj team = TeamOf(c.account, c.D("teamSetupId")); FillTeam(c.account, team, c); return new GenericTeamResponse { data = team }; },
            ["set-default-team"] = c => { c.account.wallet.accountWalletDefaultTeamId = TeamOf(c.account, c.D("teamSetupId")).id; return new GenericResponse(); },
            ["set-team-name"] = c => { TeamOf(c.account, c.D("teamSetupId")).teamName = c.D("teamName"); return new GenericResponse(); },
            ["set-arena-def-team"] = c =>
            {
                TeamSetupObj team = TeamOf(c.account, c.D("teamSetupId"));
                c.account.wallet.ArenaProfile.defTeam = team;
                c.account.wallet.ArenaProfile.arenaProfileDefTeamId = team.id;
                return new GenericResponse();
            },

            // ---- wild hunt, arena ----
            ["initiate-battle"] = c =>
            {
                AxieStage stage = s.master.axieStageList.FirstOrDefault(x => x.id == c.D("axieStageId")) ?? throw new Refusal("Stage not found");
                if (stage.stageNo > c.account.wallet.AccountStat.latestStageCleared + 1) throw new Refusal("Stage locked");
                int multiplier = Math.Clamp(c.N("multiplier"), 0, Math.Max(0, c.account.wallet.energyLimit - c.account.wallet.AccountStat.dailyEnergyCount)); // no energy left: no rewards
                SpendEnergy(c.account, multiplier);
                BattleSessionObj session = new BattleSessionObj { id = NewId(), expiryDate = Now + s.battleSeconds, expReward = stage.totalExp * multiplier, shardReward = stage.shardReward * multiplier, hasEnergy = multiplier };
                battles[session.id] = new Battle { session = session, account = c.account, stage = stage };
                c.account.wallet.AccountStat.wildHuntCount++;
                c.account.wallet.AccountStat.dailyWildHuntCount++;
                return new InitiateBattleResponse { data = new InitiateBattleResponseData { battleSession = session } };
            },
            ["end-battle"] = c =>
            {
                Battle battle = EndOf(c);
                List<Axie> team = DefaultTeamAxies(c.account);
                if (battle.session.result == 1)
                {
                    AccountStatObj stat = c.account.wallet.AccountStat;
                    c.account.wallet.shardAmount += battle.session.shardReward;
                    team.ForEach(a => AddExp(ref a.level, ref a.exp, battle.session.expReward, State.master.axieExpTable));
                    stat.wildHuntWon++;
                    stat.seasonWildHuntWon++;
                    if (battle.stage.stageNo > stat.latestStageCleared)
                    {
                        stat.latestStageCleared = battle.stage.stageNo;
                        stat.latestStageClearDate = Now;
                        stat.latestStageClearBattleSessionId = battle.session.id;
                    }
                }
                return new EndBattleResponse { data = new EndBattleResponseData { battleSession = battle.session, axieExtDataList = team.Select(ExtData).ToList() } };
            },
            ["initiate-arena"] = c =>
            {
                AccountStatObj stat = c.account.wallet.AccountStat;
                if (stat.dailyArenaCount >= Formula("ARENA_CHALLENGE_LIMIT", 5)) throw new Refusal("No arena challenges left today");
                List<Account> rivals = s.accounts.Where(a => a != c.account && a.wallet.ArenaProfile?.defTeam != null).ToList();
                if (rivals.Count == 0) throw new Refusal("No opponent found");
                Account rival = rivals[stat.arenaCount % rivals.Count];
                ArenaProfileObj off = c.account.wallet.ArenaProfile;
                off.offTeam = DefaultTeam(c.account);
                off.arenaProfileOffTeamId = off.offTeam?.id;
                BattleSessionObj session = new BattleSessionObj { id = NewId(), expiryDate = Now + s.battleSeconds,
                    offTeamArenaInit = new ArenaPointAuditMiniObj { id = NewId(), fromPoint = off.arenaPoints, toPoint = off.arenaPoints, fromTier = off.tier, arenaPointAuditAccountWalletId = c.account.wallet.id },
                    defTeamArenaInit = new ArenaPointAuditMiniObj { id = NewId(), fromPoint = rival.wallet.ArenaProfile.arenaPoints, toPoint = rival.wallet.ArenaProfile.arenaPoints, fromTier = rival.wallet.ArenaProfile.tier, arenaPointAuditAccountWalletId = rival.wallet.id } };
                battles[session.id] = new Battle { session = session, account = c.account, opponent = rival };
                stat.arenaCount++;
                stat.dailyArenaCount++;
                return new InitiateArenaResponse { data = new InitiateArenaResponseData { battleSession = session, offTeamPlayer = off, defTeamPlayer = rival.wallet.ArenaProfile, modes = s.modes } };
            },
            ["end-arena"] = c =>
            {
                Battle battle = EndOf(c);
                bool won = battle.session.result == 1;
                if (won) { c.account.wallet.AccountStat.arenaWon++; c.account.wallet.AccountStat.dailyArenaWon++; }
                ArenaPointAuditObj off = ArenaResult(c.account, battle, won ? s.arenaPointsPerWin : -s.arenaPointsPerWin);
                ArenaPointAuditObj def = ArenaResult(battle.opponent, battle, won ? -s.arenaPointsPerWin : s.arenaPointsPerWin);
                return new EndArenaResponse { data = new EndArenaResponseData { battleSession = battle.session, offTeamArenaResult = off, defTeamArenaResult = def, axpInfo = AxpInfo(DefaultTeamAxies(c.account), won) } };
            },
            ["get-arena-history"] = c => new GetArenaHistoryResponse { data = s.arenaHistory.Where(h => h.arenaPointAuditAccountWalletId == c.Q("accountWalletId")).OrderByDescending(h => h.timestamp).ToList() },

            // ---- dojo (gyms) ----
            ["get-gym-list"] = c => new GetGymListResponse { data = s.gyms },
            ["get-gym-owner-sessions"] = c => new GetGymOwnerSessionsResponse { data = s.gyms.Where(g => g.ownerAccount?.id == c.Q("id")).Select(g => new GymOwnerSessionObj { status = "Pending", endDate = 0, Gym = g }).ToList() },
            ["collect-gym-earning"] = c => new CollectGymEarningResponse { data = Collect(c.account, c.Q("id"), false) },
            ["abandon-gym"] = c => new CollectGymEarningResponse { data = Collect(c.account, c.Q("id"), true) },
            ["collect-all-gym-earning"] = c =>
            {
                CollectGymEarningResponseData all = new CollectGymEarningResponseData();
                foreach (GymObj gym in s.gyms.Where(g => g.ownerAccount?.id == c.account.wallet.id).ToList())
                {
                    CollectGymEarningResponseData one = Collect(c.account, gym.gymOwnerSessionId, false);
                    all.shardEarned += one.shardEarned; all.dojoPointEarned += one.dojoPointEarned; all.honorCoreEarned += one.honorCoreEarned;
                }
                return new CollectGymEarningResponse { data = all };
            },
            ["challenge-dojo"] = c =>
            {
                GymObj gym = GymOf(c.D("gymId"));
                if (gym.ownerAccount?.id == c.account.wallet.id) throw new Refusal("You already own this dojo");
                GymBaseObj gymBase = s.master.gymBaseObjList[gym.level - 1];
                SpendItem(c.account, ItemOfType(c.account, "AuthBadge"), gymBase.challengeCost);
                gym.nextChallengeDate = Now + gymBase.challengeLock * 60; // locked while the challenge runs
                BattleSessionObj session = new BattleSessionObj { id = NewId(), expiryDate = Now + s.battleSeconds, hasEnergy = 1 };
                battles[session.id] = new Battle { session = session, account = c.account, gym = gym, axie = string.IsNullOrEmpty(c.D("axieId")) ? null : AxieOf(c.account, c.D("axieId")) };
                c.account.wallet.AccountStat.challengeCount++;
                c.account.wallet.AccountStat.dailyDojoChallengeCount++;
                return new ChallengeDojoResponse { data = new ChallengeDojoResponseData { transactionId = c.D("transactionId"), battleSession = session, gym = gym, offTeam = DefaultTeam(c.account), modes = s.modes } };
            },
            ["end-challenge"] = c =>
            {
                Battle battle = EndOf(c);
                bool won = battle.session.result == 1;
                if (won) { c.account.wallet.AccountStat.challengeWon++; c.account.wallet.AccountStat.dailyChallengeWon++; }
                if (won && battle.axie != null) SetDojoMaster(battle, battle.axie);
                return new EndChallengeResponse { data = new EndChallengeResponseData { battleSession = battle.session, axpInfo = AxpInfo(battle.axie != null ? new List<Axie> { battle.axie } : DefaultTeamAxies(c.account), won) } };
            },
            ["set-dojo-master"] = c =>
            {
                Battle battle = BattleOf(c);
                if (battle.gym == null || battle.session.result != 1) throw new Refusal("Dojo not won");
                SetDojoMaster(battle, AxieOf(c.account, c.D("axieId")));
                battles.Remove(battle.session.id);
                return new SetDojoMasterResponse { data = new SetDojoMasterResponseData { gymObj = battle.gym } };
            },
            ["initiate-training"] = c =>
            {
                GymObj gym = GymOf(c.D("gymId"));
                GymBaseObj gymBase = s.master.gymBaseObjList[gym.level - 1];
                Axie axie = AxieOf(c.account, c.D("axieId"));
                Part part = axie.parts.FirstOrDefault(p => p.id == c.D("partId")) ?? throw new Refusal("Part not found");
                if (part.level >= gymBase.maxPartLevel) throw new Refusal("Part level is at this dojo's maximum");
                SpendShards(c.account, gymBase.shardCost);
                AxiePartExtDataObj before = PartExtData(axie, part);
                AddExp(ref part.level, ref part.exp, gymBase.expReward, State.master.partExpTable);
                if (gym.ownerAccount != null) s.gymEarnings.First(e => e.gymOwnerSessionId == gym.gymOwnerSessionId).shardEarned += gymBase.shardCost;
                TrainingSessionObj session = new TrainingSessionObj { id = NewId(), axieId = axie.id, partId = part.id, trainerAxieId = gym.trainer?.id, expReward = gymBase.expReward, shardCost = gymBase.shardCost, trainingSessionAccountWalletId = c.account.wallet.id, trainingSessionGymId = gym.id };
                return new InitiateTrainingResponse { data = new InitiateTrainingResponseData { trainingSession = session, oldAxiePartExtData = before, newAxiePartExtData = PartExtData(axie, part) } };
            },

            // ---- quests, mail, blessing ----
            ["claim-quest"] = c => { GenericItemResponseData d = Obtained(); ClaimQuest(c.account, s.master.questBaseObjList.FirstOrDefault(q => q.id == c.Q("questBaseId")) ?? throw new Refusal("Quest not found"), d); return new GenericItemResponse { data = d }; },
            ["claim-all-quests"] = c => ClaimAll(c.account, q => q.type != "DailyLoginStreak" && !q.type.EndsWith("SeasonLevel")), // what the quest screen lists
            ["claim-all-season-quests"] = c => ClaimAll(c.account, q => q.type.EndsWith("SeasonLevel")),
            ["collect-mail"] = c =>
            {
                AccountMailObj mail = MailOf(c.account, c.Q("accountMailId"));
                if (mail.collected == 1) throw new Refusal("Mail already collected");
                GenericItemResponseData d = Obtained();
                Reward(c.account, "Shard", mail.rewardShard, d);
                Reward(c.account, "Gem", mail.rewardGem, d);
                Reward(c.account, mail.rewardItemName, mail.rewardItemQuantity, d);
                mail.collected = 1;
                return new GenericItemResponse { data = d };
            },
            ["remove-mail"] = c => { c.account.wallet.accountMails.Remove(MailOf(c.account, c.Q("accountMailId"))); return new GenericResponse(); },
            ["receive-blessing"] = c =>
            {
                AtiaBlessingStatusObj blessing = c.account.wallet.blessingStatus;
                if (!blessing.blessingAvailable) throw new Refusal("Blessing not available yet");
                GenericItemResponseData d = Obtained();
                Reward(c.account, "Shard", s.blessingShards, d);
                foreach (ExploreLootObj reward in s.blessingItems) Reward(c.account, reward.itemName, reward.quantity, d);
                blessing.blessingAvailable = false;
                blessing.currentlyActivated = true; // the boosts of the streak run until the next blessing
                blessing.lastActivated = Now;
                blessing.streak++;
                blessing.lastBlessingDate = Now;
                blessing.nextBlessingDate = Now + 86400;
                c.account.wallet.AccountStat.blessingCount++;
                return new ReceiveBlessingResponse { data = new ReceiveBlessingResponseData {
                    shardAudit = new ShardAuditObj { action = "Blessing", quantity = d.shardObtained, type = "Shard" },
                    accountItemAuditList = d.obtainedItems.Select(i => new AccountItemAuditObj { quantity = i.quantity, AccountItem = i }).ToList() } };
            },

            // ---- items: use, primal cores, scrolls, metas, equipment, shop ----
            ["use-item"] = c => new GenericItemResponse { data = UseItem(c.account, ItemOf(c.account, c.Q("id")), Math.Max(1, int.Parse(c.Q("quantity") ?? "1"))) },
            ["upgrade-item"] = c =>
            {
                AccountItemObj core = ItemOf(c.account, c.Q("id"));
                AccountItemMetadataObj grade = Metadata(core, "Grade");
                int count = Math.Max(1, int.Parse(c.Q("count") ?? "1"));
                List<int> table = s.master.primalUpgradeDustTable;
                if (grade.factor + count > table.Count) throw new Refusal("Max grade reached");
                SpendItem(c.account, ItemOfType(c.account, "PrimalDust"), table.Skip((int)grade.factor).Take(count).Sum());
                grade.factor += count;
                grade.value = grade.factor.ToString();
                GenericItemResponseData upgraded = Obtained();
                upgraded.obtainedItems.Add(core);
                return new GenericItemResponse { data = upgraded };
            },
            ["enchant-item"] = c =>
            {
                AccountItemObj core = ItemOf(c.account, c.Q("id"));
                AccountItemObj enchant = c.account.wallet.accountItems.FirstOrDefault(i => i.accountItemItemBaseId == c.Q("enchantItemBaseId"));
                SpendItem(c.account, enchant, 1);
                Metadata(core, "Enchant").value = enchant.ItemBase.metadatas.items.FirstOrDefault(m => m.name == "Enchant")?.value;
                GenericItemResponseData enchanted = Obtained();
                enchanted.obtainedItems.Add(core);
                return new GenericItemResponse { data = enchanted };
            },
            ["reset-item"] = c =>
            {
                AccountItemObj core = ItemOf(c.account, c.Q("id"));
                AccountItemMetadataObj grade = Metadata(core, "Grade");
                GenericItemResponseData d = Obtained();
                Reward(c.account, ItemBase(b => b.type == "PrimalDust").name, s.master.primalUpgradeDustTable.Take((int)grade.factor).Sum(), d);
                grade.factor = 0;
                return new GenericItemResponse { data = d };
            },
            ["salvage-item"] = c =>
            {
                GenericItemResponseData d = Obtained();
                foreach (string id in c.Q("id").Split(','))
                {
                    AccountItemObj core = ItemOf(c.account, id);
                    if (core.quantity - core.onSaleQuantity <= 0) continue; // on sale: not salvaged
                    string effectId = core.ItemMetadatas.GetMetadataByName("Primal")?.value;
                    string baseId = s.master.primalEffectBaseObjList.FirstOrDefault(e => e.id == effectId)?.primalEffectBasePrimalCoreBaseId;
                    PrimalCoreBaseObj coreBase = s.master.primalCoreBaseObjList.FirstOrDefault(b => b.id == baseId) ?? throw new Refusal("Not a primal core");
                    SpendItem(c.account, core, core.quantity - core.onSaleQuantity);
                    Reward(c.account, ItemBase(b => b.type == "PrimalDust").name, coreBase.salvageDustQuantity, d);
                    Reward(c.account, coreBase.salvageItemName, coreBase.salvageItemQuantity, d);
                }
                return new GenericItemResponse { data = d };
            },
            ["salvage-scroll"] = c =>
            {
                AccountItemObj scroll = ItemOf(c.account, c.Q("id"));
                SpendItem(c.account, scroll, 1);
                GenericItemResponseData d = Obtained();
                Reward(c.account, ItemBase(b => b.type == "SpiritDust").name, s.master.scrollMergeSpiritDustRequired, d);
                return new GenericItemResponse { data = d };
            },
            ["merge-scroll"] = c =>
            {
                ItemBaseObj scrollBase = ItemBase(b => b.id == c.D("itemBaseId"));
                int quantity = Math.Max(1, c.N("quantity"));
                SpendItem(c.account, ItemOfType(c.account, "SpiritDust"), s.master.scrollMergeSpiritDustRequired * quantity);
                SpendShards(c.account, s.master.scrollMergeShardRequired * quantity);
                GenericItemResponseData d = Obtained();
                List<ScrollBaseObj> parts = s.master.scrollBaseObjList.Where(b => b.name == scrollBase.name).ToList();
                for (int i = 0; i < quantity; i++)
                {
                    int roll = mergeLuck.Next(Math.Max(1, parts.Sum(b => b.rate)));
                    AccountItemMetadataObjList merged = Copy(scrollBase);
                    merged.items.RemoveAll(m => m.name == "Part");
                    merged.items.Add(new AccountItemMetadataObj { name = "Part", value = parts.FirstOrDefault(b => (roll -= b.rate) < 0)?.partId });
                    GrantItem(c.account, scrollBase, 1, d, merged);
                }
                return new GenericItemResponse { data = d };
            },
            ["craft-meta"] = c =>
            {
                ItemBaseObj metaItem = ItemBase(b => b.id == c.D("itemBaseId"));
                MetaBaseObj meta = s.master.metaBaseObjList.FirstOrDefault(m => m.name == metaItem.name) ?? throw new Refusal("Not a meta");
                int quantity = Math.Max(1, c.N("quantity"));
                // an essence recipe takes meta fragments (essenceRequired each) and makes the essence itself
                SpendItem(c.account, c.account.wallet.accountItems.FirstOrDefault(i => i.ItemBase != null && i.ItemBase.type == (meta.type == "Essence" ? "MetaFragment" : meta.type + "Essence") && i.quantity - i.onSaleQuantity >= meta.essenceRequired * quantity), meta.essenceRequired * quantity);
                SpendShards(c.account, meta.shardRequired * quantity);
                GenericItemResponseData d = Obtained();
                if (meta.type == "Essence") { GrantItem(c.account, metaItem, quantity, d); return new GenericItemResponse { data = d }; }
                GrantItem(c.account, metaItem, 1, d, new AccountItemMetadataObjList { items = meta.metaTraitBases.Select(t => new AccountItemMetadataObj { name = t.metaTraitType, value = "Trait", factor = t.minFactor + (float)mergeLuck.NextDouble() * (t.maxFactor - t.minFactor) }).ToList() });
                return new GenericItemResponse { data = d };
            },
            ["upgrade-meta"] = c =>
            {
                AccountItemObj item = ItemOf(c.account, c.D("accountItemId"));
                MetaBaseObj meta = MetaOf(item);
                MetaBaseObj next = s.master.metaBaseObjList.FirstOrDefault(m => m.type == meta.type && m.grade == meta.grade + 1);
                if (meta.upgradable != 1 || next == null) throw new Refusal("This meta cannot be upgraded");
                SpendItem(c.account, c.account.wallet.accountItems.FirstOrDefault(i => i.ItemBase != null && i.ItemBase.type == meta.type + "Essence" && i.quantity - i.onSaleQuantity >= meta.upgradeEssenceRequired), meta.upgradeEssenceRequired);
                SpendShards(c.account, meta.upgradeShardRequired);
                GenericItemResponseData upgraded = Obtained();
                if ((upgradeLuck += meta.upgradeRate) < 1) return new GenericItemResponse { data = upgraded }; // failed: the cost is spent
                upgradeLuck -= 1;
                item.ItemBase = ItemBase(b => b.name == next.name);
                item.accountItemItemBaseId = item.ItemBase.id;
                foreach (MetaTraitBaseObj t in next.metaTraitBases.Skip(item.ItemMetadatas.items.Count))
                    item.ItemMetadatas.items.Add(new AccountItemMetadataObj { name = t.metaTraitType, value = "Trait", factor = t.minFactor });
                upgraded.obtainedItems.Add(item);
                return new GenericItemResponse { data = upgraded };
            },
            ["salvage-meta"] = c =>
            {
                AccountItemObj item = ItemOf(c.account, c.D("accountItemId"));
                MetaBaseObj meta = MetaOf(item);
                if (meta.salvagable != 1) throw new Refusal("This meta cannot be salvaged");
                SpendItem(c.account, item, 1);
                GenericItemResponseData d = Obtained();
                Reward(c.account, ItemBase(b => b.type == "MetaFragment").name, meta.salvageReturn, d);
                return new GenericItemResponse { data = d };
            },
            ["remove-equip"] = c =>
            {
                string id = ItemOf(c.account, c.D("accountItemId")).id;
                foreach (TeamSetupObj team in c.account.wallet.accountTeams)
                {
                    team.primalCoreIds = string.Join(",", (team.primalCoreIds ?? "").Split(',').Select(x => x == id ? "null" : x));
                    team.metaIds = string.Join(",", (team.metaIds ?? "").Split(',').Select(x => x == id ? "null" : x));
                }
                GenericItemResponseData removed = Obtained();
                removed.obtainedItems.Add(ItemOf(c.account, id));
                return new GenericItemResponse { data = removed };
            },
            ["purchase-offer"] = c =>
            {
                OfferBaseObj offer = s.master.offerBaseObjList.FirstOrDefault(o => o.id == c.D("offerBaseId")) ?? throw new Refusal("Offer not found");
                int quantity = Math.Max(1, c.N("quantity"));
                AccountOfferObj bought = c.account.wallet.AccountOffers.items.FirstOrDefault(o => o.offerBaseId == offer.id);
                if (bought == null) c.account.wallet.AccountOffers.items.Add(bought = new AccountOfferObj { offerBaseId = offer.id });
                if (bought.lastPurchasedDate < Now - Now % 86400) bought.purchasedQuantity = 0;
                if (offer.dailyLimit > 0 && bought.purchasedQuantity + quantity > offer.dailyLimit) throw new Refusal("Daily limit reached");
                ItemBaseObj sold = offer.offerBaseItemBaseId != null ? ItemBase(b => b.id == offer.offerBaseItemBaseId) : null;
                if (sold?.category == "Artifact" && c.account.wallet.accountItems.Any(i => i.accountItemItemBaseId == sold.id)) throw new Refusal("You already own this");
                if (offer.type == "Icon" && c.account.wallet.accountProfileIcons.Any(i => i.profileIconId == offer.profileIconId)) throw new Refusal("You already own this icon");
                if (offer.priceType == "Gem") SpendGems(c.account, offer.price * quantity); else SpendShards(c.account, offer.price * quantity);
                GenericItemResponseData d = Obtained();
                if (sold != null) GrantItem(c.account, sold, offer.quantity * quantity, d, sold.type == "MorphScroll" ? Copy(sold) : null);
                Reward(c.account, "Shard", offer.shardQuantity * quantity, d);
                RewardIcon(c.account, offer.profileIconId, d);
                bought.purchasedQuantity += quantity;
                bought.lastPurchasedDate = Now;
                return new GenericItemResponse { data = d };
            },

            // ---- marketplace ----
            ["get-items-by-list-type"] = c => Listings(m => m.status == int.Parse(c.Q("listType") ?? "1")),
            ["get-items-by-account"] = c => Listings(m => m.AccountWallet.id == c.Q("accountWalletId") && m.status != 0),
            ["get-items-by-type"] = c => Listings(m => m.status == 1 && m.AccountItem.ItemBase.type == c.Q("itemType")),
            ["get-items-by-base"] = c => Listings(m => m.status == 1 && m.AccountItem.accountItemItemBaseId == c.Q("itemBaseId")),
            ["get-bids-by-account"] = c => new GetMarketplaceItemBidsResponse { data = s.marketplaceBids.Select(b => b.bid).Where(b => b.accountWalletId == c.Q("accountWalletId") && b.status != 0).ToList() },
            ["get-bids-by-item"] = c => new GetMarketplaceItemBidsResponse { data = s.marketplaceBids.Where(b => b.marketplaceItemId == c.Q("marketplaceItemId")).Select(b => b.bid).ToList(), marketplaceItem = ListingOf(c.Q("marketplaceItemId")) },
            ["list-item"] = c =>
            {
                AccountItemObj item = ItemOf(c.account, c.D("accountItemId"));
                int quantity = Math.Max(1, c.N("quantity"));
                if (item.ItemBase.listable != 1) throw new Refusal("This item cannot be listed");
                if (s.marketplaceItems.Count(m => m.AccountWallet.id == c.account.wallet.id && m.status == 1) >= c.account.wallet.listLimit) throw new Refusal("Listing limit reached");
                if (item.GetAvailableQuantity() < quantity) throw new Refusal("Not enough items");
                if (c.account.wallet.accountTeams.Any(t => (t.primalCoreIds + "," + t.metaIds).Split(',').Contains(item.id))) throw new Refusal("Unequip this item first");
                if (item.ItemMetadatas.items.Any(m => m.name == "Grade" && m.factor > 0)) throw new Refusal("Reset this item first");
                item.onSaleQuantity += quantity;
                MarketplaceItemObj listing = new MarketplaceItemObj { id = NewId(), price = c.N("price"), status = 1, endDate = Now + s.listSeconds, AccountWallet = Mini(c.account), AccountItem = Portion(item, quantity) };
                s.marketplaceItems.Add(listing);
                return new GenericMarketplaceItemResponse { data = new GenericMarketplaceItemResponseData { marketplaceItem = listing } };
            },
            ["relist-item"] = c =>
            {
                MarketplaceItemObj listing = OwnListing(c);
                if (listing.status != 1 || listing.latestBid != null || listing.endDate > Now) throw new Refusal("This item cannot be relisted");
                listing.endDate = Now + s.listSeconds;
                return new GenericMarketplaceItemResponse { data = new GenericMarketplaceItemResponseData { marketplaceItem = listing } };
            },
            ["bid-item"] = c =>
            {
                MarketplaceItemObj listing = ListingOf(c.D("marketplaceItemId"));
                int price = c.N("price");
                if (listing.status != 1 || listing.endDate <= Now) throw new Refusal("Auction has ended");
                if (listing.AccountWallet.id == c.account.wallet.id) throw new Refusal("Cannot bid on your own item");
                if (listing.latestBid?.accountWalletId == c.account.wallet.id) throw new Refusal("You hold the latest bid");
                int minimum = listing.latestBid != null ? listing.latestBid.price + s.master.minPriceDelta : listing.price;
                if (price < minimum) throw new Refusal("Bid must be at least " + minimum);
                SpendGems(c.account, price);
                Bid previous = s.marketplaceBids.FirstOrDefault(b => b.bid.id == listing.latestBid?.id);
                if (previous != null) previous.bid.status = 2;
                MarketplaceItemBidObj bid = new MarketplaceItemBidObj { id = NewId(), price = price, status = 1, accountWalletId = c.account.wallet.id, AccountWallet = Mini(c.account),
                    MarketplaceItem = MiniOf(listing) };
                s.marketplaceBids.Add(new Bid { marketplaceItemId = listing.id, bid = bid });
                listing.latestBid = Json.Copy<MarketplaceItemBidObj>(bid);
                listing.bidCount++;
                return new GenericMarketplaceItemBidResponse { data = new GenericMarketplaceItemBidResponseData { marketplaceItemBid = bid } };
            },
            ["collect-marketplace-item-sales"] = c =>
            {
                MarketplaceItemObj listing = EndedListing(OwnListing(c), true);
                AccountItemObj item = ItemOf(c.account, listing.AccountItem.id);
                item.onSaleQuantity -= listing.AccountItem.quantity;
                SpendItem(c.account, item, listing.AccountItem.quantity);
                listing.status = 0;
                GenericItemResponseData d = Obtained();
                Reward(c.account, "Gem", listing.latestBid.price, d);
                return new GenericItemResponse { data = d };
            },
            ["collect-marketplace-item-return"] = c =>
            {
                MarketplaceItemObj listing = EndedListing(OwnListing(c), false);
                AccountItemObj item = c.account.wallet.accountItems.FirstOrDefault(i => i.id == listing.AccountItem.id);
                if (item != null) item.onSaleQuantity -= listing.AccountItem.quantity;
                listing.status = 0;
                GenericItemResponseData d = Obtained();
                d.obtainedItems.Add(listing.AccountItem);
                return new GenericItemResponse { data = d };
            },
            ["collect-marketplace-item-bid-sales"] = c =>
            {
                Bid own = OwnBid(c);
                MarketplaceItemBidObj bid = own.bid;
                MarketplaceItemObj listing = ListingOf(own.marketplaceItemId);
                if (bid.status != 1) throw new Refusal("Bid did not win");
                if (listing.endDate > Now) throw new Refusal("Auction has not ended");
                bid.status = 3;
                GenericItemResponseData d = Obtained();
                GrantItem(c.account, listing.AccountItem.ItemBase, listing.AccountItem.quantity, d, listing.AccountItem.ItemMetadatas?.items?.Count > 0 ? listing.AccountItem.ItemMetadatas : null);
                return new GenericItemResponse { data = d };
            },
            ["collect-marketplace-item-bid-return"] = c =>
            {
                Bid own = OwnBid(c);
                MarketplaceItemBidObj bid = own.bid;
                if (bid.status != 2) throw new Refusal("Bid is still leading");
                bid.status = 3;
                GenericItemResponseData d = Obtained();
                Reward(c.account, "Gem", bid.price, d);
                return new GenericItemResponse { data = d };
            },

            // ---- scouting and exploring ----
            ["get-explore-sessions"] = c => new GetExploreSessionsResponse { data = s.scoutSessions.Where(x => x.accountWalletID == c.Q("accountWalletId")).ToList() },
            ["initiate-scouting"] = c =>
            {
                Axie axie = AxieOf(c.account, c.D("axieId"));
                if (s.scoutSessions.Count(x => x.accountWalletID == c.account.wallet.id) >= c.account.wallet.scoutingLimit) throw new Refusal("Scouting limit reached");
                if (s.scoutSessions.Any(x => x.scoutAxieId == axie.id)) throw new Refusal("Axie is already scouting");
                SpendEnergy(c.account, s.scoutEnergyRequired);
                ScoutSessionObj session = new ScoutSessionObj { id = NewId(), accountWalletID = c.account.wallet.id, timestamp = Now, completeDate = Now + s.scoutSeconds, expiryDate = Now + s.scoutSeconds + 86400,
                    landKeys = NextLand(c.account), scoutAxieId = axie.id, scoutAccessories = string.Join(",", (axie.equipmentInstances ?? new EquipmentInstance[0]).Select(e => e.alias)) };
                s.scoutSessions.Add(session);
                c.account.wallet.AccountStat.seasonScoutCount++;
                return new GenericScoutingResponse();
            },
            ["initiate-speed-scout"] = c => { SpeedScout(c.account, ScoutOf(c, c.D("scoutSessionId"))); return new GenericScoutingResponse(); },
            ["initiate-rescouting"] = c => { Rescout(c.account, ScoutOf(c, c.D("scoutSessionId"))); return new GenericScoutingResponse(); },
            ["initiate-mass-speed-scout"] = c => { c.data["scoutSessionIds"].ToObject<List<string>>().ForEach(id => SpeedScout(c.account, ScoutOf(c, id))); return new GenericResponse(); },
            ["initiate-mass-rescouting"] = c => { c.data["scoutSessionIds"].ToObject<List<string>>().ForEach(id => Rescout(c.account, ScoutOf(c, id))); return new GenericResponse(); },
            ["cancel-session"] = c => { s.scoutSessions.Remove(ScoutOf(c, c.D("scoutSessionId"))); return new GenericResponse(); },
            ["initiate-explore"] = c =>
            {
                ScoutSessionObj scout = ScoutOf(c, c.D("scoutSessionId"));
                if (scout.completeDate > Now) throw new Refusal("Scouting is not complete");
                if (scout.exploreSession != null) throw new Refusal("Already exploring");
                AccountWalletObj wallet = c.account.wallet;
                if (wallet.enlistLimit - wallet.AccountStat.dailyExploreCount <= 0) throw new Refusal("No explores left today");
                List<AccessoryBaseObj> accessories = (scout.scoutAccessories ?? "").Split(',').Select(k => s.master.accessoryBaseObjList.FirstOrDefault(a => a.key == k)).Where(a => a != null).ToList();
                int energy = s.exploreEnergyRequired - accessories.Sum(a => a.reduceEnergy);
                if (c.N("useHonorPlates") == 1) SpendItem(c.account, ItemOfType(c.account, "AuthBadge"), energy); else SpendEnergy(c.account, energy);
                AxieBaseObj axieBase = s.master.axieBaseObjList.First(b => string.Equals(b.axieClass, AxieOf(c.account, scout.scoutAxieId).type, StringComparison.OrdinalIgnoreCase));
                LandBaseObj land = s.master.landBaseObjList.First(l => l.key == scout.landKeys);
                ExploreMapObj map = new ExploreMapObj { xCount = land.xCount, yCount = land.yCount, stamina = axieBase.baseStamina + accessories.Sum(a => a.addStamina), health = axieBase.baseHeart + accessories.Sum(a => a.addHealth),
                    mapData = new List<ExploreMapNodeObj>(), lootData = new List<ExploreLootObj>() };
                map.totalStamina = map.stamina;
                map.totalHealth = map.health;
                for (int y = 0; y < land.yCount; y++)
                    for (int x = 0; x < land.xCount; x++)
                        map.mapData.Add(new ExploreMapNodeObj { xPos = x, yPos = y });
                scout.exploreSession = new ExploreSessionObj { id = NewId(), landKey = land.key, cachedData = map };
                scout.explored = 1;
                wallet.AccountStat.dailyExploreCount++;
                wallet.AccountStat.seasonExploreCount++;
                return new InitiateExploreResponse { data = new InitiateExploreResponseData { scoutSession = scout } };
            },
            ["camp-explore"] = c =>
            {
                ExploreSessionObj explore = ExploreOf(c).exploreSession;
                SpendGems(c.account, Formula("CAMP_EXPLORE_GEM_COST", 10));
                explore.cachedData.stamina = explore.cachedData.totalStamina;
                explore.cachedData.health = explore.cachedData.totalHealth;
                return new GenericExploreResponse { data = explore };
            },
            ["move-explore"] = c =>
            {
                ExploreSessionObj explore = ExploreOf(c).exploreSession;
                ExploreMapObj map = explore.cachedData;
                ExploreMapNodeObj node = map.mapData.FirstOrDefault(n => n.xPos == c.N("xPos") && n.yPos == c.N("yPos")) ?? throw new Refusal("Not on the map");
                if (node.status == 1) throw new Refusal("Already explored");
                if (map.stamina <= 0 || map.health <= 0) throw new Refusal("Not enough stamina");
                if (node.status == 0 && !(map.IsFirstTurn() ? map.IsSideNode(node) : map.HasExploredNeighbourNode(node) && !map.HasBlockedNeighbourNode(node)))
                    throw new Refusal("This tile cannot be reached");
                ExploreMapNodeObj drop = s.exploreDrops[(node.xPos + node.yPos * map.xCount) % s.exploreDrops.Count];
                if (drop.dropType == "Chimera" && node.status == 0) node.status = 2; // a chimera met blocks the way until it is beaten
                else
                {
                    if (node.status == 2) map.health--;
                    node.status = 1;
                    bool chimera = drop.dropType == "Chimera"; // kept as the client keeps it: its AXP for the exploring axie
                    string name = chimera ? "AXP" : drop.itemName;
                    if (!string.IsNullOrEmpty(name))
                    {
                        ExploreLootObj loot = map.lootData.FirstOrDefault(l => l.itemName == name);
                        if (loot == null) map.lootData.Add(loot = new ExploreLootObj { itemName = name });
                        loot.quantity += chimera ? s.axpPerChimera : drop.itemQuantity;
                    }
                }
                node.dropType = drop.dropType ?? "";
                node.itemName = drop.itemName;
                node.itemQuantity = drop.itemQuantity;
                map.stamina--;
                map.turn++;
                c.account.wallet.AccountStat.seasonTilesExplored++;
                return new MoveExploreResponse { data = new MoveExploreResponseData { exploreSession = explore, nodesExplored = new List<ExploreMapNodeObj> { node } } };
            },
            ["harvest-explore"] = c =>
            {
                ScoutSessionObj scout = ExploreOf(c);
                GenericItemResponseData d = Obtained();
                List<ExploreLootObj> loots = scout.exploreSession.cachedData.lootData;
                foreach (ExploreLootObj loot in loots.Where(l => l.itemName != "AXP")) Reward(c.account, loot.itemName, loot.quantity, d);
                GainAxp(AxieOf(c.account, scout.scoutAxieId), loots.Where(l => l.itemName == "AXP").Sum(l => l.quantity));
                s.scoutSessions.Remove(scout);
                return new GenericItemResponse { data = d };
            },

            // ---- leaderboards ----
            ["get-leaderboard"] = c => new GetLeaderboardResponse { data = new LeaderboardNodeObjListWrapper { listAccountWallets = new LeaderboardNodeObjList { items = Ranked(a => a.AccountStat.latestStageCleared)
                .Select((a, i) => new LeaderboardNodeObj { id = a.id, rank = i + 1, nickname = a.nickname, latestStageCleared = a.AccountStat.latestStageCleared, profileIconId = a.profileIconId, profileAxieId = a.profileAxieId, profileCachedAxie = a.profileCachedAxie }).ToArray() } } },
            ["get-dojo-leaderboard"] = c => new GetDojoLeaderboardResponse { data = new AccountWalletObjListWrapper { listAccountWallets = new AccountWalletObjList { items = Ranked(a => a.AccountStat.dojoPoints).Select(Brief).ToArray() } } },
            ["get-arena-leaderboard"] = c => new GetArenaLeaderboardResponse { data = new ArenaLeaderboardNodeObjListWrapper { listAccountWallets = new ArenaLeaderboardNodeObjList { items = Ranked(a => a.ArenaProfile.arenaPoints)
                .Select((a, i) => new ArenaLeaderboardNodeObj { id = a.id, rank = i + 1, nickname = a.nickname, arenaPoints = a.ArenaProfile.arenaPoints, tier = a.ArenaProfile.tier, profileIconId = a.profileIconId, profileAxieId = a.profileAxieId, profileCachedAxie = a.profileCachedAxie }).ToArray() } } },
            ["get-valor-leaderboard"] = c => Valor(a => a.AccountStat.seasonValor),
            ["get-airdrop-leaderboard"] = c => Valor(a => a.AccountStat.seasonPoint),
            ["get-explore-leaderboard"] = c => new GetExploreLeaderboardResponse { data = new WildExploreLeaderboardNodeObjListWrapper { listAccountWallets = new WildExploreLeaderboardNodeObjList { items = Ranked(a => a.AccountStat.explorePoints)
                .Select((a, i) => new WildExploreLeaderboardNodeObj { id = a.id, rank = i + 1, nickname = a.nickname, explorePoints = a.AccountStat.explorePoints, profileIconId = a.profileIconId, profileAxieId = a.profileAxieId, profileCachedAxie = a.profileCachedAxie }).ToArray() } } },
        };
    }
}
