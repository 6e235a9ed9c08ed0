/*
 * Bundle of four integer and nine float stat adjustments that can be folded together, so several
 * sources can be summed into one modifier through MergeModifier.
 */
using UnityEngine;

[System.Serializable]
public class StatModifier {
	public int healthModifier;
	public int speedModifier;
	public int skillModifier;
	public int moraleModifier;

	public float maxHealthModifier;
	public float damagePowerModifier;
	public float healingPowerModifier;
	public float shieldingPowerModifier;
	public float skillAffinityModifier;
	public float dodgeFactorModifier;
	public float accuracyFactorModifier;
	public float criticalFactorModifier;
	public float defenseFactorModifier;

	/// <summary>
	/// Adds each of the thirteen fields of otherModifiers into this instance in place and leaves
	/// otherModifiers unchanged; for example, speedModifier 2 merged with 3 becomes 5. Merging the
	/// same object twice adds it twice. A null argument throws NullReferenceException at the first
	/// addition.
	/// </summary>
	public void MergeModifier(StatModifier otherModifiers) {
		this.healthModifier 			+= otherModifiers.healthModifier;
		this.speedModifier				+= otherModifiers.speedModifier;
		this.skillModifier				+= otherModifiers.skillModifier;
		this.moraleModifier				+= otherModifiers.moraleModifier;
		this.maxHealthModifier			+= otherModifiers.maxHealthModifier;
		this.damagePowerModifier		+= otherModifiers.damagePowerModifier;
		this.healingPowerModifier		+= otherModifiers.healingPowerModifier;
		this.shieldingPowerModifier		+= otherModifiers.shieldingPowerModifier;
		this.skillAffinityModifier		+= otherModifiers.skillAffinityModifier;
		this.dodgeFactorModifier		+= otherModifiers.dodgeFactorModifier;
		this.accuracyFactorModifier		+= otherModifiers.accuracyFactorModifier;
		this.criticalFactorModifier		+= otherModifiers.criticalFactorModifier;
		this.defenseFactorModifier		+= otherModifiers.defenseFactorModifier;
	}
}
