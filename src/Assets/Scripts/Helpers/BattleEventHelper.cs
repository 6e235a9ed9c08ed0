using UnityEngine;

// Queues battle events on the battle scene's controller: at the end, or at the front (to run next).
public static class BattleEventHelper
{
    public static void EnqueueEvent(BattleEvent battleEvent)
    {
        // Looks the controller up on every call; with no AxieBattleController loaded, this throws.
        Object.FindObjectOfType<AxieBattleController>().EnqueueEvent(battleEvent);
    }

    public static void EnqueueImmediateEvent(BattleEvent battleEvent)
    {
        Object.FindObjectOfType<AxieBattleController>().EnqueueImmediateEvent(battleEvent);
    }
}
