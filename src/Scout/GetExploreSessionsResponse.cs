/*
 * Reply whose data is a list of ScoutSessionObj, with code and message.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetExploreSessionsResponse {
    public string resultCode;
    public string resultMessage;
    public List<ScoutSessionObj> data;
}
