/*
 * Turns a skill's effect lists into modifiers and display text. Passive effects are read in four
 * separate passes, and each pass takes only its own types while ignoring the rest: self stat and
 * rate buffs, enemy stat debuffs, one modifier per swap effect, and board gem weights. Point
 * amounts are rounded to whole numbers, but rate factors are added as raw floats. The Desc methods
 * build one line per effect and join the lines with newlines.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

// One skill of a part base at one level: its gem cost and its active, passive and trigger effects.
public class AxieSkillBase : ScriptableObject {
	public string id;
	public string partName;
	public int level;
	public PartBase partBase;
	public BoardModifier skillRequirement;
	public List<ActiveSkillEffectBase> activeEffects;
	public List<PassiveSkillEffectBase> passiveEffects;
	public List<TriggerSkillEffectBase> triggerEffects;
	public bool onCooldown;

	public BoardModifier GetSkillRequirement() {
		// Builds a new BoardModifier from the first four gemModifiers entries instead of returning
		// the stored one. skillRequirement needs at least four entries, or the indexing throws.
		return new BoardModifier(skillRequirement.gemModifiers[0], skillRequirement.gemModifiers[1], skillRequirement.gemModifiers[2], skillRequirement.gemModifiers[3]);
	}

	public StatModifier GetPassiveBuffModifiers() {
		StatModifier modifier = new StatModifier();
		foreach (PassiveSkillEffectBase effect in passiveEffects) {
			// Each effect is rounded once: a point factor of 2.6 adds 3 to its stat. The rate
			// cases below add the raw float instead, e.g. 0.15 for 15%.
			int amount = Mathf.RoundToInt(effect.factor);
			switch (effect.passiveEffectType) {
				case PassiveSkillEffectType.IncHealth: modifier.healthModifier += amount; break;
				case PassiveSkillEffectType.IncSpeed: modifier.speedModifier += amount; break;
				case PassiveSkillEffectType.IncSkill: modifier.skillModifier += amount; break;
				case PassiveSkillEffectType.IncMorale: modifier.moraleModifier += amount; break;
				case PassiveSkillEffectType.IncMaxHealth: modifier.maxHealthModifier += effect.factor; break;
				case PassiveSkillEffectType.IncDamage: modifier.damagePowerModifier += effect.factor; break;
				case PassiveSkillEffectType.IncHealPower: modifier.healingPowerModifier += effect.factor; break;
				case PassiveSkillEffectType.IncShieldPower: modifier.shieldingPowerModifier += effect.factor; break;
				case PassiveSkillEffectType.IncSkillAffinity: modifier.skillAffinityModifier += effect.factor; break;
				case PassiveSkillEffectType.IncDodgeRate: modifier.dodgeFactorModifier += effect.factor; break;
				case PassiveSkillEffectType.IncAccuracyRate: modifier.accuracyFactorModifier += effect.factor; break;
				case PassiveSkillEffectType.IncCriticalRate: modifier.criticalFactorModifier += effect.factor; break;
				case PassiveSkillEffectType.IncDefenseRate: modifier.defenseFactorModifier += effect.factor; break;
			}
		}
		return modifier;
	}

	// Dec* effects lower the enemy's stats: negative values that the enemy adds to its own.
	public StatModifier GetPassiveEnemyDebuffModifiers() {
		StatModifier modifier = new StatModifier();
		foreach (PassiveSkillEffectBase effect in passiveEffects) {
			int amount = Mathf.RoundToInt(effect.factor);
			switch (effect.passiveEffectType) {
				// Subtraction here gives negative values: a DecSpeed factor of 5 lowers
				// speedModifier by 5. Rounding works as in the buff pass.
				case PassiveSkillEffectType.DecHealth: modifier.healthModifier -= amount; break;
				case PassiveSkillEffectType.DecSpeed: modifier.speedModifier -= amount; break;
				case PassiveSkillEffectType.DecSkill: modifier.skillModifier -= amount; break;
				case PassiveSkillEffectType.DecMorale: modifier.moraleModifier -= amount; break;
			}
		}
		return modifier;
	}

	// One modifier per Swap{From}To{To} effect: the amount taken from one stat (negative) and given to the other.
	public List<StatModifier> GetPassiveSelfSwapModifiers() {
		List<StatModifier> modifiers = new List<StatModifier>();
		foreach (PassiveSkillEffectBase effect in passiveEffects) {
			// The source and target stats are read from the enum name. SwapHealthToSpeed with
			// factor 3 gives its own modifier, which lowers health by 3 and raises speed by 3. A
			// name that doesn't match the pattern is skipped.
			Match swap = Regex.Match(effect.passiveEffectType.ToString(), "^Swap(Health|Speed|Skill|Morale)To(Health|Speed|Skill|Morale)$");
			if (!swap.Success)
				continue;
			StatModifier modifier = new StatModifier();
			AddStat(modifier, swap.Groups[1].Value, -Mathf.RoundToInt(effect.factor));
			AddStat(modifier, swap.Groups[2].Value, Mathf.RoundToInt(effect.factor));
			modifiers.Add(modifier);
		}
		return modifiers;
	}

	// Inc{Moon,Star,Sun,Power}: gem spawn weights of the board.
	public BoardModifier GetPassiveBoardModifiers() {
		BoardModifier modifier = new BoardModifier();
		foreach (PassiveSkillEffectBase effect in passiveEffects) {
			int amount = Mathf.RoundToInt(effect.factor);
			switch (effect.passiveEffectType) {
				// Each effect is merged in as its own BoardModifier with one slot set. The
				// constructor order is moon, star, sun, power, the same order ConvertToBase uses
				// for the skill requirement.
				case PassiveSkillEffectType.IncMoon: modifier.MergeModifier(new BoardModifier(amount, 0, 0, 0)); break;
				case PassiveSkillEffectType.IncStar: modifier.MergeModifier(new BoardModifier(0, amount, 0, 0)); break;
				case PassiveSkillEffectType.IncSun: modifier.MergeModifier(new BoardModifier(0, 0, amount, 0)); break;
				case PassiveSkillEffectType.IncPower: modifier.MergeModifier(new BoardModifier(0, 0, 0, amount)); break;
			}
		}
		return modifier;
	}

	public string GetActiveSkillEffectDesc() {
		List<string> lines = new List<string>();
		foreach (ActiveSkillEffectBase effect in activeEffects)
			lines.Add(GetActiveEffectDesc(effect.activeEffectType, effect.factor));
		return JoinDesc(lines);
	}

	public string GetPassiveSkillEffectDesc() {
		List<string> lines = new List<string>();
		foreach (PassiveSkillEffectBase effect in passiveEffects) {
			PassiveSkillEffectType type = effect.passiveEffectType;
			// This relies on enum order: every type from IncMaxHealth through IncDefenseRate is
			// shown as a percent (0.15 reads "15%"), and every other type as a rounded whole
			// number.
			bool isRate = type >= PassiveSkillEffectType.IncMaxHealth && type <= PassiveSkillEffectType.IncDefenseRate;
			// DecHealth through DecMorale get the "Enemy " prefix, so DecSpeed with factor 5 reads
			// "Enemy Dec Speed 5".
			string sign = type >= PassiveSkillEffectType.DecHealth && type <= PassiveSkillEffectType.DecMorale ? "Enemy " : "";
			lines.Add(sign + SkillDescHelper.SplitWords(type.ToString()) + " " + (isRate ? string.Format("{0:0%}", effect.factor) : Mathf.RoundToInt(effect.factor).ToString()));
		}
		return JoinDesc(lines);
	}

	public string GetTriggerSkillEffectDesc() {
		List<string> lines = new List<string>();
		// triggerEffectType is passed as an ActiveSkillEffectType, so a trigger effect is worded
		// like an active effect, with the same percent-or-count rule.
		foreach (TriggerSkillEffectBase effect in triggerEffects)
			lines.Add("On " + SkillDescHelper.SplitWords(effect.triggerEventType.ToString()) + ": " + GetActiveEffectDesc(effect.triggerEffectType, effect.factor));
		return JoinDesc(lines);
	}

	// Damage, Shield, Heal, BreakShield and StealHealth are factors of the axie's power; gem effects are counts.
	static string GetActiveEffectDesc(ActiveSkillEffectType type, float factor) {
		// This relies on the enum running from Damage to StealHealth. Damage with factor 1.2 reads
		// "Damage 120%", while a gem effect with factor 2 ends in "2".
		bool isFactor = type >= ActiveSkillEffectType.Damage && type <= ActiveSkillEffectType.StealHealth;
		return SkillDescHelper.SplitWords(type.ToString()) + " " + (isFactor ? string.Format("{0:0%}", factor) : Mathf.RoundToInt(factor).ToString());
	}

	static string JoinDesc(List<string> lines) {
		// An empty effect list shows "None" rather than an empty string.
		return lines.Count > 0 ? string.Join("\n", lines) : "None";
	}

	// stat: Health, Speed, Skill or Morale
	internal static void AddStat(StatModifier modifier, string stat, int amount) {
		// Any other text falls through to morale. The swap pass passes only the four names its
		// regex allows.
		if (stat == "Health") modifier.healthModifier += amount;
		else if (stat == "Speed") modifier.speedModifier += amount;
		else if (stat == "Skill") modifier.skillModifier += amount;
		else modifier.moraleModifier += amount;
	}
}
