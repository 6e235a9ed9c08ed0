/*
 * Shows one dojo of a challenge list and passes a click back to its list controller. SetGym has to
 * run before Start, because Start calls RefreshGym. RefreshGym reads gymRef to fill the texts and
 * the trainer mix, activates the panel, marks the node loaded and updates the lock. HideNode
 * undoes the visibility and the flag. RefreshLockTime can be called again later to update the time
 * left.
 */
using System;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

// One dojo of the challenge list: its name, owner and trainer, the time left on its challenge lock, and selection.
// The node stays hidden until its first frame has run, then shows itself (loaded).
public class DojoChallengeNodeController : MonoBehaviour
{
    public GameObject rootPanel;
    public GameObject selectedFrame;
    public GameObject lockRoot;
    public AxieMixerController trainerMixer;
    public TextMeshProUGUI gymNameText;
    public TextMeshProUGUI ownerNameText;
    public TextMeshProUGUI lockTimeText;

    public DojoChallengeController dojoChallengeController;
    public GymObj gymRef;
    public int index;
    public bool loaded;

    void Start()
    {
        RefreshGym();
    }

    public void SetGym(DojoChallengeController dojoChallengeController, GymObj gym, int index)
    {
        this.dojoChallengeController = dojoChallengeController;
        gymRef = gym;
        this.index = index;
    }

    /// <summary>
    /// After this, the node shows again only through RefreshGym.
    /// </summary>
    public void HideNode()
    {
        rootPanel.SetActive(false);
        loaded = false;
    }

    public void RefreshGym()
    {
        gymNameText.text = gymRef.name;
        ownerNameText.text = gymRef.ownerAccount.nickname;
        trainerMixer.axie = gymRef.trainer;
        trainerMixer.InitiateMix();

        rootPanel.SetActive(true);
        loaded = true;
        RefreshLockTime();
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void RefreshLockTime()
    {
        DateTime nextChallengeDate = DateUtil.UnixTimeStampToDateTime(gymRef.nextChallengeDate);
        DateTime now = DateTime.Now;
        // The lock is visible only while the next challenge date is still in the future. Once that
        // date has passed, the lock is hidden and its old text is left as it was.
        if (nextChallengeDate > now)
        {
            lockTimeText.text = DateUtil.GetDurationShort(nextChallengeDate - now);
            lockRoot.SetActive(true);
        }
        else
        {
            lockRoot.SetActive(false);
        }
    }

    public void SelectGym()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // This node only forwards its gym. Its own frame changes only through SetSelected.
        dojoChallengeController.SelectGym(gymRef);
    }
}
