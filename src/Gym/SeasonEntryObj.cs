/*
 * Serializable season record with name, start and end times, info image URL, type and active
 * value, plus an array wrapper.
 */
using System;

[Serializable]
public class SeasonEntryObj {

	public string id;
	public string seasonName;
	public long startDate;
	public long endDate;
	public string infoImageUrl;
	public string type;
	public int active;
}

[Serializable]
public class SeasonEntryObjList {
    public SeasonEntryObj[] items;
}
