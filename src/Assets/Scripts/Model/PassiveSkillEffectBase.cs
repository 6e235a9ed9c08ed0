/*
 * ScriptableObject form of one passive skill effect: its id, effect type and factor.
 */
using UnityEngine;

public class PassiveSkillEffectBase : ScriptableObject {
	public string id;
	public PassiveSkillEffectType passiveEffectType;
	public float factor;
}
