/*
 * Event report body with the event type, session id and user properties.
 */
using System;

[Serializable]
public class EventRequest {
    public string type;
    public string sessionId;
    public UserProperties userProperties;
}
