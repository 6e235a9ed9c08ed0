/*
 * Serializable reference to a battle session, carrying only its id.
 */
using System;

[Serializable]
public class BattleSessionMiniObj {
	public string id;
}
