// Whether a trigger effect answers to an event of the battle.
public static class TriggerEvaluateHelper
{
    public static bool EvaluateTrigger(TriggerEventType triggerEventType, TriggerSkillEffectBase triggerEffect)
    {
        // None never triggers, even a trigger effect set to None.
        return triggerEventType != TriggerEventType.None && triggerEffect.triggerEventType == triggerEventType;
    }
}
