/*
 * Drives one tab in the row of stage-group filters, covering the stage range stageStart to
 * stageEnd. A stageStart of zero marks the default group, which covers every stage and is labelled
 * "ALL". SetStageGroup stores the range and the selected and locked flags and then draws the tab.
 * A click reports stageStart back to the owning AxieStageSelectController, which uses it as the
 * key to find this tab.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class AxieStageGroupNodeController : MonoBehaviour {
    public GameObject activeStageGroupRoot;
    public CanvasGroup activeStageGroupCanvasGroup;
    public TextMeshProUGUI activeStageText;
    public GameObject activeStageFocus;
    public GameObject activeStageLock;
    public bool selected, locked;
    public int stageStart, stageEnd;

    public AxieStageSelectController stageSelectController;

    public void SetStageGroup(AxieStageSelectController stageSelectController, int stageStart, int stageEnd, bool selected, bool locked) {
        this.stageSelectController = stageSelectController;
        this.selected = selected;
        this.locked = locked;
        this.stageStart = stageStart;
        this.stageEnd = stageEnd;
        // For example, with ten stages per group the second tab has stageStart 11 and shows "11".
        if ( stageStart > 0 ) {
            activeStageText.text = stageStart.ToString();
        } else {
            activeStageText.text = "ALL";
        }

        // A locked tab hides its label and focus marker, shows the lock icon, and disables
        // interaction through the canvas group.
        if ( locked ) {
            activeStageText.gameObject.SetActive(false);
            activeStageLock.SetActive(true);
            activeStageGroupCanvasGroup.interactable = false;
            activeStageFocus.SetActive(false);
        } else {
            if ( selected ) {
                activeStageFocus.SetActive(true);
            } else {
                activeStageFocus.SetActive(false);
            }

            activeStageText.gameObject.SetActive(true);
            activeStageLock.SetActive(false);
            activeStageGroupCanvasGroup.interactable = true;
        }
    }

    /// <summary>
    /// The argument only drives the focus marker; the `selected` field is not updated. The locked
    /// state comes from the last SetStageGroup call, and in the locked branch the focus marker is
    /// not touched.
    /// </summary>
    public void SetSelected(bool selected) {
        if ( locked ) {
            activeStageText.gameObject.SetActive(false);
            activeStageLock.SetActive(true);
            activeStageGroupCanvasGroup.interactable = false;
        } else {
            if ( selected ) {
                activeStageFocus.SetActive(true);
            } else {
                activeStageFocus.SetActive(false);
            }

            activeStageText.gameObject.SetActive(true);
            activeStageLock.SetActive(false);
            activeStageGroupCanvasGroup.interactable = true;
        }
    }

    public void SelectStageGroup( ) {
        // A tab that was never set up has no controller, so its click does nothing and plays no
        // sound.
        if ( stageSelectController != null ) {
            MasterAudio.PlaySoundAndForget("ButtonClick");
            stageSelectController.SelectStageGroup(stageStart);
        }
    }
}
