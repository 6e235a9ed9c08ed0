/*
 * Primal enchant base, looked up by its unique key, with a type and factor.
 */
using System;

[Serializable]
public class PrimalEnchantBaseObj {
	public string id;
	public string uniqueKey;
	public string type;
	public float factor;
}
