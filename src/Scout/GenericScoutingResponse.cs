/*
 * Reply with only a result code and message, no data.
 */
using System;

[Serializable]
public class GenericScoutingResponse {
    public string resultCode;
    public string resultMessage;
}
