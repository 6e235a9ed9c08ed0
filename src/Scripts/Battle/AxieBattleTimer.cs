using UnityEngine;

// A countdown the battle events wait on (running until the given seconds have passed).
public class AxieBattleTimer : MonoBehaviour
{
    public bool running;
    public float remaining;

    public void StartTimer(float duration)
    {
        remaining = duration;
        running = duration > 0f;
    }

    void Update()
    {
        if (running)
        {
            remaining -= Time.deltaTime;
            running = remaining > 0f;
        }
    }
}
