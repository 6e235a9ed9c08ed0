/*
 * Turns an account item into a meta crystal view and converts its rolled traits into battle
 * modifiers. The constructor must run first, because it fills traits and specials and finds the
 * base in the loaded database. Each getter walks only the traits list, so specials are never
 * applied here. The getters build a stat buff, one self swap modifier per swap trait, a combined
 * enemy debuff, and extra board gems. Every getter starts from a fresh modifier on each call, so
 * repeated calls give equal results and never add to earlier ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A meta crystal the account owns: its base (matched by the item base name) and the rolled traits and
// specials, carried by the account item's metadatas (name = MetaTraitType, value = "Trait" or "Special", factor).
[Serializable]
public class MetaObj {
	public AccountItemObj accountItemObj;
	public MetaBaseObj metaBaseObj;
	public List<MetaTraitObj> traits;
	public List<MetaTraitObj> specials;

	public MetaObj(AccountItemObj accountItemObj) {
		this.accountItemObj = accountItemObj;
		this.traits = new List<MetaTraitObj>();
		this.specials = new List<MetaTraitObj>();

		// There is no break, so if several bases share the item base name, the last one in the
		// list is kept. metaBaseObj stays null when nothing matches or the item has no base.
		foreach (MetaBaseObj metaBase in AxieDatabaseHelper.instance.database.metaBaseObjList) {
			if (accountItemObj.ItemBase != null && metaBase.name == accountItemObj.ItemBase.name)
				this.metaBaseObj = metaBase;
		}

		if (accountItemObj.ItemMetadatas != null && accountItemObj.ItemMetadatas.items != null) {
			foreach (AccountItemMetadataObj metadata in accountItemObj.ItemMetadatas.items) {
				MetaTraitType metaTraitType;
				// Metadata whose name is not a MetaTraitType member is skipped, so later
				// GetMetaTraitType calls on these traits always parse.
				if (!Enum.TryParse(metadata.name, out metaTraitType))
					continue;
				MetaTraitObj metaTrait = new MetaTraitObj();
				metaTrait.metaTraitType = metadata.name;
				metaTrait.factor = metadata.factor;
				// Any value other than exactly "Special", including null, makes the entry a trait.
				if ("Special".Equals(metadata.value))
					specials.Add(metaTrait);
				else
					traits.Add(metaTrait);
			}
		}
	}

	public StatModifier GetPassiveBuffModifiers() {
		StatModifier modifier = new StatModifier();
		foreach (MetaTraitObj trait in traits) {
			float factor = trait.factor;
			switch (trait.GetMetaTraitType()) {
				// The first four stats are rounded to whole points (factor 3.6 adds 4), and the
				// rest add the raw float. Traits of the same type stack.
				case MetaTraitType.IncHealth: modifier.healthModifier += Mathf.RoundToInt(factor); break;
				case MetaTraitType.IncSpeed: modifier.speedModifier += Mathf.RoundToInt(factor); break;
				case MetaTraitType.IncSkill: modifier.skillModifier += Mathf.RoundToInt(factor); break;
				case MetaTraitType.IncMorale: modifier.moraleModifier += Mathf.RoundToInt(factor); break;
				case MetaTraitType.IncMaxHealth: modifier.maxHealthModifier += factor; break;
				case MetaTraitType.IncDamage: modifier.damagePowerModifier += factor; break;
				case MetaTraitType.IncHealPower: modifier.healingPowerModifier += factor; break;
				case MetaTraitType.IncShieldPower: modifier.shieldingPowerModifier += factor; break;
				case MetaTraitType.IncSkillAffinity: modifier.skillAffinityModifier += factor; break;
				case MetaTraitType.IncDodgeRate: modifier.dodgeFactorModifier += factor; break;
				case MetaTraitType.IncAccuracyRate: modifier.accuracyFactorModifier += factor; break;
				case MetaTraitType.IncCriticalRate: modifier.criticalFactorModifier += factor; break;
				case MetaTraitType.IncDefenseRate: modifier.defenseFactorModifier += factor; break;
			}
		}
		return modifier;
	}

	// One modifier per swap trait: the stat given up is negative, the stat gained positive.
	public List<StatModifier> GetPassiveSelfSwapModifiers() {
		List<StatModifier> modifiers = new List<StatModifier>();
		foreach (MetaTraitObj trait in traits) {
			string name = trait.GetMetaTraitType().ToString();
			if (!name.StartsWith("Swap"))
				continue;
			// For a name shaped "SwapAToB", dropping "Swap" and splitting on "To" gives [A, B].
			// With factor 2.4, A gets -2 and B gets +2.
			string[] stats = name.Substring(4).Split("To");
			int amount = Mathf.RoundToInt(trait.factor);
			StatModifier modifier = new StatModifier();
			AxieSkillBase.AddStat(modifier, stats[0], -amount);
			AxieSkillBase.AddStat(modifier, stats[1], amount);
			modifiers.Add(modifier);
		}
		return modifiers;
	}

	// Lowers the enemy's stats.
	public StatModifier GetPassiveEnemyDebuffModifiers() {
		StatModifier modifier = new StatModifier();
		foreach (MetaTraitObj trait in traits) {
			string name = trait.GetMetaTraitType().ToString();
			// A trait named "DecX" lowers stat X by its rounded factor. All such traits are summed
			// into the one returned modifier.
			if (name.StartsWith("Dec"))
				AxieSkillBase.AddStat(modifier, name.Substring(3), -Mathf.RoundToInt(trait.factor));
		}
		return modifier;
	}

	// Extra gems on the board: moon, star, sun, power.
	public BoardModifier GetPassiveBoardModifiers() {
		BoardModifier modifier = new BoardModifier();
		foreach (MetaTraitObj trait in traits) {
			int amount = Mathf.RoundToInt(trait.factor);
			switch (trait.GetMetaTraitType()) {
				// Each gem trait adds its rounded factor to its own slot of [moon, star, sun,
				// power]. Other trait types leave the board modifier unchanged.
				case MetaTraitType.IncMoon: modifier.MergeModifier(new BoardModifier(amount, 0, 0, 0)); break;
				case MetaTraitType.IncStar: modifier.MergeModifier(new BoardModifier(0, amount, 0, 0)); break;
				case MetaTraitType.IncSun: modifier.MergeModifier(new BoardModifier(0, 0, amount, 0)); break;
				case MetaTraitType.IncPower: modifier.MergeModifier(new BoardModifier(0, 0, 0, amount)); break;
			}
		}
		return modifier;
	}
}
