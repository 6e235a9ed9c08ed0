using System;
using System.Collections.Generic;

// The master data that GetAll returns; AxieDatabaseHelper keeps it and answers the lookups from it.
[Serializable]
public class GetAllResponse {
	public string resultCode;
	public string resultMessage;
	/// <summary>
	/// The master data itself; resultCode and resultMessage describe the call.
	/// </summary>
	public GetAllResponseData data;
}

[Serializable]
public class GetAllResponseData {
	/// <summary>
	/// Each list starts empty, so code that reads a newly constructed instance needs no null
	/// checks.
	/// </summary>
	public List<ItemBaseObj> itemBaseObjList = new List<ItemBaseObj>();
	public List<AxieBaseObj> axieBaseObjList = new List<AxieBaseObj>();
	public List<PartBaseObj> partBaseObjList = new List<PartBaseObj>();
	public List<AxieSkillBaseObj> axieSkillBaseObjList = new List<AxieSkillBaseObj>();
	public List<AxieStage> axieStageList = new List<AxieStage>();
	public List<Axie> monsterList = new List<Axie>();
	public List<ChimeraMap> chimeraMapList = new List<ChimeraMap>();
	public List<StarterAxieObj> starterAxieObjList = new List<StarterAxieObj>();
	public List<TeamObj> teamObjList = new List<TeamObj>();
	public List<QuestBaseObj> questBaseObjList = new List<QuestBaseObj>();
	public List<SeasonEntryObj> seasonEntryObjList = new List<SeasonEntryObj>();
	public List<OfferBaseObj> offerBaseObjList = new List<OfferBaseObj>();
	public List<ProfileIconBaseObj> profileIconBaseObjList = new List<ProfileIconBaseObj>();
	public List<GymBaseObj> gymBaseObjList = new List<GymBaseObj>();
	public List<LandBaseObj> landBaseObjList = new List<LandBaseObj>();
	public List<AccessoryBaseObj> accessoryBaseObjList = new List<AccessoryBaseObj>();
	public List<MetaBaseObj> metaBaseObjList = new List<MetaBaseObj>();
	public List<PrimalCoreBaseObj> primalCoreBaseObjList = new List<PrimalCoreBaseObj>();
	public List<PrimalEffectBaseObj> primalEffectBaseObjList = new List<PrimalEffectBaseObj>();
	public List<PrimalEnchantBaseObj> primalEnchantBaseObjList = new List<PrimalEnchantBaseObj>();
	public List<ScrollBaseObj> scrollBaseObjList = new List<ScrollBaseObj>();
	public List<NewsEntryObj> newsEntryObjList = new List<NewsEntryObj>();

	// Tables: axieExpTable[level - 1] / partExpTable[level - 1] is the exp from that level to the next
	// (the max level is the table length + 1); seasonExpTable[level] the points of a season level;
	// primalUpgradeDustTable[grade] the dust from that grade to the next (the max grade is its length).
	public List<int> axieExpTable = new List<int>();
	/// <summary>
	/// Example: axieExpTable [100, 250] means 100 exp from level 1 to 2, 250 from 2 to 3, and max
	/// level 3. A primalUpgradeDustTable of length 4 means max grade 4.
	/// </summary>
	public List<int> partExpTable = new List<int>();
	public List<int> seasonExpTable = new List<int>();
	public List<int> primalUpgradeDustTable = new List<int>();
	public List<SpiritGradeBaseObj> spiritGradeBaseObjList = new List<SpiritGradeBaseObj>();

	/// <summary>
	/// Single game-wide values sent with the master data.
	/// </summary>
	public int stageGroupCount;
	public int minPriceDelta;
	public int morphPartSpiritStoneRequired;
	public int scrollMergeSpiritDustRequired;
	public int scrollMergeShardRequired;
}
