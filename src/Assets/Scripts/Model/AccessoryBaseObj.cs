/*
 * Serializable accessory base data; EquipmentInstance.alias refers to its key.
 */
using System;

[Serializable]
public class AccessoryBaseObj {
	public string key;
	public string name;
	public int reduceEnergy;
	public int addStamina;
	public int addHealth;
}
