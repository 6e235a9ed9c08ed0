/*
 * Response whose data carries the extended data of the from and to axies plus a list of obtained
 * account items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TransferExpResponse {
    public string resultCode;
    public string resultMessage;
    public TransferExpResponseData data;
}

[Serializable]
public class TransferExpResponseData {
    public AxieExtDataObj fromAxieExtData;
    public AxieExtDataObj toAxieExtData;
    public List<AccountItemObj> obtainedItems;
}
