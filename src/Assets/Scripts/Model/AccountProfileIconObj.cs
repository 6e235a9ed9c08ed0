/*
 * Serializable entry naming one profile icon id of an account.
 */
using System;

[Serializable]
public class AccountProfileIconObj {
	public string profileIconId;
}
