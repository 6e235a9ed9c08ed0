/*
 * Serializable wrapper around a list of starter axie entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StarterAxies {
	public List<StarterAxieObj> items;
}
