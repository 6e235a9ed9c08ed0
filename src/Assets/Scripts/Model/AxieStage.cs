/*
 * One stage: its number, monsters, total exp and shard reward, plus an array wrapper.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AxieStage {
	public string id;
	public int stageNo;
	public int totalExp;
	public int shardReward;
	public List<Axie> monsters;
}

[Serializable]
public class AxieStageBaseObjList {
	public AxieStage[] items;
}
