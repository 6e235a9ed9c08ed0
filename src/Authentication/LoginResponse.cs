/*
 * Login response holding only a result code and a result message.
 */
using System;

[Serializable]
public class LoginResponse {
    public string resultCode;
    public string resultMessage;
}
