/*
 * Account item metadata and its list; GetMetadataByName returns the first exact name match, or
 * null, also when items is null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AccountItemMetadataObj : ItemMetadata {
}

[Serializable]
public class AccountItemMetadataObjList {
	public List<AccountItemMetadataObj> items;

	public AccountItemMetadataObj GetMetadataByName(string name) {
		if (items != null) {
			foreach (AccountItemMetadataObj metadata in items) {
				if (metadata.name == name)
					return metadata;
			}
		}
		return null;
	}
}
