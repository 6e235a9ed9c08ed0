/*
 * Serializable axp figures of one axie: current, gained and cap.
 */
using System;

[Serializable]
public class AxpInfoObj {
	public string axieId;
	public int currentAxp;
	public int gainedAxp;
	public int axpCap;
}
