using System;

// One row of the spirit table: at this grade and axie tier, the morph slots open and the cost to the next grade.
[Serializable]
public class SpiritGradeBaseObj {
	/// <summary>
	/// An axie with spirit grade 0 has its grade badge hidden in the battle panels.
	/// </summary>
	public int grade;
	public int tier;
	public int spiritStoneRequired;
	public int spiritShardRequired;
	public int morphPartCount;
}
