/*
 * Finds the upcoming or running season and fills a lobby info panel with its name, the player's
 * season level, experience progress and a countdown. The private GetCurrentSeasonEntry walks the
 * database season list in order and returns the first season that has not yet ended, producing
 * "Starts in" or "Ends in" text along the way. RefreshSeasonInfo then reads the account wallet
 * stats and shows either the pass-owned or the pass-not-owned layout. The chosen season is cached
 * in currSeasonEntry, which DisplaySeasonInfoImage reads, so a refresh or the public
 * GetCurrentSeasonEntry has to run first.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;
using System.Collections.Generic;

public class SeasonInfoController : MonoBehaviour
{
    public AxieLobbyController axieLobbyController;
    public InfoPanelController infoPanelController;

    public GameObject seasonInfoPanel;

    public TextMeshProUGUI seasonNameTextOn;
    public TextMeshProUGUI seasonNameTextOff;

    public GameObject seasonPassOnLevelRoot;
    public GameObject seasonPassOffLevelRoot;
    public TextMeshProUGUI seasonPassOnLevelText;
    public TextMeshProUGUI seasonPassOffLevelText;

    public GameObject seasonPassOnRoot;
    public GameObject seasonPassOffRoot;

    public Slider seasonOnLevelExpSlider;
    public Slider seasonOffLevelExpSlider;

    public TextMeshProUGUI seasonOnExpText;
    public TextMeshProUGUI seasonOffExpText;

    public TextMeshProUGUI seasonTimelineText;

    /// <summary>
    /// Last season picked by either lookup; null when no season is upcoming or running.
    /// </summary>
    public SeasonEntryObj currSeasonEntry;

    /// <summary>
    /// Returns the first entry in list order whose start is still ahead or whose window contains
    /// now, so list order decides which season wins when several qualify. Example: if the first
    /// listed season starts tomorrow, it is returned with "Starts in" plus the time left, even if a
    /// later-listed season is running now.
    /// </summary>
    private SeasonEntryObj GetCurrentSeasonEntry(out string timelineTextValue)
    {
        timelineTextValue = string.Empty;

        List<SeasonEntryObj> list = AxieDatabaseHelper.GetSeasonList();
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            SeasonEntryObj seasonEntry = list[i];
            if (seasonEntry != null)
            {
                // Seasons whose end is at or before now fall through both branches and are
                // skipped.
                System.DateTime startTime = DateUtil.UnixTimeStampToDateTime(seasonEntry.startDate);
                System.DateTime endTime = DateUtil.UnixTimeStampToDateTime(seasonEntry.endDate);

                System.DateTime now = System.DateTime.Now;

                if (now < startTime)
                {
                    System.TimeSpan diff = startTime - now;
                    timelineTextValue = "Starts in " + DateUtil.GetDuration(diff);
                    return seasonEntry;
                }
                else if(now >= startTime && now < endTime)
                {
                    System.TimeSpan diff = endTime - now;
                    timelineTextValue = "Ends in " + DateUtil.GetDuration(diff);
                    return seasonEntry;
                }
            }
        }
        // Returns null with empty timeline text when the list is empty or every season has ended.
        return null;
    }

    /// <summary>
    /// Public form for other controllers; it discards the countdown text but still updates the
    /// cached currSeasonEntry.
    /// </summary>
    public SeasonEntryObj GetCurrentSeasonEntry()
    {
        currSeasonEntry = GetCurrentSeasonEntry(out _);
        return currSeasonEntry;
    }

    /// <summary>
    /// Loads the pass sprite named by the season type, and a second sprite with "Off" appended to
    /// that name; a missing sprite or missing root leaves that image unchanged.
    /// </summary>
    private void RefreshSeasonPassImages(SeasonEntryObj seasonEntry)
    {
        if (seasonEntry == null || string.IsNullOrEmpty(seasonEntry.type)) return;
        
        Image onImage = null;
        if (seasonPassOnRoot != null) onImage = seasonPassOnRoot.GetComponent<Image>();
        
        Image offImage = null;
        if (seasonPassOffRoot != null) offImage = seasonPassOffRoot.GetComponent<Image>();

        Sprite onSprite = ResourceHelper.LoadItemSprite(seasonEntry.type);
        if (onImage != null && onSprite != null)
        {
            onImage.sprite = onSprite;
        }

        Sprite offSprite = ResourceHelper.LoadItemSprite(seasonEntry.type + "Off");
        if (offImage != null && offSprite != null)
        {
            offImage.sprite = offSprite;
        }
    }

    public void RefreshSeasonInfo()
    {
        currSeasonEntry = GetCurrentSeasonEntry(out string timelineTextValue);
        seasonTimelineText.text = timelineTextValue;

        if(currSeasonEntry != null)
        {
            AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();
            AccountStatObj accountStatObj = accountWalletObj.AccountStat;

            int seasonLevel = accountStatObj.seasonLevel;
            int seasonPoint = accountStatObj.seasonPoint;
            // Experience needed for the current level, used as the slider maximum; for example, 40
            // points with 100 required fills the bar to 40% and shows the text "40/100".
            int seasonExpRequired = AxieDatabaseHelper.GetSeasonExpRequired(seasonLevel);

            // Any positive seasonPassEnabled value counts as owning the pass.
            bool isPurchased = accountStatObj.seasonPassEnabled > 0;

            RefreshSeasonPassImages(currSeasonEntry);

            seasonNameTextOn.text = currSeasonEntry.seasonName;
            seasonNameTextOff.text = currSeasonEntry.seasonName;

            seasonPassOnLevelText.text = seasonLevel.ToString();
            seasonPassOffLevelText.text = seasonLevel.ToString();

            // The on and off widgets are filled identically, so switching layouts below needs no
            // further update.
            seasonOnLevelExpSlider.minValue = 0;
            seasonOnLevelExpSlider.maxValue = seasonExpRequired;
            seasonOnLevelExpSlider.value = seasonPoint;
            seasonOnExpText.text = seasonPoint.ToString() + "/" + seasonExpRequired.ToString();

            seasonOffLevelExpSlider.minValue = 0;
            seasonOffLevelExpSlider.maxValue = seasonExpRequired;
            seasonOffLevelExpSlider.value = seasonPoint;
            seasonOffExpText.text = seasonPoint.ToString() + "/" + seasonExpRequired.ToString();

            if (isPurchased)
            {
                seasonPassOnLevelRoot.SetActive(true);
                seasonPassOffLevelRoot.SetActive(false);
                seasonPassOnRoot.SetActive(true);
                seasonPassOffRoot.SetActive(false);
            }
            else
            {
                seasonPassOnLevelRoot.SetActive(false);
                seasonPassOffLevelRoot.SetActive(true);
                seasonPassOnRoot.SetActive(false);
                seasonPassOffRoot.SetActive(true);
            }

            // The panel is shown only when a season was found and is hidden otherwise.
            seasonInfoPanel.SetActive(true);
        }
        else
        {
            seasonInfoPanel.SetActive(false);
        }
    }

    public void DisplaySeasonInfoImage()
    {
        // Reads the cached entry, so RefreshSeasonInfo or GetCurrentSeasonEntry must have found a
        // season first.
        infoPanelController.DisplayInfoPanel(currSeasonEntry.infoImageUrl);
    }

    public void HideSeasonInfo()
    {
        seasonInfoPanel.SetActive(false);
    }
}
