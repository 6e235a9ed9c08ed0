/*
 * Item base definition with its metadata. The metadata list finds the first entry whose name
 * equals an ItemMetadataName's text, or returns null.
 */
using System;

[Serializable]
public class ItemBaseObj {
	public string id;
	public string name;
	public string type;
	public string category;
	public string imageUrl;
	public string desc;
	public string infoUrl;
	public int rank;
	public int listable;
	public int basePrice;

	public ItemBaseMetadataObjList metadatas;
}

[Serializable]
public class ItemBaseMetadataObj : ItemMetadata {
	public string imageUrl;
}

[Serializable]
public class ItemBaseMetadataObjList {
	public ItemBaseMetadataObj[] items;

	public ItemBaseMetadataObj GetItemBaseMetadataByName(ItemMetadataName name) {
		if (items != null) {
			foreach (ItemBaseMetadataObj metadata in items) {
				// The comparison uses the enum's ToString, so a stored name must spell the enum
				// member exactly, case included.
				if (metadata.name == name.ToString())
					return metadata;
			}
		}
		return null;
	}
}
