/*
 * Raw part record that ConvertToBase turns into a PartBase. The conversion leaves the image unset.
 */
using System;
using UnityEngine;

[Serializable]
public class PartBaseObj {
	public string partId;
	public string partName;
	public string partType;
	public string partClass;
	public string specialType;

	public PartBase ConvertToBase() {
		PartBase retVal = new PartBase();
		retVal.partId = partId;
		retVal.partName = partName;
		// Both enums parse ignoring case, so "beast" and "Beast" match. A name that is not a
		// member throws.
		retVal.partType = (PartType)Enum.Parse(typeof(PartType), partType, true);
		retVal.partClass = (AxieClass)Enum.Parse(typeof(AxieClass), partClass, true);
		retVal.specialType = specialType;
		return retVal;
	}
}

[Serializable]
public class PartBaseObjList {
	public PartBaseObj[] items;
}
