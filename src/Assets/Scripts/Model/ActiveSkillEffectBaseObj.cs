/*
 * Serializable active skill effect record that ConvertToBase turns into a new
 * ActiveSkillEffectBase instance; the list class wraps an array of these records.
 */
using System;
using UnityEngine;

[Serializable]
public class ActiveSkillEffectBaseObj {
	public string id;
	public string skillbaseID;
	public string activeEffectType;
	public float factor;

	public ActiveSkillEffectBase ConvertToBase() {
		ActiveSkillEffectBase retVal = ScriptableObject.CreateInstance<ActiveSkillEffectBase>();
		// Starts at None so that a null type string leaves None; any other string must name a
		// member exactly (case-sensitive) or Enum.Parse throws.
		retVal.activeEffectType = ActiveSkillEffectType.None;
		if (activeEffectType != null)
			retVal.activeEffectType = (ActiveSkillEffectType)Enum.Parse(typeof(ActiveSkillEffectType), activeEffectType);

		retVal.factor = factor;
		return retVal;
	}
}

[Serializable]
public class ActiveSkillEffectBaseObjList {
	public ActiveSkillEffectBaseObj[] items;
}
