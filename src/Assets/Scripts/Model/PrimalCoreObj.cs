using System;
using System.Collections.Generic;

// A primal core: its base, its effects and the enchant. An owned core comes from an account item whose
// metadatas hold "Grade" (factor = grade), one "Primal" per effect (value = effect base id, factor = the
// upgraded factor) and "Enchant" (value = the enchant's unique key).
[Serializable]
public class PrimalCoreObj {
	/// <summary>
	/// Tier numerals in order. Index + 1 is the tier number, e.g. "III" is tier 3.
	/// </summary>
	private static readonly string[] TIERS = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

	public AccountItemObj accountItemObj;
	public PrimalCoreBaseObj primalCoreBase;
	/// <summary>
	/// Starts empty so that GetPrimalEffectBases returns a list even before any conversion.
	/// </summary>
	public List<PrimalEffectBaseObj> primalEffectBases = new List<PrimalEffectBaseObj>();
	public PrimalEnchantBaseObj primalEnchantBase;
	public int grade;

	/// <summary>
	/// Rebuilds the effect list from the item's metadata. grade, primalCoreBase and
	/// primalEnchantBase change only when matching metadata is present, so an object that is
	/// converted twice keeps old values for missing entries.
	/// </summary>
	public void ConvertFromAccountItem(AccountItemObj accountItem) {
		accountItemObj = accountItem;
		// The list is reset before the metadata check, so an item without metadata ends up with no
		// effects.
		primalEffectBases = new List<PrimalEffectBaseObj>();
		if (accountItem.ItemMetadatas == null || accountItem.ItemMetadatas.items == null)
			return;

		// Metadata order sets effect order. The first resolved Primal entry fills the battle
		// panel's first primal row, and the second fills the second row.
		foreach (AccountItemMetadataObj metadata in accountItem.ItemMetadatas.items) {
			if (metadata.name == ItemMetadataName.Grade.ToString()) {
				// The float factor is truncated, e.g. 2.9 gives grade 2.
				grade = (int)metadata.factor;
			}
			else if (metadata.name == ItemMetadataName.Primal.ToString()) {
				// The value is an effect base id. It resolves to a core whose first effect and
				// base are used. An id that resolves to nothing is skipped.
				PrimalCoreObj primalCoreObj = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(metadata.value);
				if (primalCoreObj != null) {
					PrimalEffectBaseObj primalEffectBase = primalCoreObj.primalEffectBases[0];
					// The item's upgraded factor is written onto the effect taken from slot 0 of
					// the looked-up core.
					primalEffectBase.factor = metadata.factor;
					primalEffectBases.Add(primalEffectBase);
					// Every resolved Primal entry sets the base, so the last one wins.
					primalCoreBase = primalCoreObj.primalCoreBase;
				}
			}
			else if (metadata.name == ItemMetadataName.Enchant.ToString()) {
				// The battle panel checks this enchant for null and for a blank id before showing
				// it.
				primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(metadata.value);
			}
		}
	}

	public List<PrimalEffectBaseObj> GetPrimalEffectBases() {
		return primalEffectBases;
	}

	// The tier is the roman numeral that ends the base name ("Core II"); a name without one is the first tier.
	public string GetTier() {
		if (primalCoreBase == null || primalCoreBase.name == null)
			return "";
		// Example: "Core II" splits into ["Core", "II"], so last is "II".
		string[] words = primalCoreBase.name.Split(' ');
		string last = words[words.Length - 1];
		// A one-word name never counts as a tier, even if that word is a numeral.
		return words.Length > 1 && Array.IndexOf(TIERS, last) >= 0 ? last : "";
	}

	/// <summary>
	/// A name with no tier reads as 1, and so does "I". For example, "III" gives index 2 + 1 = 3.
	/// </summary>
	public int GetTierInt() {
		string tier = GetTier();
		return tier.Equals("") ? 1 : Array.IndexOf(TIERS, tier) + 1;
	}
}
