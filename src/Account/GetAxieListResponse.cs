/*
 * A serializable page of axies with a total count. GetAxieList links the axies in place to their
 * class and part bases, then returns that same list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetAxieListResponse {
    public string resultCode;
    public string resultMessage;
    public List<Axie> data;
    public int total;

    public List<Axie> GetAxieList() {
        AxieDatabaseHelper.FetchDatabase(data);
        return data;
    }
}
