/*
 * Serializable record for one meta crystal base, with its costs, upgrade and salvage values and
 * the allowed roll range of each trait type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MetaBaseObj {
	public string id;
	public string name;
	public string type;
	public string affinity;
	public int grade;
	public int traitsNo;
	public int specialsNo;
	public int essenceRequired;
	public int shardRequired;
	public int upgradable;
	public float upgradeRate;
	public int upgradeEssenceRequired;
	public int upgradeShardRequired;
	public int salvagable;
	public int salvageReturn;

	public List<MetaTraitBaseObj> metaTraitBases;

	/// <summary>
	/// Matches each entry's trait type string against the enum member's name and returns the first
	/// match. It returns null when the list is null or no entry matches.
	/// </summary>
	public MetaTraitBaseObj FindMetaTraitBase(MetaTraitType metaTraitType) {
		if (metaTraitBases != null) {
			foreach (MetaTraitBaseObj metaTraitBase in metaTraitBases) {
				if (metaTraitBase.metaTraitType == metaTraitType.ToString())
					return metaTraitBase;
			}
		}
		return null;
	}
}
