/*
 * Reply with only a result code and message; it has no data.
 */
using System;

[Serializable]
public class GetTeamListResponse {
    public string resultCode;
    public string resultMessage;
}
