/*
 * Serializable blessing state: streak count, activation flags, and the last, next and activation
 * timestamps.
 */
using System;
using UnityEngine;

[Serializable]
public class AtiaBlessingStatusObj {
	public int streak;
	public long lastActivated;
	public bool currentlyActivated;
	public long lastBlessingDate;
	public long nextBlessingDate;
	public bool blessingAvailable;
}
