/*
 * Drives the lobby scene: on Start it checks the client settings, fetches the static base data
 * when the cached copy is older than the server's base version, then loads the player's account
 * wallet and fills every lobby panel from it. Most actions follow one pattern: a public Initiate
 * method shows the connecting overlay and sends an APIHelper request, and a callback reads the
 * matching response field on APIHelper.instance, where resultCode "0" means success. Any other
 * code usually leads back to the MainMenu scene. Account data is held in AxieSessionHelper, and
 * SyncLobbyUI redraws the lobby from it after each reload. While no request is pending, Update
 * polls a session-check deadline that re-validates the client version and access token.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using System;
using DarkTonic.MasterAudio;

public class AxieLobbyController : MonoBehaviour
{
    /// <summary>
    /// Minutes added to the account's last login time to get nextSessionCheckDate, the point at
    /// which Update starts a session re-check.
    /// </summary>
    public int sessionCheckMinutes = 1;
    /// <summary>
    /// Format used only to build the readable nextSessionCheckDateString alongside the numeric
    /// timestamp.
    /// </summary>
    public string customFormat = "yyyy-MM-dd HH:mm:ss";

    public RectTransform safeArea;
    public InfoPanelController infoPanelController;
    public AxieTransitionController axieTransitionController;
    public EditTeamController editTeamController;
    public PrimalCoreSelectController primalCoreSelectController;
    public AxieDetailsController axieDetailsController;
    public AxieStageSelectController axieStageSelectController;
    public InventoryController inventoryController;
    public ForgeController forgeController;
    public PrimalForgeController primalForgeController;
    public SpiritForgeController spiritForgeController;
    public ScrollForgeController scrollForgeController;
    public SpiritMorphController spiritMorphController;
    public MarketplaceSellController marketplaceSellController;
    public MarketplaceBuyController marketplaceBuyController;
    public ForgeModeSelectController forgeModeSelectController;
    public ShopController shopController;
    public DailyLoginController dailyLoginController;
    public QuestController questController;
    public TransfusionController transfusionController;
    public SpiritTempleController spiritTempleController;
    public ArenaModeSelectController arenaModeSelectController;
    public ObtainedController obtainedController;
    public LoadingController loadingController;
    public AirdropLeaderboardController airdropLeaderboardController;
    public ValorLeaderboardController valorLeaderboardController;
    public WildHuntLeaderboardController wildHuntLeaderboardController;
    public DojoChallengeLeaderboardController dojoChallengeLeaderboardController;
    public DojoManageController dojoManageController;
    public ArenaLeaderboardController arenaLeaderboardController;
    public WildExploreLeaderboardController wildExploreLeaderboardController;
    public ArenaHistoryController arenaHistoryController;
    public ArenaArmoryController arenaArmoryController;
    public PartSelectController partSelectController;
    public ProfileController profileController;
    public DojoModeSelectController dojoModeSelectController;
    public LabResearchController labResearchController;
    public NoticeBoardController noticeBoardController;
    public SeasonInfoController seasonInfoController;
    public MailboxController mailboxController;

    public SkillIndexController skillIndexController;
    public SeasonRewardController seasonRewardController;
    public LandExploreController landExploreController;
    
    public ConfirmationController confirmationController;
    
    public WebPanelController webPanelController;

    //task panel
    public GameObject connectingPanel;
    public Animation connectingAnimation;

    //error panel
    public GameObject errorPanel;
    public GameObject messagePanel;
    public GameObject voteUsPanel;
    public TextMeshProUGUI errorText;
    public TextMeshProUGUI messageTitleText;
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI roninAddress;
    public TextMeshProUGUI blessingButtonText;
    public CanvasGroup blessingButtonGroup;
    public GameObject blessingButtonRoot;
    public Image blessingImage;
    public Sprite blessingEnabledSprite;
    public Sprite blessingDisabledSprite;
    public TextMeshProUGUI blessingCountText;

    public Image[] axieImages;
    /// <summary>
    /// SyncLobbyUI indexes slots 0 to 2 of axieMixers and axieRoots, so both arrays need at least
    /// three elements.
    /// </summary>
    public AxieMixerController[] axieMixers;
    public GameObject[] axieRoots;
    public Image seasonScrollImage;
    public Image eventImage;

    public Image profileImage;
    public AxieMixerController profileAxieMixer;

    public GameObject teamError;
    public TextMeshProUGUI axieCount;
    public TextMeshProUGUI itemCount;
    public TextMeshProUGUI slpCount;
    public TextMeshProUGUI shardCount;
    public TextMeshProUGUI gemCount;
    public TextMeshProUGUI energyCount;
    public TextMeshProUGUI badgeCount;

    /// <summary>
    /// Team shown in the lobby's three axie slots; SyncLobbyUI reads it without a null check, so it
    /// must be set first by LoadDefaultTeam.
    /// </summary>
    public List<Axie> currAxieList;
    public ProfileIconBaseObj profileIcon;

    /// <summary>
    /// Once set, Update calls RefreshReceiveBlessingButton every frame so the countdown text keeps
    /// changing.
    /// </summary>
    public bool blessingCooldown = false;

    public GameObject enlistButton;

    /// <summary>
    /// Unix timestamp after which Update starts a session re-check; recomputed each time the
    /// account wallet is loaded.
    /// </summary>
    public long nextSessionCheckDate;
    /// <summary>
    /// Gate for the session check in Update; DisplayConnecting clears it and HideConnecting sets
    /// it, so no check starts while a request is pending.
    /// </summary>
    public bool shouldTrackSession = false;
    public string nextSessionCheckDateString;

    public string lastBlessingDateString;
    public string nextBlessingDateString;
    public string minContinueDateString;
    public string nowDateString;

    public GameObject inventoryButton;
    public GameObject laboratoryButton;
    public GameObject shopButton;
    public GameObject auctionButton;
    public GameObject forgeButton;
    public GameObject prayButton;
    public GameObject teamButton;
    public GameObject wildHuntButton;
    public GameObject dojoButton;
    public GameObject trainingButton;
    public GameObject arenaButton;
    public GameObject wildDiscoveryButton;
    public GameObject dailyLoginButton;
    public GameObject mailButton;
    public GameObject questButton;
    public GameObject eventButton;
    public GameObject eventScrollButton;
    public GameObject leaderboardButton;
    public GameObject honorPlateButton;
    public GameObject shardButton;
    public GameObject newsButton;
    public GameObject skillIndexButton;
    public GameObject seasonRewardButton;
    public GameObject valorBoardButton;

    public GameObject noticeBoardAlarm;
    public GameObject mailboxAlarm;
    public TextMeshProUGUI mailboxAlarmText;
    
    public GameObject axpBoostRoot;
    public TextMeshProUGUI axpBoostText;
    public GameObject xpBoostRoot;
    public TextMeshProUGUI xpBoostText;
    public GameObject shardBoostRoot;
    public TextMeshProUGUI shardBoostText;
    
    public GameObject tutorialHandPrefab;

    public void DisplayWebUrl(string url)
    {
        webPanelController.DisplayWebPanel(url);
    }

    /// <summary>
    /// Unlocks lobby buttons by the highest cleared stage; each button appears once its threshold
    /// is met. For example, with latestStageCleared 6, mail, wild hunt, team, shard, daily login,
    /// pray, quest, season reward, inventory, shop and laboratory show, while training, dojo, arena
    /// and every button at stage 10 stay hidden. Event and both valor buttons also need their
    /// AxieSessionHelper display flag. A negative value hides everything.
    /// </summary>
    public void DisplayButtonBasedOnStage()
    {

        int stageCleared = AxieSessionHelper.GetAccountWallet().AccountStat.latestStageCleared;

        bool mailDisp = stageCleared >= 0;
        bool wildHuntDisp = stageCleared >= 0;
        bool teamDisp = stageCleared >= 0;

        bool shardDisp = stageCleared >= 1;
        bool dailyDisp = stageCleared >= 1;

        bool prayDisp = stageCleared >= 2;
        bool questDisp = stageCleared >= 3;
        bool seasonSelectDisp = stageCleared >= 3;
        bool eventDisp = (stageCleared >= 3 && AxieSessionHelper.ShouldDisplayEvent());
        bool leaderboardDisp = (stageCleared >= 4 && AxieSessionHelper.ShouldDisplayValor());

        bool inventoryDisp = stageCleared >= 5;

        bool shopDisp = stageCleared >= 6;
        bool laboratoryDisp = stageCleared >= 6;

        bool trainingDisp = stageCleared >= 7;
        bool dojoDisp = stageCleared >= 7;
        bool plateDisp = stageCleared >= 7;

        bool arenaDisp = stageCleared >= 8;

        bool newsDisp = stageCleared >= 9;
        bool skillIndexDisp = stageCleared >= 9;

        bool valorBoardDisp = (stageCleared >= 10 && AxieSessionHelper.ShouldDisplayValor());
        bool forgeDisp = stageCleared >= 10;
        bool scrollDisp = stageCleared >= 10;
        bool discoveryDisp = stageCleared >= 10;
        bool auctionDisp = stageCleared >= 10;

        mailButton.SetActive(mailDisp);
        wildHuntButton.SetActive(wildHuntDisp);
        teamButton.SetActive(teamDisp);

        shardButton.SetActive(shardDisp);
        dailyLoginButton.SetActive(dailyDisp);

        blessingButtonRoot.SetActive(prayDisp);
        questButton.SetActive(questDisp);
        seasonRewardButton.SetActive(seasonSelectDisp);
        eventButton.SetActive(eventDisp);
        leaderboardButton.SetActive(leaderboardDisp);

        inventoryButton.SetActive(inventoryDisp);

        shopButton.SetActive(shopDisp);
        laboratoryButton.SetActive(laboratoryDisp);

        trainingButton.SetActive(trainingDisp);
        dojoButton.SetActive(dojoDisp);
        honorPlateButton.SetActive(plateDisp);

        arenaButton.SetActive(arenaDisp);

        newsButton.SetActive(newsDisp);
        skillIndexButton.SetActive(skillIndexDisp);

        valorBoardButton.SetActive(valorBoardDisp);
        forgeButton.SetActive(forgeDisp);
        eventScrollButton.SetActive(scrollDisp);
        wildDiscoveryButton.SetActive(discoveryDisp);
        auctionButton.SetActive(auctionDisp);
        
        // A player who has cleared no stage yet gets the tutorial hand spawned as a child of the
        // wild hunt button, so it follows that button.
        if (stageCleared == 0)
        {
            Instantiate(tutorialHandPrefab, wildHuntButton.transform.position, wildHuntButton.transform.rotation, wildHuntButton.transform);
        }
    }

    /// <summary>
    /// Resets the loading bar to 0 of 3 steps; InitiateGetAll then moves it to 1 or 2 depending on
    /// whether base data must be downloaded.
    /// </summary>
    public void DisplayLoadingScreen()
    {
        loadingController.SetLoadCount(0, 3);
    }

    public void InitiateLoading()
    {
        DisplayLoadingScreen();
        // Settings must arrive first, because the version, maintenance and base version checks
        // below all read the client settings they contain.
        APIHelper.ListSettings(CheckListSettingsAndGetAll);
    }

    /// <summary>
    /// Entry gate of the loading chain. A missing response does nothing, so the loading screen
    /// stays up. A non-zero result code, a client older than the minimum version or an active
    /// maintenance flag all return to the main menu.
    /// </summary>
    public void CheckListSettingsAndGetAll()
    {

        if (APIHelper.instance.listSettingsResponse != null)
        { 
            if (APIHelper.instance.listSettingsResponse.resultCode.Equals("0"))
            {
                // Stored before the getters below, which read their values from these settings.
                AxieSessionHelper.SetClientSettings(APIHelper.instance.listSettingsResponse.data.listClientSettings);

                int minVersion = AxieSessionHelper.GetClientMinVersion();
                int maintenanceFlag = AxieSessionHelper.GetMaintenanceFlag();
                // int.Parse needs Application.version to be a plain integer string; a dotted
                // version would throw FormatException here.
                int currentVersion = int.Parse(Application.version);
                
                // A local player preference of 1 under this key turns the maintenance flag off for
                // this device only.
                if (PlayerPrefs.HasKey("BYPASS_MAINTENANCE") && PlayerPrefs.GetInt("BYPASS_MAINTENANCE") == 1){
                    maintenanceFlag = 0;
                }

                if (currentVersion >= minVersion)
                {
                    if (maintenanceFlag == 1)
                    {
                        BackToLogin();
                    }
                    else
                    {
                        InitiateGetAll();
                    }
                } else
                {
                    BackToLogin();
                }
            }
            else
            {
                BackToLogin();
            }
        }
    }

    /// <summary>
    /// Picks the shorter loading path when the cached base data is current. Cached path: the bar is
    /// set to 2 of 3 and only the wallet fetch follows, which adds the last step. Fresh path: the
    /// bar is set to 1 of 3, GetAll downloads base data (step 2) and then the wallet (step 3).
    /// Either way LoadingIncCount sees finishLoading after the wallet arrives.
    /// </summary>
    public void InitiateGetAll()
    {
        int currentBaseVersion = AxieSessionHelper.GetClientBaseVersion();
        if (AxieSessionHelper.GetBaseLoadedVersion() >= currentBaseVersion)
        {
            loadingController.SetLoadCount(2, 3);
            // true is passed to GetAccountWallet here and in every other wallet fetch in this
            // class; HideProgress is given as the second callback.
            APIHelper.GetAccountWallet(AxieSessionHelper.GetAccountWallet().id, true, SetAccountWalletFullData, loadingController.HideProgress);
        }
        else
        {
            loadingController.SetLoadCount(1, 3);
            APIHelper.GetAll(SaveBaseGetAccountWalletFull, loadingController.SetDownloadProgress);
        }
    }

    /// <summary>
    /// Callback for GetAll: saves the base data, counts one loading step and records the client
    /// base version as loaded, so the next lobby load can skip the download.
    /// </summary>
    public void SaveBaseGetAccountWalletFull()
    {
        if (APIHelper.instance.getAllResponse != null && APIHelper.instance.getAllResponse.resultCode.Equals("0"))
        {
            AxieDatabaseHelper.SetGetAllData(APIHelper.instance.getAllResponse.data);
            LoadingIncCount();
            AxieSessionHelper.SetBaseLoadedVersion(AxieSessionHelper.GetClientBaseVersion());
            APIHelper.GetAccountWallet(AxieSessionHelper.GetAccountWallet().id, true, SetAccountWalletFullData, loadingController.HideProgress);
        }
        else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// Callback for the wallet fetch during the initial load: splits the wallet into the session's
    /// item, axie, team and profile icon lists, then sets the session deadline. For example, with
    /// sessionCheckMinutes 1 the deadline is one minute after lastLoginDate. LoadingIncCount runs
    /// last, because the player setup it may trigger reads these lists.
    /// </summary>
    public void SetAccountWalletFullData()
    {
        if (APIHelper.instance.getAccountWalletResponseWrapper != null
            && APIHelper.instance.getAccountWalletResponseWrapper.resultCode.Equals("0")
            && APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet != null)
        {
            AccountWalletObj accountWallet = APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet;
            AxieSessionHelper.SetAccountWallet(accountWallet);

            AxieSessionHelper.SetAccountItemsList(accountWallet.accountItems);
            AxieSessionHelper.SetAxieList(APIHelper.GetAxieListFromAccount(accountWallet.accountAxies));
            AxieSessionHelper.SetTeamList(accountWallet.accountTeams);
            AxieSessionHelper.SetAccountProfileIconList(accountWallet.accountProfileIcons);

            long lastLoginTimestamp = AxieSessionHelper.GetAccountWallet().AccountStat.lastLoginDate;
            nextSessionCheckDate = DateUtil.AddMinutesToUnixTimestamp(lastLoginTimestamp, sessionCheckMinutes);
            DateTime nextSessionCheckDateTime = DateUtil.UnixTimeStampToDateTime(nextSessionCheckDate);
            nextSessionCheckDateString = nextSessionCheckDateTime.ToString(customFormat);

            LoadingIncCount();
        }
        else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// Reloads the wallet without a scene change; used after blessings, dojo earnings and session
    /// re-checks. The overlay stays up until SetAccountWalletFullDataAndReloadLobby hides it.
    /// </summary>
    public void RefreshAccountAndReloadLobby()
    {
        DisplayConnecting();
        APIHelper.GetAccountWallet(AxieSessionHelper.GetAccountWallet().id, true, SetAccountWalletFullDataAndReloadLobby, loadingController.HideProgress);
    }

    /// <summary>
    /// Same wallet unpacking as SetAccountWalletFullData, but instead of counting a loading step it
    /// rebuilds the team and lobby UI in place. HideConnecting runs last, which turns session
    /// tracking back on with the new deadline.
    /// </summary>
    public void SetAccountWalletFullDataAndReloadLobby()
    {
        if (APIHelper.instance.getAccountWalletResponseWrapper != null
            && APIHelper.instance.getAccountWalletResponseWrapper.resultCode.Equals("0")
            && APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet != null)
        {
            AccountWalletObj accountWallet = APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet;
            AxieSessionHelper.SetAccountWallet(accountWallet);

            AxieSessionHelper.SetAccountItemsList(accountWallet.accountItems);
            AxieSessionHelper.SetAxieList(APIHelper.GetAxieListFromAccount(accountWallet.accountAxies));
            AxieSessionHelper.SetTeamList(accountWallet.accountTeams);
            AxieSessionHelper.SetAccountProfileIconList(accountWallet.accountProfileIcons);

            long lastLoginTimestamp = AxieSessionHelper.GetAccountWallet().AccountStat.lastLoginDate;
            nextSessionCheckDate = DateUtil.AddMinutesToUnixTimestamp(lastLoginTimestamp, sessionCheckMinutes);
            DateTime nextSessionCheckDateTime = DateUtil.UnixTimeStampToDateTime(nextSessionCheckDate);
            nextSessionCheckDateString = nextSessionCheckDateTime.ToString(customFormat);

            LoadDefaultTeam();
            SyncLobbyUI();
            editTeamController.HideEditTeam();
            HideConnecting();
        }
        else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// Arena history follows the same request and callback pattern as the leaderboards below; a
    /// failed fetch sends the player to the main menu, not to the error panel.
    /// </summary>
    public void InitiateGetArenaHistory()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetArenaHistory(SetGetArenaHistoryFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    public void SetGetArenaHistoryFinishLoading()
    {

        // The overlay is hidden before the history panel opens, so the panel isn't covered by it.
        if (APIHelper.instance.getArenaHistoryResponse != null && APIHelper.instance.getArenaHistoryResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            arenaHistoryController.LoadArenaHistory(APIHelper.instance.getArenaHistoryResponse.data);
            arenaHistoryController.DisplayArenaHistory();
        } else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// Each leaderboard button plays the click sound, shows the overlay and requests one board for
    /// this account; the matching Set...FinishLoading callback fills and opens its controller.
    /// </summary>
    public void InitiateGetAirdropLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetAirdropLeaderboard(SetGetAirdropLeaderboardFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    public void InitiateGetValorLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetValorLeaderboard(SetGetValorLeaderboardFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    public void InitiateGetLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetLeaderboard(SetGetLeaderboardFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    /// <summary>
    /// The leaderboard callbacks share one shape: on result code "0" they pass
    /// listAccountWallets.items to their controller and show it; otherwise they return to the main
    /// menu.
    /// </summary>
    public void SetGetAirdropLeaderboardFinishLoading()
    {

        if (APIHelper.instance.getAirdropLeaderboardResponse != null && APIHelper.instance.getAirdropLeaderboardResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            airdropLeaderboardController.LoadLeaderboard(APIHelper.instance.getAirdropLeaderboardResponse.data.listAccountWallets.items);
            airdropLeaderboardController.DisplayLeaderboard();
        }
        else
        {
            BackToLogin();
        }
    }

    public void SetGetValorLeaderboardFinishLoading()
    {

        if (APIHelper.instance.getValorLeaderboardResponse != null && APIHelper.instance.getValorLeaderboardResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            valorLeaderboardController.LoadLeaderboard(APIHelper.instance.getValorLeaderboardResponse.data.listAccountWallets.items);
            valorLeaderboardController.DisplayLeaderboard();
        }
        else
        {
            BackToLogin();
        }
    }

    public void SetGetLeaderboardFinishLoading()
    {

        if (APIHelper.instance.getLeaderboardResponse != null && APIHelper.instance.getLeaderboardResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            wildHuntLeaderboardController.LoadLeaderboard(APIHelper.instance.getLeaderboardResponse.data.listAccountWallets.items);
            wildHuntLeaderboardController.DisplayLeaderboard();
        }
        else
        {
            BackToLogin();
        }
    }

    public void InitiateGetDojoLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetDojoLeaderboard(SetGetDojoLeaderboardFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    public void SetGetDojoLeaderboardFinishLoading()
    {

        if (APIHelper.instance.getDojoLeaderboardResponse != null && APIHelper.instance.getDojoLeaderboardResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            dojoChallengeLeaderboardController.LoadLeaderboard(APIHelper.instance.getDojoLeaderboardResponse.data.listAccountWallets.items);
            dojoChallengeLeaderboardController.DisplayLeaderboard();
        }
        else
        {
            BackToLogin();
        }
    }

    public void InitiateGetWildExploreLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetExploreLeaderboard(SetGetExploreLeaderboardFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    public void SetGetExploreLeaderboardFinishLoading()
    {

        if (APIHelper.instance.getExploreLeaderboardResponse != null && APIHelper.instance.getExploreLeaderboardResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            wildExploreLeaderboardController.LoadLeaderboard(APIHelper.instance.getExploreLeaderboardResponse.data.listAccountWallets.items);
            wildExploreLeaderboardController.DisplayLeaderboard();
        }
        else
        {
            BackToLogin();
        }
    }

    public void InitiateGetArenaLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        DisplayConnecting();
        APIHelper.GetArenaLeaderboard(SetGetArenaLeaderboardFinishLoading, AxieSessionHelper.GetAccountWallet().id);
    }

    public void SetGetArenaLeaderboardFinishLoading()
    {

        if (APIHelper.instance.getArenaLeaderboardResponse != null && APIHelper.instance.getArenaLeaderboardResponse.resultCode.Equals("0"))
        {

            HideConnecting();

            arenaLeaderboardController.LoadLeaderboard(APIHelper.instance.getArenaLeaderboardResponse.data.listAccountWallets.items);
            arenaLeaderboardController.DisplayLeaderboard();
        }
        else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// HideConnecting runs first so the overlay doesn't hide the error; it also turns session
    /// tracking back on. showEnlist decides whether the enlist button is visible, and it is set to
    /// false explicitly so it doesn't carry over from an earlier call.
    /// </summary>
    public void DisplayErrorPanel(string errorMessage, bool showEnlist = false)
    {
        HideConnecting();
        errorText.text = errorMessage;
        errorPanel.SetActive(true);

        if (showEnlist)
        {
            enlistButton.SetActive(true);
        } else
        {
            enlistButton.SetActive(false);
        }
    }

    public void HideErrorPanel()
    {
        errorPanel.SetActive(false);
    }

    /// <summary>
    /// Like DisplayErrorPanel, hides the overlay first; the title and body are set before the panel
    /// is shown.
    /// </summary>
    public void DisplayMessagePanel(string title, string message)
    {
        HideConnecting();
        messageTitleText.text = title;
        messageText.text = message;
        messagePanel.SetActive(true);
    }

    public void HideMessagePanel()
    {
        messagePanel.SetActive(false);
    }

    /// <summary>
    /// Called once per finished loading step. After the step that fills the bar, it records the
    /// base version and runs InitiatePlayerAxies once to build the lobby.
    /// </summary>
    public void LoadingIncCount()
    {
        loadingController.IncreaseLoadCount(1);
        if (loadingController.finishLoading)
        {
            AxieSessionHelper.SetBaseLoadedVersion(AxieSessionHelper.GetClientBaseVersion());
            InitiatePlayerAxies();
        }
    }

    /// <summary>
    /// The collect timestamp is written before the request is sent, so it is updated even if the
    /// call fails.
    /// </summary>
    public void AttemptCollectAllGymEarning()
    {
        if (AxieSessionHelper.IsTimeToCollect())
        {
            AxieSessionHelper.SetLastCollectTimestamp(DateUtil.GetCurrentUnixTimestamp());
            DisplayConnecting();
            APIHelper.CollectAllGymEarning(AxieSessionHelper.GetAccountWallet().id, CheckCollectAllGymEarningAndDisplayObtained);
        }
    }

    /// <summary>
    /// On success, refreshes the dojo panel and reloads the account, then lists the shards and dojo
    /// points earned in the obtained panel. The last line runs in both branches; after a failure it
    /// is the only thing that happens.
    /// </summary>
    public void CheckCollectAllGymEarningAndDisplayObtained()
    {
        if (APIHelper.instance.collectAllGymEarningResponse != null && APIHelper.instance.collectAllGymEarningResponse.resultCode.Equals("0"))
        {

            GenericItemResponseData gymEarning = new GenericItemResponseData();
            dojoManageController.InitializeDojoManage();

            RefreshAccountAndReloadLobby();

            obtainedController.ResetObtainedList();

            obtainedController.SetShardObtained(APIHelper.instance.collectAllGymEarningResponse.data.shardEarned);
            obtainedController.SetDojoPointObtained(APIHelper.instance.collectAllGymEarningResponse.data.dojoPointEarned);

            obtainedController.SetTitle("Dojo Earning Collected");
            obtainedController.DisplayObtainedPanel();
        }

        HideConnecting();
    }

    /// <summary>
    /// Single setup pass after loading: the team and profile icon come first because SyncLobbyUI
    /// reads currAxieList and profileIcon. All sub-panels are then hidden or initialised, and
    /// session tracking is switched on before the stage-based buttons and the gym collection
    /// attempt.
    /// </summary>
    public void InitiatePlayerAxies()
    {
        LoadDefaultTeam();
        LoadProfileIcon();
        LoadStageSelection();
        editTeamController.LoadSelectionAxies();
        partSelectController.InitializePartSelectionAxies();
        editTeamController.HideEditTeam();
        profileController.HideProfileSelect();
        axieDetailsController.HideAxieDetailsPanel();
        partSelectController.HidePartSelectPanel();
        dojoModeSelectController.HideDojoModeSelect();
        shopController.HideShopPanel();
        shopController.HidePopup();
        inventoryController.HideInventoryPanel();
        forgeController.HideForgePanel();
        primalForgeController.HideForgePanel();
        spiritForgeController.HideSpiritForgePanel();
        scrollForgeController.HideForgePanel();
        spiritMorphController.HideSpiritMorphPanel();
        marketplaceBuyController.HideMarketplaceBuyMainPanel();
        marketplaceSellController.HideMarketplaceSellMainPanel();
        forgeModeSelectController.HideForgeModeSelect();
        labResearchController.HideLabResearch();
        labResearchController.InitiateLabResearch();
        transfusionController.InitiateTranfusion();
        spiritTempleController.InitiateSpiritTemple();
        SyncLobbyUI();
        shouldTrackSession = true;
        DisplayButtonBasedOnStage();
        SetSideButtonImages();
        AttemptCollectAllGymEarning();
    }

    /// <summary>
    /// Both images are optional; each is only assigned when its reference is set in the inspector.
    /// </summary>
    public void SetSideButtonImages()
    {
        if (seasonScrollImage != null)
        {
            seasonScrollImage.sprite = ResourceHelper.LoadItemSprite(AxieFormulaHelper.GetSeasonScrollType());
        }
        if (eventImage != null)
        {
              eventImage.sprite = ResourceHelper.LoadLandIconsSprite(AxieFormulaHelper.GetEventType());
        }
    }

    public void LoadStageSelection()
    {
        axieStageSelectController.InitializeStageSelect();
    }

    /// <summary>
    /// Uses the stored default team if there is one. RetrieveAxieByIdsOptional never returns null,
    /// so the fallback below runs only when there is no default team and currAxieList was never
    /// set.
    /// </summary>
    public void LoadDefaultTeam()
    {
        List<Axie> axieList = AxieSessionHelper.GetAxieList();
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        TeamSetupObj defaultTeamSetup = AxieSessionHelper.GetDefaultTeam();
        if (defaultTeamSetup != null)
        {
            currAxieList = RetrieveAxieByIdsOptional(defaultTeamSetup.axieIds.Split(","));
            AxieSessionHelper.SetCurrentEditTeam(defaultTeamSetup);
        }

        if (currAxieList == null)
        {
            DefaultAxieTeam(axieList);
        }
    }

    /// <summary>
    /// Lenient lookup: with fewer than three ids it returns an empty list; otherwise it keeps only
    /// the ids that resolve to owned axies. For example, ids a, b and x with x unknown give a
    /// two-axie list.
    /// </summary>
    public List<Axie> RetrieveAxieByIdsOptional(string[] axieIds)
    {
        List<Axie> teamAxieList = new List<Axie>();
        if (axieIds != null && axieIds.Length >= 3)
        {
            for (int i = 0; i < axieIds.Length; ++i)
            {
                Axie axie = AxieSessionHelper.GetAxieById(axieIds[i]);
                if (axie != null)
                {
                    teamAxieList.Add(axie);
                }
            }
        }
        return teamAxieList;
    }

    /// <summary>
    /// Strict lookup: returns null if there are fewer than three ids or if any id doesn't resolve,
    /// so ids a, b and x with x unknown give null rather than two axies.
    /// </summary>
    public List<Axie> RetrieveAxieByIds(string[] axieIds)
    {
        List<Axie> teamAxieList = new List<Axie>();
        if (axieIds != null && axieIds.Length >= 3)
        {
            for (int i = 0; i < axieIds.Length; ++i)
            {
                Axie axie = AxieSessionHelper.GetAxieById(axieIds[i]);
                if (axie != null)
                {
                    teamAxieList.Add(axie);
                } else
                {
                    return null;
                }
            }
        }
        else
        {
            return null;
        }
        return teamAxieList;
    }

    /// <summary>
    /// Builds a team from the first three owned axies; if the strict lookup fails, the lobby can't
    /// show a team and the player is sent back to the main menu.
    /// </summary>
    public void DefaultAxieTeam(List<Axie> axieList)
    {
        string[] axieIds = DefaultAxieIds(axieList);
        currAxieList = RetrieveAxieByIds(axieIds);
        if (currAxieList == null)
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// The array always has three slots; with fewer than three axies they stay null and nothing is
    /// saved to player preferences.
    /// </summary>
    public string[] DefaultAxieIds(List<Axie> axieList)
    {
        string[] axieIds = new string[3];
        if (axieList.Count >= 3)
        {
            axieIds[0] = axieList[0].id;
            axieIds[1] = axieList[1].id;
            axieIds[2] = axieList[2].id;
            AxieSessionHelper.SetPlayerPrefsAxieIds(axieIds);
        }
        return axieIds;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so any index of the global list can
    /// be picked; the list must not be empty.
    /// </summary>
    public static string GetRandomProfileIcon()
    {
        List<ProfileIconBaseObj> profileIcons = AxieDatabaseHelper.GetGlobalProfileIconList();
        int randIndex = UnityEngine.Random.Range(0, profileIcons.Count);
        return profileIcons[randIndex].profileIconId;
    }

    /// <summary>
    /// Keeps the stored icon when it exists in the icon database. If the stored id is empty or
    /// unknown, a random icon is chosen, saved locally and sent to the server, with the overlay
    /// shown until the update returns.
    /// </summary>
    public void LoadProfileIcon()
    {
        bool pickExisting = false;
        string profileIconId = AxieSessionHelper.GetProfileIconId();
        if (profileIconId == null || profileIconId.Equals(""))
        {
            profileIconId = GetRandomProfileIcon();
            pickExisting = true;
        }
        else
        {
            profileIcon = AxieDatabaseHelper.GetProfileIconById(profileIconId);
            if (profileIcon == null)
            {
                profileIconId = GetRandomProfileIcon();
                pickExisting = true;
            }
        }

        if (pickExisting)
        {
            profileIcon = AxieDatabaseHelper.GetProfileIconById(profileIconId);
            AxieSessionHelper.SetProfileIconId(profileIcon.profileIconId);
            DisplayConnecting();
            APIHelper.UpdateProfileIconId(AxieSessionHelper.GetAccountWallet().id, profileIcon.profileIconId, HideConnecting);
        }
    }

    /// <summary>
    /// Opens an external page in the browser and then leaves the lobby for the main menu.
    /// </summary>
    public void OpenEnlistAxie()
    {
        Application.OpenURL("https://www.axiequest.com/");
        BackToLogin();
    }

    /// <summary>
    /// Energy left is the limit minus the energy used today; for example, a limit of 20 with 5 used
    /// shows "15/20".
    /// </summary>
    public void UpdateEnergy()
    {
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        int dailyEnergyCount = accountWallet.AccountStat.dailyEnergyCount;
        int maxEnergy = accountWallet.energyLimit;
        int currentEnergy = maxEnergy - dailyEnergyCount;
        energyCount.text = (currentEnergy.ToString() + "/" + maxEnergy.ToString());
    }

    public void UpdateHonorPlates()
    {
        int authBadgeCount = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge);
        badgeCount.text = authBadgeCount.ToString();
    }

    public void UpdateGem()
    {
        gemCount.text = AxieSessionHelper.GetAccountWallet().gemAmount.ToString();
    }

    public void UpdateShard()
    {
        shardCount.text = AxieSessionHelper.GetAccountWallet().shardAmount.ToString();
    }

    /// <summary>
    /// Redraws the whole lobby from session data. currAxieList and profileIcon must already be set.
    /// Each of the three slots shows an axie if the team has one at that index; otherwise the slot
    /// is hidden. It then refreshes every sub-controller, so it is the one call to make after any
    /// change to account data.
    /// </summary>
    public void SyncLobbyUI()
    {
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        int playerAxieCount = AxieSessionHelper.GetAxieList().Count;
        int playerItemsCount = AxieSessionHelper.GetValidAccountItemsCount();

        playerName.text = accountWallet.nickname;
        roninAddress.text = accountWallet.roninAddress;

        for (int i = 0; i < 3; ++i)
        {
            if (i < currAxieList.Count)
            {
                axieMixers[i].axie = currAxieList[i];
                axieMixers[i].InitiateMix();
                axieRoots[i].SetActive(true);
            }
            else
            {
                axieRoots[i].SetActive(false);
            }
        }

        profileImage.sprite = ResourceHelper.LoadProfileIconSprite(profileIcon.profileIconId);
        profileImage.enabled = true;

        // The team warning shows whenever there is no default team or the default team is not
        // valid.
        if (AxieSessionHelper.GetDefaultTeam() != null && AxieSessionHelper.GetDefaultTeam().isValid)
        {
            teamError.SetActive(false);
        }
        else
        {
            teamError.SetActive(true);
        }

        // This counter is always set to zero here rather than read from the account.
        slpCount.text = "0";

        UpdateEnergy();
        UpdateHonorPlates();
        UpdateGem();
        UpdateShard();

        profileController.InitializeProfileSelection();
        dojoModeSelectController.PopulateDojoInfo();
        labResearchController.RefreshResearchStatus();
        // While the transfusion panel is open it is fully re-initialised; otherwise only
        // refreshed.
        if (transfusionController.transfusionPanel.activeSelf)
        {
            transfusionController.InitiateTranfusion();
        }
        else
        {
            transfusionController.RefreshTransfusionPanel();
        }
        spiritTempleController.InitiateSpiritTemple();
        shopController.InitializeShop();
        dailyLoginController.InitializeDailyLogin();
        questController.InitializeQuest();
        inventoryController.InitializeInventory();
        forgeController.InitializeForge();
        primalForgeController.InitializeForge();
        spiritForgeController.InitiateSpiritForge();
        scrollForgeController.InitializeForge();
        spiritMorphController.InitializeSpiritMorphAxies();
        marketplaceSellController.InitializeMarketplaceSell();
        marketplaceBuyController.RefreshStickyItem();
        arenaModeSelectController.PopulateArenaInfo();
        arenaArmoryController.InitializeArenaArmory();
        axieStageSelectController.RefreshStartButton();
        seasonRewardController.InitializeSeasonReward();
        landExploreController.UpdateExploreInfo();
        RefreshReceiveBlessingButton();

        noticeBoardController.InitiateNewsUIList(AxieDatabaseHelper.GetNewsList());
        mailboxController.InitiateMailboxUIList(AxieSessionHelper.GetAccountWallet().accountMails);

        RefreshNewsButtonAndAlarm();
        RefreshMailboxButtonAndAlarm();
        RefreshBoostStatus();

        // The edit team selection list is rebuilt only while it is open, so new axie data appears
        // right away.
        if (editTeamController.editTeamRoot.activeSelf)
        {
            editTeamController.RefreshAxieSelectionList();
        }
    }

    public void RefreshNewsButtonAndAlarm()
    {
        if (noticeBoardController.HasUnreadNews())
        {
            noticeBoardAlarm.SetActive(true);
        }
        else
        {
            noticeBoardAlarm.SetActive(false);
        }
    }

    public void RefreshMailboxButtonAndAlarm()
    {
        // The badge shows the number of uncollected mails and is hidden at zero.
        int uncollectedMail = mailboxController.GetUncollectedMailCount();
        if (uncollectedMail > 0)
        {
            mailboxAlarmText.text = uncollectedMail.ToString();
            mailboxAlarm.SetActive(true);
        }
        else
        {
            mailboxAlarm.SetActive(false);
        }
    }

    public void RefreshAxieData()
    {
        editTeamController.RefreshAxieCards();
    }

    /// <summary>
    /// Builds the arena request from the account id; CheckAndLoadArenaBattle stores the result and
    /// loads the battle scene.
    /// </summary>
    public void InitiateArena()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();

        InitiateArenaRequest initiateArenaRequest = new InitiateArenaRequest();
        InitiateArenaRequestData initiateArenaRequestData = new InitiateArenaRequestData(accountWallet.id);
        initiateArenaRequest.data = initiateArenaRequestData;

        DisplayConnecting();
        APIHelper.InitiateArena(initiateArenaRequest, CheckAndLoadArenaBattle);
    }

    /// <summary>
    /// On success, the arena mode, battle session, both team profiles and modes are stored in the
    /// session before the Battle scene loads. If the response is null, neither branch runs and the
    /// overlay stays visible.
    /// </summary>
    public void CheckAndLoadArenaBattle()
    {
        if (APIHelper.instance.initiateArenaResponse != null)
        {
            if (APIHelper.instance.initiateArenaResponse.resultCode.Equals("0"))
            {
                AxieSessionHelper.SetArena();
                AxieSessionHelper.SetBattleSession(APIHelper.instance.initiateArenaResponse.data.battleSession);
                AxieSessionHelper.SetOffArenaProfile(APIHelper.instance.initiateArenaResponse.data.offTeamPlayer);
                AxieSessionHelper.SetDefArenaProfile(APIHelper.instance.initiateArenaResponse.data.defTeamPlayer);
                AxieSessionHelper.SetModes(APIHelper.instance.initiateArenaResponse.data.modes);
                LoadBattle();
            } else
            {
                DisplayErrorPanel(APIHelper.instance.initiateArenaResponse.resultMessage, false);
            }
        }
    }

    /// <summary>
    /// Solo dojo challenge for one axie against the selected training gym; it shares
    /// CheckAndLoadChallengeDojo with the team version below.
    /// </summary>
    public void InitiateChallengeDojoSolo(string axieId)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        GymObj traninngGym = AxieSessionHelper.GetTrainingGym();

        ChallengeDojoRequest challengeDojoRequest = new ChallengeDojoRequest();
        ChallengeDojoRequestData challengeDojoRequestData = new ChallengeDojoRequestData(accountWallet.id, traninngGym.id, axieId);
        challengeDojoRequest.data = challengeDojoRequestData;

        //hacky, set it here, should set it from response instead
        AxieSessionHelper.SetSoloAxieId(axieId);

        DisplayConnecting();
        APIHelper.ChallengeDojo(challengeDojoRequest, CheckAndLoadChallengeDojo);
    }

    public void InitiateChallengeDojo()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        GymObj traninngGym = AxieSessionHelper.GetTrainingGym();

        ChallengeDojoRequest challengeDojoRequest = new ChallengeDojoRequest();
        ChallengeDojoRequestData challengeDojoRequestData = new ChallengeDojoRequestData(accountWallet.id, traninngGym.id);
        challengeDojoRequest.data = challengeDojoRequestData;

        DisplayConnecting();
        APIHelper.ChallengeDojo(challengeDojoRequest, CheckAndLoadChallengeDojo);
    }

    /// <summary>
    /// On success, the returned gym goes through FetchDatabase as a one-element list and is stored
    /// as the training gym. The offence team and modes are saved before the Battle scene loads. A
    /// failed result shows the server message in the error panel.
    /// </summary>
    public void CheckAndLoadChallengeDojo()
    {
        if (APIHelper.instance.challengeDojoResponse != null)
        {
            if (APIHelper.instance.challengeDojoResponse.resultCode.Equals("0"))
            {

                //must set session first
                AxieSessionHelper.SetDojo();

                AxieSessionHelper.SetBattleSession(APIHelper.instance.challengeDojoResponse.data.battleSession);
                List<GymObj> gymList = new List<GymObj>();
                gymList.Add(APIHelper.instance.challengeDojoResponse.data.gym);
                AxieDatabaseHelper.FetchDatabase(gymList);
                AxieSessionHelper.SetTrainingGym(APIHelper.instance.challengeDojoResponse.data.gym);
                AxieSessionHelper.SetDojoOffTeam(APIHelper.instance.challengeDojoResponse.data.offTeam);
                AxieSessionHelper.SetModes(APIHelper.instance.challengeDojoResponse.data.modes);
                LoadBattle();
            } else
            {
                DisplayErrorPanel(APIHelper.instance.challengeDojoResponse.resultMessage, false);
            }
        }
    }

    /// <summary>
    /// Spar battles make no server request: the battle session is set to null. The gym is locked
    /// locally by setting its next challenge time to now plus challengeLock minutes; for example, a
    /// challengeLock of 30 locks it for thirty minutes from now.
    /// </summary>
    public void InitiateSparDojo()
    {
        AxieSessionHelper.SetSparDojo();
        GymObj currSelectedGym = AxieSessionHelper.GetTrainingGym();
        int challengeLockMinute = currSelectedGym.gymBaseObj.challengeLock;
        long currentTimeStamp = DateUtil.ConvertDateTimeToUnixTimestamp(DateTime.UtcNow);
        long lockedTimeStamp = DateUtil.AddMinutesToUnixTimestamp(currentTimeStamp, challengeLockMinute);
        currSelectedGym.nextChallengeDate = lockedTimeStamp;
        AxieSessionHelper.SetBattleSession(null);
        LoadBattle();
    }

    public void InitiateSparArena()
    {
        AxieSessionHelper.SetSparArena();
        AxieSessionHelper.SetBattleSession(null);
        LoadBattle();
    }

    /// <summary>
    /// With energy available, asks for confirmation only when the multiplier is above 1. With no
    /// energy the player must confirm a battle without rewards.
    /// </summary>
    public void AttemptInitiateBattle()
    {
        if (AxieSessionHelper.GetAvailableEnergy() > 0)
        {
            int battleMultiplier = GetMultiplier();
            if (battleMultiplier > 1)
            {
                confirmationController.GetConfirmation("Battle with Multiplier x" + battleMultiplier.ToString() + "?", InitiateBattle);
            }
            else
            {
                InitiateBattle();
            }
        } else
        {
            confirmationController.GetConfirmation("Proceed with no Rewards?", InitiateBattle);
        }
    }

    /// <summary>
    /// The auto retry count is used only when premium auto battle is enabled; otherwise it is 1.
    /// The result is clamped between 1 and the available energy. For example, retry 5 with 3 energy
    /// gives 3. With 0 energy Mathf.Clamp returns the upper bound, so the result is 0.
    /// </summary>
    int GetMultiplier()
    {
        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();
        int multiplier = AxieSessionHelper.GetAutoRetry();

        AccountStatObj accountStat = accountWalletObj.AccountStat;

        int availableEnergy = AxieSessionHelper.GetAvailableEnergy();

        multiplier = (accountStat.autoBattlePremiumEnabled > 0 ? multiplier : 1);
        multiplier = Mathf.Clamp(multiplier, 1, availableEnergy);
        return multiplier;
    }

    /// <summary>
    /// The stage and multiplier are read when the request is sent, so a multiplier confirmed
    /// earlier is recomputed here.
    /// </summary>
    public void InitiateBattle()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        AxieStage battleStage = AxieSessionHelper.GetAxieStage();

        int multiplier = GetMultiplier();

        InitiateBattleRequest initiateBattleRequest = new InitiateBattleRequest();
        InitiateBattleRequestData initiateBattleRequestData = new InitiateBattleRequestData(accountWallet.id, battleStage.id, multiplier);
        initiateBattleRequest.data = initiateBattleRequestData;

        DisplayConnecting();
        APIHelper.InitiateBattle(initiateBattleRequest, CheckAndLoadBattle);
    }

    /// <summary>
    /// Turning session tracking off also stops Update from sending a new settings request on every
    /// frame once the check deadline has passed.
    /// </summary>
    public void DisplayConnecting()
    {
        connectingPanel.SetActive(true);
        connectingAnimation.Play("LoadingSpin");
        shouldTrackSession = false;
    }

    public void HideConnecting()
    {
        connectingPanel.SetActive(false);
        shouldTrackSession = true;
    }

    /// <summary>
    /// A successful response sets wild hunt mode and the battle session before the Battle scene
    /// loads; a failed one shows the server message in the error panel.
    /// </summary>
    public void CheckAndLoadBattle()
    {
        if (APIHelper.instance.initiateBattleResponse != null)
        {
            if (APIHelper.instance.initiateBattleResponse.resultCode.Equals("0"))
            {
                //set auto retry to 0
                AxieSessionHelper.SetAutoRetry(0);

                AxieSessionHelper.SetWildHunt();
                AxieSessionHelper.SetBattleSession(APIHelper.instance.initiateBattleResponse.data.battleSession);
                LoadBattle();
            }
            else
            {
                HideConnecting();
                DisplayErrorPanel(APIHelper.instance.initiateBattleResponse.resultMessage, false);
            }
        }
    }

    public void LoadBattle()
    {
        axieTransitionController.LoadScene("Battle");
    }

    /// <summary>
    /// Setting the loaded base version to -1 makes the check in InitiateGetAll fail for any
    /// non-negative client base version, so reloading the Lobby scene downloads the base data
    /// again.
    /// </summary>
    public void ReloadLobby()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        AxieSessionHelper.SetBaseLoadedVersion(-1);
        axieTransitionController.LoadScene("Lobby");
    }

    public void BackToLogin()
    {
        axieTransitionController.LoadScene("MainMenu");
    }

    /// <summary>
    /// Stretches the panel over its parent with a 100-unit inset on the left and right and none on
    /// top or bottom.
    /// </summary>
    public void SetSafeArea()
    {
        safeArea.anchorMin = new Vector2(0f, 0f);
        safeArea.anchorMax = new Vector2(1f, 1f);
        safeArea.offsetMin = new Vector2(100f, 0f);
        safeArea.offsetMax = new Vector2(-100f, 0f);
    }

    public void SetNoSafeArea()
    {
        safeArea.anchorMin = new Vector2(0f, 0f);
        safeArea.anchorMax = new Vector2(1f, 1f);
        safeArea.offsetMin = new Vector2(0f, 0f);
        safeArea.offsetMax = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Frees assets left over from the previous scene and keeps the device screen from dimming
    /// while the lobby is open.
    /// </summary>
    void Awake()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();

        if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        SetNoSafeArea();

        // Time.timeScale persists across scene loads, so it is reset here to whatever value an
        // earlier scene left.
        Time.timeScale = 1;

        // Only a logged-in session starts the loading chain; otherwise the lobby leaves for the
        // main menu.
        if (AxieSessionHelper.instance.loggedIn)
        {
            DisplayLoadingScreen();
            InitiateLoading();

        } else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// Adds up the boost from an active blessing and from each timed boost whose end time is still
    /// in the future. The {0:0%} format scales by 100, so a total of 0.25 shows as "+25%". A root
    /// is only switched on here; a zero total leaves it as it was.
    /// </summary>
    public void RefreshBoostStatus()
    {
        AtiaBlessingStatusObj blessingStatus = AxieSessionHelper.GetAccountWallet().blessingStatus;
        AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;

        float axpBoost = 0;
        float expBoost = 0;
        float shardBoost = 0;

        if (blessingStatus.currentlyActivated)
        {
            // The blessing streak adds to the axp boost only when this formula flag is on; the
            // shard boost from the streak always applies while the blessing is active.
            if (AxieFormulaHelper.GetBoosAxpAtia())
            {
                axpBoost += BoostHelper.GetAxpBoost(blessingStatus.streak);
            }
            shardBoost += BoostHelper.GetShardBoost(blessingStatus.streak);
        }

        long currentTimestamp = DateUtil.GetCurrentUnixTimestamp();

        if (accountStat.expBoostEndDate > currentTimestamp && accountStat.expMultiplier > 0)
        {
            expBoost += accountStat.expMultiplier;
        }
        if (accountStat.axpBoostEndDate > currentTimestamp && accountStat.axpMultiplier > 0)
        {
            axpBoost += accountStat.axpMultiplier;
        }
        if (accountStat.shardBoostEndDate > currentTimestamp && accountStat.shardMultiplier > 0)
        {
            shardBoost += accountStat.shardMultiplier;
        }

        if (axpBoost > 0)
        {
            axpBoostText.text = string.Format("+{0:0%}", axpBoost);
            axpBoostRoot.SetActive(true);
        }

        if (shardBoost > 0)
        {
            shardBoostText.text = string.Format("+{0:0%}", shardBoost);
            shardBoostRoot.SetActive(true);
        }

        if (expBoost > 0)
        {
            xpBoostText.text = string.Format("+{0:0%}", expBoost);
            xpBoostRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Season info is shown only from stage 10 on and hidden below that; Update calls this every
    /// frame while any season exists.
    /// </summary>
    public void RefreshSeasonInfo()
    {
        if (AxieSessionHelper.GetAccountWallet().AccountStat.latestStageCleared >= 10)
        {
            seasonInfoController.RefreshSeasonInfo();
        } else
        {
            seasonInfoController.HideSeasonInfo();
        }
    }

    /// <summary>
    /// Sets the pray button to one of three states. It is enabled when a blessing is available, or
    /// when the blessing is active and its next time has passed. It shows a countdown when active
    /// but not yet due; for example, 90 minutes left shows the short duration text and sets
    /// blessingCooldown. Otherwise it shows "Not Active". The streak count is shown in every state.
    /// </summary>
    public void RefreshReceiveBlessingButton()
    {
        AtiaBlessingStatusObj blessingStatus = AxieSessionHelper.GetAccountWallet().blessingStatus;
        long lastBlessing = blessingStatus.lastBlessingDate;
        long nextBlessing = blessingStatus.nextBlessingDate;

        int currentStreak  = blessingStatus.streak;

        if (!blessingStatus.blessingAvailable)
        {
            if (blessingStatus.currentlyActivated)
            {


                DateTime nextBlessingDateTime = DateUtil.UnixTimeStampToDateTime(nextBlessing);
                DateTime nowDateTime = DateTime.Now;
                if (nowDateTime > nextBlessingDateTime)
                {
                    blessingButtonGroup.alpha = 1f;
                    blessingButtonGroup.interactable = true;
                    blessingImage.sprite = blessingEnabledSprite;
                    blessingButtonText.text = "PRAY";
                    blessingCountText.text = currentStreak.ToString();
                }
                else
                {
                    TimeSpan durationTimeSpan = nextBlessingDateTime - nowDateTime;

                    blessingButtonGroup.alpha = 0.8f;
                    blessingButtonGroup.interactable = false;
                    blessingImage.sprite = blessingDisabledSprite;
                    blessingButtonText.text = DateUtil.GetDurationShort(durationTimeSpan);
                    blessingCooldown = true;
                    blessingCountText.text = currentStreak.ToString();
                }
            }
            else
            {
                blessingButtonGroup.alpha = 0.8f;
                blessingButtonGroup.interactable = false;
                blessingImage.sprite = blessingDisabledSprite;
                blessingButtonText.text = "Not Active";
                blessingCountText.text = currentStreak.ToString();

            }
        }
        else
        {
            blessingButtonGroup.alpha = 1f;
            blessingButtonGroup.interactable = true;
            blessingImage.sprite = blessingEnabledSprite;
            blessingButtonText.text = "PRAY";
            blessingCountText.text = currentStreak.ToString();
        }
    }


    public void InitiateReceiveBlessing()
    {
        DisplayConnecting();
        APIHelper.ReceiveBlessing(AxieSessionHelper.GetAccountWallet().id, ReceiveBlessingAndRefreshAccount);
    }

    /// <summary>
    /// On success, fills the obtained panel with the blessing's shards (only if above zero) and
    /// each audited item, looked up by its item base id, then reloads the account and opens the
    /// panel. On failure it shows the server message and still reloads the account.
    /// </summary>
    public void ReceiveBlessingAndRefreshAccount()
    {
        if (APIHelper.instance.receiveBlessingResponse != null)
        {
            if (APIHelper.instance.receiveBlessingResponse.resultCode.Equals("0"))
            {
                int shardQuantity = APIHelper.instance.receiveBlessingResponse.data.shardAudit.quantity;
                obtainedController.ResetObtainedList();

                if (shardQuantity > 0)
                {
                    obtainedController.SetShardObtained(shardQuantity);
                }

                for (int i = 0; i < APIHelper.instance.receiveBlessingResponse.data.accountItemAuditList.Count; ++i)
                {
                    AccountItemAuditObj accountItemAudit = APIHelper.instance.receiveBlessingResponse.data.accountItemAuditList[i];
                    ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseById(accountItemAudit.AccountItem.accountItemItemBaseId);
                    obtainedController.SetItemsObtained(itemBase, accountItemAudit.quantity);
                }

                RefreshAccountAndReloadLobby();
                obtainedController.DisplayObtainedPanel();
            }
            else
            {
                HideConnecting();
                DisplayErrorPanel(APIHelper.instance.receiveBlessingResponse.resultMessage, false);
                RefreshAccountAndReloadLobby();
            }
        }
    }

    /// <summary>
    /// The session check fires only while the app is focused and no request is pending. The first
    /// frame past the deadline shows the overlay, which clears shouldTrackSession, so only one
    /// settings request is sent.
    /// </summary>
    void Update()
    {
        if (shouldTrackSession == true && Application.isFocused)
        {
            DateTime nowDate = DateTime.Now;
            DateTime trackingSessionDate = DateUtil.UnixTimeStampToDateTime(nextSessionCheckDate);
            if (nowDate >= trackingSessionDate)
            {
                DisplayConnecting();
                APIHelper.ListSettings(CheckListSettingsAndContinue);
            }
        }

        if (blessingCooldown)
        {
            RefreshReceiveBlessingButton();
        }

        if (AxieDatabaseHelper.GetSeasonList().Count > 0)
        {
            RefreshSeasonInfo();
        }
    }

    /// <summary>
    /// Mid-session re-check: only the minimum version is compared here, and the maintenance flag is
    /// not read. A passing version goes on to token verification; anything else returns to the main
    /// menu.
    /// </summary>
    public void CheckListSettingsAndContinue()
    {

        if (APIHelper.instance.listSettingsResponse != null && APIHelper.instance.listSettingsResponse.resultCode.Equals("0"))
        {
            int minVersion = APIHelper.instance.listSettingsResponse.data.listClientSettings.GetIntValue(ClientSettingConstants.MIN_VERSION);

            int currentVersion = int.Parse(Application.version);

            if (currentVersion >= minVersion)
            {
                RefreshSession();
            }
            else
            {
                BackToLogin();
            }
        }
        else
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// An empty or missing access token ends the session; otherwise the token is checked with the
    /// server before the account is reloaded.
    /// </summary>
    public void RefreshSession()
    {
        string accessToken = AxieSessionHelper.GetAccessToken();
        if (accessToken != null && accessToken.Length > 0)
        {
            APIHelper.GetAccountByToken(accessToken, CheckVerifyTokenResult);
        }
        else
        {
            BackToLogin();
        }
    }

    public void DisplayVoteUsPanel()
    {
        voteUsPanel.SetActive(true);
    }

    public void CloseVoteUsPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        voteUsPanel.SetActive(false);
    }

    /// <summary>
    /// Both vote choices store 1 under this key, which stops CheckDisplayVoteUs from showing the
    /// panel again on this device.
    /// </summary>
    public void VoteLater()
    {
        PlayerPrefs.SetInt("vote_us_clicked", 1);
        CloseVoteUsPanel();
    }

    public void VoteNow()
    {
        PlayerPrefs.SetInt("vote_us_clicked", 1);
        CloseVoteUsPanel();

        axieTransitionController.OpenUrl("https://hub.skymavis.com/games/axie-quest");
    }

    public void BuyGem()
    {
        axieTransitionController.OpenUrl("https://store.skymavis.com/stores/axie-quest");
    }

    /// <summary>
    /// Shows the vote panel only to players with a login streak above 2, stage 7 or higher and at
    /// least 5 wild hunts today, unless the stored flag is 1. For example, streak 3, stage 7 and 5
    /// hunts show it on a device without the key.
    /// </summary>
    public void CheckDisplayVoteUs()
    {
        AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;

        if (accountStat.dailyLoginStreak > 2 && accountStat.latestStageCleared >= 7 && accountStat.dailyWildHuntCount >= 5)
        {
            if (PlayerPrefs.HasKey("vote_us_clicked"))
            {
                if (PlayerPrefs.GetInt("vote_us_clicked") != 1)
                {
                    DisplayVoteUsPanel();
                }
            }
            else
            {
                DisplayVoteUsPanel();
            }
        }
    }

    /// <summary>
    /// Only result code "0" keeps the player in the lobby, by reloading the account; every other
    /// code and a null response return to the main menu.
    /// </summary>
    public void CheckVerifyTokenResult()
    {
        GetAccountTokenResponse response = APIHelper.instance.getAccountTokenResponse;
        if (response != null)
        {
            if (response.resultCode.Equals("0"))
            {
                RefreshAccountAndReloadLobby();
            }
            else if (response.resultCode.Equals("2"))
            {
                BackToLogin();
            }
            else
            {
                BackToLogin();
            }
        }
        else
        {
            BackToLogin();
        }
    }
}
