/*
 * Drives LoadingController on its own in a reset engine that holds only the Loading scene. It
 * checks how load counts and download progress turn into texts and a slider value, and that the
 * panel fades out over about two seconds once loading is full.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LoadingTests
{
    [Fact]
    public void LoadingBarFillsThenFadesOutAndHides()
    {
        Engine.Reset();
        Engine.RegisterScene("Loading", typeof(LoadingController));
        SceneManager.LoadScene("Loading");
        Engine.RunUntilIdle();
        LoadingController loading = Engine.FindComponent<LoadingController>();

        // Starting at 1 of 4, one more load gives 2/4 = 50%, and two more reach 4/4 = 100% with a
        // slider value of 4.
        loading.SetLoadCount(1, 4);
        loading.SetDownloadProgress(0.5f);
        loading.IncreaseLoadCount(1);
        Assert.Equal("Downloading file... 50%", loading.downloadingText.text);
        Assert.True(loading.downloadRoot.activeSelf);
        Assert.Equal("Loading... 50%", loading.loadingText.text);
        Engine.RunFor(5f);
        Assert.True(loading.loadingPanel.activeSelf);

        loading.IncreaseLoadCount(2);
        Assert.Equal("Loading... 100%", loading.loadingText.text);
        Assert.Equal(4f, loading.loadingSlider.value);
        Engine.RunFor(1f);
        Assert.InRange(loading.loadingCanvasGroup.alpha, 0.4f, 0.6f);
        Assert.True(loading.loadingPanel.activeSelf);
        Engine.RunFor(1.1f);
        Assert.False(loading.loadingPanel.activeSelf);
    }
}
