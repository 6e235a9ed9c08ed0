/*
 * Reply with result code and message and a team setup in data.
 */
using System;

[Serializable]
public class GenericTeamResponse {
    public string resultCode;
    public string resultMessage;
    public TeamSetupObj data;
}
