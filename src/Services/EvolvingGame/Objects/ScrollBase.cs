/*
 * Scroll base record with a name, a part id and an integer rate, plus an array wrapper.
 */
using System;

[Serializable]
public class ScrollBaseObj {
    public string id;
    public string name;
    public string partId;
    public int rate;
}

[Serializable]
public class ScrollBaseObjList {
    public ScrollBaseObj[] items;
}
