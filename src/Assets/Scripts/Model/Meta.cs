using System;

// The meta crystal equipped on an axie.
[Serializable]
public class Meta {
	public MetaObj metaObj;
}
