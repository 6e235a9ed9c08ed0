/*
 * ScriptableObject holding an active skill effect's id, effect type and numeric factor.
 */
using UnityEngine;

public class ActiveSkillEffectBase : ScriptableObject {
	public string id;
	public ActiveSkillEffectType activeEffectType;
	public float factor;
}
