/*
 * One primal core effect: its type name, its factor and the core base it belongs to.
 */
using System;

[Serializable]
public class PrimalEffectBaseObj {
	public string id;
	public string primalEffectType;
	public float factor;
	public string primalEffectBasePrimalCoreBaseId;

	public PrimalEffectType GetEffectType() {
		return (PrimalEffectType)Enum.Parse(typeof(PrimalEffectType), primalEffectType);
	}

	/// <summary>
	/// Copies id, type string and factor into a new state header. The core base id is left out.
	/// </summary>
	public PrimalCoreStateHeader ConvertToStateData() {
		PrimalCoreStateHeader stateHeader = new PrimalCoreStateHeader();
		stateHeader.id = id;
		stateHeader.type = primalEffectType;
		stateHeader.factor = factor;
		return stateHeader;
	}
}
