/*
 * Serializable axie class record with class and affinity stored as strings and a nested list of
 * part bases. ConvertToBase turns it into a new AxieBase: it parses both strings into enums,
 * copies every stat field and takes color and sprite from a reference AxieBase. AxieBaseObjList
 * holds an array of these records, and AxieBaseListObjWrapper nests it under the field name
 * listAxieBases.
 */
using System;
using UnityEngine;

[Serializable]
public class AxieBaseObj {
	public string id;
	public string axieClass;
	public int baseHealth;
	public int baseSpeed;
	public int baseSkill;
	public int baseMorale;
	public string baseAffinity;
	public int addHealth;
	public int addSpeed;
	public int addSkill;
	public int addMorale;
	public int evoHealth;
	public int evoSpeed;
	public int evoSkill;
	public int evoMorale;
	public int spiritBaseHealth;
	public int spiritBaseSpeed;
	public int spiritBaseSkill;
	public int spiritBaseMorale;
	public int spiritAddHealth;
	public int spiritAddSpeed;
	public int spiritAddSkill;
	public int spiritAddMorale;
	public int baseStamina;
	public int baseHeart;

	public PartBaseObjList partBases;
	
	/// <summary>
	/// reference supplies baseColor and classSprite, so it must not be null. The result keeps a
	/// reference to this record in baseObj, so partBases stays reachable from the AxieBase.
	/// </summary>
	public AxieBase ConvertToBase(AxieBase reference) {
		AxieBase retVal = ScriptableObject.CreateInstance<AxieBase>();
		retVal.baseObj = this;
		retVal.id = id;
		// The parse ignores case, but a null string or a name that matches no member makes
		// Enum.Parse throw.
		AxieClass axieClass = (AxieClass)Enum.Parse(typeof(AxieClass), this.axieClass, true);
        retVal.axieClass = axieClass;
		// Uses the same case-insensitive parse for affinity, with the same throwing on a null or
		// unknown name.
		retVal.baseAffinity = (AxieGemType)Enum.Parse(typeof(AxieGemType), this.baseAffinity, true);
		retVal.baseHealth = baseHealth;
		retVal.baseSpeed = baseSpeed;
		retVal.baseSkill = baseSkill;
		retVal.baseMorale = baseMorale;
		retVal.addHealth = addHealth;
		retVal.addSpeed = addSpeed;
		retVal.addSkill = addSkill;
		retVal.addMorale = addMorale;
		retVal.evoHealth = evoHealth;
		retVal.evoSpeed = evoSpeed;
		retVal.evoSkill = evoSkill;
		retVal.evoMorale = evoMorale;
		retVal.baseStamina = baseStamina;
		retVal.baseHeart = baseHeart;
		retVal.spiritBaseHealth = spiritBaseHealth;
		retVal.spiritBaseSpeed = spiritBaseSpeed;
		retVal.spiritBaseSkill = spiritBaseSkill;
		retVal.spiritBaseMorale = spiritBaseMorale;
		retVal.spiritAddHealth = spiritAddHealth;
		retVal.spiritAddSpeed = spiritAddSpeed;
		retVal.spiritAddSkill = spiritAddSkill;
		retVal.spiritAddMorale = spiritAddMorale;
		retVal.baseColor = reference.baseColor;
		retVal.classSprite = reference.classSprite;
		return retVal;
	}
}

[Serializable]
public class AxieBaseObjList {
	public AxieBaseObj[] items;
}

[Serializable]
public class AxieBaseListObjWrapper {
	public AxieBaseObjList listAxieBases;
}
