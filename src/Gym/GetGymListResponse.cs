/*
 * Gym list response. GetGymList hands the list to AxieDatabaseHelper.FetchDatabase before
 * returning that same list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetGymListResponse {
    public string resultCode;
    public string resultMessage;
    public List<GymObj> data;

    public List<GymObj> GetGymList() {
        AxieDatabaseHelper.FetchDatabase(data);
        return data;
    }
}
