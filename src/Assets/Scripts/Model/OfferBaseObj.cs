/*
 * Shop offer definition: price and price type, quantities granted, a daily limit, start and end
 * times as long values, and a linked icon or item base.
 */
using System;

[Serializable]
public class OfferBaseObj {
	public string id;
	public string type;
	public string category;
	public string priceType;
	public int price;
	public int quantity;
	public int shardQuantity;
	public int dailyLimit;
	public long startDate;
	public long endDate;
	public string profileIconId;
	public string offerBaseItemBaseId;
}
