/*
 * Scout session record with timing fields, a scout axie, comma-separated accessories and a nested
 * explore session.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ScoutSessionObj {

	public string id;
	public string accountWalletID;
	public long timestamp;
	public long completeDate;
	public long expiryDate;
	public string landKeys;
	public int explored;
	public string scoutAxieId;
	public string scoutAccessories;

	public ExploreSessionObj exploreSession;

    /// <summary>
    /// Returns a new list on every call, empty for null or "". Otherwise it splits on commas
    /// without trimming, so "a,,b" gives three entries, one of them empty.
    /// </summary>
    public List<string> GetAccessoryList() {
		if (scoutAccessories == null || scoutAccessories == "")
			return new List<string>();
		return new List<string>(scoutAccessories.Split(","));
	}
}
