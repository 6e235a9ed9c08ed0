/*
 * The allowed factor range, min to max, for one meta trait type.
 */
using System;

[Serializable]
public class MetaTraitBaseObj {
	public string metaTraitType;
	public float minFactor;
	public float maxFactor;
}
