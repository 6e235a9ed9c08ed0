/*
 * Response shape holding only a result code and a result message.
 */
using System;

[Serializable]
public class GenericResponse {
    public string resultCode;
    public string resultMessage;
}
