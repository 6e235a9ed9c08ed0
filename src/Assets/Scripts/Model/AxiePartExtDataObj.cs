/*
 * Level and exp of one part of one axie, plus their array wrapper.
 */
using System;

[Serializable]
public class AxiePartExtDataObj {
	public string axieId;
	public string partId;
	public int level;
	public int exp;
}

[Serializable]
public class AxiePartExtDataListObj {
	public AxiePartExtDataObj[] items;
}
