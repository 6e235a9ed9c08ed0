/*
 * Lets the player choose which axies are enlisted, up to the wallet's enlistLimit, while browsing
 * a paged, filterable axie list from the server. InitializeEnlistAxie builds the class and part
 * filter lists and requests the enlisted set. Its callback stores that set, resets the session's
 * edit list and requests a page, whose callback spawns one selection tile per axie. The arrow
 * buttons move only the selected class and part indices, while the applied curr indices feed
 * requests, so FilterAxies copies one pair into the other. Enlist and delist change the edit list;
 * UpdateEnlistAxie sends it and, on success, the whole load chain runs again.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EnlistAxieController : MonoBehaviour
{
    public AxieCraftLabController axieCraftLabController;

    public ConfirmationController confirmationController;

    public GameObject axieCraftSelectionPrefab;

    public GameObject enlistAxiePanel;

    public TextMeshProUGUI selectionCountText;
    public TextMeshProUGUI pageCountText;
    public TextMeshProUGUI classText;
    public TextMeshProUGUI partText;

    public CanvasGroup updateButtonGroup;
    public CanvasGroup filterButtonGroup;

    /// <summary>
    /// Zero-based page; requests start at pageIndex * pageSize.
    /// </summary>
    public int pageIndex;
    /// <summary>
    /// A value of 1 sets the owner flag in requests and focuses the delegated tab visuals; any
    /// other value shows the owned tab.
    /// </summary>
    public int axieListTabIndex;
    /// <summary>
    /// Axie count reported by the last successful page response, used for the paging limits and the
    /// count text.
    /// </summary>
    public int total;

    public AxieCraftDetailsController axieCraftDetailsController;

    public GameObject prevPageButton;
    public GameObject nextPageButton;

    public CanvasGroup prevPageCanvasGroup;
    public CanvasGroup nextPageCanvasGroup;

    public GameObject prevClassButton;
    public GameObject nextClassButton;
    public GameObject prevPartButton;
    public GameObject nextPartButton;

    public GameObject axieCraftSelectionRootPanel;
    public List<AxieCraftSelectionController> axieCraftSelectionControllers;

    public List<Axie> currentAxieList;

    public int pageSize = 10;

    /// <summary>
    /// Index 0 of each list is sent as no class or part when requests are built.
    /// </summary>
    public List<string> classSelections;
    public List<PartBase> partSelections;

    /// <summary>
    /// What the arrows currently show, not yet applied to any request.
    /// </summary>
    public int selectedClassIndex;
    public int selectedPartIndex;

    /// <summary>
    /// Filter used by the current request; it differs from the selected pair until FilterAxies or
    /// ResetFilter runs.
    /// </summary>
    public int currClassIndex;
    public int currPartIndex;

    public GameObject ownedFocus;
    public GameObject ownedInactive;
    public GameObject delegatedFocus;
    public GameObject delegatedInactive;

    public void InitializeEnlistAxie()
    {
        classSelections = AxieDatabaseHelper.GetClassFilters().ToList();
        partSelections = new List<PartBase>();
        // Entry at index 0 so that part index 0 stands for all parts; only its name is set.
        var allPart = new PartBase();
        allPart.partName = "All Parts";
        partSelections.Add(allPart);

        var partBaseList = AxieDatabaseHelper.GetOriginalPartBaseList();
        foreach (var partBase in partBaseList)
        {
            partSelections.Add(partBase);
        }

        axieListTabIndex = 0;
        currClassIndex = 0;
        currPartIndex = 0;

        selectedClassIndex = currClassIndex;
        selectedPartIndex = currPartIndex;

        RefreshClassText();
        RefreshClassButton();
        RefreshPartText();
        RefreshPartButton();

        RefreshFilterButton();

        RefreshTabs();

        // The enlisted list loads before the axies because the tiles read the edit list to mark
        // which axies are already enlisted.
        axieCraftLabController.DisplayConnecting();

        // Get enlisted axies first
        APIHelper.GetEnlistedAxieList(AxieSessionHelper.GetAccountWallet().id, CheckGetEnlistedAxiesAndGetAxieBriefList);
    }

    public void CheckGetEnlistedAxiesAndGetAxieBriefList() // callback
    {
        if (APIHelper.instance.getEnlistedAxieListResponse != null && APIHelper.instance.getEnlistedAxieListResponse.resultCode.Equals("0"))
        {
            AxieSessionHelper.SetEnlistedAxies(APIHelper.instance.getEnlistedAxieListResponse.data);
            AxieSessionHelper.ResetEditEnlistedAxieIds();

            GetAxieBriefList();
        }
        else
        {
            axieCraftLabController.DisplayErrorPanel(APIHelper.instance.getEnlistedAxieListResponse.resultMessage, false);
        }
    }

    public void GetAxieBriefList()
    {
        // Old tiles are destroyed and a fresh list started before the request, so the list stays
        // empty until the reply arrives.
        RemoveSelectionControllers();

        axieCraftSelectionControllers = new List<AxieCraftSelectionController>();

        axieCraftLabController.DisplayConnecting();

        // Example: pageIndex 2 with pageSize 10 asks for 10 axies starting at offset 20.
        var from = pageIndex * pageSize;
        var size = pageSize;
        // Index 0 sends an empty string in place of a class name or part id.
        var @class = currClassIndex > 0 ? classSelections[currClassIndex] : "";
        var partId = currPartIndex > 0 ? partSelections[currPartIndex].partId : "";
        var owner = axieListTabIndex == 1;
        APIHelper.GetAxieBriefList(AxieSessionHelper.GetAccountWallet().id, from, size, @class, partId, owner, CheckGetAxieBriefList);
    }

    public void CheckGetAxieBriefList() // callback
    {
        if (APIHelper.instance.getAxieBriefListResponse != null && APIHelper.instance.getAxieBriefListResponse.resultCode.Equals("0"))
        {
            currentAxieList = APIHelper.instance.getAxieBriefListResponse.GetAxieList();

            // An empty page spawns no tiles, but the panel and counters still refresh.
            if (currentAxieList != null && currentAxieList.Count > 0)
            {
                LoadSelectionAxies();
            }

            // Runs on every successful page load, so each reply plays the click sound and
            // activates the panel.
            DisplayEnlistAxie();

            // total is stored before the page and count refreshes that read it.
            total = APIHelper.instance.getAxieBriefListResponse.total;

            RefreshPageCount();
            RefreshPageButton();
            RefreshSelectionCount();
            RefreshUpdateButton();

            axieCraftLabController.HideConnecting();
        }
        else
        {
            axieCraftLabController.DisplayErrorPanel(APIHelper.instance.getAxieBriefListResponse.resultMessage, false);
        }
    }

    public void SetAxieListIndex(int index)
    {
        axieListTabIndex = index;

        // Switching tabs clears both the applied and the selected filters and returns to the first
        // page before fetching.
        RefreshTabs();

        currClassIndex = 0;
        selectedClassIndex = 0;
        currPartIndex = 0;
        selectedPartIndex = 0;
        pageIndex = 0;
        GetAxieBriefList();

        RefreshFilterButton();

        RefreshClassText();
        RefreshPartText();
        RefreshClassButton();
        RefreshPartButton();
    }

    public void RefreshTabs()
    {
        if (axieListTabIndex != 1)
        {
            ownedFocus.SetActive(true);
            ownedInactive.SetActive(false);
            delegatedFocus.SetActive(false);
            delegatedInactive.SetActive(true);
        }
        else
        {
            ownedFocus.SetActive(false);
            ownedInactive.SetActive(true);
            delegatedFocus.SetActive(true);
            delegatedInactive.SetActive(false);
        }
    }

    public void RefreshClassButton()
    {
        if (selectedClassIndex <= 0)
        {
            prevClassButton.SetActive(true);
        }
        else
        {
            prevClassButton.SetActive(true);
        }

        if (selectedClassIndex >= classSelections.Count - 1)
        {
            nextClassButton.SetActive(true);
        }
        else
        {
            nextClassButton.SetActive(true);
        }
    }

    public void RefreshPartButton()
    {
        if (selectedPartIndex <= 0)
        {
            prevPartButton.SetActive(true);
        }
        else
        {
            prevPartButton.SetActive(true);
        }

        if (selectedPartIndex >= partSelections.Count - 1)
        {
            nextPartButton.SetActive(true);
        }
        else
        {
            nextPartButton.SetActive(true);
        }
    }

    public void RefreshPageButton()
    {
        // One-based position of the first axie on the page. Example with total 25 and pageSize 10:
        // page 0 gives 1 and hides Prev; page 1 gives 11, and 21 < 26 so Next shows; page 2 gives
        // 21, and 31 is not below 26 so Next hides.
        var from = pageIndex * pageSize + 1;

        if (from <= 1)
        {
            prevPageButton.SetActive(false);
            prevPageCanvasGroup.interactable = false;
        }
        else
        {
            prevPageButton.SetActive(true);
            prevPageCanvasGroup.interactable = true;
        }

        if (from + pageSize < total + 1)
        {
            nextPageButton.SetActive(true);
            nextPageCanvasGroup.interactable = true;
        }
        else
        {
            nextPageButton.SetActive(false);
            nextPageCanvasGroup.interactable = false;
        }
    }

    public void RefreshFilterButton()
    {
        // The Filter button works only while the arrow selection differs from the applied filter.
        if (currClassIndex != selectedClassIndex || currPartIndex != selectedPartIndex)
        {
            filterButtonGroup.alpha = 1.0f;
            filterButtonGroup.interactable = true;
        }
        else
        {
            filterButtonGroup.alpha = 0.5f;
            filterButtonGroup.interactable = false;
        }
    }

    public void RefreshClassText()
    {
        // Needs selectedClassIndex inside classSelections, which the wrap-around in NextClass and
        // PrevClass keeps.
        var selectedClass = classSelections[selectedClassIndex];
        classText.text = selectedClass;
    }

    public void RefreshPartText()
    {
        var selectedPart = partSelections[selectedPartIndex];
        partText.text = selectedPart.partName;
    }

    public void RefreshPageCount()
    {
        var from = pageIndex * pageSize + 1;
        // The last shown position is clipped to total: with total 25 on page 2, from is 21 and 31
        // > 26, so the text reads "21-25 of 25"; page 0 gives "1-10 of 25".
        var to = from + pageSize > (total + 1) ? total : from + pageSize - 1;

        pageCountText.text = from.ToString() + "-" + to.ToString() + " of " + total;
    }

    public void OpenAxieDetailByIndex(int index)
    {
        // index is the tile's position in currentAxieList, as assigned in LoadSelectionAxies.
        axieCraftDetailsController.InitializeAxie(currentAxieList[index]);
        axieCraftDetailsController.DisplayAxieCraftDetailsPanel();
    }

    public void DisplayEnlistAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        enlistAxiePanel.SetActive(true);
    }

    public void InitiateCloseEnlistAxiePanel()
    {
        // Unsaved edits ask for confirmation first, and CloseEnlistAxie runs only on yes.
        if (AxieSessionHelper.IsEnlistAxieIdsEdited()) // have edited
        {
            MasterAudio.PlaySoundAndForget("ButtonClick");
            confirmationController.GetConfirmation("DISCARD CHANGES?",
                CloseEnlistAxie, null
            ); // no need for callbackNo;
        }
        else
        {
            CloseEnlistAxie();
        }
    }

    public void CloseEnlistAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideEnlistAxie();
    }

    public void HideEnlistAxie()
    {
        enlistAxiePanel.SetActive(false);
    }

    public void NextClass()
    {
        // Moving past the last class wraps to index 0, and PrevClass wraps from 0 to the last.
        // Only the selected index moves, so the filter button lights up until the change is
        // applied.
        var newClassIndex = selectedClassIndex + 1;
        if (newClassIndex >= classSelections.Count)
        {
            newClassIndex = 0;
        }

        selectedClassIndex = newClassIndex;
        RefreshClassText();
        RefreshClassButton();
        RefreshFilterButton();
    }

    public void PrevClass()
    {
        var newClassIndex = selectedClassIndex - 1;
        if (newClassIndex < 0)
        {
            newClassIndex = classSelections.Count - 1;
        }

        selectedClassIndex = newClassIndex;
        RefreshClassText();
        RefreshClassButton();
        RefreshFilterButton();
    }

    public void NextPart()
    {
        // Same wrap-around as the class arrows, over partSelections including the All Parts entry.
        var newPartIndex = selectedPartIndex + 1;
        if (newPartIndex >= partSelections.Count)
        {
            newPartIndex = 0;
        }

        selectedPartIndex = newPartIndex;
        RefreshPartText();
        RefreshPartButton();
        RefreshFilterButton();
    }

    public void PrevPart()
    {
        var newPartIndex = selectedPartIndex - 1;
        if (newPartIndex < 0)
        {
            newPartIndex = partSelections.Count - 1;
        }

        selectedPartIndex = newPartIndex;
        RefreshPartText();
        RefreshPartButton();
        RefreshFilterButton();
    }

    public void NextPage() // callback
    {
        // disable buttons
        prevPageCanvasGroup.interactable = false;
        nextPageCanvasGroup.interactable = false;
        filterButtonGroup.interactable = false;

        // The page and filter buttons stay blocked during the request; RefreshPageButton in the
        // reply callback sets the page buttons again.
        var from = pageIndex * pageSize + 1;

        // Advances only when another page exists, using the same test as RefreshPageButton;
        // otherwise the current page is fetched again.
        if (from + pageSize < total + 1)
        {
            pageIndex++;
        }

        GetAxieBriefList();
    }

    public void PrevPage() // callback
    {
        // disable buttons
        prevPageCanvasGroup.interactable = false;
        nextPageCanvasGroup.interactable = false;
        filterButtonGroup.interactable = false;

        // Stays on page 0 when already there, but still refetches it.
        if (pageIndex > 0)
        {
            pageIndex--;
        }

        GetAxieBriefList();
    }

    public void FilterAxies() // apply class and part
    {
        // disable buttons
        prevPageCanvasGroup.interactable = false;
        nextPageCanvasGroup.interactable = false;
        filterButtonGroup.interactable = false;

        // Applying a filter returns to the first page because the result set changes; with no
        // change nothing is fetched.
        if (currClassIndex != selectedClassIndex || currPartIndex != selectedPartIndex)
        {
            MasterAudio.PlaySoundAndForget("ButtonClick");
            currClassIndex = selectedClassIndex;
            currPartIndex = selectedPartIndex;
            pageIndex = 0;
            GetAxieBriefList();

            RefreshFilterButton();

            RefreshClassText();
            RefreshPartText();
            RefreshClassButton();
            RefreshPartButton();
        }
    }

    public void ResetFilter()
    {
        // Acts only when a filter is applied; both the selected and the applied indices return to
        // 0.
        if (currClassIndex != 0 || currPartIndex != 0)
        {
            MasterAudio.PlaySoundAndForget("ButtonClick");
            currClassIndex = 0;
            selectedClassIndex = 0;
            currPartIndex = 0;
            selectedPartIndex = 0;
            pageIndex = 0;
            GetAxieBriefList();

            RefreshFilterButton();

            RefreshClassText();
            RefreshPartText();
            RefreshClassButton();
            RefreshPartButton();
        }
    }

    public void EnlistAxie(int axieIndex)
    {
        // Example: with enlistLimit 3 and three ids already chosen, the tap changes nothing but
        // the counters still refresh.
        if (AxieSessionHelper.GetEditEnlistedAxieIds().Count< AxieSessionHelper.GetAccountWallet().enlistLimit) // is below limit
        {
            var enlistAxieId = currentAxieList[axieIndex].id;
            // The tile is highlighted only when the session reports that the id was added.
            if (AxieSessionHelper.AddAxieIdToEditEnlistedAxieIds(enlistAxieId))
            {
                axieCraftSelectionControllers[axieIndex].SetSelected(true);
            }
        }
        RefreshSelectionCount();
        RefreshUpdateButton();
    }
    public void DelistAxie(int axieIndex)
    {
        // Removal is tried only when the edit list has entries, and the tile is cleared only if
        // the id was actually removed.
        if (AxieSessionHelper.GetEditEnlistedAxieIds().Count > 0) // is above 0
        {
            var delistAxieId = currentAxieList[axieIndex].id;
            if (AxieSessionHelper.RemoveAxieIdFromEditEnlistedAxieIds(delistAxieId))
            {
                axieCraftSelectionControllers[axieIndex].SetSelected(false);
            }
        }
        RefreshSelectionCount();
        RefreshUpdateButton();
    }

    public void RefreshUpdateButton()
    {
        if (AxieSessionHelper.IsEnlistAxieIdsEdited()) // have edited
        {
            updateButtonGroup.alpha = 1.0f;
            updateButtonGroup.interactable = true;
        }
        else
        {
            updateButtonGroup.alpha = 0.5f;
            updateButtonGroup.interactable = false;
        }

    }


    public void RefreshSelectionCount()
    {
        var enlistCount = AxieSessionHelper.GetEditEnlistedAxieIds().Count;
        var enlistLimit = AxieSessionHelper.GetAccountWallet().enlistLimit;
        // Example text: "2 out of 3".
        selectionCountText.text = enlistCount.ToString() + " out of " + enlistLimit.ToString();
    }

    public void LoadSelectionAxies()
    {
        // Tile i carries index i, which EnlistAxie, DelistAxie and OpenAxieDetailByIndex use to
        // reach both currentAxieList and the tile list.
        for (int i = 0; i < currentAxieList.Count; i++)
        {
            var ac = Instantiate(axieCraftSelectionPrefab, axieCraftSelectionRootPanel.transform.position, axieCraftSelectionRootPanel.transform.rotation, axieCraftSelectionRootPanel.transform).GetComponent<AxieCraftSelectionController>();
            var axie = currentAxieList[i];
            // Tiles are marked from the edit list, so choices made on one page show again when the
            // player returns to it.
            var isEnlisted = AxieSessionHelper.GetEditEnlistedAxieIds().Contains(axie.id);
            ac.SetAxie(axie, i, isEnlisted);
            ac.enlistAxieController = this;
            axieCraftSelectionControllers.Add(ac);
        }
    }

    public void RemoveSelectionControllers()
    {
        foreach (var ac in axieCraftSelectionControllers)
        {
            // Destroy removes the objects at the end of the frame; the list is nulled, and
            // GetAxieBriefList assigns a new one right after.
            Destroy(ac.gameObject);
        }
        axieCraftSelectionControllers = null;
    }

    public void InitiateUpdateEnlistAxie()
    {
        if (AxieSessionHelper.IsEnlistAxieIdsEdited()) // have edited
        {
            MasterAudio.PlaySoundAndForget("ButtonClick");

            // Saving an empty selection needs confirmation first.
            if (AxieSessionHelper.GetEditEnlistedAxieIds().Count <= 0) // zero enlist warning
            {
                confirmationController.GetConfirmation("NO AXIES SELECTED, PROCEED?",
                    UpdateEnlistAxie, null
                ); // no need for callbackNo;
            }
            else
            {
                UpdateEnlistAxie();
            }
        }
    }

    public void UpdateEnlistAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // inform DB
        var editEnlistedAxieIds = AxieSessionHelper.GetEditEnlistedAxieIds();

        // The full edit list is sent, not the difference from the stored set.
        var requestData = new UpdateEnlistAxieRequestData(AxieSessionHelper.GetAccountWallet().id, editEnlistedAxieIds);

        UpdateEnlistAxieRequest request = new UpdateEnlistAxieRequest();
        request.data = requestData;

        axieCraftLabController.DisplayConnecting();

        APIHelper.UpdateEnlistAxie(request, CheckUpdateEnlistAxie);
    }

    public void CheckUpdateEnlistAxie() // callback
    {
        // On success the enlisted list is fetched again, which resets the edit list and reloads
        // the current page with the same filters and pageIndex.
        if (APIHelper.instance.updateEnlistAxieResponse != null && APIHelper.instance.updateEnlistAxieResponse.resultCode.Equals("0"))
        {
            // Load Enlisted first
            APIHelper.GetEnlistedAxieList(AxieSessionHelper.GetAccountWallet().id, CheckGetEnlistedAxiesAndGetAxieBriefList);

        }
        else
        {
            axieCraftLabController.DisplayErrorPanel(APIHelper.instance.updateEnlistAxieResponse.resultMessage, false);
        }
    }
}
