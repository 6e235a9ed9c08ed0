using System;

// status: 0 hidden, 1 resolved, 2 a live chimera. dropType: "Item" or "Chimera".
[Serializable]
public class ExploreMapNodeObj {
	/// <summary>
	/// Grid position, 0-based and below the map's xCount and yCount, as GetNodeMap indexes it.
	/// </summary>
	public int xPos;
	public int yPos;
	public int status;
	public string dropType;
	public string itemName;
	public int itemQuantity;
}
