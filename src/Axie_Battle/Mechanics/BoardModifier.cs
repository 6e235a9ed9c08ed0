using UnityEngine;

// Gem amounts in the order [moon, star, sun, power]: skill costs, resources gained/lost, gem spawn weights.
[System.Serializable]
public class BoardModifier {
	public int[] gemModifiers = new int[4];

	public BoardModifier() {
	}

	public BoardModifier(int moon, int star, int sun, int power) {
		gemModifiers = new int[] { moon, star, sun, power };
	}

	public void MergeModifier(BoardModifier otherModifiers) {
		for (int i = 0; i < gemModifiers.Length; i++) {
			gemModifiers[i] += otherModifiers.gemModifiers[i];
		}
	}

	public bool HasValues() {
		foreach (int gemModifier in gemModifiers) {
			if (gemModifier != 0)
				return true;
		}
		return false;
	}
}
