/*
 * GraphQL result holder in which each create field is an IdHolder and the three list fields hold
 * part bases, monsters and stages, so one type serves all these results.
 */
using System;

[Serializable]
public class ResultHolder {
	public IdHolder createAxieBase;
	public IdHolder createPartBase;
	public IdHolder createSkillBase;
	public IdHolder createActiveSkillEffectBase;
	public IdHolder createPassiveSkillEffectBase;
	public IdHolder createTriggerSkillEffectBase;
	public IdHolder createMonster;
	public IdHolder createStage;
	public IdHolder createStageMonster;
	public PartBaseObjList listPartBases;
	public MonsterObjList listMonsters;
	public AxieStageBaseObjList listStages;
}
