/*
 * Drives a loading overlay from a counter: SetLoadCount starts a run, IncreaseLoadCount adds
 * finished steps, and SyncLoadingUI updates the slider and the percentage text. Once currCount
 * reaches maxCount the run is marked finished. Update then fades the canvas group out over
 * fadingOutDelay seconds and deactivates the panel. Download progress is shown separately under
 * downloadRoot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    public CanvasGroup loadingCanvasGroup;

    public float currTimer;
    public float fadingOutDelay = 2f;

    public float downloadMax = 1f;

    public GameObject loadingPanel;
    public Slider loadingSlider;
    public TextMeshProUGUI downloadingText;
    public TextMeshProUGUI loadingText;

    public GameObject downloadRoot;

    public int maxCount = 1;

    public float downloadProgress;

    public int currCount;
    public bool finishLoading;

    public void BypassLoading()
    {
        // Forces the finished state so the overlay starts fading at once.
        finishLoading = true;
        currCount = maxCount;
        SyncLoadingUI();
    }

    public void SetLoadCount(int initialCount, int inMaxCount)
    {
        finishLoading = false;
        currCount = initialCount;
        maxCount = inMaxCount;
        SyncLoadingUI();
    }

    public void IncreaseLoadCount(int incCount)
    {
        currCount += incCount;
        SyncLoadingUI();
    }

    public void HideProgress(float downloadProgress)
    {
        downloadRoot.SetActive(false);
    }

    public void SetDownloadProgress(float downloadProgress)
    {
        this.downloadProgress = downloadProgress;
        // The {0:0%} format scales by 100 and rounds, so 0.456 shows as "46%".
        downloadingText.text = "Downloading file... " + string.Format("{0:0%}", downloadProgress);
        downloadRoot.SetActive(true);
        SyncLoadingUI();
    }

    public void SyncLoadingUI()
    {
        if (currCount >= maxCount)
        {
            finishLoading = true;
            // Every call in the finished state restarts the fade timer.
            currTimer = fadingOutDelay;
            loadingSlider.maxValue = maxCount;
            loadingSlider.minValue = 0;
            loadingSlider.value = maxCount;
            loadingText.text = "Loading... " + string.Format("{0:0%}", 1f);
        }
        else
        {
            finishLoading = false;
            loadingPanel.SetActive(true);
            loadingSlider.maxValue = maxCount;
            loadingSlider.minValue = 0;
            loadingSlider.value = currCount;
            // Example: 3 of 4 steps shows "Loading... 75%".
            loadingText.text = "Loading... " + string.Format("{0:0%}", currCount / (float)maxCount);
        }
    }

    void Update()
    {
        if (finishLoading)
        {
            currTimer -= Time.deltaTime;
            // Alpha falls linearly from 1: with a delay of 2 seconds it is 0.75 after half a
            // second.
            float alpha = currTimer / fadingOutDelay;
            loadingCanvasGroup.alpha = alpha;

            if (currTimer <= 0)
            {
                loadingPanel.SetActive(false);
            }
        }
    }
}
