/*
 * Response with a result code, a message and data that holds one GymObj.
 */
using System;

[Serializable]
public class SetDojoMasterResponse {
    public string resultCode;
    public string resultMessage;
    public SetDojoMasterResponseData data;
}

[Serializable]
public class SetDojoMasterResponseData {
    public GymObj gymObj;
}
