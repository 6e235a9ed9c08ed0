/*
 * Server form of a skill at one level; ConvertToBase turns it into an AxieSkillBase
 * ScriptableObject tied to the given PartBase. The moon, star and sun requirements become the
 * board requirement, with 0 in the power slot, and each effect list is converted item by item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AxieSkillBaseObj {
	public string id;
	public string partId;
	public int level;
	public int moonRequirement;
	public int starRequirement;
	public int sunRequirement;

	public ActiveSkillEffectBaseObjList activeSkillEffectBases;
	public PassiveSkillEffectBaseObjList passiveSkillEffectBases;
	public TriggerSkillEffectBaseObjList triggerSkillEffectBases;

	public AxieSkillBase ConvertToBase(PartBase partBase) {
		AxieSkillBase retVal = ScriptableObject.CreateInstance<AxieSkillBase>();
		retVal.id = id;
		retVal.partBase = partBase;
		// partBase must not be null, since its partName is read here.
		retVal.partName = partBase.partName;
		retVal.level = level;
		retVal.skillRequirement = new BoardModifier(moonRequirement, starRequirement, sunRequirement, 0);
		retVal.activeEffects = new List<ActiveSkillEffectBase>();
		// A missing wrapper or items array leaves an empty list rather than null, so
		// AxieSkillBase's effect loops never meet null.
		if (activeSkillEffectBases != null && activeSkillEffectBases.items != null)
			foreach (ActiveSkillEffectBaseObj effect in activeSkillEffectBases.items)
				retVal.activeEffects.Add(effect.ConvertToBase());
		retVal.passiveEffects = new List<PassiveSkillEffectBase>();
		if (passiveSkillEffectBases != null && passiveSkillEffectBases.items != null)
			foreach (PassiveSkillEffectBaseObj effect in passiveSkillEffectBases.items)
				retVal.passiveEffects.Add(effect.ConvertToBase());
		retVal.triggerEffects = new List<TriggerSkillEffectBase>();
		if (triggerSkillEffectBases != null && triggerSkillEffectBases.items != null)
			foreach (TriggerSkillEffectBaseObj effect in triggerSkillEffectBases.items)
				retVal.triggerEffects.Add(effect.ConvertToBase());
		return retVal;
	}
}
