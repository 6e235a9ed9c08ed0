/*
 * One rolled trait. GetMetaTraitType parses the stored name and throws on unknown names.
 */
using System;

[Serializable]
public class MetaTraitObj {
	public string metaTraitType;
	public float factor;

	public MetaTraitType GetMetaTraitType() {
		return (MetaTraitType)Enum.Parse(typeof(MetaTraitType), metaTraitType);
	}
}
