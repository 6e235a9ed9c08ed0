/*
 * Drives one node on the stage map. SetStage binds an AxieStage and draws its number, lock state
 * and path segments. SetFocus toggles the highlight, and a click passes the bound stage back to
 * the owning AxieStageSelectController.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class AxieStageNodeController : MonoBehaviour {
    public GameObject activeStageRoot;
    public GameObject lockedStageRoot;
    public GameObject leftPath;
    public GameObject rightPath;
    public CanvasGroup activeStageCanvasGroup;
    public TextMeshProUGUI activeStageText;
    public GameObject activeStageFocus;

    public AxieStage stageRef;

    public AxieStageSelectController stageSelectController;

    public void SetStage(AxieStageSelectController stageSelectController, AxieStage stageRef, bool locked, bool isEnd) {
        this.stageSelectController = stageSelectController;
        this.stageRef = stageRef;

        activeStageText.text = stageRef.stageNo.ToString();

        // When the node is locked, the locked visual replaces the active one and the canvas group
        // blocks clicks, so SelectStage cannot be triggered.
        if ( locked ) {
            lockedStageRoot.SetActive(true);
            activeStageRoot.SetActive(false);
            activeStageCanvasGroup.interactable = false;
        } else {
            lockedStageRoot.SetActive(false);
            activeStageRoot.SetActive(true);
            activeStageCanvasGroup.interactable = true;
        }

        // The left path segment is always shown; only the end node drops its right segment, so the
        // path does not run past the last node.
        if ( isEnd ) {
            leftPath.SetActive(true);
            rightPath.SetActive(false);
        } else {
            leftPath.SetActive(true);
            rightPath.SetActive(true);
        }
    }

    public void SetFocus(bool isFocus) {
        if ( isFocus ) {
            activeStageFocus.SetActive(true);
        } else {
            activeStageFocus.SetActive(false);
        }
    }

    public void SelectStage( ) {
        // The sound plays even when no controller has been set.
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if ( stageSelectController != null ) {
            stageSelectController.SelectStage(stageRef);
        }
    }
}
