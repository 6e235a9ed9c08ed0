/*
 * Response that holds only a result code and a message, both as strings.
 */
using System;

[Serializable]
public class UpdateProfileAxieIdResponse {
    public string resultCode;
    public string resultMessage;
}
