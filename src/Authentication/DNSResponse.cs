/*
 * JSON shape of a DNS lookup result: each answer record's name, numeric record type and data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DNSResponse {
    public List<DNSAnswer> Answer;
}

[Serializable]
public class DNSAnswer {
    public string name;
    public int type;
    public string data;
}
