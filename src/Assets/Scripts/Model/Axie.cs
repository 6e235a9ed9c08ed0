/*
 * Runtime model of one axie: its identity, level and progression values, body parts, base stats,
 * equipment, primal data and meta item. Clone copies the axie with fresh Part objects but shares
 * all other references. SetSkill decodes a colon-separated selection string into each part's
 * evolution and skill choice. SetMinLevels and SetMaxLevels clamp the axie and part levels and
 * then call each part's skill lookup again. The Get...Modifiers methods fold each part's skill,
 * looked up with isMonster, into one result, adding the meta's modifiers when a named meta is
 * present; ConvertToMonster builds a Monster asset from the axie and its parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Axie {
	public string id;
	public string type;
	public string name;
	public string image;
	/// <summary>
	/// Starts at 1 for any axie whose level is never assigned.
	/// </summary>
	public int level = 1;
	public string newGenes;
	public int exp;
	public int mastery;
	public int spiritGrade;
	public int tier;
	public int gainedAxp;
	public int remainAxp;
	public int axpCap;
	public bool isMonster;
	public bool isBoss;
	public float bossModifier;
	public Sprite imageSprite;
	public Part[] parts;
	public AxieBase axieBase;
	public EquipmentInstance[] equipmentInstances;
	public string primalEffectId;
	public string primalEnchantKey;
	public PrimalCore primalCore;
	public AccountItemObj metaAccountItem;
	public Meta meta;

	/// <summary>
	/// Scalars and shared objects (sprite, base, equipment array, primal core, meta item, meta) are
	/// copied as references. Each part gets a new Part carrying only the listed fields, so level or
	/// skill changes made on the copy, e.g. by SetMinLevels, leave the original's parts alone.
	/// tier, gainedAxp and axpCap keep their defaults in the copy.
	/// </summary>
	public Axie Clone () {
		Axie result = new Axie();
		result.id = this.id;
		result.type = this.type;
		result.name = this.name;
		result.image = this.image;
		result.newGenes = this.newGenes;
		result.level = this.level;
		result.exp = this.exp;
		result.mastery = this.mastery;
		result.spiritGrade = this.spiritGrade;
		result.remainAxp = this.remainAxp;
		result.isBoss = this.isBoss;
		result.isMonster = this.isMonster;
		result.bossModifier = this.bossModifier;
		result.imageSprite = this.imageSprite;
		// Sized from this.parts, and the loop below fills every slot in order, so the copy has the
		// same part count and order.
		result.parts = new Part[this.parts.Length];
		result.axieBase = this.axieBase;
		result.equipmentInstances = this.equipmentInstances;
		result.primalEffectId = this.primalEffectId;
		result.primalEnchantKey = this.primalEnchantKey;
		result.primalCore = this.primalCore;
		result.metaAccountItem = this.metaAccountItem;
		result.meta = this.meta;

		int index = 0;
		foreach (Part part in parts) {
			Part clone = new Part();
			clone.id = part.id;
			clone.exp = part.exp;
			clone.name = part.name;
			clone.type = part.type;
			clone.level = part.level;
			clone.evoLevel = part.evoLevel;
			clone.partBase = part.partBase;
			clone.morphPartId = part.morphPartId;
			result.parts[index] = clone;
			index++;
		}

		return result;
	}

	/// <summary>
	/// Expects one colon-separated token per part, each with at least two digits: the first digit
	/// is the evolution choice and the second the skill choice. The literal "null" or an empty
	/// string becomes six "00" tokens. If there are fewer tokens than parts, indexing throws; extra
	/// tokens are ignored, and a non-digit makes int.Parse throw.
	/// </summary>
	public void SetSkill (string skill) {
		if (skill.Equals("null") || skill.Equals(""))
			skill = "00:00:00:00:00:00";

		string[] skillSelections = skill.Split(":");
		for (int i = 0; i < parts.Length; i++) {
			Part part = parts[i];
			int evoSelection = int.Parse(skillSelections[i].Substring(0, 1));

			// A part with a morph id gets evo 4 when the request is 0 or 4. Any other request is
			// capped at the part's evoLevel, e.g. a request of 3 with evoLevel 2 gives 2.
			evoSelection = StringUtil.IsNotBlank(part.morphPartId) && (evoSelection == 0 || evoSelection == 4) ? 4 : evoSelection > part.evoLevel ? part.evoLevel : evoSelection;

			int skillSelection = int.Parse(skillSelections[i].Substring(1, 1));
			// Capped at the part level, e.g. token "25" on a part at level 3 yields skill 3.
			skillSelection = skillSelection > part.level ? part.level : skillSelection;

			part.SetSkillSelection(evoSelection, skillSelection);
		}
	}

	/// <summary>
	/// Raises the axie level to at least baseLevel and each part level to at least partLevel; e.g.
	/// level 3 with baseLevel 5 becomes 5, while level 7 stays 7. After each part's change,
	/// axieSkill is cleared and GetAxieSkillBase(isMonster) is called, with the return value
	/// discarded.
	/// </summary>
	public void SetMinLevels (int baseLevel, int partLevel) {
		this.level = Mathf.Max(baseLevel, this.level);
		foreach (Part part in parts) {
			part.level = Mathf.Max(part.level, partLevel);
			part.axieSkill = null;
			part.GetAxieSkillBase(isMonster);
		}
	}

	/// <summary>
	/// Mirror of SetMinLevels using Min: caps the axie at baseLevel and each part at partLevel,
	/// e.g. level 7 with baseLevel 5 becomes 5, then does the same axieSkill reset and
	/// GetAxieSkillBase call per part.
	/// </summary>
	public void SetMaxLevels (int baseLevel, int partLevel) {
		this.level = Mathf.Min(baseLevel, this.level);
		foreach (Part part in parts) {
			part.level = Mathf.Min(part.level, partLevel);
			part.axieSkill = null;
			part.GetAxieSkillBase(isMonster);
		}
	}

	/// <summary>
	/// Builds a new Monster from the axie's id, type, name, image and level, with one MonsterPart
	/// per Part carrying id, name, type and level; evolution, skill selection, equipment and meta
	/// are not transferred.
	/// </summary>
	public Monster ConvertToMonster () {
		Monster bossMonster = ScriptableObject.CreateInstance<Monster>();
		bossMonster.monsterUniqueId = this.id;
		bossMonster.type = this.type;
		bossMonster.monsterName = this.name;
		bossMonster.image = this.image;
		bossMonster.level = this.level;
		bossMonster.parts = new List<MonsterPart>();
		foreach (Part part in this.parts) {
			MonsterPart bossMonsterPart = new MonsterPart();
			bossMonsterPart.id = part.id;
			bossMonsterPart.name = part.name;
			bossMonsterPart.type = part.type;
			bossMonsterPart.level = part.level;
			bossMonster.parts.Add(bossMonsterPart);
		}
		return bossMonster;
	}

	/// <summary>
	/// Starts from an empty StatModifier and merges in the passive buff modifiers of each part's
	/// skill, resolved with isMonster, then adds the meta's modifiers.
	/// </summary>
	public StatModifier GetPassiveBuffModifiers () {
		StatModifier finalModifier = new StatModifier();
		foreach (Part part in parts) {
			finalModifier.MergeModifier(part.GetAxieSkillBase(this.isMonster).GetPassiveBuffModifiers());
		}
		// The chain stops at the first null link, so an axie with no meta, metaObj or metaBaseObj,
		// or with an empty base name, skips the meta merge.
		if (this.meta != null && this.meta.metaObj != null && this.meta.metaObj.metaBaseObj != null && this.meta.metaObj.metaBaseObj.name != "") {
			finalModifier.MergeModifier(this.meta.metaObj.GetPassiveBuffModifiers());
		}
		return finalModifier;
	}

	/// <summary>
	/// Self-swap modifiers are kept as a list rather than merged: each part adds its whole list in
	/// part order, followed by the meta's list under the same meta check.
	/// </summary>
	public List<StatModifier> GetPassiveSelfSwapModifiers () {
		List<StatModifier> finalModifierList = new List<StatModifier>();
		foreach (Part part in parts) {
			finalModifierList.AddRange(part.GetAxieSkillBase(this.isMonster).GetPassiveSelfSwapModifiers());
		}
		if (this.meta != null && this.meta.metaObj != null && this.meta.metaObj.metaBaseObj != null && this.meta.metaObj.metaBaseObj.name != "") {
			finalModifierList.AddRange(this.meta.metaObj.GetPassiveSelfSwapModifiers());
		}
		return finalModifierList;
	}

	/// <summary>
	/// Same fold as GetPassiveBuffModifiers, applied to enemy debuff modifiers.
	/// </summary>
	public StatModifier GetPassiveEnemyDebuffModifiers () {
		StatModifier finalModifier = new StatModifier();
		foreach (Part part in parts) {
			finalModifier.MergeModifier(part.GetAxieSkillBase(this.isMonster).GetPassiveEnemyDebuffModifiers());
		}
		if (this.meta != null && this.meta.metaObj != null && this.meta.metaObj.metaBaseObj != null && this.meta.metaObj.metaBaseObj.name != "") {
			finalModifier.MergeModifier(this.meta.metaObj.GetPassiveEnemyDebuffModifiers());
		}
		return finalModifier;
	}

	/// <summary>
	/// Same fold into a BoardModifier, applied to passive board effects.
	/// </summary>
	public BoardModifier GetPassiveBoardModifiers () {
		BoardModifier boardModifier = new BoardModifier();
		foreach (Part part in parts) {
			boardModifier.MergeModifier(part.GetAxieSkillBase(this.isMonster).GetPassiveBoardModifiers());
		}
		if (this.meta != null && this.meta.metaObj != null && this.meta.metaObj.metaBaseObj != null && this.meta.metaObj.metaBaseObj.name != "") {
			boardModifier.MergeModifier(this.meta.metaObj.GetPassiveBoardModifiers());
		}
		return boardModifier;
	}

	/// <summary>
	/// Merges each part's skill requirement into one BoardModifier; unlike the passive methods, it
	/// does not include the meta.
	/// </summary>
	public BoardModifier GetSkillRequirement () {
		BoardModifier boardModifier = new BoardModifier();
		foreach (Part part in parts) {
			boardModifier.MergeModifier(part.GetAxieSkillBase(this.isMonster).GetSkillRequirement());
		}
		return boardModifier;
	}
}
