/*
 * Serializable record pairing a quantity with one account item.
 */
using System;

[Serializable]
public class AccountItemAuditObj {
	public int quantity;
	public AccountItemObj AccountItem;
}
