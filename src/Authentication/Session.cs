/*
 * Serializable login session record: id, status, start and expiry times, and the client's device
 * details.
 */
using System;

[Serializable]
public class Session {
	public string id;
	public int status;
	public long startDate;
	public long expiryDate;
	public string accountWalletID;
	public string userAgent;
	public string clientType;
	public string deviceModel;
	public string platformOS;
}
