using System;

// Monsters are axies with isMonster set (AxieStage.monsters).
[Serializable]
public class MonsterObjList {
	/// <summary>
	/// Each entry is an Axie, so monster code reads Axie fields rather than Monster ones.
	/// </summary>
	public Axie[] items;
}
