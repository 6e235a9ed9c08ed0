/*
 * Event call response that carries only a code string.
 */
using System;

[Serializable]
public class EventResponse {
    public string code;
}
