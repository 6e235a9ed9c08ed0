/*
 * Shows and hides the leaderboard selection panel. Opening and closing play a click sound, while
 * HideLeaderboardSelect only hides the panel, with no sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class LeaderboardSelectController : MonoBehaviour
{
    public GameObject leaderboardSelectPanel;
    public void DisplayLeaderboardSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardSelectPanel.SetActive(true);
    }

    public void CloseLeaderboardSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideLeaderboardSelect();
    }

    public void HideLeaderboardSelect()
    {
        leaderboardSelectPanel.SetActive(false);
    }
}
