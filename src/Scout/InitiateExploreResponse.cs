/*
 * Reply with a result code and message and, under data, the scout session the call returned.
 */
using System;

[Serializable]
public class InitiateExploreResponse {
    public string resultCode;
    public string resultMessage;
    public InitiateExploreResponseData data;
}

[Serializable]
public class InitiateExploreResponseData {
    public ScoutSessionObj scoutSession;
}
