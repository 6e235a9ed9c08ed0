/*
 * Serializable monster part record with its id, name, type and level.
 */
using System;

[Serializable]
public class MonsterPart {
	public string id;
	public string name;
	public string type;
	public int level;
}
