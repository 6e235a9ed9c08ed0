/*
 * Serializable holder of a single id string.
 */
using System;

[Serializable]
public class IdHolder {
	public string id;
}
