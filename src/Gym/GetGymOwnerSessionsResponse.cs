/*
 * Response whose data is a list of gym owner sessions.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetGymOwnerSessionsResponse {
    public string resultCode;
    public string resultMessage;
    public List<GymOwnerSessionObj> data;
}
