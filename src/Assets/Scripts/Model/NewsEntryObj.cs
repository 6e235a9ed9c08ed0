/*
 * Serializable news item with its display order, date, text and link.
 */
using System;

[Serializable]
public class NewsEntryObj {
	public int sequence;
	public string date;
	public string newsDesc;
	public string linkUrl;
}
