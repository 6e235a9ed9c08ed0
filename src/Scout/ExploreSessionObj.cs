/*
 * An exploration session: its id, the land's key and its map.
 */
using System;

[Serializable]
public class ExploreSessionObj {
	public string id;
	public string landKey;
	public ExploreMapObj cachedData;
}
