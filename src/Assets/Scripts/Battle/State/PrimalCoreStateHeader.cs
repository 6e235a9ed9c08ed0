using System;

// An axie's primal core effect in the battle log (PrimalEffectBaseObj.ConvertToStateData).
[Serializable]
public class PrimalCoreStateHeader
{
    public string id;
    public string type;
    public float factor;
}
