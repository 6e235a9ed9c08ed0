using System;

// The primal core equipped on an axie.
[Serializable]
public class PrimalCore {
	/// <summary>
	/// All of the core's data lives here; the wrapper holds nothing else.
	/// </summary>
	public PrimalCoreObj primalCoreObj;
}
