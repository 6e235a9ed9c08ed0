/*
 * Resolved part definition with enum type and class and a sprite image.
 */
using System;
using UnityEngine;

[Serializable]
public class PartBase {
	public string partId;
	public string partName;
	public PartType partType;
	public AxieClass partClass;
	public string specialType;
	public Sprite image;
}
