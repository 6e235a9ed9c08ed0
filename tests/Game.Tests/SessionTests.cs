/*
 * Checks how the session helper keeps account items and teams: counting, reducing, merging
 * rewards, replacing and removing items, sorting owned cores, validating teams and tracking edits
 * against the saved team. Each test starts from GameData.NewSession and calls the static helpers
 * in order, so each assertion sees the changes made above it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SessionTests
{
    /// <summary>
    /// Null entries stay null, so a gap in the core list shows up in the comparison.
    /// </summary>
    static List<string> Ids(List<PrimalCoreObj> cores) => cores.ConvertAll(c => c == null ? null : c.accountItemObj.id);

    [Fact]
    public void AccountItemsAreCountedReducedAddedAndReplaced()
    {
        GameData.NewSession();
        AxieSessionHelper.SetAccountItemsList(new List<AccountItemObj> {
            GameData.Item("s1", "ib-shard", 10),
            GameData.Item("c1", "ib-core", 1, ("Primal", "pe1", 1), ("Grade", "", 5)),
            GameData.Item("c3", "ib-core", 1, ("Primal", "pe3", 1)),
            GameData.Item("c0", "ib-core", 0, ("Primal", "pe3", 1)) });

        Assert.Equal(10, AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.Shard));
        AxieSessionHelper.ReduceAccountItemQuantityByType(ItemBaseType.Shard, 3);
        Assert.Equal(7, AxieSessionHelper.GetAccountItemQuantityByItemBaseId("ib-shard"));
        // Three of the four items count as valid; c0, with quantity 0, does not count and is also
        // missing from the core list.
        Assert.Equal(3, AxieSessionHelper.GetValidAccountItemsCount());
        // Owned cores: higher tier first, then higher grade.
        Assert.Equal(new[] { "c3", "c1" }, Ids(AxieSessionHelper.GetPrimalCoreList()));

        // What a purchase or reward brings: shards to the wallet, more of an owned item, a new item.
        GenericItemResponseData obtained = new GenericItemResponseData { shardObtained = 50, obtainedItems = new List<AccountItemObj> {
            GameData.Item("s1", "ib-shard", 5), GameData.Item("c4", "ib-core", 1, ("Primal", "pe3", 1), ("Grade", "", 2)) } };
        // The response adds 50 shards to the wallet and 5 to the owned s1 (7 + 5 = 12). It also
        // adds c4 as a new item, which sorts first because it shares c3's tier and has a grade.
        AxieSessionHelper.UpdateGenericItemResponse(obtained);
        Assert.Equal(50, AxieSessionHelper.GetAccountWallet().shardAmount);
        Assert.Equal(12, AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.Shard));
        Assert.Equal(new[] { "c4", "c3", "c1" }, Ids(AxieSessionHelper.GetPrimalCoreList()));

        AccountItemObj listed = GameData.Item("s1", "ib-shard", 12);
        listed.onSaleQuantity = 4;
        AxieSessionHelper.UpdateAccountItem(listed);
        // UpdateAccountItem puts the given object in place of the item with the same id. With 4 on
        // sale, the item joins the on-sale list and 12 - 4 = 8 stay available.
        Assert.Same(listed, AxieSessionHelper.GetAccountItemByType(ItemBaseType.Shard));
        Assert.Equal(new List<AccountItemObj> { listed }, AxieSessionHelper.GetOnSaleItemList());
        Assert.Equal(8, listed.GetAvailableQuantity());

        AxieSessionHelper.RemoveAccountItemFromAccountItemList("c3");
        Assert.Null(AxieSessionHelper.GetPrimalCoreById("c3"));
        // c1, c0 and c4 remain; unlike the valid count, this count includes c0 with quantity 0.
        Assert.Equal(3, AxieSessionHelper.GetAccountItemsByType(ItemBaseType.PrimalCore).Count);
    }

    [Fact]
    public void TeamsAreCheckedAndEditsTrackedAgainstTheSavedTeam()
    {
        GameData.NewSession();
        AxieSessionHelper.SetAxieList(JsonUtility.FromJson<GetAxieListResponse>(
            "{\"data\":[{\"id\":\"a1\"},{\"id\":\"a2\"},{\"id\":\"a3\"}]}").data);
        TeamSetupObj Team(string id, string axieIds, string coreIds) => new TeamSetupObj { id = id, axieIds = axieIds,
            primalCoreIds = coreIds, metaIds = "null,null,null", configs = "0,0,0", skills = "null,null,null" };
        TeamSetupObj full = Team("t1", "a1,a2,a3", "c1,null,null");
        AxieSessionHelper.SetTeamList(new List<TeamSetupObj> { full, Team("t2", "a1,gone,a3", "c1,c3,null") });

        Assert.True(full.isValid);
        // t2 names an axie, "gone", that is not in the axie list, so t2 is invalid.
        Assert.False(AxieSessionHelper.GetTeamById("t2").isValid);
        AxieSessionHelper.GetAccountWallet().accountWalletDefaultTeamId = "t1";
        Assert.Equal(new[] { "a1", "a2", "a3" }, AxieSessionHelper.GetDefaultTeamAxies().ConvertAll(a => a.id));
        // Cores are gathered from every team, the invalid t2 included. The "null" entries are
        // skipped, and c1, which is used twice, is listed once.
        Assert.Equal(new List<string> { "c1", "c3" }, AxieSessionHelper.GetAllEquippedPrimalCoreIds());
        Assert.True(AxieSessionHelper.IsPrimalCoreBeingUsed("c3"));

        // Editing works on a copy: the team is dirty while it differs from the saved one.
        AxieSessionHelper.SetCurrentEditTeam(full);
        Assert.False(AxieSessionHelper.IsCurrentEditTeamDirty());
        AxieSessionHelper.SetCurrentEditTeamAxie(1, "a3");
        Assert.True(AxieSessionHelper.IsCurrentEditTeamDirty());
        // The saved team keeps its axies while the copy is edited. Changing the axie back clears
        // the dirty state, so dirtiness compares values, not edit calls.
        Assert.Equal("a1,a2,a3", full.axieIds);
        AxieSessionHelper.SetCurrentEditTeamAxie(1, "a2");
        Assert.False(AxieSessionHelper.IsCurrentEditTeamDirty());

        AxieSessionHelper.SetCurrentEditTeamSkill(0, 2, 1, 3);
        AxieSessionHelper.SetCurrentEditTeamMeta(2, "m1");
        // SetCurrentEditTeamSkill(0, 2, 1, 3) writes "13" into part 2 of slot 0, and the other
        // parts of that slot read "00". Slot 1 is still "null" in the string, yet it reads "00"
        // per part.
        Assert.Equal("00:00:13:00:00:00,null,null", AxieSessionHelper.GetCurrentEditTeam().skills);
        Assert.Equal("13", AxieSessionHelper.GetCurrentEditTeamSkillBySlotAndPartIndex(0, 2));
        Assert.Equal("00", AxieSessionHelper.GetCurrentEditTeamSkillBySlotAndPartIndex(1, 0));
        Assert.Equal(new List<string> { "null", "null", "m1" }, AxieSessionHelper.GetCurrentEditTeamMetaIds());
        Assert.True(AxieSessionHelper.IsCurrentEditTeamDirty());
        // The revert copy keeps the saved meta ids.
        Assert.Equal("null,null,null", AxieSessionHelper.GetRevertEditTeam().metaIds);
    }
}
