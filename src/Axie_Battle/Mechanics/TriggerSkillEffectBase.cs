/*
 * Pairs a ScriptableObject with typed enum fields and a serializable twin that holds the same
 * values as strings. ConvertToBase builds the ScriptableObject from the string form, and the list
 * class wraps an array of string forms.
 */
using System;
using UnityEngine;

public class TriggerSkillEffectBase : ScriptableObject {
    public string id;
    public TriggerEventType triggerEventType;
    public ActiveSkillEffectType triggerEffectType;
    public float factor;
}

[Serializable]
public class TriggerSkillEffectBaseObj {
    public string id;
    public string skillbaseID;
    public string triggerEventType;
    public string triggerEffectType;
    public float factor;

    /// <summary>
    /// Each call creates a fresh instance with ScriptableObject.CreateInstance. A null type string
    /// leaves that field at None. Any other string must match an enum member name exactly, because
    /// Enum.Parse here is case-sensitive and throws ArgumentException otherwise, including for an
    /// empty string.
    /// </summary>
    public TriggerSkillEffectBase ConvertToBase() {
        TriggerSkillEffectBase triggerSkillEffectBase = ScriptableObject.CreateInstance<TriggerSkillEffectBase>();

        triggerSkillEffectBase.triggerEventType = TriggerEventType.None;
        if(triggerEventType != null)
            triggerSkillEffectBase.triggerEventType = (TriggerEventType)Enum.Parse(typeof(TriggerEventType), triggerEventType);

        triggerSkillEffectBase.triggerEffectType = ActiveSkillEffectType.None;
        if(triggerEffectType != null)
            triggerSkillEffectBase.triggerEffectType = (ActiveSkillEffectType)Enum.Parse(typeof(ActiveSkillEffectType), triggerEffectType);
        
        triggerSkillEffectBase.factor = factor;

        return triggerSkillEffectBase;
    }
}

[Serializable]
public class TriggerSkillEffectBaseObjList {
    public TriggerSkillEffectBaseObj[] items;
}
