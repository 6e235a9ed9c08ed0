/*
 * Reply with a result code and message and the explore session in data.
 */
using System;

[Serializable]
public class GenericExploreResponse {
    public string resultCode;
    public string resultMessage;
    public ExploreSessionObj data;
}
