/*
 * ScriptableObject asset holding a monster's id, type, name, image, level and parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Monster : ScriptableObject {
	public string monsterUniqueId;
	public string type;
	public string monsterName;
	public string image;
	public int level;
	public List<MonsterPart> parts;
}
