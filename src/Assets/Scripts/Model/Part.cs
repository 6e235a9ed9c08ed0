using System;

/// <summary>
/// A part on an axie, with its progress, an optional morph scroll part, and a cached skill for the
/// current selection.
/// </summary>
[Serializable]
public class Part {
	public string id;
	public string name;
	public string type;
	/// <summary>
	/// level and evoLevel start at 1, so a new part uses its first evo stage at level 1 until set
	/// otherwise.
	/// </summary>
	public int level = 1;
	public int exp;
	public int evoLevel = 1;
	public string morphPartId;
	public PartBase partBase;

	// Skill selection: skillIndex is the evo skill (SkillIndex.First/Second/Morph), levelIndex the skill level; 0 means default.
	public int skillIndex;
	public int levelIndex;

	/// <summary>
	/// The cached skill for the current selection. It is only valid while calculated is true.
	/// </summary>
	public AxieSkillBase axieSkill;
	public bool calculated;
	/// <summary>
	/// The monster flag the cache was built for. A request with the other flag rebuilds the cache.
	/// </summary>
	bool isMonster;

	/// <summary>
	/// Clearing calculated makes the next GetAxieSkillBase rebuild the skill for the new selection.
	/// </summary>
	public void SetSkillSelection(int skillIndex, int levelIndex) {
		this.skillIndex = skillIndex;
		this.levelIndex = levelIndex;
		calculated = false;
	}

	/// <summary>
	/// Rebuilds on first use, after a selection change, or when asked for the other axie/monster
	/// kind; otherwise returns the cache.
	/// </summary>
	public AxieSkillBase GetAxieSkillBase(bool isMonster) {
		if (axieSkill == null || !calculated || this.isMonster != isMonster) {
			this.isMonster = isMonster;
			RecalculateAxieSkillBase();
		}
		return axieSkill;
	}

	// The skill of the selected evo stage (default: the part's evo level; a morph scroll's part when morphed)
	// at the selected level (default: the part's level). A monster's part is its own skill base.
	public void RecalculateAxieSkillBase() {
		// A monster looks up its own part id at its own level, and skillIndex and levelIndex are
		// ignored.
		string skillPartId = id;
		int skillLevel = level;
		if (!isMonster) {
			// Index 0 or Morph picks the morph part when one is set. An explicit First/Second
			// index picks that evo stage. Otherwise evoLevel is used, e.g. index Morph with no
			// scroll and evoLevel 2 uses stage 2.
			if (StringUtil.IsNotBlank(morphPartId) && (skillIndex == 0 || skillIndex == (int)SkillIndex.Morph))
				skillPartId = morphPartId;
			else
				skillPartId = SkillDescHelper.GetPartId(id, skillIndex > 0 && skillIndex != (int)SkillIndex.Morph ? skillIndex : evoLevel);
			// A levelIndex of 0 falls back to the part's own level.
			skillLevel = levelIndex > 0 ? levelIndex : level;
		}
		axieSkill = AxieDatabaseHelper.GetAxieSkillBase(AxieDatabaseHelper.GetPartBase(skillPartId), skillLevel);
		calculated = true;
	}
}
