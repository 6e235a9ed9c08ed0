using System;

// An accessory worn by an axie; alias is the AccessoryBaseObj key.
[Serializable]
public class EquipmentInstance {
	public string alias;
}
