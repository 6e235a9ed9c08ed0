/*
 * Runs the lobby notice board, which pages through news entries. InitiateNewsUIList stores the
 * list and shows either the first entry or the empty state. PopulateNewsUI renders one entry and
 * enables or disables the paging and link buttons. Read state is tracked with a single sequence
 * number stored in AxieSessionHelper. Showing an entry with a higher sequence raises the stored
 * number and asks the lobby to refresh its news button and alarm. HasUnreadNews reports whether
 * any entry's sequence is above the stored one.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NoticeBoardController : MonoBehaviour
{
    public AxieLobbyController lobbyController;
    public GameObject noticeBoardPanel;

    public TextMeshProUGUI dateText;
    public TextMeshProUGUI newsDescText;
    public TextMeshProUGUI newsCountText;

    public GameObject linkButton;
    public Button prevButton;
    public Button nextButton;

    public GameObject newsPanel;
    public GameObject noNewsPanel;

    public List<NewsEntryObj> newsEntries;
    public int newsIndex;
    public NewsEntryObj newsEntry;

    public bool HasUnreadNews()
    {
        if(newsEntries != null)
        {
            int sequence = AxieSessionHelper.GetNewsSequence();

            foreach (NewsEntryObj entry in newsEntries)
            {
                if(entry.sequence > sequence)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void InitiateNewsUIList(List<NewsEntryObj> newsEntries)
    {
        this.newsEntries = newsEntries;

        // The list must not be null here, because Count is read without a check.
        if (newsEntries.Count > 0)
        {
            PopulateNewsUI(0);

        }
        else
        {
            PopulateNoNews();
        }
    }

    public void OpenLink()
    {
        NewsEntryObj entryObj = this.newsEntries[newsIndex];

        // Only a non-empty URL is opened. The same check decides whether PopulateNewsUI shows the
        // link button.
        if (entryObj != null && entryObj.linkUrl != null && !entryObj.linkUrl.Equals(""))
        {
            Application.OpenURL(entryObj.linkUrl);
        }
    }
    

    public void PopulateNoNews()
    {
        this.noNewsPanel.SetActive(true);
        this.newsPanel.SetActive(false);

        this.linkButton.SetActive(false);

        this.nextButton.gameObject.SetActive(false);
        this.prevButton.gameObject.SetActive(false);

        this.newsCountText.text = "";
    }

    public void PopulateNewsUI(int index)
    {
        this.newsIndex = index;
        NewsEntryObj entryObj = this.newsEntries[index];

        this.dateText.text = "Date: " + entryObj.date;
        this.newsDescText.text = entryObj.newsDesc;

        int newsSize = newsEntries.Count;
        // Next is disabled on the last entry and Prev on the first. For example, with 3 entries at
        // index 2, Next is off, Prev is on and the counter reads [3/3].
        if(index >= newsSize - 1)
        {
            this.nextButton.interactable = false;
        }
        else
        {
            this.nextButton.interactable = true;
        }

        if(index == 0)
        {
            this.prevButton.interactable = false;
        }
        else
        {
            this.prevButton.interactable = true;
        }

        this.nextButton.gameObject.SetActive(true);
        this.prevButton.gameObject.SetActive(true);
        this.noNewsPanel.SetActive(false);
        this.newsPanel.SetActive(true);

        // The counter is 1-based, while newsIndex is 0-based.
        this.newsCountText.text = "["+(newsIndex + 1).ToString() + "/" + newsEntries.Count.ToString() +"]";

        if (entryObj != null && entryObj.linkUrl != null && !entryObj.linkUrl.Equals(""))
        {
            this.linkButton.SetActive(true);
        }
        else
        {
            this.linkButton.SetActive(false);
        }
    }

    public void SetNewsSequenceToCurrNews()
    {
        // With no entries there is nothing to mark as read.
        if (newsEntries == null || newsEntries.Count == 0)
        {
            return;
        }

        int sequence = AxieSessionHelper.GetNewsSequence();

        // The stored sequence only moves forward. For example, with a stored value of 5, viewing
        // an entry with sequence 3 leaves it unchanged, while viewing 7 stores 7.
        if (newsEntries[newsIndex].sequence > sequence)
        {
            AxieSessionHelper.SetNewsSequence(newsEntries[newsIndex].sequence);
            this.lobbyController.RefreshNewsButtonAndAlarm();
        }
    }

    public void DisplayNoticeBoardPanel() 
    {
        this.noticeBoardPanel.SetActive(true);

        // Opening the panel marks the entry currently shown as read.
        SetNewsSequenceToCurrNews();
    }

    public void CloseNoticeBoardPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideNoticeBoardPanel();
    }

    public void HideNoticeBoardPanel()
    {
        this.noticeBoardPanel.SetActive(false);
    }

    public void NextNews()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // The index is not range-checked here. The range is kept by PopulateNewsUI, which disables
        // Next on the last entry.
        int newIndex = newsIndex + 1;
        if(newsEntries[newIndex] != null)
        {
            PopulateNewsUI(newIndex);
            // Paging marks each newly shown entry as read, in the same way as opening the panel.
            SetNewsSequenceToCurrNews();
        }
    }

    public void PrevNews()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // PopulateNewsUI disables Prev on the first entry, which keeps this index from going below
        // 0.
        int newIndex = newsIndex - 1;
        if (newsEntries[newIndex] != null)
        {
            PopulateNewsUI(newIndex);
            SetNewsSequenceToCurrNews();
        }
    }


}
