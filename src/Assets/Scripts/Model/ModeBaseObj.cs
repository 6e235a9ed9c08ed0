/*
 * Serializable game mode entry with a type, name, description and factor.
 */
using System;

[Serializable]
public class ModeBaseObj {
	public string type;
	public string name;
	public string desc;
	public float factor;
}
