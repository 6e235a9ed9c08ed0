/*
 * Same arena point change record as ArenaPointAuditMiniObj, with the related battle session
 * attached as a nested BattleSessionMiniObj.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaPointAuditObj {
	public string id;
	public string action;
	public string type;
	public string relatedId;
	public long timestamp;
	public int fromTier;
	public int toTier;
	public int fromPoint;
	public int toPoint;
	public string arenaPointAuditAccountWalletId;

	public BattleSessionMiniObj BattleSession;
}
