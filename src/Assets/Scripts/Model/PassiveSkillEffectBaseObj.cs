/*
 * Raw passive effect record whose ConvertToBase creates a new ScriptableObject instance on each
 * call. skillbaseID is not copied into that instance.
 */
using System;
using UnityEngine;

[Serializable]
public class PassiveSkillEffectBaseObj {
	public string id;
	public string skillbaseID;
	public string passiveEffectType;
	public float factor;

	public PassiveSkillEffectBase ConvertToBase() {
		PassiveSkillEffectBase retVal = ScriptableObject.CreateInstance<PassiveSkillEffectBase>();
		retVal.id = id;
		// A null type string leaves the effect as None. Any other string is parsed
		// case-sensitively and throws if it is not a member.
		retVal.passiveEffectType = PassiveSkillEffectType.None;
		if (passiveEffectType != null)
			retVal.passiveEffectType = (PassiveSkillEffectType)Enum.Parse(typeof(PassiveSkillEffectType), passiveEffectType);

		retVal.factor = factor;
		return retVal;
	}
}

[Serializable]
public class PassiveSkillEffectBaseObjList {
	public PassiveSkillEffectBaseObj[] items;
}
