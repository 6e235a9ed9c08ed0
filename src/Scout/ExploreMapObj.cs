using System;
using System.Collections.Generic;

// The explore map of a land: xCount * yCount nodes, sent as a flat list (JsonUtility has no 2D arrays).
[Serializable]
public class ExploreMapObj {
	public int xCount;
	public int yCount;
	public int turn;
	public int stamina;
	public int health;
	public int totalStamina;
	public int totalHealth;
	public List<ExploreMapNodeObj> mapData;
	public List<ExploreLootObj> lootData;

	/// <summary>
	/// Private, so JsonUtility leaves it out. It is built lazily and kept for the object's life.
	/// </summary>
	ExploreMapNodeObj[,] nodeMap;

	// The nodes indexed [xPos, yPos]; always the same instances, so updates made on them stay on the map.
	public ExploreMapNodeObj[,] GetNodeMap() {
		// Built once. Changes made to mapData after the first call are not reflected here.
		if (nodeMap == null) {
			nodeMap = new ExploreMapNodeObj[xCount, yCount];
			foreach (ExploreMapNodeObj node in mapData)
				nodeMap[node.xPos, node.yPos] = node;
		}
		return nodeMap;
	}

	// Nothing explored yet: only side nodes can be entered.
	public bool IsFirstTurn() {
		foreach (ExploreMapNodeObj node in mapData) {
			if (node.status != 0)
				return false;
		}
		return true;
	}

	public bool IsSideNode(ExploreMapNodeObj node) {
		// A node on any of the four edges of the grid. Corners count.
		return node.xPos == 0 || node.yPos == 0 || node.xPos == xCount - 1 || node.yPos == yCount - 1;
	}

	// A neighbour (up, down, left, right) already explored, a live chimera included.
	public bool HasExploredNeighbourNode(ExploreMapNodeObj node) {
		foreach (ExploreMapNodeObj neighbour in GetNeighbourNodes(node)) {
			if (neighbour.status != 0)
				return true;
		}
		return false;
	}

	// A neighbour holding a live chimera, which blocks the way until it is beaten.
	public bool HasBlockedNeighbourNode(ExploreMapNodeObj node) {
		foreach (ExploreMapNodeObj neighbour in GetNeighbourNodes(node)) {
			if (neighbour.status == 2)
				return true;
		}
		return false;
	}

	// The part of the map explored, 0..1.
	public float GetExploredPercentage() {
		int explored = 0;
		foreach (ExploreMapNodeObj node in mapData) {
			if (node.status != 0)
				explored++;
		}
		// Divides by the full grid size, not by mapData.Count. For example, 6 explored nodes out
		// of 4*5 gives 0.3.
		return (float)explored / (xCount * yCount);
	}

	List<ExploreMapNodeObj> GetNeighbourNodes(ExploreMapNodeObj node) {
		ExploreMapNodeObj[,] map = GetNodeMap();
		List<ExploreMapNodeObj> neighbours = new List<ExploreMapNodeObj>();
		// The four orthogonal steps only, with no diagonals.
		int[,] steps = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
		for (int i = 0; i < 4; i++) {
			int x = node.xPos + steps[i, 0];
			int y = node.yPos + steps[i, 1];
			// The bounds keep edge nodes from indexing off the grid. Null cells are positions
			// absent from mapData.
			if (x >= 0 && y >= 0 && x < xCount && y < yCount && map[x, y] != null)
				neighbours.Add(map[x, y]);
		}
		return neighbours;
	}
}
