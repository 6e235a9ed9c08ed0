/*
 * Holds one axie's combat and exploration numbers for its owning player and turns skill, trigger
 * and primal-core effects into BattleActionResult objects. Stats are built in stages that depend
 * on each other: CalculateStats fills the initial and final stat fields, then CalculateBattlePower
 * derives powers and factors from the final stats, then CalculateSkillRequirement uses
 * skillAffinity to lower gem costs and RecalculateSkillRequirement scales them by cast count for
 * CheckSkillReady. The battle methods add up effect factors by type and convert them into damage,
 * heal, shield and board changes. They read the owner's resources, health and shield, and they
 * post perk messages through its UI controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Every computed field is public and only changes when the matching Calculate method runs, so
/// readers see whatever the last call left behind; calling the stages out of order mixes old and
/// new values.
/// </summary>
public class AxieState : MonoBehaviour{

	/// <summary>
	/// Owning player. Its first three resources entries feed the surge perks, its currentHealth,
	/// maxHealth and currentShield feed Berserker, Overheal and ShieldBash, and its gameModes and
	/// battleController.uiController are read during battle calculations.
	/// </summary>
	public PlayerState playerState;
	public GameObject turnIndicator;
	public GameObject panelTurnIndicator;

	public AxieMixerController mixerController;
	/// <summary>
	/// Source of base stats, parts, level, meta perks, equipment and primal core; every calculation
	/// dereferences it, so it has to be assigned before any method here runs.
	/// </summary>
	public Axie axie;
	public bool hasAxie;
	public int axieIndex;

	/// <summary>
	/// Explore inputs exactly as passed to CalculateExploreStats.
	/// </summary>
	public int initialExploreEnergyRequired;
	public int initialExploreStamina;
	public int initialExploreHealth;

	/// <summary>
	/// Totals summed from equipped accessories; both CalculateExploreStats overloads reset them to
	/// zero first, so repeated calls do not accumulate.
	/// </summary>
	public int deltaExploreEnergyReduction;
	public int deltaExploreStamina;
	public int deltaExploreHealth;

	/// <summary>
	/// Energy is lowered by the accessory reduction while stamina and health are raised; none of
	/// the three is clamped.
	/// </summary>
	public int finalExploreEnergyRequired;
	public int finalExploreStamina;
	public int finalExploreHealth;

	// store stat modifiers for tweening use
	public int initialHealth;
	/// <summary>
	/// Base plus part, evo and spirit bonuses, before passive buffs, swaps, enemy debuffs or level
	/// scaling.
	/// </summary>
	public int initialSpeed;
	public int initialSkill;
	public int initialMorale;

	// store stat modifiers for tweening use
	public int finalHealth;
	/// <summary>
	/// Values after passive buffs, swaps, enemy debuffs and the level modifier, rounded and clamped
	/// to 1..300 by CalculateStats; CalculateBattlePower reads these.
	/// </summary>
	public int finalSpeed;
	public int finalSkill;
	public int finalMorale;

	/// <summary>
	/// Derived by CalculateBattlePower from the final stats and axie level; damage, heal and shield
	/// results scale from the three powers.
	/// </summary>
	public int maxHealth;
	public int damagePower;
	public int healingPower;
	public int shieldingPower;
	/// <summary>
	/// Capped at 0.8 and used by CalculateSkillRequirement as the fraction of each gem cost
	/// removed.
	/// </summary>
	public float skillAffinity;
	public float dodgeFactor;
	public float accuracyFactor;
	public float criticalFactor;
	public float defenseFactor;

	/// <summary>
	/// Skill cost in three stages: the axie's raw requirement, the requirement after affinity
	/// reduction, and the cast-count-scaled version that VerifyResourceRequired checks.
	/// </summary>
	public BoardModifier initialSkillRequirement;
	public BoardModifier finalSkillRequirement;
	public BoardModifier realTimeSkillRequirement;

	/// <summary>
	/// Last answer from CheckSkillReady; it is not refreshed when resources or the requirement
	/// change until that method runs again.
	/// </summary>
	public bool skillReady;
	/// <summary>
	/// Each counted cast adds 0.5 to the requirement multiplier in RecalculateSkillRequirement.
	/// </summary>
	public int skillCastCount;

	public string config;

	/// <summary>
	/// Copy of the passive buff modifiers fetched by the last CalculateBattlePower call.
	/// </summary>
	public StatModifier calculatedPassiveBuffModifier;

	/// <summary>
	/// Resets the deltas, then adds the bonuses of every equipped accessory, looked up by alias.
	/// Example: energy 10 with accessories reducing 2 and 3 gives finalExploreEnergyRequired 5. A
	/// null or empty equipment array leaves the final values equal to the inputs.
	/// </summary>
	public void CalculateExploreStats(int energyRequired, int stamina, int health){
		initialExploreEnergyRequired = energyRequired;
		initialExploreStamina = stamina;
		initialExploreHealth = health;
		deltaExploreEnergyReduction = 0;
		deltaExploreStamina = 0;
		deltaExploreHealth = 0;
		// Guard so an axie without equipment keeps zero deltas instead of iterating a null array.
		if(axie.equipmentInstances != null && axie.equipmentInstances.Length > 0)
		{
			foreach(EquipmentInstance ei in axie.equipmentInstances)
			{
				AccessoryBaseObj accessoryBase = AxieDatabaseHelper.GetAccessoryBaseByKey(ei.alias);
				deltaExploreEnergyReduction += accessoryBase.reduceEnergy;
				deltaExploreStamina += accessoryBase.addStamina;
				deltaExploreHealth += accessoryBase.addHealth;
			}
		}
		finalExploreEnergyRequired = initialExploreEnergyRequired - deltaExploreEnergyReduction;
		finalExploreStamina = initialExploreStamina + deltaExploreStamina;
		finalExploreHealth = initialExploreHealth + deltaExploreHealth;
	}

	/// <summary>
	/// Same as the overload above, except that an accessory only counts when its alias appears in
	/// validAccessoryList. The alias must match a list entry exactly, and accessories whose alias
	/// is missing from the list add nothing.
	/// </summary>
	public void CalculateExploreStats(int energyRequired, int stamina, int health, List<string> validAccessoryList){
		initialExploreEnergyRequired = energyRequired;
		initialExploreStamina = stamina;
		initialExploreHealth = health;
		deltaExploreEnergyReduction = 0;
		deltaExploreStamina = 0;
		deltaExploreHealth = 0;
		if(axie.equipmentInstances != null && axie.equipmentInstances.Length > 0)
		{
			foreach(EquipmentInstance ei in axie.equipmentInstances)
			{
				if(validAccessoryList.Contains(ei.alias))
				{
					AccessoryBaseObj accessoryBase = AxieDatabaseHelper.GetAccessoryBaseByKey(ei.alias);
					deltaExploreEnergyReduction += accessoryBase.reduceEnergy;
					deltaExploreStamina += accessoryBase.addStamina;
					deltaExploreHealth += accessoryBase.addHealth;
				}
			}
		}
		finalExploreEnergyRequired = initialExploreEnergyRequired - deltaExploreEnergyReduction;
		finalExploreStamina = initialExploreStamina + deltaExploreStamina;
		finalExploreHealth = initialExploreHealth + deltaExploreHealth;
	}

	/// <summary>
	/// Returns an additive fraction, where 0.5 means +50% damage. MightSurge adds (sum of the first
	/// three resources / 20) × perk; for example, resources 8, 6 and 6 with perk 0.5 give +0.5.
	/// Berserker adds (missing health fraction / 0.10) × perk, and the two perks stack. Every call
	/// also posts a UI message, so calling it twice in one action shows the message twice.
	/// </summary>
	public float GetDamageIncrease(){
		float damageIncrease = 0f;
		if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.MightSurge)){
			int resource = playerState.resources[0] + playerState.resources[1] + playerState.resources[2];
			float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.MightSurge);
			damageIncrease += resource/20f * perk;
			// The "0%" format multiplies by 100, so 0.5 is shown as "50%". The text shows the
			// running total, not only this perk's share.
			string color = string.Format("{0:0%}", damageIncrease);
			playerState.battleController.uiController.DisplayAction("MIGHT SURGE " + color, playerState);
		}
		if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Berserker)){
			// Reads the owning player's maxHealth; this local hides this component's own maxHealth
			// field.
			float maxHealth = playerState.maxHealth;
			// Clamping into [1, max] keeps overhealed or non-positive health from pushing the
			// missing fraction outside 0..1 minus one point. Example: max 1000 and current 700
			// give 0.3 / 0.1 = 3, and × perk 0.05 that is +0.15.
			float currentHealth =  Mathf.Clamp(playerState.currentHealth, 1, maxHealth);
			float decreaseFromMax = 1 - currentHealth/maxHealth;
			float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Berserker);
			damageIncrease += decreaseFromMax/0.10f * perk;
			string color = string.Format("{0:0%}", damageIncrease);
			playerState.battleController.uiController.DisplayAction("BERSERKER " + color, playerState);
		}
		return damageIncrease;
	}

	/// <summary>
	/// Same resource-sum formula as MightSurge, but for healing. Returns 0 without the HealSurge
	/// perk and posts a UI message when the perk applies.
	/// </summary>
	public float GetHealIncrease(){
		float healIncrease = 0f;
		if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.HealSurge)){
			int resource = playerState.resources[0] + playerState.resources[1] + playerState.resources[2];
			float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.HealSurge);
			healIncrease += resource/20f * perk;
			string color = string.Format("{0:0%}", healIncrease);
			playerState.battleController.uiController.DisplayAction("HEAL SURGE " + color, playerState);
		}
		return healIncrease;
	}

	/// <summary>
	/// Shield version of the surge formula. It is used by CalculateBattleActionResult,
	/// CalculateShieldEffect and CalculatePrimalEffectResult whenever they compute shield output.
	/// </summary>
	public float GetShieldIncrease(){
		float shieldIncrease = 0f;
		if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.ShieldSurge)){
			int resource = playerState.resources[0] + playerState.resources[1] + playerState.resources[2];
			float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.ShieldSurge);
			shieldIncrease += resource/20f * perk;
			string color = string.Format("{0:0%}", shieldIncrease);
			playerState.battleController.uiController.DisplayAction("SHIELD SURGE " + color, playerState);
		}
		return shieldIncrease;
	}

	/// <summary>
	/// Scales the affinity-reduced cost by 1 + 0.5 × skillCastCount. Example: final cost (4, 2, 0)
	/// after two casts uses multiplier 2 and gives (8, 4, 0). Mathf.RoundToInt rounds halves to
	/// even, so 3 × 1.5 = 4.5 becomes 4. The fourth slot is always set to 0, and
	/// finalSkillRequirement must already exist, so CalculateSkillRequirement has to run first.
	/// </summary>
	public void RecalculateSkillRequirement(){
		float gemReductionMultiplier = 1f + skillCastCount * 0.5f;
		int m1 = Mathf.RoundToInt(finalSkillRequirement.gemModifiers[0] * gemReductionMultiplier);
		int m2 = Mathf.RoundToInt(finalSkillRequirement.gemModifiers[1] * gemReductionMultiplier);
		int m3 = Mathf.RoundToInt(finalSkillRequirement.gemModifiers[2] * gemReductionMultiplier);
		realTimeSkillRequirement = new BoardModifier(m1, m2, m3, 0);
	}

	/// <summary>
	/// Stores the outcome of VerifyResourceRequired in skillReady.
	/// </summary>
	public void CheckSkillReady(int[] resources){
		bool isSkillReady = VerifyResourceRequired( resources);
		if(isSkillReady){
			skillReady = true;
		}
		else{
			skillReady = false;
		}
	}

	/// <summary>
	/// Ready only when every one of the first three real-time costs is at most the matching
	/// resource; the fourth slot is not compared. resources needs at least three entries, and a
	/// cost of zero or less is met by any non-negative amount.
	/// </summary>
	public bool VerifyResourceRequired(int[] resources){
		if(realTimeSkillRequirement.gemModifiers[0] <= resources[0] && realTimeSkillRequirement.gemModifiers[1] <= resources[1] && realTimeSkillRequirement.gemModifiers[2] <= resources[2]){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the four stats in a fixed order. First it sums base, part, evo and spirit values into
	/// the initial fields. It then adds passive buffs and applies stat swaps, and finally adds
	/// enemy debuffs, scales by the level modifier and clamps. Pass a zero StatModifier for
	/// enemyDebuffModifiers when no debuffs apply; every field of it is read.
	/// </summary>
	public void CalculateStats(StatModifier enemyDebuffModifiers){
		// Both come from the axie. Swaps are a list because each one moves points between two
		// stats independently.
		StatModifier passiveBuffModifier = axie.GetPassiveBuffModifiers();
		List<StatModifier> passiveSwapModifers = axie.GetPassiveSelfSwapModifiers();

		int addHealth = 0;
		int addSpeed = 0;
		int addSkill = 0;
		int addMorale = 0;

		int evoHealth = 0;
		int evoSpeed = 0;
		int evoSkill = 0;
		int evoMorale = 0;

		int addSpiritAxieHealth = 0;
		int addSpiritAxieSpeed = 0;
		int addSpiritAxieSkill = 0;
		int addSpiritAxieMorale = 0;

		int addSpiritHealth = 0;
		int addSpiritSpeed = 0;
		int addSpiritSkill = 0;
		int addSpiritMorale = 0;

		AxieBase axieBase = axie.axieBase;

		// Add axie spirit modifier
		if(axie.spiritGrade > 0){
			addSpiritAxieHealth = axieBase.spiritBaseHealth * axie.spiritGrade;
			addSpiritAxieSpeed = axieBase.spiritBaseSpeed * axie.spiritGrade;
			addSpiritAxieSkill = axieBase.spiritBaseSkill * axie.spiritGrade;
			addSpiritAxieMorale = axieBase.spiritBaseMorale * axie.spiritGrade;
		}

		// Each part looks up the AxieBase of its part class, so two parts of the same class add
		// that class bonus twice.
		foreach(Part part in axie.parts){
			AxieBase partBase = AxieDatabaseHelper.GetAxieBase(part.partBase.partClass);
			addHealth += partBase.addHealth;
			addSpeed += partBase.addSpeed;
			addSkill += partBase.addSkill;
			addMorale += partBase.addMorale;

			// Add evo level stats
			if(part.evoLevel > 1){
				evoHealth += partBase.evoHealth;
				evoSpeed += partBase.evoSpeed;
				evoSkill += partBase.evoSkill;
				evoMorale += partBase.evoMorale;
			}

			// Add part spirit stats
			if(axie.spiritGrade > 0){
				addSpiritHealth += partBase.spiritAddHealth * axie.spiritGrade;
				addSpiritSpeed += partBase.spiritAddSpeed * axie.spiritGrade;
				addSpiritSkill += partBase.spiritAddSkill * axie.spiritGrade;
				addSpiritMorale += partBase.spiritAddMorale *  axie.spiritGrade;
			}
		}

		// Stored before buffs so the initial and final fields can be tweened between.
		initialHealth = axieBase.baseHealth + addHealth + evoHealth + addSpiritAxieHealth + addSpiritHealth;
		initialSpeed = axieBase.baseSpeed + addSpeed + evoSpeed + addSpiritAxieSpeed + addSpiritSpeed;
		initialSkill = axieBase.baseSkill + addSkill + evoSkill + addSpiritAxieSkill + addSpiritSkill;
		initialMorale = axieBase.baseMorale + addMorale + evoMorale + addSpiritAxieMorale + addSpiritMorale;

		// Fetched here but only applied in the last step, after buffs, swaps and debuffs.
		float modifier = GetLevelModifier();

		int curHealth = initialHealth + passiveBuffModifier.healthModifier;
		int curSpeed= initialSpeed + passiveBuffModifier.speedModifier;
		int curSkill= initialSkill + passiveBuffModifier.skillModifier;
		int curMorale= initialMorale + passiveBuffModifier.moraleModifier;

		// Each swap takes points from the first stat with a negative modifier, checked in the
		// order health, speed, skill, morale. The removal is capped at current minus 1 so a
		// positive stat stays at 1 or more. The swap then gives the first stat with a positive
		// modifier at most the amount actually removed. Example: speed 30 with swap speed −10 and
		// skill +15 removes 10 and adds 10 skill. Speed 5 removes only 4 and adds 4.
		foreach(StatModifier passiveSwap in passiveSwapModifers){
			int remaining = 0;
			if(passiveSwap.healthModifier < 0){
				int maxRemove = curHealth - 1;
				remaining = Mathf.Clamp(-passiveSwap.healthModifier, 0, maxRemove);
				curHealth -= remaining;
			}
			else if(passiveSwap.speedModifier < 0){
				int maxRemove = curSpeed - 1;
				remaining = Mathf.Clamp(-passiveSwap.speedModifier, 0, maxRemove);
				curSpeed -= remaining;
			}
			else if(passiveSwap.skillModifier < 0){
				int maxRemove = curSkill - 1;
				remaining = Mathf.Clamp(-passiveSwap.skillModifier, 0, maxRemove);
				curSkill -= remaining;
			}
			else if(passiveSwap.moraleModifier < 0){
				int maxRemove = curMorale - 1;
				remaining = Mathf.Clamp(-passiveSwap.moraleModifier, 0, maxRemove);
				curMorale -= remaining;
			}
			// When nothing was removed, the gain branch is skipped, so a swap with no negative
			// field changes nothing.
			if(remaining > 0){
			int gain = 0;
				if(passiveSwap.healthModifier > 0){
					gain = Mathf.Clamp(passiveSwap.healthModifier, 0, remaining);
					curHealth += gain;
				}
				else if(passiveSwap.speedModifier > 0){
					gain = Mathf.Clamp(passiveSwap.speedModifier, 0, remaining);
					curSpeed += gain;
				}
				else if(passiveSwap.skillModifier > 0){
					gain = Mathf.Clamp(passiveSwap.skillModifier, 0, remaining);
					curSkill += gain;
				}
				else if(passiveSwap.moraleModifier > 0){
					gain = Mathf.Clamp(passiveSwap.moraleModifier, 0, remaining);
					curMorale += gain;
				}
			}

		}

		// Example: current health 40, debuff −5 and level modifier 0.85 give 29.75, which rounds
		// to 30. Results are kept within 1..300 whatever the inputs.
		finalHealth = Mathf.Clamp(Mathf.RoundToInt((curHealth + enemyDebuffModifiers.healthModifier) * modifier), 1, 300);
		finalSpeed = Mathf.Clamp(Mathf.RoundToInt((curSpeed + enemyDebuffModifiers.speedModifier) * modifier), 1, 300);
		finalSkill = Mathf.Clamp(Mathf.RoundToInt((curSkill + enemyDebuffModifiers.skillModifier) * modifier), 1, 300);
		finalMorale = Mathf.Clamp(Mathf.RoundToInt((curMorale + enemyDebuffModifiers.moraleModifier) * modifier), 1, 300);
	}

	/// <summary>
	/// HP multiplier used only by CalculateBattlePower. Non-boss monsters at levels 1 to 6 get 0.20
	/// to 0.75, and every other case returns 1.
	/// </summary>
	public float GetHPModifier(){
		float modifier = 1f;
		if(!axie.isBoss && axie.isMonster){
			if(axie.level == 1)
				return 0.20f;
			if(axie.level == 2)
				return 0.25f;
			if(axie.level == 3)
				return 0.30f;
			if(axie.level == 4)
				return 0.40f;
			if(axie.level == 5)
				return 0.55f;
			if(axie.level == 6)
				return 0.75f;
		}
		return modifier;
	}

	/// <summary>
	/// Stat multiplier for monsters. Levels 1 to 4 lose 5% per level, from 0.95 down to 0.80. Level
	/// 5 stays at 1, and each level above 5 adds 1%, so level 12 gives 1.07. Non-monsters and
	/// levels below 1 get 1.
	/// </summary>
	public float GetLevelModifier(){
		float modifier = 1f;
		if(axie.isMonster){
			// debuff for monster with low level
			if(axie.level >= 1 && axie.level <= 4){
				modifier -= axie.level * 0.05f;
			}

			// extra buff for monster with high level
			if(axie.level > 5){
				int extraLevel = axie.level - 5;
				modifier += extraLevel * 0.01f;
			}
		}
		return modifier;
	}

	/// <summary>
	/// Derives battle numbers from the final stats, so CalculateStats must run first. Example for a
	/// level 3 non-monster with finalHealth 40, finalSkill 40 and no buffs: maxHealth 15 × 40 × 2 =
	/// 1200, damagePower 3 + 2 × 40 × 2.5 = 203, shieldingPower 3 + 50 + 160 = 213, healingPower 3
	/// + 100 + 240 = 343.
	/// </summary>
	public void CalculateBattlePower(){
		StatModifier mods = axie.GetPassiveBuffModifiers();
		calculatedPassiveBuffModifier = mods;
		float hpModifier = GetHPModifier();
		// Fixed at 1, so it scales nothing in the formulas below.
		float playerModifier = 1f;

		// Health grows by 50% of its level-1 value per level and is then multiplied by the monster
		// HP modifier and the passive maxHealth buff.
		maxHealth = Mathf.RoundToInt( hpModifier * playerModifier * 15 * finalHealth * (1f + 0.5f * (axie.level - 1f)) * (1f + mods.maxHealthModifier));
		// Damage grows faster than the other powers, by 75% per level, and the level number itself
		// is added after rounding.
		damagePower = axie.level + Mathf.RoundToInt(playerModifier * 2 * finalSkill  * (1f + 0.75f * (axie.level - 1f)) * (1f + mods.damagePowerModifier));
		shieldingPower = axie.level + 50 + Mathf.RoundToInt(playerModifier * 2 * finalHealth  * (1f + 0.5f * (axie.level - 1f)) * (1f + mods.shieldingPowerModifier));
		healingPower = axie.level + 100 + Mathf.RoundToInt(playerModifier *3 * finalHealth  * (1f + 0.5f * (axie.level - 1f)) * (1f + mods.healingPowerModifier));
		// Both branches give 0.30 at speed 100, so the curve is continuous. It is 0.003 per point
		// up to 100 and 0.001 per point beyond, so speed 60 gives 0.18 and speed 150 gives 0.35.
		// The passive modifier is added before the 0.8 cap.
		skillAffinity = Mathf.Min(0.8f, finalSpeed > 100 ?
			playerModifier * (0.30f + (finalSpeed - 100) * 0.001f) + mods.skillAffinityModifier :
			playerModifier * 1f * finalSpeed * 0.003f + mods.skillAffinityModifier);
		// Dodge and accuracy are linear at 1% per point, and neither has a cap here.
		dodgeFactor = playerModifier * (finalSpeed * 0.010f) + mods.dodgeFactorModifier;
		accuracyFactor = playerModifier * (finalMorale * 0.010f) + mods.accuracyFactorModifier;
		// Meets 0.50 at morale 100 from both sides and is capped at 1; morale 40 gives 0.20.
		criticalFactor = Mathf.Min(1f, finalMorale > 100 ?
			playerModifier * (0.50f + (finalMorale - 100) * 0.001f) + mods.criticalFactorModifier:
			playerModifier * 1f * finalMorale * 0.005f + mods.criticalFactorModifier);
		// Uses health plus morale, reaching 0.50 at a sum of 100 and capped at 0.9; a sum of 80
		// gives 0.40.
		defenseFactor = Mathf.Min(0.9f, finalHealth + finalMorale > 100 ?
			playerModifier * (0.50f + (finalHealth + finalMorale - 100) * 0.001f)  + mods.defenseFactorModifier:
			playerModifier * (finalHealth + finalMorale) * 0.005f + mods.defenseFactorModifier);
	}

	/// <summary>
	/// Needs skillAffinity from CalculateBattlePower. Each gem cost is reduced by floor(multiplier
	/// × cost), and the gem matching the axie's base affinity gets an extra 0.1. Example: affinity
	/// 0.18, Moon base, moon cost 5 and star cost 3 give reductions floor(0.28 × 5) = 1 and
	/// floor(0.18 × 3) = 0. The method then refreshes realTimeSkillRequirement.
	/// </summary>
	public void CalculateSkillRequirement(){
		initialSkillRequirement = axie.GetSkillRequirement();

		float moonMultiplier = skillAffinity;
		if(axie.axieBase.baseAffinity.Equals(AxieGemType.Moon)){
			moonMultiplier += 0.1f;
		}
		float starMultiplier = skillAffinity;
		if(axie.axieBase.baseAffinity.Equals(AxieGemType.Star)){
			starMultiplier += 0.1f;
		}
		float sunMultiplier = skillAffinity;
		if(axie.axieBase.baseAffinity.Equals(AxieGemType.Sun)){
			sunMultiplier += 0.1f;
		}

		int moonReduce = Mathf.FloorToInt(moonMultiplier * initialSkillRequirement.gemModifiers[0]);
		int starReduce = Mathf.FloorToInt(starMultiplier * initialSkillRequirement.gemModifiers[1]);
		int sunReduce = Mathf.FloorToInt(sunMultiplier * initialSkillRequirement.gemModifiers[2]);
		// Reductions are passed as negative values so MergeModifier can apply them to the copy
		// below.
		BoardModifier afftinityModifier = new BoardModifier(-moonReduce, - starReduce, - sunReduce, 0);

		// A new BoardModifier built from the initial values, so the merge below works on it rather
		// than on initialSkillRequirement.
		finalSkillRequirement = new BoardModifier( initialSkillRequirement.gemModifiers[0], initialSkillRequirement.gemModifiers[1], initialSkillRequirement.gemModifiers[2], initialSkillRequirement.gemModifiers[3]);
		finalSkillRequirement.MergeModifier(afftinityModifier);
		RecalculateSkillRequirement();
	}

	/// <summary>
	/// Flattens the active effects of every part's skill into a new list each call. isMonster picks
	/// which skill base each part supplies.
	/// </summary>
	public List<ActiveSkillEffectBase> GetActiveSkillEffects(){
		List<ActiveSkillEffectBase> effects = new List<ActiveSkillEffectBase>();
		foreach(Part part in axie.parts){
			foreach(ActiveSkillEffectBase activeEffect in part.GetAxieSkillBase(axie.isMonster).activeEffects){
				effects.Add(activeEffect);
			}
		}
		return effects;
	}

	/// <summary>
	/// Returns null when the axie has no primal core or the core has no object.
	/// </summary>
	public PrimalEnchantBaseObj GetPrimalEnchantBase(){
		if(axie.primalCore != null && axie.primalCore.primalCoreObj != null){
			return axie.primalCore.primalCoreObj.primalEnchantBase;
		}
		else
			return null;
	}

	/// <summary>
	/// Expects axie.primalCore and its primalCoreObj to be set. GetPrimalEnchantBase is the variant
	/// that checks for them.
	/// </summary>
	public List<PrimalEffectBaseObj> GetPrimalEffectBases(){
		return axie.primalCore.primalCoreObj.GetPrimalEffectBases();
	}

	/// <summary>
	/// Skill cast: every active part effect and no trigger effects.
	/// </summary>
	public BattleActionResult CalculateSkillCastResult(PlayerState currentPlayer, PlayerState targetPlayer, float damageModifier){
		return CalculateBattleActionResult(GetActiveSkillEffects(), new List<TriggerSkillEffectBase>(), currentPlayer, targetPlayer, damageModifier);
	}

	/// <summary>
	/// Trigger event: only the given trigger effects. These are scaled by the TriggerOverload mode
	/// inside CalculateBattleActionResult.
	/// </summary>
	public BattleActionResult CalculateTriggerEventResult(List<TriggerSkillEffectBase> eligibleTriggerEffects, PlayerState currentPlayer, PlayerState targetPlayer, float damageModifier){
		return CalculateBattleActionResult(new List<ActiveSkillEffectBase>(), eligibleTriggerEffects, currentPlayer, targetPlayer, damageModifier);
	}

	/// <summary>
	/// Adds up effect factors by type, then turns the totals into a single result. Damage goes
	/// through the target's CalculateReceiveDamage using this axie's accuracy and critical factors.
	/// Heal, shield, steal and board effects are then written onto that result. Effect types
	/// without a branch are ignored. Several steps post perk messages to the UI as a side effect.
	/// </summary>
	public BattleActionResult CalculateBattleActionResult(List<ActiveSkillEffectBase> activeSkills, List<TriggerSkillEffectBase> triggerSkills, PlayerState currentPlayer, PlayerState targetPlayer, float damageModifier){
		float triggerModificationModifier = 1f;
		// TriggerOverload multiplies only trigger factors and is clamped to 1..3, so the mode can
		// never weaken triggers or more than triple them.
		if(ModeHelper.HasMode(playerState.gameModes, ModeType.TriggerOverload)){
			triggerModificationModifier = Mathf.Clamp(ModeHelper.GetModeFactor(playerState.gameModes, ModeType.TriggerOverload), 1f, 3f);
		}

		float breakShieldFactor = 0f;

		float damageFactor = 0f;
		float stealHealthFactor = 0f;

		float healFactor = 0f;
		float shieldFactor = 0f;

		// Convert and steal effects keep one reduce entry and one gain entry per effect, paired by
		// index in the two lists. Gain, destroy and break effects are merged into one modifier
		// each.
		List<BoardModifier> convertResourceReduce = new List<BoardModifier>();
		List<BoardModifier> convertResourceGain = new List<BoardModifier>();
		List<BoardModifier> stealResourceReduce = new List<BoardModifier>();
		List<BoardModifier> stealResourceGain = new List<BoardModifier>();

		BoardModifier gainResourceModifier = new BoardModifier();
		BoardModifier destroyResourceModifier = new BoardModifier();
		BoardModifier breakResourceModifier = new BoardModifier();

		foreach(ActiveSkillEffectBase activeEffect in activeSkills){
			float factor = activeEffect.factor;
			if(activeEffect.activeEffectType == ActiveSkillEffectType.Damage){
				damageFactor += factor;
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.BreakShield){
				// Piercer turns break-shield into extra damage factor. With no target shield, the
				// full factor × perk is added. Against a shield, only the part of the factor above
				// 1 counts: factor 1.5 and perk 0.4 add 0.6 unshielded and 0.2 shielded. The
				// break-shield factor itself is still added below.
				if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Piercer)){
					float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Piercer);
					if(targetPlayer.currentShield <= 0){
						damageFactor += factor * perk;
					}
					else{
						if(factor > 1f)
							damageFactor += (factor - 1f) * perk;
					} 
					string color = string.Format("{0:0%}", damageFactor);
					playerState.battleController.uiController.DisplayAction("PIERCER " + color, playerState);
				}
				breakShieldFactor += factor;
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.StealHealth){
				stealHealthFactor += factor;
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.Heal){
				healFactor += factor;
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.Shield){
				shieldFactor += factor;
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.ConvertMoonToStar){
				// Amounts are rounded per effect, so two converts of 0.5 each round to 0 and move
				// nothing.
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(convertAmount, 0, 0, 0);
				BoardModifier convertGain = new BoardModifier(0, convertAmount, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.ConvertMoonToSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(convertAmount, 0, 0, 0);
				BoardModifier convertGain = new BoardModifier(0, 0, convertAmount, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.ConvertStarToMoon){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, convertAmount, 0, 0);
				BoardModifier convertGain = new BoardModifier(convertAmount, 0, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.ConvertStarToSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, convertAmount, 0, 0);
				BoardModifier convertGain = new BoardModifier(0, 0, convertAmount, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.ConvertSunToMoon){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, 0, convertAmount, 0);
				BoardModifier convertGain = new BoardModifier(convertAmount, 0, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.ConvertSunToStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, 0, convertAmount, 0);
				BoardModifier convertGain = new BoardModifier(0, convertAmount, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.StealMoon){
				// Reduce and gain both name the same gem, unlike converts, which name two
				// different gems.
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier stealReduce = new BoardModifier(convertAmount, 0, 0, 0);
				BoardModifier stealGain = new BoardModifier(convertAmount, 0, 0, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.StealStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier stealReduce = new BoardModifier(0, convertAmount, 0, 0);
				BoardModifier stealGain = new BoardModifier(0, convertAmount, 0, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.StealSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier stealReduce = new BoardModifier(0, 0, convertAmount, 0);
				BoardModifier stealGain = new BoardModifier(0, 0, convertAmount, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.StealRandom){
				// The integer overload of Random.Range excludes its upper bound, so the whole
				// amount goes to one gem: moon for 0, star for 1, sun for 2.
				int chooseResource = UnityEngine.Random.Range(0, 3);
				int moon = 0;
				int star = 0;
				int sun = 0;

				if(chooseResource == 0){
					moon = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 1){
					star = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 2){
					sun = Mathf.RoundToInt(factor);
				}

				BoardModifier stealReduce = new BoardModifier(moon, star, sun, 0);
				BoardModifier stealGain = new BoardModifier(moon, star, sun, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.GainMoon){
				BoardModifier gainResources = new BoardModifier(Mathf.RoundToInt(factor), 0, 0, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.GainStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier gainResources = new BoardModifier(0, convertAmount, 0, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.GainSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier gainResources = new BoardModifier(0, 0, convertAmount, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.GainRandom){
				int chooseResource = UnityEngine.Random.Range(0, 3);
				int moon = 0;
				int star = 0;
				int sun = 0;

				if(chooseResource == 0){
					moon = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 1){
					star = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 2){
					sun = Mathf.RoundToInt(factor);
				}

				BoardModifier gainResources = new BoardModifier(moon, star, sun, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.DestroyMoon){
				BoardModifier destroyResources = new BoardModifier(Mathf.RoundToInt(factor), 0, 0, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.DestroyStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier destroyResources = new BoardModifier(0, convertAmount, 0, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.DestroySun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier destroyResources = new BoardModifier(0, 0, convertAmount, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.DestroyRandom){
				int chooseResource = UnityEngine.Random.Range(0, 3);
				int moon = 0;
				int star = 0;
				int sun = 0;

				if(chooseResource == 0){
					moon = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 1){
					star = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 2){
					sun = Mathf.RoundToInt(factor);
				}

				BoardModifier destroyResources = new BoardModifier(moon, star, sun, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.BreakMoon){
				BoardModifier breakResources = new BoardModifier(Mathf.RoundToInt(factor), 0, 0, 0);
				breakResourceModifier.MergeModifier(breakResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.BreakStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier breakResources = new BoardModifier(0, convertAmount, 0, 0);
				breakResourceModifier.MergeModifier(breakResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.BreakSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier breakResources = new BoardModifier(0, 0, convertAmount, 0);
				breakResourceModifier.MergeModifier(breakResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.BreakPower){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier breakResources = new BoardModifier(0, 0, 0, convertAmount);
				breakResourceModifier.MergeModifier(breakResources);
			}
			else if(activeEffect.activeEffectType == ActiveSkillEffectType.BreakRandom){
				int moon = 0;
				int star = 0;
				int sun = 0;
				int power = 0;

				int max = Mathf.RoundToInt(factor);
				for(int i = 0; i < max; i++){
					int chooseResource = UnityEngine.Random.Range(0, 4);
					if(chooseResource == 0){
						moon += 1;
					}
					else if(chooseResource == 1){
						star += 1;
					}
					else if(chooseResource == 2){
						sun += 1;
					}
					else if(chooseResource == 3){
						power += 1;
					}
				}
				Debug.Log(moon);
				Debug.Log(star);
				Debug.Log(sun);
				Debug.Log(power);

				BoardModifier breakResources = new BoardModifier(moon, star, sun, power);
				breakResourceModifier.MergeModifier(breakResources);
			}
		}

		// Mirrors the active loop but scales each factor by the overload multiplier. This chain
		// has no Break gem or BreakPower branches, so those trigger types add nothing.
		foreach(TriggerSkillEffectBase triggerEffect in triggerSkills){
			float factor = triggerEffect.factor * triggerModificationModifier;
			if(triggerEffect.triggerEffectType == ActiveSkillEffectType.Damage){
				damageFactor += factor;
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.BreakShield){
				if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Piercer)){
					float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Piercer);
					if(targetPlayer.currentShield <= 0){
						damageFactor += factor * perk;
					}
					else{
						if(factor > 1f)
							damageFactor += (factor - 1f) * perk;
					} 
					string color = string.Format("{0:0%}", damageFactor);
					playerState.battleController.uiController.DisplayAction("PIERCER " + color, playerState);
				}
				breakShieldFactor += factor;
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.StealHealth){
				stealHealthFactor += factor;
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.Heal){
				healFactor += factor;
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.Shield){
				shieldFactor += factor;
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.ConvertMoonToStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(convertAmount, 0, 0, 0);
				BoardModifier convertGain = new BoardModifier(0, convertAmount, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.ConvertMoonToSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(convertAmount, 0, 0, 0);
				BoardModifier convertGain = new BoardModifier(0, 0, convertAmount, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.ConvertStarToMoon){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, convertAmount, 0, 0);
				BoardModifier convertGain = new BoardModifier(convertAmount, 0, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.ConvertStarToSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, convertAmount, 0, 0);
				BoardModifier convertGain = new BoardModifier(0, 0, convertAmount, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.ConvertSunToMoon){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, 0, convertAmount, 0);
				BoardModifier convertGain = new BoardModifier(convertAmount, 0, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.ConvertSunToStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier convertReduce = new BoardModifier(0, 0, convertAmount, 0);
				BoardModifier convertGain = new BoardModifier(0, convertAmount, 0, 0);
				convertResourceReduce.Add(convertReduce);
				convertResourceGain.Add(convertGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.StealMoon){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier stealReduce = new BoardModifier(convertAmount, 0, 0, 0);
				BoardModifier stealGain = new BoardModifier(convertAmount, 0, 0, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.StealStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier stealReduce = new BoardModifier(0, convertAmount, 0, 0);
				BoardModifier stealGain = new BoardModifier(0, convertAmount, 0, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.StealSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier stealReduce = new BoardModifier(0, 0, convertAmount, 0);
				BoardModifier stealGain = new BoardModifier(0, 0, convertAmount, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.StealRandom){
				int chooseResource = UnityEngine.Random.Range(0, 3);
				int moon = 0;
				int star = 0;
				int sun = 0;

				if(chooseResource == 0){
					moon = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 1){
					star = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 2){
					sun = Mathf.RoundToInt(factor);
				}

				BoardModifier stealReduce = new BoardModifier(moon, star, sun, 0);
				BoardModifier stealGain = new BoardModifier(moon, star, sun, 0);
				stealResourceReduce.Add(stealReduce);
				stealResourceGain.Add(stealGain);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.GainMoon){
				BoardModifier gainResources = new BoardModifier(Mathf.RoundToInt(factor), 0, 0, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.GainStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier gainResources = new BoardModifier(0, convertAmount, 0, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.GainSun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier gainResources = new BoardModifier(0, 0, convertAmount, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.GainRandom){
				int chooseResource = UnityEngine.Random.Range(0, 3);
				int moon = 0;
				int star = 0;
				int sun = 0;

				if(chooseResource == 0){
					moon = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 1){
					star = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 2){
					sun = Mathf.RoundToInt(factor);
				}

				BoardModifier gainResources = new BoardModifier(moon, star, sun, 0);
				gainResourceModifier.MergeModifier(gainResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.DestroyMoon){
				BoardModifier destroyResources = new BoardModifier(Mathf.RoundToInt(factor), 0, 0, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.DestroyStar){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier destroyResources = new BoardModifier(0, convertAmount, 0, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.DestroySun){
				int convertAmount = Mathf.RoundToInt(factor);
				BoardModifier destroyResources = new BoardModifier(0, 0, convertAmount, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
			else if(triggerEffect.triggerEffectType == ActiveSkillEffectType.DestroyRandom){
				int chooseResource = UnityEngine.Random.Range(0, 3);
				int moon = 0;
				int star = 0;
				int sun = 0;

				if(chooseResource == 0){
					moon = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 1){
					star = Mathf.RoundToInt(factor);
				}
				else if(chooseResource == 2){
					sun = Mathf.RoundToInt(factor);
				}

				BoardModifier destroyResources = new BoardModifier(moon, star, sun, 0);
				destroyResourceModifier.MergeModifier(destroyResources);
			}
		}

		BattleActionResult battleResult = null;

		if(damageFactor > 0f){
			// do damage
			int directDamagePower = Mathf.RoundToInt(Mathf.RoundToInt(damagePower * (1f + GetDamageIncrease())) * damageFactor);
			// ShieldBash adds perk × the owner's current shield, capped at the direct damage, so
			// it can at most double the hit.
			if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.ShieldBash) && playerState.currentShield > 0){
				int shieldBash = Mathf.Clamp(Mathf.RoundToInt(MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.ShieldBash) * playerState.currentShield), 0, directDamagePower);
				directDamagePower += shieldBash;
				playerState.battleController.uiController.DisplayAction("SHIELDBASH " + shieldBash.ToString(), playerState);
			}
			// The result object comes from the target here. Without damage a fresh, empty result
			// is used, so the steps below always have an object to write to.
			battleResult = targetPlayer.CalculateReceiveDamage(directDamagePower, accuracyFactor, criticalFactor, damageModifier);
		}
		else{
			battleResult = new BattleActionResult();
		}

		// Copied without clamping here; the primal path clamps its value to 1.
		battleResult.breakShieldFactor = breakShieldFactor;

		if(stealHealthFactor > 0f){
			// Calls GetDamageIncrease again, so surge and Berserker messages appear a second time
			// when an action both damages and steals. The stolen amount is dealt and healed in
			// equal measure.
			int directDamagePower =Mathf.RoundToInt(damagePower * (1f + GetDamageIncrease()));
			int directHealPower = Mathf.RoundToInt(healingPower * (1f + GetHealIncrease()));
			int stealHealthPower = Mathf.RoundToInt(FormulaHelper.GetStealHealthPower(directDamagePower, directHealPower) * stealHealthFactor * damageModifier );
			battleResult.stealHealthDamage = stealHealthPower;
			battleResult.stealHealthHeal = battleResult.stealHealthDamage;
		}

		if(healFactor > 0f){
			int directHealPower = Mathf.RoundToInt(healingPower * (1f + GetHealIncrease()));
			battleResult.healAmount = Mathf.RoundToInt(directHealPower * healFactor);

			// META: Overheal
			if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Overheal)){
				float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Overheal);
				int fittedAmount = playerState.maxHealth - playerState.currentHealth;
				if(battleResult.healAmount > fittedAmount){
					int excessAmount = battleResult.healAmount - fittedAmount;
					battleResult.shieldAmount += Mathf.RoundToInt(excessAmount * perk);
					playerState.battleController.uiController.DisplayAction("OVERHEAL " + battleResult.shieldAmount.ToString(), playerState);
				}
			}

		}

		if(shieldFactor > 0f){
			int directShieldPower = Mathf.RoundToInt(shieldingPower * (1f + GetShieldIncrease()));
			// Adds to any Overheal shield instead of replacing it.
			battleResult.shieldAmount += Mathf.RoundToInt(directShieldPower * shieldFactor);
		}

		// Assigned only when some slot has a value, so a result without gain effects keeps its own
		// default.
		if(gainResourceModifier != null && gainResourceModifier.HasValues()){
			battleResult.gainResources = gainResourceModifier;
		}

		if(convertResourceReduce.Count > 0 || convertResourceGain.Count > 0){
			battleResult.convertResourcesReduce.AddRange(convertResourceReduce);
			battleResult.convertResourcesGain.AddRange(convertResourceGain);
		}

		if(stealResourceReduce.Count > 0 || stealResourceGain.Count > 0){
			battleResult.stealResourcesReduce.AddRange(stealResourceReduce);
			battleResult.stealResourcesGain.AddRange(stealResourceGain);
		}

		if(destroyResourceModifier != null && destroyResourceModifier.HasValues()){
			battleResult.destroyResources = destroyResourceModifier;
		}

		if(breakResourceModifier != null &&  breakResourceModifier.HasValues()){
			battleResult.breakBoardGems = breakResourceModifier;
		}

		// Assassin sets the defense-ignore fraction only for actions that deal damage or steal
		// health.
		if(damageFactor > 0f || stealHealthFactor > 0f){
			if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Assassin)){
				float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Assassin);
				battleResult.ignoreDefense = perk;
				string color = string.Format("{0:0%}", battleResult.ignoreDefense);
				playerState.battleController.uiController.DisplayAction("ASSASSIN " + color, playerState);
			}
		}

		return battleResult;
	}

	/// <summary>
	/// Shield-only result from the active skill effects, scaled by shieldMultiplier, with no
	/// Overheal. Example: shieldingPower 213, factor 1 and multiplier 0.5 give 106.5, which rounds
	/// to even as 106. Without shield effects the result is empty.
	/// </summary>
	public BattleActionResult CalculateShieldEffect(float shieldMultiplier){
		float shieldFactor = 0f;
		foreach(ActiveSkillEffectBase activeEffect in GetActiveSkillEffects()){
			if(activeEffect.activeEffectType == ActiveSkillEffectType.Shield){
				shieldFactor += activeEffect.factor;
			}
		}

		BattleActionResult battleResult = new BattleActionResult();

		if(shieldFactor > 0f){
			int directShieldPower = Mathf.RoundToInt(shieldingPower * (1f + GetShieldIncrease()));
			battleResult.shieldAmount = Mathf.RoundToInt(directShieldPower * shieldFactor  * shieldMultiplier);
		}

		return battleResult;
	}

	/// <summary>
	/// Scores the primal core's effects, each multiplied by the integer blockMultiplier. It uses
	/// the supplied accuracy and critical factors instead of this axie's own. It requires a primal
	/// core because of GetPrimalEffectBases. Unlike CalculateBattleActionResult, it posts no
	/// Piercer, ShieldBash or Assassin messages; only the surge and Berserker messages from the
	/// Get*Increase methods still appear.
	/// </summary>
	public BattleActionResult CalculatePrimalEffectResult(int blockMultiplier, PlayerState targetPlayer, float sourceAccuracyFactor, float sourceCriticalFactor, float damageModifier){
		float breakShield = 0f;
		float damage = 0f;
		float heal = 0f;
		float shield = 0f;
		float stealHealth = 0f;
		float breakMoon = 0f;
		float breakStar = 0f;
		float breakSun = 0f;
		float breakRandom = 0f;
		float gainMoon = 0f;
		float gainStar = 0f;
		float gainSun = 0f;
		float gainRandom = 0f;

		List<BoardModifier> stealResourceReduce = new List<BoardModifier>();
		List<BoardModifier> stealResourceGain = new List<BoardModifier>();

		List<PrimalEffectBaseObj> primalEffectBases = GetPrimalEffectBases();
		if(primalEffectBases.Count > 0){
			foreach(PrimalEffectBaseObj primalEffectBase in primalEffectBases){
				// The multiplier is applied before summing, so a factor of 0.4 with
				// blockMultiplier 3 counts as 1.2.
				float factor = primalEffectBase.factor * blockMultiplier;
				PrimalEffectType effectType = primalEffectBase.GetEffectType();

				if(effectType == PrimalEffectType.Damage){
					damage += factor;
				}
				else if(effectType == PrimalEffectType.Heal){
					heal += factor;
				}
				else if(effectType == PrimalEffectType.Shield){
					shield += factor;
				}
				else if(effectType == PrimalEffectType.StealHealth){
					stealHealth += factor;
				}
				else if(effectType == PrimalEffectType.BreakShield){
					if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Piercer)){
						float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Piercer);
						if(targetPlayer.currentShield <= 0){
							damage += factor * perk;
						}
						else{
							if(factor > 1f)
								damage += (factor - 1f) * perk;
						} 
					}
					breakShield += factor;
				}
				else if(effectType == PrimalEffectType.DestroyMoon){
					breakMoon += factor;
				}
				else if(effectType == PrimalEffectType.DestroyStar){
					breakStar += factor;
				}
				else if(effectType == PrimalEffectType.DestroySun){
					breakSun += factor;
				}
				else if(effectType == PrimalEffectType.DestroyRandom){
					breakRandom += factor;
				}
				else if(effectType == PrimalEffectType.GainMoon){
					gainMoon += factor;
				}
				else if(effectType == PrimalEffectType.GainStar){
					gainStar += factor;
				}
				else if(effectType == PrimalEffectType.GainSun){
					gainSun += factor;
				}
				else if(effectType == PrimalEffectType.GainRandom){
					gainRandom += factor;
				}
				else if(effectType == PrimalEffectType.StealMoon){
					// Steal effects are still rounded per effect, as in the other battle method.
					int convertAmount = Mathf.RoundToInt(factor);
					BoardModifier stealReduce = new BoardModifier(convertAmount, 0, 0, 0);
					BoardModifier stealGain = new BoardModifier(convertAmount, 0, 0, 0);
					stealResourceReduce.Add(stealReduce);
					stealResourceGain.Add(stealGain);
				}
				else if(effectType == PrimalEffectType.StealStar){
					int convertAmount = Mathf.RoundToInt(factor);
					BoardModifier stealReduce = new BoardModifier(0, convertAmount, 0, 0);
					BoardModifier stealGain = new BoardModifier(0, convertAmount, 0, 0);
					stealResourceReduce.Add(stealReduce);
					stealResourceGain.Add(stealGain);
				}
				else if(effectType == PrimalEffectType.StealSun){
					int convertAmount = Mathf.RoundToInt(factor);
					BoardModifier stealReduce = new BoardModifier(0, 0, convertAmount, 0);
					BoardModifier stealGain = new BoardModifier(0, 0, convertAmount, 0);
					stealResourceReduce.Add(stealReduce);
					stealResourceGain.Add(stealGain);
				}
				else if(effectType == PrimalEffectType.StealRandom){
					int chooseResource = UnityEngine.Random.Range(0, 3);
					int moon = 0;
					int star = 0;
					int sun = 0;

					if(chooseResource == 0){
						moon = Mathf.RoundToInt(factor);
					}
					else if(chooseResource == 1){
						star = Mathf.RoundToInt(factor);
					}
					else if(chooseResource == 2){
						sun = Mathf.RoundToInt(factor);
					}

					BoardModifier stealReduce = new BoardModifier(moon, star, sun, 0);
					BoardModifier stealGain = new BoardModifier(moon, star, sun, 0);
					stealResourceReduce.Add(stealReduce);
					stealResourceGain.Add(stealGain);
				}
			}
		}

		// Replaced by the target's result only when there is damage; otherwise the empty result
		// receives everything below.
		BattleActionResult battleResult = new BattleActionResult();

		if(damage > 0f){
			// do damage
			int directDamagePower = Mathf.RoundToInt(Mathf.RoundToInt(damagePower * (1f + GetDamageIncrease())) * damage);
			if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.ShieldBash) && playerState.currentShield > 0){
				int shieldBash = Mathf.Clamp(Mathf.RoundToInt(MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.ShieldBash) * playerState.currentShield), 0, directDamagePower);
				directDamagePower += shieldBash;
			}
			battleResult = targetPlayer.CalculateReceiveDamage(directDamagePower, sourceAccuracyFactor, sourceCriticalFactor, damageModifier);
		}

		if(heal > 0f){
			int directHealPower = Mathf.RoundToInt(healingPower * (1f + GetHealIncrease()));
			battleResult.healAmount = Mathf.RoundToInt(directHealPower * heal);

			// META: Overheal
			if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Overheal)){
				float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Overheal);
				int fittedAmount = playerState.maxHealth - playerState.currentHealth;
				if(battleResult.healAmount > fittedAmount){
					int excessAmount = battleResult.healAmount - fittedAmount;
					battleResult.shieldAmount += Mathf.RoundToInt(excessAmount * perk);
				}
			}
		}

		if(shield > 0f){
			int directShieldPower = Mathf.RoundToInt(shieldingPower * (1f + GetShieldIncrease()));
			battleResult.shieldAmount += Mathf.RoundToInt(directShieldPower * shield);
		}

		if(stealHealth > 0f){
			int directDamagePower =Mathf.RoundToInt(damagePower * (1f + GetDamageIncrease()));
			int directHealPower = Mathf.RoundToInt(healingPower * (1f + GetHealIncrease()));
			int stealHealthPower = Mathf.RoundToInt(FormulaHelper.GetStealHealthPower(directDamagePower, directHealPower) * stealHealth* damageModifier );
			battleResult.stealHealthDamage = stealHealthPower;
			battleResult.stealHealthHeal = battleResult.stealHealthDamage;
		}

		if(breakShield > 0f){
			// Clamped so any number of stacked break-shield effects breaks at most the whole
			// shield.
			battleResult.breakShieldFactor = Mathf.Clamp(breakShield, 0f, 1f);
		}

		// Always a fresh modifier, even when empty, so callers get a non-null destroyResources and
		// gainResources from this path.
		battleResult.destroyResources = new BoardModifier();
		if(breakMoon > 0f){
			BoardModifier destroyResource = new BoardModifier(Mathf.FloorToInt(breakMoon), 0, 0, 0);
			battleResult.destroyResources.MergeModifier(destroyResource);
		}
		if(breakStar > 0f){
			int convertAmount = Mathf.FloorToInt(breakStar);
			BoardModifier destroyResource = new BoardModifier(0, convertAmount, 0, 0);
			battleResult.destroyResources.MergeModifier(destroyResource);
		}
		if(breakSun > 0f){
			int convertAmount = Mathf.FloorToInt(breakSun);
			BoardModifier destroyResource = new BoardModifier(0, 0, convertAmount, 0);
			battleResult.destroyResources.MergeModifier(destroyResource);
		}
		// The whole floored random total lands on one gem chosen by a single roll.
		if(breakRandom > 0f){
			int chooseResource = UnityEngine.Random.Range(0, 3);
			int moon = 0;
			int star = 0;
			int sun = 0;

			if(chooseResource == 0){
				moon = Mathf.FloorToInt(breakRandom);
			}
			else if(chooseResource == 1){
				star = Mathf.FloorToInt(breakRandom);
			}
			else if(chooseResource == 2){
				sun = Mathf.FloorToInt(breakRandom);
			}
			BoardModifier destroyResource = new BoardModifier(moon, star, sun, 0);
			battleResult.destroyResources.MergeModifier(destroyResource);
		}

		battleResult.gainResources = new BoardModifier();
		if(gainMoon > 0f){
			BoardModifier gainResource = new BoardModifier(Mathf.FloorToInt(gainMoon), 0, 0, 0);
			battleResult.gainResources.MergeModifier(gainResource);
		}
		if(gainStar > 0f){
			int convertAmount = Mathf.FloorToInt(gainStar);
			BoardModifier gainResource = new BoardModifier(0, convertAmount, 0, 0);
			battleResult.gainResources.MergeModifier(gainResource);
		}
		if(gainSun > 0f){
			int convertAmount = Mathf.FloorToInt(gainSun);
			BoardModifier gainResource = new BoardModifier(0, 0, convertAmount, 0);
			battleResult.gainResources.MergeModifier(gainResource);
		}
		if(gainRandom > 0f){
			int chooseResource = UnityEngine.Random.Range(0, 3);
			int moon = 0;
			int star = 0;
			int sun = 0;

			if(chooseResource == 0){
				moon = Mathf.FloorToInt(gainRandom);
			}
			else if(chooseResource == 1){
				star = Mathf.FloorToInt(gainRandom);
			}
			else if(chooseResource == 2){
				sun = Mathf.FloorToInt(gainRandom);
			}
			BoardModifier gainResource = new BoardModifier(moon, star, sun, 0);
			battleResult.gainResources.MergeModifier(gainResource);
		}

		if(stealResourceReduce.Count > 0 || stealResourceGain.Count > 0){
			battleResult.stealResourcesReduce.AddRange(stealResourceReduce);
			battleResult.stealResourcesGain.AddRange(stealResourceGain);
		}

		if(damage > 0f || stealHealth > 0f){
			if(MetaHelper.HasSpecialPerk(axie.meta, MetaTraitType.Assassin)){
				float perk = MetaHelper.GetPerkFactor(axie.meta, MetaTraitType.Assassin);
				battleResult.ignoreDefense = perk;
			}
		}
		
		return battleResult;
	}

	/// <summary>
	/// Snapshot of the computed fields for state data. The axie reference is stored as is, while
	/// skillReady, realTimeSkillRequirement and the explore values are not included. The primal
	/// core entry comes only from the first primal effect base, and only when the core has at least
	/// one.
	/// </summary>
	public AxieStateHeader ConvertToStateData(){
		AxieStateHeader stateHeader = new AxieStateHeader();
		stateHeader.axie = axie;
		stateHeader.axieId = axie.id;

		stateHeader.initialHealth = initialHealth;
		stateHeader.initialSpeed = initialSpeed;
		stateHeader.initialSkill = initialSkill;
		stateHeader.initialMorale = initialMorale;
		stateHeader.finalHealth = finalHealth;
		stateHeader.finalSpeed = finalSpeed;
		stateHeader.finalSkill = finalSkill;
		stateHeader.finalMorale =  finalMorale;
		stateHeader.maxHealth = maxHealth;
		stateHeader.damagePower = damagePower;
		stateHeader.healingPower = healingPower;
		stateHeader.shieldingPower =  shieldingPower;
		stateHeader.skillAffinity = skillAffinity;
		stateHeader.dodgeFactor = dodgeFactor;
		stateHeader.accuracyFactor = accuracyFactor;
		stateHeader.criticalFactor = criticalFactor;
		stateHeader.defenseFactor = defenseFactor;
		stateHeader.initialSkillRequirement = initialSkillRequirement;
		stateHeader.finalSkillRequirement = finalSkillRequirement;

		if(axie.primalCore != null && axie.primalCore.primalCoreObj != null && axie.primalCore.primalCoreObj.primalEffectBases.Count > 0){
			stateHeader.primalCore = axie.primalCore.primalCoreObj.primalEffectBases[0].ConvertToStateData();
		}

		return stateHeader;
	}
}
