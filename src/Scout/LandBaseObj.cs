/*
 * A land: key, name, two image URLs and its xCount by yCount grid.
 */
using System;

[Serializable]
public class LandBaseObj {
	public string key;
	public string name;
	public string imageUrl;
	public string iconUrl;
	public int xCount;
	public int yCount;
}
