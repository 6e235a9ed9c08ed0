/*
 * Serializable progress of one axie, with its part progress nested inside.
 */
using System;

[Serializable]
public class AxieExtDataObj {
	public string axieId;
	public int level;
	public int exp;
	public int spiritGrade;
	public int mastery;

	public AxiePartExtDataListObj AxiePartExtData;
}
