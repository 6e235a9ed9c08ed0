// Durations of the battle events in seconds; blitz mode plays them at double speed.
public static class TimerConstants
{
    public const float NORMAL_BATTLE_EVENT_DURATION = 1f;
    public const float NORMAL_SHORT_BATTLE_EVENT_DURATION = 0.5f;
    public const float NORMAL_AI_MOVE_DURATION = 1f;
    public const float FAST_SPEED = 2f;

    /// <summary>
    /// The working durations read by the battle code, such as the AI's move delay; they start at
    /// normal speed and only UpdateSpeed rewrites them.
    /// </summary>
    public static float BATTLE_EVENT_DURATION = NORMAL_BATTLE_EVENT_DURATION;
    public static float SHORT_BATTLE_EVENT_DURATION = NORMAL_SHORT_BATTLE_EVENT_DURATION;
    public static float AI_MOVE_DURATION = NORMAL_AI_MOVE_DURATION;

    /// <summary>
    /// Divides each normal duration by the speed: fast mode turns 1 s into 0.5 s and 0.5 s into
    /// 0.25 s, and normal mode restores the constants.
    /// </summary>
    public static void UpdateSpeed(bool isFast)
    {
        float speed = isFast ? FAST_SPEED : 1f;
        BATTLE_EVENT_DURATION = NORMAL_BATTLE_EVENT_DURATION / speed;
        SHORT_BATTLE_EVENT_DURATION = NORMAL_SHORT_BATTLE_EVENT_DURATION / speed;
        AI_MOVE_DURATION = NORMAL_AI_MOVE_DURATION / speed;
    }
}
