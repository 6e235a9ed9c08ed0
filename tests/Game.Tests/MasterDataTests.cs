/*
 * Checks how the client reads master data: a fixed GetAll answer is parsed with JsonUtility and
 * handed to AxieDatabaseHelper, and then its lookups, ordering and the linking of server axies to
 * their bases are asserted. GameData also builds the session singleton with an empty wallet, and
 * it builds account items with metadata, which a primal core turns into its tier, grade, effects
 * and enchant. Each test calls Load itself before asserting.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The master data as the client gets it: a GetAll answer read with JsonUtility and handed to AxieDatabaseHelper.
static class GameData
{
    /// <summary>
    /// Single quotes keep the JSON readable inside a verbatim string, and Load swaps them for
    /// double quotes before parsing. Quests q2 and q1 are listed out of sequence order, and the gym
    /// bases have no ids and are looked up by position starting at 1.
    /// </summary>
    const string GetAll = @"{'resultCode':'0','data':{
      'itemBaseObjList':[{'id':'ib-shard','name':'Shard','type':'Shard','rank':1},
                         {'id':'ib-core','name':'Primal Core','type':'PrimalCore','rank':2}],
      'axieBaseObjList':[{'id':'ab-beast','axieClass':'Beast','baseAffinity':'Power','baseHealth':40}],
      'partBaseObjList':[{'partId':'horn-imp','partName':'Imp','partType':'Horn','partClass':'Beast'},
                         {'partId':'horn-imp-2','partName':'Imp II','partType':'Horn','partClass':'Beast'}],
      'axieSkillBaseObjList':[{'id':'s-imp-1','partId':'horn-imp','level':1,'moonRequirement':1},
                              {'id':'s-imp2-3','partId':'horn-imp-2','level':3,'moonRequirement':2,'sunRequirement':1}],
      'gymBaseObjList':[{'name':'Gym One'},{'name':'Gym Two'}],
      'questBaseObjList':[{'id':'q2','type':'DailyWildHuntWon','category':'Daily','sequence':2},
                          {'id':'q1','type':'DailyWildHuntWon','category':'Daily','sequence':1},
                          {'id':'q3','type':'BlessingStreak','category':'General','sequence':1}],
      'primalCoreBaseObjList':[{'id':'pc1','name':'Primal Core'},{'id':'pc3','name':'Primal Core III'}],
      'primalEffectBaseObjList':[{'id':'pe1','primalEffectType':'Damage','factor':1,'primalEffectBasePrimalCoreBaseId':'pc1'},
                                 {'id':'pe3','primalEffectType':'Shield','factor':1,'primalEffectBasePrimalCoreBaseId':'pc3'}],
      'primalEnchantBaseObjList':[{'id':'en1','uniqueKey':'BreakMoon-1','type':'BreakMoon','factor':0.5}],
      'axieExpTable':[100,200]}}";

    public static void Load()
    {
        GetAllResponse response = JsonUtility.FromJson<GetAllResponse>(GetAll.Replace('\'', '"'));
        AxieDatabaseHelper.SetGetAllData(response.data);
    }

    // The session singleton as the program makes it: a component whose Awake sets the instance.
    public static AxieSessionHelper NewSession()
    {
        // NewSession starts from a reset engine and freshly loaded master data.
        Engine.Reset();
        Load();
        AxieSessionHelper session = new GameObject().AddComponent<AxieSessionHelper>();
        // Adding the component runs its Awake, which must set the static instance to this same
        // object.
        Assert.Same(session, AxieSessionHelper.instance);
        AxieSessionHelper.SetAccountWallet(JsonUtility.FromJson<AccountWalletObj>(
            "{\"accountWalletDefaultTeamId\":\"\",\"AccountStat\":{},\"AccountQuestClaim\":{}}"));
        return session;
    }

    public static AccountItemObj Item(string id, string itemBaseId, int quantity, params (string name, string value, float factor)[] metadatas)
    {
        AccountItemObj item = new AccountItemObj { id = id, accountItemItemBaseId = itemBaseId, quantity = quantity };
        // The base is looked up by id and attached to the item, and an unknown id gives null, as
        // the lookup test shows.
        item.ItemBase = AxieDatabaseHelper.GetItemBaseById(itemBaseId);
        item.ItemMetadatas = new AccountItemMetadataObjList { items = new List<AccountItemMetadataObj>() };
        foreach (var m in metadatas)
            item.ItemMetadatas.items.Add(new AccountItemMetadataObj { name = m.name, value = m.value, factor = m.factor });
        return item;
    }
}

public class MasterDataTests
{
    [Fact]
    public void GetAllAnswerLoadsAndLookupsAnswer()
    {
        GameData.Load();

        Assert.Equal("ib-core", AxieDatabaseHelper.GetItemBaseByType("PrimalCore").id);
        Assert.Null(AxieDatabaseHelper.GetItemBaseById("nope"));
        // Gym positions start at 1: position 1 gives the first entry and 0 gives null.
        Assert.Equal("Gym One", AxieDatabaseHelper.GetGymBase(1).name);
        Assert.Null(AxieDatabaseHelper.GetGymBase(0));
        // Quests of a type come back ordered by sequence, q1 before q2, even though the answer
        // lists q2 first.
        Assert.Equal(new[] { "q1", "q2" }, AxieDatabaseHelper.GetQuestBaseListByType("DailyWildHuntWon").ConvertAll(q => q.id));
        // Types come back distinct in the order first seen, so DailyWildHuntWon, which appears
        // twice, counts once.
        Assert.Equal(new List<string> { "DailyWildHuntWon", "BlessingStreak" }, AxieDatabaseHelper.GetQuestTypes());
        // The two exp-table entries give a max level of 3, and GetExpRequired(1) reads the second
        // entry, 200.
        Assert.Equal(3, AxieDatabaseHelper.GetMaxLevel());
        Assert.Equal(200, AxieDatabaseHelper.GetExpRequired(1));
        // Only horn-imp counts as an original part, and horn-imp-2 is left out.
        Assert.Equal(new[] { "horn-imp" }, AxieDatabaseHelper.GetOriginalPartBaseList().ConvertAll(p => p.partId));

        // An axie from the server is linked to its bases; its part at evo stage 2 and level 3 takes the stage-2 skill.
        Axie axie = JsonUtility.FromJson<Axie>("{\"id\":\"a1\",\"type\":\"beast\",\"parts\":[{\"id\":\"horn-imp\",\"type\":\"Horn\",\"level\":3,\"evoLevel\":2}]}");
        AxieDatabaseHelper.FetchDatabase(new List<Axie> { axie });
        Assert.Equal(AxieClass.Beast, axie.axieBase.axieClass);
        Assert.Equal(40, axie.axieBase.baseHealth);
        Assert.Equal(PartType.Horn, axie.parts[0].partBase.partType);
        // The part at level 3 and evo stage 2 resolves to s-imp2-3 of horn-imp-2 rather than
        // horn-imp's level-1 skill, and its moon requirement of 2 and sun requirement of 1 land at
        // indexes 0 and 2.
        AxieSkillBase skill = axie.parts[0].GetAxieSkillBase(false);
        Assert.Equal("s-imp2-3", skill.id);
        Assert.Equal(new[] { 2, 0, 1, 0 }, skill.GetSkillRequirement().gemModifiers);
        // Each part gets a skill of its own (it keeps its own cooldown).
        Assert.NotSame(skill, AxieDatabaseHelper.GetAxieSkillBase(AxieDatabaseHelper.GetPartBase("horn-imp-2"), 3));
    }

    [Fact]
    public void PrimalCoreTierGradeAndEffectsComeFromItsAccountItem()
    {
        GameData.Load();
        PrimalCoreObj core = new PrimalCoreObj();
        // The metadata drives the core: Grade's factor 4 becomes grade 4, Primal pe3 links the
        // effect whose core base is pc3 and gives it factor 2.5, and Enchant is matched by the
        // unique key BreakMoon-1.
        core.ConvertFromAccountItem(GameData.Item("c1", "ib-core", 1,
            ("Grade", "", 4), ("Primal", "pe3", 2.5f), ("Enchant", "BreakMoon-1", 0)));

        Assert.Equal("III", core.GetTier());
        Assert.Equal(3, core.GetTierInt());
        Assert.Equal(4, core.grade);
        Assert.Equal("pc3", core.primalCoreBase.id);
        Assert.Equal(2.5f, core.GetPrimalEffectBases()[0].factor);
        // The database's own pe3 entry keeps factor 1, so the 2.5 holds for this core alone.
        Assert.Equal(1f, AxieDatabaseHelper.instance.database.primalEffectBaseObjList[1].factor);
        Assert.Equal("BreakMoon", core.primalEnchantBase.type);

        // A base name without a numeral is the first tier.
        core = new PrimalCoreObj();
        core.ConvertFromAccountItem(GameData.Item("c2", "ib-core", 1, ("Primal", "pe1", 1)));
        // pe1 leads to pc1, named "Primal Core", which gives an empty tier text and tier 1.
        Assert.Equal("", core.GetTier());
        Assert.Equal(1, core.GetTierInt());
        Assert.Equal(new[] { "All", "I", "III" }, AxieDatabaseHelper.GetPrimalTierFilters());
    }
}
