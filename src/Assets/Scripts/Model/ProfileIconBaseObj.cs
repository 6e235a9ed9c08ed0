/*
 * Profile icon definition with its id, name, rank and global flag.
 */
using System;

[Serializable]
public class ProfileIconBaseObj {
	public string profileIconId;
	public string name;
	public int rank;
	public int global;
}
