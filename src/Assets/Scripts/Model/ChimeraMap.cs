using System;

// The chimera look that a chimera mixer draws, found by the monster's image key (AxieDatabaseHelper.GetChimera).
[Serializable]
public class ChimeraMap {
	public string image;
}
