/*
 * Drives a team-editing screen: a scrolling list of the player's axies shown as selectable cards,
 * and a row of slot controllers that hold the chosen team. The session helper keeps the team being
 * edited. Each Load method writes a team setup into the session, then LoadCurrentEditTeamAxies
 * rebuilds the slots from it by matching axie ids against the cards, and writes the resulting slot
 * ids back. SelectAxie and RemoveAxie keep each slot and its card's selected flag in step and can
 * mark changes in the session. After each change, button visibility, the filtered card list and
 * the team summary are refreshed. Saving sends a create or update request through APIHelper, and
 * chained callbacks read each reply from APIHelper.instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EditTeamController : MonoBehaviour {

	/// <summary>
	/// Instantiated once per owned axie in LoadSelectionAxies; it must carry an
	/// AxieSelectionController component.
	/// </summary>
	public GameObject axieSelectionPrefab;

	public AxieLobbyController axieLobbyController;
	public AxieDetailsController axieDetailsController;
	public AxieEquipmentController axieEquipmentController;
	public TeamSelectController teamSelectController;
	public ConfirmationController confirmationController;

	/// <summary>
	/// Slot order is the team order: a slot's position is the index written into the session's edit
	/// team, and GetSelectedAxieIds reads the first three.
	/// </summary>
	public List<AxieSelectedController> axieSelectedControllers;

	public GameObject axieSelectionRootPanel;
	/// <summary>
	/// Rebuilt by LoadSelectionAxies in axieList order; slots refer back to a card through their
	/// stored axieIndex.
	/// </summary>
	public List<AxieSelectionController> axieSelectionControllers;

	public List<Axie> axieList;
	/// <summary>
	/// Rebuilt by RefreshAxieSelectionList as the unselected axies that pass every filter; the
	/// detail view's filtered list and its start position are built from it.
	/// </summary>
	public List<Axie> filteredAxieList;
	public Button confirmButton;
	public Button revertButton;
	public Button backButton;
	public GameObject confirmButtonRoot;
	public GameObject revertButtonRoot;
	public GameObject cancelButtonRoot;
	public GameObject changeTeamButtonRoot;
	public GameObject backButtonRoot;

	// misc
	public GameObject editTeamRoot;
	public GameObject axieDetailRoot;

	// texts
	public TextMeshProUGUI countText;
	public TextMeshProUGUI classFilterText;
	/// <summary>
	/// Index 0 means no class filter, because RefreshAxieSelectionList only compares classes when
	/// the index is above 0.
	/// </summary>
	public int classFilterIndex;
	public string[] classFilters;
	public TextMeshProUGUI levelFilterText;
	/// <summary>
	/// Index 0 means no level filter; every other entry must parse as an int, or
	/// RefreshAxieSelectionList throws.
	/// </summary>
	public int levelFilterIndex;
	public string[] levelFilters;

	/// <summary>
	/// True while a new team is being built: it makes SaveCurrentEditTeam create instead of update,
	/// and makes CheckSlots show cancel instead of change-team and revert.
	/// </summary>
	public bool isCreate;

	public AxieTeamDetailsController teamDetailsController;

	/// <summary>
	/// Resets the edit team to the default team first, so index picks a slot of the default team
	/// rather than of unsaved edits.
	/// </summary>
	public void FromLobbyDisplayAxieDetail(int index) {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		LoadDefaultAxiesAsCurrentEditAxies();
		OpenAxieDetailSelectedByIndex(index);
	}

	/// <summary>
	/// index is a slot position; empty slots are passed as null entries so positions stay aligned.
	/// </summary>
	public void OpenAxieDetailSelectedByIndex(int index) {
		axieDetailsController.InitiateAxieUIList(GetSelectedAxieStates(), index, false);
		axieDetailsController.DisplayAxieDetailsPanel();
	}

	public void DisplayEditTeam() {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		editTeamRoot.SetActive(true);
	}

	public void CloseEditTeam() {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		HideEditTeam();
	}

	/// <summary>
	/// Only the slot UI is cleared when there are unsaved changes; the session's edit team is left
	/// as it is. The filter refresh then shows again the cards that clearing freed.
	/// </summary>
	public void HideEditTeam() {
		editTeamRoot.SetActive(false);

		if (AxieSessionHelper.IsCurrentEditTeamDirty()) {
			RemoveAllSelectedAxies();
		}
		RefreshAxieSelectionList();
	}

	public void RefreshAxieCards() {
		foreach (AxieSelectionController controller in axieSelectionControllers) {
			controller.RefreshAxie();
		}
		foreach (AxieSelectedController controller in axieSelectedControllers) {
			controller.RefreshAxie();
		}
	}

	/// <summary>
	/// Creates one unselected card per session axie under the root panel and gives each a
	/// back-reference to this controller. For 12 axies the counter reads "12 Axies".
	/// </summary>
	public void LoadSelectionAxies(){
		axieList = AxieSessionHelper.GetAxieList();
		axieSelectionControllers = new List<AxieSelectionController>();
		for (int i = 0; i < axieList.Count; i++) {
			GameObject axieObj = Instantiate(axieSelectionPrefab, axieSelectionRootPanel.transform.position, axieSelectionRootPanel.transform.rotation, axieSelectionRootPanel.transform);
			AxieSelectionController axieController = axieObj.GetComponent<AxieSelectionController>();
			axieController.SetAxie(axieList[i], i);
			axieController.SetSelected(false);
			axieController.editTeamController = this;
			axieSelectionControllers.Add(axieController);
		}
		countText.text = axieList.Count.ToString () + " Axies";
	}

	/// <summary>
	/// Each field holds three comma-separated "null" entries, one per slot.
	/// HandleCreateTeamSelected sets isCreate before calling this.
	/// </summary>
	public void LoadCreateNewTeamAsCurrentEditAxies() {
		TeamSetupObj teamSetup = new TeamSetupObj();
		teamSetup.axieIds = "null,null,null";
		teamSetup.primalCoreIds = "null,null,null";
		teamSetup.metaIds = "null,null,null";
		teamSetup.configs = "null,null,null";
		teamSetup.skills = "null,null,null";

		AxieSessionHelper.SetCurrentEditTeam(teamSetup);
		LoadCurrentEditTeamAxies();
	}

	public void LoadDefaultAxiesAsCurrentEditAxies() {
		isCreate = false;
		AxieSessionHelper.SetCurrentEditTeam(AxieSessionHelper.GetDefaultTeam());
		LoadCurrentEditTeamAxies();
	}

	/// <summary>
	/// Restores the snapshot kept for the revert button and rebuilds the slots from it.
	/// </summary>
	public void LoadRevertAxiesAsCurrentEditAxies() {
		AxieSessionHelper.SetCurrentEditTeam(AxieSessionHelper.GetRevertEditTeam());
		LoadCurrentEditTeamAxies();
	}

	/// <summary>
	/// Clears every slot, then places the team's axies through SelectAxie without marking changes.
	/// SelectAxie always fills the first empty slot, so unknown axies do not leave gaps. For
	/// example, team [A, unknown, C] ends as slot 0 = A, slot 1 = C, and slot 2 empty.
	/// </summary>
	public void LoadCurrentEditTeamAxies() {
		RemoveAllSelectedAxies();

		List<Axie> axieList = AxieSessionHelper.GetCurrentEditTeamAxies();
		if (axieList != null) {
			for (int i = 0; i < axieSelectedControllers.Count; i++) {
				AxieSelectedController selectedController = axieSelectedControllers[i];
				if (i < axieList.Count) {
					Axie axie = axieList[i];

					int axieIndex = GetAxieIndex(axie);
					if (axieIndex > -1) {
						SelectAxie(axie, axieIndex, false);
					}
					else {
						selectedController.RemoveSelection();
					}

				}
				else {
					selectedController.RemoveSelection();
				}

				// RemoveAxie uses this slotIndex to reset the session's skill and meta for the
				// slot.
				selectedController.slotIndex = i;
				selectedController.editTeamController = this;
			}

			// Writes the possibly shifted slot order back, so the session matches what the slots
			// show.
			MergeAxiesIntoCurrentEditTeam();
		}

		CheckSlots();
		RefreshAxieSelectionList();
		RefreshTeam();
		ReloadPrimalCoreEffects();
	}

	/// <summary>
	/// An empty slot is written as "null", in the same form as the placeholders of a new team.
	/// </summary>
	public void MergeAxiesIntoCurrentEditTeam() {
		for (int i = 0; i < axieSelectedControllers.Count; i++) {
			AxieSelectedController selectedController = axieSelectedControllers[i];
			string axieId = "null";
			if (selectedController.selected) {
				axieId = selectedController.axieRef.id;
			}
			AxieSessionHelper.SetCurrentEditTeamAxie(i, axieId);
		}
	}

	/// <summary>
	/// Unmarks the card each slot points to through its stored axieIndex. The session's edit team
	/// is not changed here.
	/// </summary>
	public void RemoveAllSelectedAxies() {
		foreach (AxieSelectedController selectedController in axieSelectedControllers) {
			selectedController.RemoveSelection();
			axieSelectionControllers[selectedController.axieIndex].SetSelected(false);
		}
	}

	/// <summary>
	/// Finds the card whose axie has the same id, and returns null if no card matches.
	/// </summary>
	AxieState GetAxieState(Axie axie) {
		foreach (AxieSelectionController selectionController in axieSelectionControllers) {
			if (selectionController.axieRef.id.Equals(axie.id)) {
				return selectionController.axieStateRef;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns -1 for a null axie or for an id with no card; LoadCurrentEditTeamAxies then leaves
	/// the slot empty.
	/// </summary>
	int GetAxieIndex(Axie axie) {
		if (axie != null) {
			foreach (AxieSelectionController selectionController in axieSelectionControllers) {
				if (selectionController.axieRef.id.Equals(axie.id)) {
					return selectionController.axieIndex;
				}
			}
		}
		return -1;
	}

	public void ReloadTeamSkills() {
		RefreshTeam();
		CheckSlots();
	}

	/// <summary>
	/// Metas are given to slots by list position, so entry i goes to slot i.
	/// </summary>
	public void ReloadMetaEffects() {
		List<MetaObj> metaObjList = AxieSessionHelper.GetCurrentEditTeamMetas();

		for (int i = 0; i < metaObjList.Count; i++) {
			axieSelectedControllers[i].SetMeta(metaObjList[i]);
		}

		RefreshTeam();
		CheckSlots();
	}

	/// <summary>
	/// Primal cores are given to slots by list position. Unlike ReloadMetaEffects, this does not
	/// refresh the team summary.
	/// </summary>
	public void ReloadPrimalCoreEffects() {
		List<PrimalCoreObj> primalCoreObjList = AxieSessionHelper.GetCurrentEditTeamPrimalCores();

		for (int i = 0; i < primalCoreObjList.Count; i++) {
			axieSelectedControllers[i].SetPrimalCore(primalCoreObjList[i]);
		}

		CheckSlots();
	}

	public void LoadCurrentEditAxiesAndDisplayUI() {
		LoadDefaultAxiesAsCurrentEditAxies();
		DisplayEditTeam();
	}

	/// <summary>
	/// Wraps forward: with four entries, index 3 becomes 0, which turns the class filter off.
	/// </summary>
	public void NextClassFilter() {
		MasterAudio.PlaySoundAndForget("ButtonClick");

		classFilterIndex++;
		if (classFilterIndex >= classFilters.Length) {
			classFilterIndex = 0;
		}

		classFilterText.text = classFilters[classFilterIndex];
		RefreshAxieSelectionList();
	}

	/// <summary>
	/// Wraps backward: index 0 becomes the last entry.
	/// </summary>
	public void PrevClassFilter() {
		MasterAudio.PlaySoundAndForget("ButtonClick");

		classFilterIndex--;
		if (classFilterIndex < 0) {
			classFilterIndex = classFilters.Length - 1;
		}

		classFilterText.text = classFilters[classFilterIndex];
		RefreshAxieSelectionList();
	}

	/// <summary>
	/// Same wrap as NextClassFilter, applied to the level filters.
	/// </summary>
	public void NextLevelFilter() {
		MasterAudio.PlaySoundAndForget("ButtonClick");

		levelFilterIndex++;
		if (levelFilterIndex >= levelFilters.Length) {
			levelFilterIndex = 0;
		}

		levelFilterText.text = levelFilters[levelFilterIndex];
		RefreshAxieSelectionList();
	}
	
	/// <summary>
	/// Same wrap as PrevClassFilter, applied to the level filters.
	/// </summary>
	public void PrevLevelFilter() {
		MasterAudio.PlaySoundAndForget("ButtonClick");

		levelFilterIndex--;
		if (levelFilterIndex < 0) {
			levelFilterIndex = levelFilters.Length - 1;
		}

		levelFilterText.text = levelFilters[levelFilterIndex];
		RefreshAxieSelectionList();
	}

	/// <summary>
	/// A card is shown only if it is not in a slot, passes the class and level filters when they
	/// are on, and is not a starter axie while starters are hidden. Every hidden card is
	/// deactivated rather than removed.
	/// </summary>
	public void RefreshAxieSelectionList() {
		StarterAxies starterAxies = AxieDatabaseHelper.GetStarterAxies();
		bool showStarterAxies = AxieSessionHelper.GetShowStarterAxies();

		filteredAxieList = new List<Axie>();
		foreach (AxieSelectionController axieController in axieSelectionControllers) {
			bool isAdd = true;
			Axie axie = axieController.axieRef;
			if (axieController.selected) {
				isAdd = false;
			}

			if (isAdd) {
				if (classFilterIndex > 0) {
					// Both sides are upper-cased, so a filter entry "Beast" matches an axie class
					// named Beast.
					string filterClass = classFilters[classFilterIndex].ToUpper();
					string axieClass = axie.axieBase.axieClass.ToString().ToUpper();
					if (!filterClass.Equals(axieClass)) {
						isAdd = false;
					}
				}
			}

			if (isAdd) {
				if (levelFilterIndex > 0) {
					// For example, the entry "5" keeps only axies whose level is exactly 5.
					int filterLevel = int.Parse(levelFilters[levelFilterIndex]);
					int axieLevel = axie.level;

					if (!filterLevel.Equals(axieLevel)) {
					isAdd = false;
					}
				}
			}

			bool isStarterAxie = AxieDatabaseHelper.IsStarterAxie(axieController.axieRef.id);
			if (isAdd) {
				if (isStarterAxie) {
					if (!showStarterAxies) {
						isAdd = false;
					}
				}
			}

			if (isAdd) {
				filteredAxieList.Add(axie);
				axieController.SetActive(true);
			}
			else {
				axieController.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Puts the axie into the first empty slot and marks its card selected. axieSlotIndex counts
	/// the filled slots skipped, so slots [A, empty, C] give index 1, and with setDirty the session
	/// records the id there. The refresh steps that follow update buttons, the card list, primal
	/// cores and the summary.
	/// </summary>
	public void SelectAxie(Axie axie, int axieIndex, bool setDirty) {
		int axieSlotIndex = 0;
		foreach (AxieSelectedController selectedController in axieSelectedControllers) {
			if (!selectedController.selected) {
				selectedController.SetSelection(axie, axieIndex);
				axieSelectionControllers[axieIndex].SetSelected(true);
				break;
			}
			axieSlotIndex++;
		}

		if (setDirty) {
			AxieSessionHelper.SetCurrentEditTeamAxie(axieSlotIndex, axie.id);
		}

		CheckSlots();
		RefreshAxieSelectionList();
		ReloadPrimalCoreEffects();
		RefreshTeam();
	}

	/// <summary>
	/// Finds the slot holding an axie equal to this one, empties it, unmarks its card, and resets
	/// the session's skill and meta for that slot. axieSlotIndex stops at the matching slot, so the
	/// "null" write with setDirty goes to that same slot.
	/// </summary>
	public void RemoveAxie(Axie axie, bool setDirty) {
		int axieSlotIndex = 0;
		foreach (AxieSelectedController selectedController in axieSelectedControllers) {
			if (selectedController.selected) {
				if (selectedController.GetAxie().Equals(axie)) {
					selectedController.RemoveSelection();
					axieSelectionControllers[selectedController.axieIndex].SetSelected(false);
					AxieSessionHelper.ResetCurrentEditTeamSkill(selectedController.slotIndex);
					AxieSessionHelper.ResetCurrentEditTeamMeta(selectedController.slotIndex);

					break;
				}
			}
			axieSlotIndex++;
		}

		if (setDirty) {
			AxieSessionHelper.SetCurrentEditTeamAxie(axieSlotIndex, "null");
		}

		CheckSlots();
		RefreshAxieSelectionList();
		RefreshTeam();
	}

	/// <summary>
	/// With three or more filled slots, every card becomes unselectable and confirm shows only if
	/// there are unsaved changes. With fewer, cards are selectable and confirm is hidden. Create
	/// mode shows cancel and hides revert and change-team; otherwise change-team shows, and revert
	/// shows only with unsaved changes.
	/// </summary>
	public void CheckSlots() {
		int selectedCount = 0;
		foreach (AxieSelectedController selectedController in axieSelectedControllers) {
			if (selectedController.selected) {
				selectedCount++;
			}
		}

		if (selectedCount >= 3) {
			foreach (AxieSelectionController axieController in axieSelectionControllers) {
				axieController.SetSelectable(false);
			}

			if (AxieSessionHelper.IsCurrentEditTeamDirty()) {
				confirmButton.gameObject.SetActive(true);
			}
			else {
				confirmButton.gameObject.SetActive(false);
			}
		}
		else {
			foreach (AxieSelectionController axieController in axieSelectionControllers) {
				axieController.SetSelectable(true);
			}
			confirmButton.gameObject.SetActive(false);
		}

		if (isCreate) {
			cancelButtonRoot.gameObject.SetActive(true);
			revertButton.gameObject.SetActive(false);

			changeTeamButtonRoot.gameObject.SetActive(false);
		}
		else {
			changeTeamButtonRoot.gameObject.SetActive(true);
			cancelButtonRoot.gameObject.SetActive(false);

			if (AxieSessionHelper.IsCurrentEditTeamDirty()) {
				revertButton.gameObject.SetActive(true);
			}
			else {
				revertButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reads the first three slot entries; an empty slot there is a null entry.
	/// </summary>
	public string[] GetSelectedAxieIds() {
		List<Axie> selectedAxieList = GetSelectedAxies();
		string[] axieIdList = new string[3];

		for (int i = 0; i < 3; i++) {
			axieIdList[i] = selectedAxieList[i].id;
		}
		return axieIdList;
	}

	public void RefreshTeam() {
		teamDetailsController.PopulateTeamDetails(GetSelectedAxies());
	}

	/// <summary>
	/// Adds one entry per slot, null for an empty one, so list positions equal slot indexes.
	/// </summary>
	public List<Axie> GetSelectedAxies() {
		List<Axie> axieList = new List<Axie>();
		foreach (AxieSelectedController selectedController in axieSelectedControllers) {
			if (selectedController.selected) {
				axieList.Add(selectedController.GetAxie());
			}
			else {
				axieList.Add(null);
			}
		}
		return axieList;
	}

	/// <summary>
	/// Opens the equipment panel on all slot states, starting at the slot that holds this axie.
	/// </summary>
	public void OpenAxieEquipment(AxieState axieState) {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		axieEquipmentController.InitiateAxieUIList(
			GetSelectedAxieStates(),
			GetSelectedCharsIndex(axieState.axie));

		axieEquipmentController.DisplayAxieEquipmentPanel();
	}

	/// <summary>
	/// Finds the state by id; if several cards match, the last one wins. If none match, the list
	/// passed on holds a single null.
	/// </summary>
	public void OpenAxieDetailSingle(string axieId) {
		AxieState axieState = null;
		foreach (AxieSelectionController axieController in axieSelectionControllers) {
			if (axieController.axieRef.id.Equals(axieId)) {
				axieState = axieController.axieStateRef;
			}
		}

		MasterAudio.PlaySoundAndForget("ButtonClick");
		List<AxieState> axieStates = new List<AxieState>();
		axieStates.Add(axieState);

		axieDetailsController.InitiateAxieUIList(axieStates, 0, false);
		axieDetailsController.DisplayAxieDetailsPanel();
	}

	public void OpenAxieDetailSingle(AxieState axieState) {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		List<AxieState> axieStates = new List<AxieState>();
		axieStates.Add(axieState);

		axieDetailsController.InitiateAxieUIList(axieStates, 0, false);
		axieDetailsController.DisplayAxieDetailsPanel();
	}

	/// <summary>
	/// Before opening, copies the session's stored skill choice for each part into the part. Each
	/// choice is a string whose first character is the set index and second is the skill index, so
	/// "12" selects set 1, skill 2.
	/// </summary>
	public void OpenAxieDetailSelected(AxieState axieState) {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		int charsIndex = GetSelectedCharsIndex(axieState.axie);
		Axie axie = axieState.axie;
		for (int i = 0; i < axie.parts.Length; i++) {
			Part part = axie.parts[i];
			string skillData = AxieSessionHelper.GetCurrentEditTeamSkillBySlotAndPartIndex(charsIndex, i);

			int setIndex = int.Parse(skillData.Substring(0, 1));
			int skillIndex = int.Parse(skillData.Substring(1, 1));

			part.SetSkillSelection(setIndex, skillIndex);
		}

		axieDetailsController.InitiateAxieUIList(GetSelectedAxieStates(), charsIndex, false);
		axieDetailsController.DisplayAxieDetailsPanel();
	}

	/// <summary>
	/// The start position is the axie's place in the filtered list, which is -1 when the axie is
	/// filtered out or already in a slot.
	/// </summary>
	public void OpenAxieDetailSelection(AxieState axieState, bool isSelectable) {
		MasterAudio.PlaySoundAndForget("ButtonClick");

		axieDetailsController.InitiateAxieUIList(GetFilteredAxieStates(), GetFilteredAxieIndex(axieState.axie), isSelectable);
		axieDetailsController.DisplayAxieDetailsPanel();
	}

	/// <summary>
	/// Follows the same rule as GetSelectedAxies, so the two lists line up slot by slot.
	/// </summary>
	public List<AxieState> GetSelectedAxieStates() {
		List<AxieState> axieList = new List<AxieState>();
		foreach (AxieSelectedController selectedController in axieSelectedControllers) {
			if (selectedController.selected) {
				axieList.Add(selectedController.GetAxieState());
			}
			else {
				axieList.Add(null);
			}
		}
		return axieList;
	}

	/// <summary>
	/// Matches by id over the slot list and returns the slot position, or -1 if no slot holds the
	/// axie.
	/// </summary>
	public int GetSelectedCharsIndex(Axie axie) {
		List<Axie> axieList = GetSelectedAxies();
		for (int i = 0; i < axieList.Count; i++) {
			if (axieList[i] != null) {
				if (axieList[i].id.Equals(axie.id)) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Keeps card order, the same order GetFilteredAxieSelectionControllers uses, so positions from
	/// GetFilteredAxieIndex point into this list.
	/// </summary>
	public List<AxieState> GetFilteredAxieStates() {
		List<AxieState> axieStateList = new List<AxieState>();
		foreach (AxieSelectionController axieController in axieSelectionControllers) {
			if (filteredAxieList.Contains(axieController.axieRef)) {
				axieStateList.Add(axieController.axieStateRef);
			}
		}
		return axieStateList;
	}

	int GetFilteredAxieIndex(Axie axie) {
		List<AxieSelectionController> filteredAxieSelectionControllerList = GetFilteredAxieSelectionControllers();
		for (int i = 0; i < filteredAxieSelectionControllerList.Count; i++) {
			if (filteredAxieSelectionControllerList[i].axieRef.id.Equals(axie.id)) {
				return i;
			}
		}
		return -1;
	}

	public List<AxieSelectionController> GetFilteredAxieSelectionControllers() {
		List<AxieSelectionController> axieList = new List<AxieSelectionController>();
		foreach (AxieSelectionController axieController in axieSelectionControllers) {
			if (filteredAxieList.Contains(axieController.axieRef)) {
				axieList.Add(axieController);
			}
		}
		return axieList;
	}

	/// <summary>
	/// Fills the filter arrays that the filter methods and RefreshAxieSelectionList index into.
	/// </summary>
	void Start() {
		classFilters = AxieDatabaseHelper.GetClassFilters();
		levelFilters = AxieDatabaseHelper.GetLevelFilters();
	}

	/// <summary>
	/// Opens the team popup with handlers for choosing a team, creating one and renaming one, and
	/// passes the current default team.
	/// </summary>
	public void ChangeTeam() {
		teamSelectController.DisplayTeamSelectionPopup(
			HandleChangeTeamSelected,
			HandleCreateTeamSelected,
			HandleSetTeamName,
			AxieSessionHelper.GetDefaultTeam(), false);
	}

	/// <summary>
	/// Asks the server to make the team chosen in the popup the default one;
	/// CheckSetDefaultTeamAndSetCurrentEditTeam handles the reply. isCreate is cleared as soon as
	/// the request is sent, not after the reply.
	/// </summary>
	public void HandleChangeTeamSelected() {
		TeamSetupObj teamSetup = AxieSessionHelper.GetSelectedTeam();

		string walletId = AxieSessionHelper.GetAccountWallet().id;

		SetTeamRequest request = new SetTeamRequest();
		SetTeamRequestData data = new SetTeamRequestData(walletId, teamSetup.id);
		request.data = data;

		axieLobbyController.DisplayConnecting();
		APIHelper.SetDefaultTeam(request, CheckSetDefaultTeamAndSetCurrentEditTeam);

		isCreate = false;
	}

	/// <summary>
	/// Renames the team in the session list and stores it as pending, then sends the rename;
	/// CheckSetTeamNameAndReload handles the reply.
	/// </summary>
	public void HandleSetTeamName(int teamIndex, string teamName) {
		TeamSetupObj teamSetup = AxieSessionHelper.GetTeamList()[teamIndex];
		teamSetup.teamName = teamName;

		string walletId = AxieSessionHelper.GetAccountWallet().id;
		AxieSessionHelper.SetUpdatedTeam(teamSetup);	// save pending team

		SetTeamNameRequest request = new SetTeamNameRequest();
		SetTeamNameRequestData data = new SetTeamNameRequestData(walletId, teamSetup.id, teamSetup.teamName);
		request.data = data;

		axieLobbyController.DisplayConnecting();
		APIHelper.SetTeamName(request, CheckSetTeamNameAndReload);
	}

	/// <summary>
	/// A resultCode of "0" means success. The popup is then reopened so it shows the new name.
	/// </summary>
	public void CheckSetTeamNameAndReload() {
		if (APIHelper.instance.setTeamNameResponse != null && APIHelper.instance.setTeamNameResponse.resultCode.Equals("0")) {
			AxieSessionHelper.GetUpdatedTeam();
			ChangeTeam();
			axieLobbyController.HideConnecting();
		}
		else {
			axieLobbyController.DisplayErrorPanel(APIHelper.instance.setTeamNameResponse.resultMessage, false);
		}
	}

	/// <summary>
	/// On success, records the new default id on the account wallet, makes the team the edit team,
	/// reloads the lobby, and rebuilds the slots from the new default.
	/// </summary>
	public void CheckSetDefaultTeamAndSetCurrentEditTeam() {
		if (APIHelper.instance.setDefaultTeamResponse != null && APIHelper.instance.setDefaultTeamResponse.resultCode.Equals("0")) {
			TeamSetupObj teamSetup = AxieSessionHelper.GetSelectedTeam();
			AxieSessionHelper.GetAccountWallet().accountWalletDefaultTeamId = teamSetup.id;
			AxieSessionHelper.SetCurrentEditTeam(teamSetup);
			axieLobbyController.LoadDefaultTeam();
			axieLobbyController.SyncLobbyUI();
			LoadDefaultAxiesAsCurrentEditAxies();
			axieLobbyController.HideConnecting();
		}
		else {
			axieLobbyController.DisplayErrorPanel(APIHelper.instance.setDefaultTeamResponse.resultMessage, false);
		}
	}

	public void HandleCreateTeamSelected() {
		isCreate = true;
		LoadCreateNewTeamAsCurrentEditAxies();
	}

	#region direct save

	/// <summary>
	/// Merges the slot ids first so the request carries what the slots currently show. isCreate
	/// picks a create request, which is chained to set the new team as default, or an update of the
	/// existing team.
	/// </summary>
	public void SaveCurrentEditTeam() {
		MasterAudio.PlaySoundAndForget("ButtonClick");
		MergeAxiesIntoCurrentEditTeam();

		// set account info
		string walletId = AxieSessionHelper.GetAccountWallet().id;

		TeamSetupObj teamSetup = AxieSessionHelper.GetCurrentEditTeam();
		if (isCreate) {
			CreateTeamRequest request = new CreateTeamRequest();
			CreateTeamRequestData data = new CreateTeamRequestData(
				walletId,
				teamSetup.axieIds, teamSetup.primalCoreIds, teamSetup.metaIds, teamSetup.configs, teamSetup.skills);
			request.data = data;

			axieLobbyController.DisplayConnecting();
			APIHelper.CreateTeam(request, CheckCreateResultAndSetDefaultTeam);
		} else {
			UpdateTeamRequest request = new UpdateTeamRequest();
			UpdateTeamRequestData data = new UpdateTeamRequestData(
				walletId, teamSetup.id,
				teamSetup.axieIds, teamSetup.primalCoreIds, teamSetup.metaIds, teamSetup.configs, teamSetup.skills);
			request.data = data;

			axieLobbyController.DisplayConnecting();
			APIHelper.UpdateTeam(request, CheckUpdateResultAndReload);
		}
	}

	/// <summary>
	/// A resultCode of "0" means the update succeeded; the account and lobby are then reloaded.
	/// </summary>
	public void CheckUpdateResultAndReload() {
		if (APIHelper.instance.updateTeamResponse != null && APIHelper.instance.updateTeamResponse.resultCode.Equals("0")) {
			axieLobbyController.RefreshAccountAndReloadLobby();
		}
		else {
			axieLobbyController.DisplayErrorPanel(APIHelper.instance.updateTeamResponse.resultMessage, false);
		}
	}

	/// <summary>
	/// On success, takes the new team's id from the reply and makes it the default team. isCreate
	/// is cleared so a later save updates the team instead of creating another one.
	/// </summary>
	public void CheckCreateResultAndSetDefaultTeam() {
		if (APIHelper.instance.createTeamResponse != null && APIHelper.instance.createTeamResponse.resultCode.Equals("0")) {
			TeamSetupObj teamSetup = APIHelper.instance.createTeamResponse.data;
			string walletId = AxieSessionHelper.GetAccountWallet().id;

			SetTeamRequest request = new SetTeamRequest();
			SetTeamRequestData data = new SetTeamRequestData(walletId, teamSetup.id);
			request.data = data;

			axieLobbyController.DisplayConnecting();
			isCreate = false;
			APIHelper.SetDefaultTeam(request, CheckSetDefaultTeamAndRefreshAccount);
		}
		else {
			axieLobbyController.DisplayErrorPanel(APIHelper.instance.createTeamResponse.resultMessage, false);
		}
	}

	/// <summary>
	/// A resultCode of "0" means the new team is now the default; the account and lobby are then
	/// reloaded.
	/// </summary>
	public void CheckSetDefaultTeamAndRefreshAccount() {
		if (APIHelper.instance.setDefaultTeamResponse != null && APIHelper.instance.setDefaultTeamResponse.resultCode.Equals("0")) {
			axieLobbyController.RefreshAccountAndReloadLobby();
		}
		else {
			axieLobbyController.DisplayErrorPanel(APIHelper.instance.setDefaultTeamResponse.resultMessage, false);
		}
	}

	#endregion

	#region init

	/// <summary>
	/// With unsaved changes, the player must confirm "DISCARD CHANGES?" before ChangeTeam runs;
	/// null is passed as the other action.
	/// </summary>
	public void InitiateChangeTeamPanel() {
		if (AxieSessionHelper.IsCurrentEditTeamDirty()) {
			MasterAudio.PlaySoundAndForget("ButtonClick");
			confirmationController.GetConfirmation("DISCARD CHANGES?", ChangeTeam, null);
		}
		else {
			ChangeTeam();
		}
	}

	/// <summary>
	/// With unsaved changes, the player must confirm before the screen closes; otherwise it closes
	/// at once.
	/// </summary>
	public void InitiateCloseEditTeamPanel() {
		if (AxieSessionHelper.IsCurrentEditTeamDirty()) {
			MasterAudio.PlaySoundAndForget("ButtonClick");
			confirmationController.GetConfirmation("DISCARD CHANGES?", CloseEditTeam, null);
		}
		else {
			CloseEditTeam();
		}
	}

	#endregion
}
