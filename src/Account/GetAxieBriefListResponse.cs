/*
 * A serializable list of axies with result fields. GetAxieList links each axie to its bases in
 * place and returns the same list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetAxieBriefListResponse {
    public string resultCode;
    public string resultMessage;
    public List<Axie> data;

    public List<Axie> GetAxieList() {
        // FetchDatabase changes the listed axies themselves, so the returned list is data, now
        // linked.
        AxieDatabaseHelper.FetchDatabase(data);
        return data;
    }
}
