/*
 * ScriptableObject holding an axie class's health, speed, skill and morale in base, add, evo,
 * spirit base and spirit add groups, plus stamina, heart, gem affinity, display color, class
 * sprite and a link to the AxieBaseObj it came from.
 */
using System;
using UnityEngine;

[Serializable]
public class AxieBase : ScriptableObject {
	public AxieBaseObj baseObj;
	public string id;
	public AxieClass axieClass;
	public int baseHealth;
	public int baseSpeed;
	public int baseSkill;
	public int baseMorale;
	public AxieGemType baseAffinity;
	public Sprite classSprite;
	public Color baseColor;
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
}
