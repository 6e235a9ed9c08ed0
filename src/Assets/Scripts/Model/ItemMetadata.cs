using System;

// A name/value/factor entry of an item (account item or item base).
[Serializable]
public class ItemMetadata {
	/// <summary>
	/// value is text; factor holds the number, as MetaObj reads it.
	/// </summary>
	public string name;
	public string value;
	public float factor;
}
