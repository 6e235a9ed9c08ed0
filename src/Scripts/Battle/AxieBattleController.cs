/*
 * Sets up, runs and closes one battle scene. Start chooses a setup path from the session's battle
 * mode. Each path fills battleState.player1 and player2 with axies, primal cores, metas, configs
 * and skills, then reports progress through LoadingUpdate, which calls LoadingFinish once
 * APIHelper.instance.loadCount reaches maxCount. LoadingFinish sets the deadline, applies the
 * auto-battle and speed settings, marks the battle Started and queues the opening events, which
 * Update then works through frame by frame. Ending, retrying and moving to the next stage are
 * request/callback pairs through APIHelper whose callbacks read its response fields, with stopAPI
 * and postCallback tying each pair together.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Newtonsoft.Json;

/// <summary>
/// MonoBehaviour that owns the battle scene's setup and its event queue, and passes itself to each
/// event's StartEvent, ProgressEvent and EndEvent calls.
/// </summary>
public class AxieBattleController : MonoBehaviour
{
	/// <summary>
	/// Set to true when a retry, next-stage, arena-retry or Wild Hunt end request is launched. It
	/// is cleared when a success callback runs or the settings call fails, so repeated clicks or
	/// repeated end triggers start only one request.
	/// </summary>
	public bool stopAPI;
	public AxieTransitionController axieTransitionController;
	public ConfirmationController confirmationController;

	/// <summary>
	/// Shared battle model: setup methods write both players into it, LoadingFinish sets its status
	/// to Started, and the end methods freeze its board and serialize it.
	/// </summary>
	public BattleState battleState;

	/// <summary>
	/// Combined roster with player1's axies first and player2's after. The setup loops split it by
	/// position: indices 0 to 2 go to player1 and 3 to 5 go to player2. It is also handed to
	/// APIHelper.SetAxieList.
	/// </summary>
	public List<Axie> currAxieList;
	public AxieBattleUIController uiController;
	/// <summary>
	/// Set by every end path; while it is true, Update stops refreshing the countdown and stops
	/// checking for expiry.
	/// </summary>
	public bool isEnded;

	/// <summary>
	/// Lets LoadingFinish run its body once, even if LoadingUpdate reaches maxCount again
	/// afterwards.
	/// </summary>
	public bool loadingFinished;

	/// <summary>
	/// Master axie index preselected for the dojo result; ConfirmMasterAxie sends a SetDojoMaster
	/// request only when selectedMasterAxieIndex differs from it.
	/// </summary>
	public int defaultedMasterAxieIndex;
	public int selectedMasterAxieIndex;

	/// <summary>
	/// Last battle state converted by ConvertToStateData; the end-challenge and end-arena requests
	/// send it as Base64-encoded JSON.
	/// </summary>
	public BattleStateHeader battleStateHeader;
	/// <summary>
	/// Player recorded as the loser by the end methods that take a loser; its identity against
	/// player1 gives the loser index sent to the server.
	/// </summary>
	public PlayerState loserPlayer;
	/// <summary>
	/// Timer polled by Update in the competition end sequence; each stage waits until its running
	/// flag goes false.
	/// </summary>
	public AxieBattleTimer battleTimer;

	public float delayBeforeShow = 3f;
	public float delayEndGame = 10f;
	/// <summary>
	/// waitingBeforeShow and waitingEndGame are the two stages of the competition end sequence in
	/// Update. The first waits for battleTimer to stop, shows the end panel and restarts the timer
	/// with delayEndGame; the second waits for it to stop again and loads the CompetitionSimulation
	/// scene.
	/// </summary>
	public bool waitingBeforeShow = false;
	public bool waitingEndGame = false;

	/// <summary>
	/// Battle deadline set in LoadingFinish; RefreshTimer turns it into remainingMinutes and
	/// remainingSeconds, and CheckBattleExpired ends the battle once both are zero or below.
	/// </summary>
	public System.DateTime battleLimitDateTime;
	public int remainingMinutes;
	public int remainingSeconds;

	/// <summary>
	/// When true, Update advances autoRetryTimer each frame and relaunches a battle once it passes
	/// defaultRetryDuration.
	/// </summary>
	public bool isWaitAutoRetry;
	public float defaultRetryDuration = 5000000f;
	/// <summary>
	/// Seconds counted from Time.unscaledDeltaTime since the auto-retry wait began;
	/// ActivateAutoRetry resets it to zero.
	/// </summary>
	public float autoRetryTimer;
	/// <summary>
	/// Set from battleSession.result == 1 by the end callbacks. It feeds the auto-retry UI, and in
	/// Update it decides between the next stage and a retry.
	/// </summary>
	public bool isVictory;

	/// <summary>
	/// Action that CheckListSettingsAndCallback runs once the settings check passes, then clears,
	/// so one settings check starts at most one action.
	/// </summary>
	public UnityEngine.Events.UnityAction postCallback;

	void Awake()
	{
		// Frees unused assets and forces a garbage collection before the battle loads, and keeps
		// the screen awake for the length of the scene.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Resets the time scale so this scene runs at normal speed, whatever value the previous
		// scene left.
		Time.timeScale = 1f;

		uiController.SetNoSafeArea();

		// Cleared here so that LoadingFinish can run once this scene's load steps complete.
		loadingFinished = false;

		// Each mode branch sets battleState.type, zeroes loadCount and sets maxCount to the number
		// of LoadingUpdate calls its path makes. For example, Dojo uses 2: the wallet check counts
		// one and InitiateDojoBattleSolo counts the second, which triggers LoadingFinish.
		if (AxieSessionHelper.IsArena())
		{
			battleState.type = "Arena";
			// Arena needs a logged-in session and a successful initiate-arena response already
			// stored by the previous scene; otherwise the player goes back to the main menu.
			if (AxieSessionHelper.LoggedIn() && APIHelper.instance.initiateArenaResponse != null && APIHelper.instance.initiateArenaResponse.resultCode.Equals("0"))
			{
				uiController.SyncLoadingUI(0, 1);
				APIHelper.instance.maxCount = 1;
				APIHelper.instance.loadCount = 0;

				InitiateArenaBattle();
			}
			else
			{
				BackToLogin();
			}

		}
		else if (AxieSessionHelper.IsDojo())
		{
			battleState.type = "Dojo";
			if (AxieSessionHelper.LoggedIn() && APIHelper.instance.challengeDojoResponse != null && APIHelper.instance.challengeDojoResponse.resultCode.Equals("0"))
			{
				uiController.SyncLoadingUI(0, 2);
				APIHelper.instance.maxCount = 2;
				APIHelper.instance.loadCount = 0;

				InitiateGetAccountWalletDojo();
			}
			else
			{
				BackToLogin();
			}

		}
		else if (AxieSessionHelper.IsSparDojo())
		{
			// Both spar modes skip the login and response checks and build the battle from session
			// data alone, with a single load step.
			uiController.SyncLoadingUI(0, 1);
			APIHelper.instance.maxCount = 1;
			APIHelper.instance.loadCount = 0;

			battleState.type = "SparDojo";
			InitiateSparDojo();
		}
		else if (AxieSessionHelper.IsSparArena())
		{
			uiController.SyncLoadingUI(0, 1);
			APIHelper.instance.maxCount = 1;
			APIHelper.instance.loadCount = 0;

			battleState.type = "SparArena";
			InitiateSparArena();
		}
		else if (AxieSessionHelper.IsWildHunt())
		{
			battleState.type = "WildHunt";
			// Wild Hunt needs a logged-in session and a successful initiate-battle response; the
			// battle's own setup starts only after the account wallet is fetched again.
			if (AxieSessionHelper.LoggedIn() && APIHelper.instance.initiateBattleResponse != null && APIHelper.instance.initiateBattleResponse.resultCode.Equals("0"))
			{
				// Raises any negative saved auto-retry count to 0 and leaves positive counts as
				// they are.
				if (AxieSessionHelper.GetAutoRetry() < 1)
				{
					AxieSessionHelper.SetAutoRetry(0);
				}

				uiController.SyncLoadingUI(0, 2);
				APIHelper.instance.maxCount = 2;
				APIHelper.instance.loadCount = 0;

				// Loads the monster list from the local database before the wallet request is
				// sent.
				APIHelper.SetMonsterResponse(AxieDatabaseHelper.GetMonsterBriefListResponse());
				InitiateGetAccountWalletPVE();
			}
			else
			{
				BackToLogin();
			}
		}
	}

	public void RefreshGameModes()
	{
		// Passes the gameModes list, filled by the arena and dojo setups, to the UI.
		uiController.RefreshGameModes(gameModes);
	}

	public void BackToLogin()
	{
		// Loads the MainMenu scene; most failed responses in this controller end here.
		axieTransitionController.LoadScene("MainMenu");
	}

	public void AttemptRetryBattle()
	{
		// With energy available, it cancels any pending auto-retry and retries at once. Without
		// energy, it asks for confirmation and retries only on accept; the cancel callback is
		// null.
		MasterAudio.PlaySoundAndForget("ButtonClick");

		if (AxieSessionHelper.GetAvailableEnergy() > 0)
		{
			isWaitAutoRetry = false;
			RetryBattle();
		}
		else
		{
			confirmationController.GetConfirmation("Proceed with no Rewards?", RetryBattle, null);
		}
	}

	public void RetryBattle()
	{
		// stopAPI gate: a second call made before the first request's callback clears the flag
		// does nothing.
		if (!stopAPI)
		{
			stopAPI = true;
			InitiateBattle();
		}
	}

	public void AttemptNextBattle()
	{
		// Same energy check and confirmation as AttemptRetryBattle, but it leads to the next
		// stage.
		MasterAudio.PlaySoundAndForget("ButtonClick");

		if (AxieSessionHelper.GetAvailableEnergy() > 0)
		{
			isWaitAutoRetry = false;
			NextBattle();
		}
		else
		{
			confirmationController.GetConfirmation("Proceed with no Rewards?", NextBattle, null);
		}
	}

	public void NextBattle()
	{
		// Same stopAPI gate as RetryBattle, for the next-stage request.
		if (!stopAPI)
		{
			stopAPI = true;
			InitiateBattleNextStage();
		}
	}

	public void LoadLobby()
	{
		// Scene change only; BackToLobby also cancels the auto-retry wait and plays the click
		// sound.
		axieTransitionController.LoadScene("Lobby");
	}

	public void BackToLobby()
	{
		isWaitAutoRetry = false;
		MasterAudio.PlaySoundAndForget("ButtonClick");
		axieTransitionController.LoadScene("Lobby");

	}

	//PVE

	public void InitiateBattleNextStage()
	{
		// Stores the next-stage request as postCallback, so it runs only after ListSettings passes
		// the version and maintenance checks.
		postCallback = InitiateBattleNextStageCall;
		InitiateListSettingsAndCallback();
	}

	public void InitiateBattleNextStageCall()
	{
		// Runs as postCallback after the settings check. It stores the next stage in the session
		// and requests a battle for it.
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		AxieStage axieStageCurr = AxieSessionHelper.GetAxieStage();

		int maxStage = AxieDatabaseHelper.GetMaxStageLevel();
		// Advances by one stage unless the current stage is already the highest; for example,
		// stage 4 with a maximum of 10 loads stage 5, while stage 10 goes to the lobby.
		if (axieStageCurr.stageNo < maxStage)
		{
			AxieStage axieStageNext = AxieDatabaseHelper.GetAxieStage(axieStageCurr.stageNo + 1);
			AxieSessionHelper.SetAxieStage(axieStageNext);
			// One queued auto-retry is spent on each advance; ConsumeAutoRetry never takes the
			// count below 0.
			ConsumeAutoRetry();

			InitiateBattleRequest request = new InitiateBattleRequest();
			// Passes 1 as the third value, where InitiateBattleCall passes the clamped auto-retry
			// count.
			InitiateBattleRequestData data = new InitiateBattleRequestData(account.id, axieStageNext.id, 1);
			request.data = data;
			uiController.DisplayConnectingPanel();
			// The response is handled by CheckAndLoadBattle, which reloads the Battle scene on
			// success.
			APIHelper.InitiateBattle(request, CheckAndLoadBattle);
		}
		else
		{
			axieTransitionController.LoadScene("Lobby");
		}
	}

	public void InitiateBattle()
	{
		// Retries the current stage, through the same settings check as the next-stage path.
		postCallback = InitiateBattleCall;
		InitiateListSettingsAndCallback();
	}

	public void InitiateBattleCall()
	{
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		AxieStage axieStage = AxieSessionHelper.GetAxieStage();

		int autoRetry = AxieSessionHelper.GetAutoRetry();
		AccountStatObj accountStat = account.AccountStat;
		int availableEnergy = AxieSessionHelper.GetAvailableEnergy();
		bool autoEnergy = availableEnergy > 0;
		bool premiumEnergy = accountStat.autoBattlePremiumEnabled > 0;
		bool incentives = autoEnergy && autoRetry > 0;

		// Limits the requested count to the range from 1 to the available energy: a saved count of
		// 0 with 5 energy sends 1, and a saved count of 8 with 5 energy sends 5.
		autoRetry = Mathf.Clamp(autoRetry, 1, availableEnergy);

		InitiateBattleRequest request = new InitiateBattleRequest();
		InitiateBattleRequestData data = new InitiateBattleRequestData(account.id, axieStage.id, autoRetry);
		request.data = data;
		uiController.DisplayConnectingPanel();
		APIHelper.InitiateBattle(request, CheckAndLoadBattle);
	}

	public void CheckAndLoadBattle()
	{
		// On success it marks the session as Wild Hunt, stores the new battle session and clears
		// stopAPI. It then reloads the Battle scene, whose Start rebuilds everything from the
		// session.
		if (APIHelper.instance.initiateBattleResponse != null && APIHelper.instance.initiateBattleResponse.resultCode.Equals("0"))
		{
			AxieSessionHelper.SetWildHunt();
			AxieSessionHelper.SetBattleSession(APIHelper.instance.initiateBattleResponse.data.battleSession);

			stopAPI = false;
			LoadBattle();
		}
		else
		{
			// Any failure, including a null response, sends the player back to the main menu.
			Debug.LogError("BackToLogin");
			BackToLogin();
		}
	}

	public void LoadBattle()
	{
		// Reloading this scene runs Awake and Start again, which read the mode and session data
		// stored just before.
		axieTransitionController.LoadScene("Battle");
	}


	//DOJO
	public void InitiateGetAccountWalletDojo()
	{
		// First Dojo load step: it fetches the account wallet again by the stored id, and the
		// callback continues the setup.
		APIHelper.GetAccountWallet(AxieSessionHelper.GetAccountWallet().id, true, CheckGetAccountWalletAndInitiateDojoBattle);
	}

	public void CheckGetAccountWalletAndInitiateDojoBattle()
	{
		// On success it stores the fresh wallet and counts one load step, then builds the solo
		// dojo battle, which counts the second. On failure it returns to the lobby, not the main
		// menu.
		if (APIHelper.instance.getAccountWalletResponseWrapper != null && APIHelper.instance.getAccountWalletResponseWrapper.resultCode.Equals("0"))
		{
			AxieSessionHelper.SetAccountWallet(APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet);

			LoadingUpdate();
			InitiateDojoBattleSolo();
		}
		else
		{
			BackToLobby();
		}
	}

	//SPAR ARENA
	public void InitiateSparArena()
	{
		// Builds a practice match of the player's default team against their own arena defense
		// team. Both sides carry the account nickname, and no server call is made.
		APIHelper.GetAxieList();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		currAxieList = new List<Axie>();
		currAxieList.AddRange(AxieSessionHelper.GetDefaultTeamAxies());
		currAxieList.AddRange(AxieSessionHelper.GetArenaDefTeamAxies());
		battleState.player1.playerName = account.nickname;
		battleState.player2.playerName = account.nickname;
		List<Axie> spawnPlayer1 = new List<Axie>();
		List<Axie> spawnPlayer2 = new List<Axie>();
		int spawnOrder = 0;
		foreach (Axie forThis in currAxieList)
		{
			// Levels are set on the value returned by Clone; those clones, not the currAxieList
			// entries, are given to the players.
			Axie anAxie = forThis.Clone();
			anAxie.SetMinLevels(20, 3);

			// Position decides the side. With 3 default and 3 defense axies the split is 3 and 3;
			// with only 2 default axies, the first defense axie would join player1. Entries past
			// index 5 are dropped.
			if (spawnOrder < 3)
			{
				spawnPlayer1.Add(anAxie);
			}
			else if (spawnOrder >= 3 && spawnOrder < 6)
			{
				spawnPlayer2.Add(anAxie);
			}
			spawnOrder++;
		}

		battleState.player1.AddAxies(spawnPlayer1);
		battleState.player1.SetPrimalCores(AxieSessionHelper.GetDefaultTeamPrimalCores());
		battleState.player1.SetMetas(AxieSessionHelper.GetDefaultTeamMetas());
		battleState.player1.SetConfigs(AxieSessionHelper.GetDefaultTeam().configs);
		battleState.player1.SetSkills(AxieSessionHelper.GetDefaultTeam().skills);


		battleState.player2.AddAxies(spawnPlayer2);
		battleState.player2.SetPrimalCores(AxieSessionHelper.GetArenaDefTeamPrimalCores());
		battleState.player2.SetMetas(AxieSessionHelper.GetArenaDefTeamMetas());
		battleState.player2.SetConfigs(AxieSessionHelper.GetArenaDefTeam().configs);
		battleState.player2.SetSkills(AxieSessionHelper.GetArenaDefTeam().skills);

		// The registered list holds the entries from currAxieList, not the clones given to the
		// players.
		APIHelper.SetAxieList(currAxieList);
		uiController.HideGameModePanel(); //Force Hide GameModePanel

		// This single load step completes the maxCount of 1 set in Start.
		LoadingUpdate();
	}

	//SPAR DOJO
	public void InitiateSparDojo()
	{
		// Builds a practice match of the default team against the training gym's trainer. The
		// trainer object from the gym is flagged as boss and given the boss modifier before it is
		// cloned.
		APIHelper.GetAxieList();
		GymObj gym = AxieSessionHelper.GetTrainingGym();
		GymBaseObj gymBase = gym.gymBaseObj;
		Axie trainer = gym.trainer;
		trainer.isBoss = true;
		trainer.bossModifier = AxieFormulaHelper.GetBossModifier();

		// A gym limit of 0 or below falls back to the database maximum; for example, maxBaseLevel
		// 0 uses GetMaxLevel().
		int maxBaseLevel = gymBase.maxBaseLevel > 0 ? gymBase.maxBaseLevel : AxieDatabaseHelper.GetMaxLevel();
		int maxPartLevel = gymBase.maxPartLevel > 0 ? gymBase.maxPartLevel : AxieDatabaseHelper.GetMaxPartLevel();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		currAxieList = new List<Axie>();
		currAxieList.AddRange(AxieSessionHelper.GetDefaultTeamAxies());
		// The trainer follows the team's axies, so with a three-axie team it sits at index 3 and
		// goes to player2.
		currAxieList.Add(trainer);

		battleState.player1.playerName = account.nickname;
		battleState.player2.playerName = gym.name;
		List<Axie> spawnPlayer1 = new List<Axie>();
		List<Axie> spawnPlayer2 = new List<Axie>();
		int spawnOrder = 0;
		foreach (Axie forThis in currAxieList)
		{
			Axie anAxie = forThis.Clone();
			anAxie.SetMaxLevels(maxBaseLevel, maxPartLevel);

			if (spawnOrder < 3)
			{
				spawnPlayer1.Add(anAxie);
			}
			else if (spawnOrder >= 3 && spawnOrder < 6)
			{
				spawnPlayer2.Add(anAxie);
			}
			spawnOrder++;
		}

		battleState.player1.AddAxies(spawnPlayer1);
		battleState.player1.SetPrimalCores(AxieSessionHelper.GetDefaultTeamPrimalCores());
		battleState.player1.SetMetas(AxieSessionHelper.GetDefaultTeamMetas());
		battleState.player1.SetConfigs(AxieSessionHelper.GetDefaultTeam().configs);
		battleState.player1.SetSkills(AxieSessionHelper.GetDefaultTeam().skills);


		battleState.player2.AddAxies(spawnPlayer2);
		// The trainer gets a primal core only when its effect id is non-null, non-empty and not
		// the literal text "null"; otherwise no primal core list is set for player2 here.
		if (gym.gymTrainerPrimalEffectId != null && !gym.gymTrainerPrimalEffectId.Equals("") && !gym.gymTrainerPrimalEffectId.Equals("null"))
		{
			PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(gym.gymTrainerPrimalEffectId);

			if (StringUtil.IsNotBlank(gym.trainerPrimalEnchantKey) && !gym.trainerPrimalEnchantKey.Equals("null"))
			{
				// The enchant is attached to the primal core returned by the lookup, and only when
				// the enchant key is non-blank and not the literal text "null".
				primal.primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(gym.trainerPrimalEnchantKey);
			}

			List<PrimalCoreObj> primalList = new List<PrimalCoreObj>();
			primalList.Add(primal);
			battleState.player2.SetPrimalCores(primalList);
		}

		if (gym.trainerMetaId != null && !gym.trainerMetaId.Equals("") && !gym.trainerMetaId.Equals("null"))
		{
			MetaObj meta = new MetaObj(gym.trainerMetaAccountItem);
			List<MetaObj> metaList = new List<MetaObj>();
			metaList.Add(meta);
			battleState.player2.SetMetas(metaList);
		}



		// When the gym has no config or skill string, player2 gets the fixed values "null" and
		// "00:00:00:00:00:00".
		if (gym.trainerConfig != null && !gym.trainerConfig.Equals("") && !gym.trainerConfig.Equals("null"))
		{
			battleState.player2.SetConfigs(gym.trainerConfig);
		}
		else
		{
			battleState.player2.SetConfigs("null");
		}
		if (gym.trainerSkill != null && !gym.trainerSkill.Equals("") && !gym.trainerSkill.Equals("null"))
		{
			battleState.player2.SetSkills(gym.trainerSkill);
		}
		else
		{
			battleState.player2.SetSkills("00:00:00:00:00:00");
		}

		APIHelper.SetAxieList(currAxieList);
		uiController.HideGameModePanel(); //Force Hide GameModePanel

		LoadingUpdate();
	}


	//ARENA

	public void InitiateArenaBattle()
	{
		// Builds a ranked match of the offense profile's offense team against the defense
		// profile's defense team. The team's axie state objects are used directly, without
		// cloning.
		ArenaProfileObj offArena = AxieSessionHelper.GetOffArenaProfile();
		ArenaProfileObj defArena = AxieSessionHelper.GetDefArenaProfile();
		AccountWalletMiniObj offAccount = offArena.AccountWallet;
		AccountWalletMiniObj defAccount = defArena.AccountWallet;

		TeamSetupObj offTeam = offArena.offTeam;
		TeamSetupObj defTeam = defArena.defTeam;
		currAxieList = new List<Axie>();
		currAxieList.Add(offTeam.axie1State);
		currAxieList.Add(offTeam.axie2State);
		currAxieList.Add(offTeam.axie3State);

		currAxieList.Add(defTeam.axie1State);
		currAxieList.Add(defTeam.axie2State);
		currAxieList.Add(defTeam.axie3State);

		// The database fetch covers all six axies before they are split between the players.
		AxieDatabaseHelper.FetchDatabase(currAxieList);

		battleState.player1.playerName = offAccount.nickname;
		battleState.player2.playerName = defAccount.nickname;
		List<Axie> spawnPlayer1 = new List<Axie>();
		List<Axie> spawnPlayer2 = new List<Axie>();
		int spawnOrder = 0;
		foreach (Axie forThis in currAxieList)
		{
			if (spawnOrder < 3)
			{
				spawnPlayer1.Add(forThis);
			}
			else if (spawnOrder >= 3 && spawnOrder < 6)
			{
				spawnPlayer2.Add(forThis);
			}
			spawnOrder++;
		}

		battleState.player1.AddAxies(spawnPlayer1);

		// The primal core and meta lists run parallel to spawnPlayer1: one entry per axie, with
		// null placeholders, so entry i always belongs to axie i.
		List<PrimalCoreObj> primalList1 = new List<PrimalCoreObj>();
		List<MetaObj> metaList1 = new List<MetaObj>();
		foreach (Axie anAxie in spawnPlayer1)
		{
			// A primal core is looked up only when the effect id is non-null, non-empty and not
			// the literal text "null"; the enchant is attached only when its key passes the same
			// test.
			if (anAxie.primalEffectId != null && !anAxie.primalEffectId.Equals("") && !anAxie.primalEffectId.Equals("null"))
			{
				PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(anAxie.primalEffectId);

				if (anAxie.primalEnchantKey != null && !anAxie.primalEnchantKey.Equals("") && !anAxie.primalEnchantKey.Equals("null"))
				{
					PrimalEnchantBaseObj primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(anAxie.primalEnchantKey);
					primal.primalEnchantBase = primalEnchantBase;
				}

				primalList1.Add(primal);
			}
			else
			{
				primalList1.Add(null);
			}

			// A meta needs a metaAccountItem whose id is non-null and non-empty; anything else
			// gets a null entry.
			if (anAxie.metaAccountItem != null && anAxie.metaAccountItem.id != null && !anAxie.metaAccountItem.id.Equals(""))
			{
				MetaObj meta = new MetaObj(anAxie.metaAccountItem);
				metaList1.Add(meta);
			}
			else
			{
				metaList1.Add(null);
			}
		}
		battleState.player1.SetPrimalCores(primalList1);
		battleState.player1.SetMetas(metaList1);
		battleState.player1.SetConfigs(offTeam.configs);
		battleState.player1.SetSkills(offTeam.skills);


		battleState.player2.AddAxies(spawnPlayer2);

		// Player2 uses the same parallel-list rule as player1.
		List<PrimalCoreObj> primalList2 = new List<PrimalCoreObj>();
		List<MetaObj> metaList2 = new List<MetaObj>();
		foreach (Axie anAxie in spawnPlayer2)
		{
			if (anAxie.primalEffectId != null && !anAxie.primalEffectId.Equals("") && !anAxie.primalEffectId.Equals("null"))
			{
				PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(anAxie.primalEffectId);

				if (anAxie.primalEnchantKey != null && !anAxie.primalEnchantKey.Equals("") && !anAxie.primalEnchantKey.Equals("null"))
				{
					PrimalEnchantBaseObj primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(anAxie.primalEnchantKey);
					primal.primalEnchantBase = primalEnchantBase;
				}

				primalList2.Add(primal);
			}
			else
			{
				primalList2.Add(null);
			}

			if (anAxie.metaAccountItem != null && anAxie.metaAccountItem.id != null && !anAxie.metaAccountItem.id.Equals(""))
			{
				MetaObj meta = new MetaObj(anAxie.metaAccountItem);
				metaList2.Add(meta);
			}
			else
			{
				metaList2.Add(null);
			}
		}
		battleState.player2.SetPrimalCores(primalList2);
		battleState.player2.SetMetas(metaList2);
		battleState.player2.SetConfigs(defTeam.configs);
		battleState.player2.SetSkills(defTeam.skills);


		// The game-mode panel appears only when the session's modes list is non-null and
		// non-empty; a null list leaves gameModes unchanged.
		if (AxieSessionHelper.GetModes() != null)
		{
			gameModes = AxieSessionHelper.GetModes();
			battleState.SetGameModes(gameModes);
			RefreshGameModes();
			if (gameModes.Count > 0)
			{
				uiController.DisplayGameModePanel();
			}
		}

		APIHelper.SetAxieList(currAxieList);

		LoadingUpdate();
	}


	public void InitiateDojoBattle()
	{
		// Three-axie dojo variant: the dojo offense team against the gym trainer. All four axies
		// are cloned and held to the gym's level caps.
		APIHelper.GetAxieList();

		TeamSetupObj offTeam = AxieSessionHelper.GetDojoOffTeam();

		GymObj gym = AxieSessionHelper.GetTrainingGym();
		GymBaseObj gymBase = gym.gymBaseObj;
		Axie trainer = gym.trainer;
		trainer.isBoss = true;
		trainer.bossModifier = AxieFormulaHelper.GetBossModifier();

		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		int maxBaseLevel = gymBase.maxBaseLevel > 0 ? gymBase.maxBaseLevel : AxieDatabaseHelper.GetMaxLevel();
		int maxPartLevel = gymBase.maxPartLevel > 0 ? gymBase.maxPartLevel : AxieDatabaseHelper.GetMaxPartLevel();
		currAxieList = new List<Axie>();
		currAxieList.Add(offTeam.axie1State);
		currAxieList.Add(offTeam.axie2State);
		currAxieList.Add(offTeam.axie3State);
		currAxieList.Add(trainer);

		// The database fetch runs on the original entries, before cloning.
		AxieDatabaseHelper.FetchDatabase(currAxieList);

		battleState.player1.playerName = account.nickname;
		battleState.player2.playerName = gym.name;
		List<Axie> spawnPlayer1 = new List<Axie>();
		List<Axie> spawnPlayer2 = new List<Axie>();
		int spawnOrder = 0;
		foreach (Axie forThis in currAxieList)
		{
			Axie anAxie = forThis.Clone();
			anAxie.SetMaxLevels(maxBaseLevel, maxPartLevel);

			if (spawnOrder < 3)
			{
				spawnPlayer1.Add(anAxie);
			}
			else if (spawnOrder >= 3 && spawnOrder < 6)
			{
				spawnPlayer2.Add(anAxie);
			}
			spawnOrder++;
		}

		battleState.player1.AddAxies(spawnPlayer1);

		List<PrimalCoreObj> primalList1 = new List<PrimalCoreObj>();
		List<MetaObj> metaList1 = new List<MetaObj>();
		foreach (Axie anAxie in spawnPlayer1)
		{
			if (anAxie.primalEffectId != null && !anAxie.primalEffectId.Equals("") && !anAxie.primalEffectId.Equals("null"))
			{
				PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(anAxie.primalEffectId);

				if (anAxie.primalEnchantKey != null && !anAxie.primalEnchantKey.Equals("") && !anAxie.primalEnchantKey.Equals("null"))
				{
					PrimalEnchantBaseObj primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(anAxie.primalEnchantKey);
					primal.primalEnchantBase = primalEnchantBase;
				}

				primalList1.Add(primal);
			}
			else
			{
				primalList1.Add(null);
			}

			if (anAxie.metaAccountItem != null && anAxie.metaAccountItem.id != null && !anAxie.metaAccountItem.id.Equals(""))
			{
				MetaObj meta = new MetaObj(anAxie.metaAccountItem);
				metaList1.Add(meta);
			}
			else
			{
				metaList1.Add(null);
			}
		}
		battleState.player1.SetPrimalCores(primalList1);
		battleState.player1.SetMetas(metaList1);
		battleState.player1.SetConfigs(offTeam.configs);
		battleState.player1.SetSkills(offTeam.skills);


		battleState.player2.AddAxies(spawnPlayer2);
		if (gym.gymTrainerPrimalEffectId != null && !gym.gymTrainerPrimalEffectId.Equals("") && !gym.gymTrainerPrimalEffectId.Equals("null"))
		{
			PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(gym.gymTrainerPrimalEffectId);

			if (StringUtil.IsNotBlank(gym.trainerPrimalEnchantKey) && !gym.trainerPrimalEnchantKey.Equals("null"))
			{
				primal.primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(gym.trainerPrimalEnchantKey);
			}

			List<PrimalCoreObj> primalList = new List<PrimalCoreObj>();
			primalList.Add(primal);
			battleState.player2.SetPrimalCores(primalList);
		}

		// Unlike InitiateSparDojo, the trainer meta here also needs a non-null
		// trainerMetaAccountItem with a non-null id.
		if (gym.trainerMetaId != null && !gym.trainerMetaId.Equals("") && !gym.trainerMetaId.Equals("null") && gym.trainerMetaAccountItem != null && gym.trainerMetaAccountItem.id != null)
		{
			MetaObj meta = new MetaObj(gym.trainerMetaAccountItem);
			List<MetaObj> metaList = new List<MetaObj>();
			metaList.Add(meta);
			battleState.player2.SetMetas(metaList);
		}

		if (gym.trainerConfig != null && !gym.trainerConfig.Equals("") && !gym.trainerConfig.Equals("null"))
		{
			battleState.player2.SetConfigs(gym.trainerConfig);
		}
		else
		{
			// The same fallbacks as in the spar dojo apply when the gym has no trainer config or
			// skill string.
			battleState.player2.SetConfigs("null");
		}
		if (gym.trainerSkill != null && !gym.trainerSkill.Equals("") && !gym.trainerSkill.Equals("null"))
		{
			battleState.player2.SetSkills(gym.trainerSkill);
		}
		else
		{
			battleState.player2.SetSkills("00:00:00:00:00:00");
		}

		APIHelper.SetAxieList(currAxieList);

		if (AxieSessionHelper.GetModes() != null)
		{
			gameModes = AxieSessionHelper.GetModes();
			battleState.SetGameModes(gameModes);
			RefreshGameModes();
			if (gameModes.Count > 0)
			{
				uiController.DisplayGameModePanel();
			}
		}

		LoadingUpdate();
	}

	public void InitiateDojoBattleSolo()
	{
		// Solo dojo variant: one chosen axie from the offense team against the gym trainer. Both
		// are flagged as boss.
		APIHelper.GetAxieList();

		TeamSetupObj offTeam = AxieSessionHelper.GetDojoOffTeam();

		GymObj gym = AxieSessionHelper.GetTrainingGym();
		GymBaseObj gymBase = gym.gymBaseObj;
		Axie trainer = gym.trainer;
		trainer.isBoss = true;
		trainer.bossModifier = AxieFormulaHelper.GetBossModifier();

		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		int maxBaseLevel = gymBase.maxBaseLevel > 0 ? gymBase.maxBaseLevel : AxieDatabaseHelper.GetMaxLevel();
		int maxPartLevel = gymBase.maxPartLevel > 0 ? gymBase.maxPartLevel : AxieDatabaseHelper.GetMaxPartLevel();
		currAxieList = new List<Axie>();

		// axieIndex records which of the three slots matched soloAxieId (0, 1 or 2) and is later
		// used to pick that slot's config and skill fields.
		string soloAxieId = AxieSessionHelper.GetSoloAxieId();
		Axie soloAxie = null;
		int axieIndex = 0;

		//find current axie from offTeam
		if (offTeam.axie1State.id.Equals(soloAxieId))
		{
			soloAxie = offTeam.axie1State;
		}
		else if (offTeam.axie2State.id.Equals(soloAxieId))
		{
			soloAxie = offTeam.axie2State;
			axieIndex = 1;
		}
		else if (offTeam.axie3State.id.Equals(soloAxieId))
		{
			soloAxie = offTeam.axie3State;
			axieIndex = 2;
		}

		// The boss flag and boss modifier are set on the team's own axie object, before it is
		// cloned.
		soloAxie.isBoss = true;
		soloAxie.bossModifier = AxieFormulaHelper.GetBossModifier();

		currAxieList.Add(soloAxie);
		currAxieList.Add(trainer);

		AxieDatabaseHelper.FetchDatabase(currAxieList);

		battleState.player1.playerName = account.nickname;
		battleState.player2.playerName = gym.name;
		List<Axie> spawnPlayer1 = new List<Axie>();
		List<Axie> spawnPlayer2 = new List<Axie>();
		int spawnOrder = 0;
		foreach (Axie forThis in currAxieList)
		{
			Axie anAxie = forThis.Clone();
			anAxie.SetMaxLevels(maxBaseLevel, maxPartLevel);

			// With only two entries, index 0, the solo axie, goes to player1 and index 1, the
			// trainer, goes to player2.
			if (spawnOrder < 1)
			{
				spawnPlayer1.Add(anAxie);
			}
			else if (spawnOrder >= 1 && spawnOrder < 2)
			{
				spawnPlayer2.Add(anAxie);
			}
			spawnOrder++;
		}

		battleState.player1.AddAxies(spawnPlayer1);

		List<PrimalCoreObj> primalList1 = new List<PrimalCoreObj>();
		List<MetaObj> metaList1 = new List<MetaObj>();
		foreach (Axie anAxie in spawnPlayer1)
		{
			// Only an entry whose id matches soloAxieId adds primal core and meta entries, so each
			// list ends with at most one element.
			if (anAxie.id.Equals(soloAxieId))
			{
				if (anAxie.primalEffectId != null && !anAxie.primalEffectId.Equals("") && !anAxie.primalEffectId.Equals("null"))
				{
					PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(anAxie.primalEffectId);

					if (anAxie.primalEnchantKey != null && !anAxie.primalEnchantKey.Equals("") && !anAxie.primalEnchantKey.Equals("null"))
					{
						PrimalEnchantBaseObj primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(anAxie.primalEnchantKey);
						primal.primalEnchantBase = primalEnchantBase;
					}

					primalList1.Add(primal);
				}
				else
				{
					primalList1.Add(null);
				}

				if (anAxie.metaAccountItem != null && anAxie.metaAccountItem.id != null && !anAxie.metaAccountItem.id.Equals(""))
				{
					MetaObj meta = new MetaObj(anAxie.metaAccountItem);
					metaList1.Add(meta);
				}
				else
				{
					metaList1.Add(null);
				}
			}
		}
		battleState.player1.SetPrimalCores(primalList1);
		battleState.player1.SetMetas(metaList1);
		// Takes only the solo axie's field from the comma-separated team strings; for example,
		// configs "x,y,z" with axieIndex 1 gives "y".
		battleState.player1.SetConfigs(ExtractForIndex(offTeam.configs, axieIndex, ','));
		battleState.player1.SetSkills(ExtractForIndex(offTeam.skills, axieIndex, ','));


		battleState.player2.AddAxies(spawnPlayer2);
		if (gym.gymTrainerPrimalEffectId != null && !gym.gymTrainerPrimalEffectId.Equals("") && !gym.gymTrainerPrimalEffectId.Equals("null"))
		{
			PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(gym.gymTrainerPrimalEffectId);

			if (StringUtil.IsNotBlank(gym.trainerPrimalEnchantKey) && !gym.trainerPrimalEnchantKey.Equals("null"))
			{
				primal.primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(gym.trainerPrimalEnchantKey);
			}

			List<PrimalCoreObj> primalList = new List<PrimalCoreObj>();
			primalList.Add(primal);
			battleState.player2.SetPrimalCores(primalList);
		}

		if (gym.trainerMetaId != null && !gym.trainerMetaId.Equals("") && !gym.trainerMetaId.Equals("null") && gym.trainerMetaAccountItem != null && gym.trainerMetaAccountItem.id != null)
		{
			MetaObj meta = new MetaObj(gym.trainerMetaAccountItem);
			List<MetaObj> metaList = new List<MetaObj>();
			metaList.Add(meta);
			battleState.player2.SetMetas(metaList);
		}

		if (gym.trainerConfig != null && !gym.trainerConfig.Equals("") && !gym.trainerConfig.Equals("null"))
		{
			battleState.player2.SetConfigs(gym.trainerConfig);
		}
		else
		{
			battleState.player2.SetConfigs("null");
		}
		if (gym.trainerSkill != null && !gym.trainerSkill.Equals("") && !gym.trainerSkill.Equals("null"))
		{
			battleState.player2.SetSkills(gym.trainerSkill);
		}
		else
		{
			battleState.player2.SetSkills("00:00:00:00:00:00");
		}

		APIHelper.SetAxieList(currAxieList);

		if (AxieSessionHelper.GetModes() != null)
		{
			gameModes = AxieSessionHelper.GetModes();
			battleState.SetGameModes(gameModes);
			RefreshGameModes();
			if (gameModes.Count > 0)
			{
				uiController.DisplayGameModePanel();
			}
		}

		LoadingUpdate();
	}

	public string ExtractForIndex(string fullString, int index, char delimiter)
	{
		// Splits on the delimiter and returns the field at the index; for example, "x,y,z" with
		// index 2 returns "z". An index at or past the field count throws
		// IndexOutOfRangeException, and a null string throws NullReferenceException.
		return fullString.Split(delimiter)[index];
	}

	//PVE

	public void InitiateGetAccountWalletPVE()
	{
		// First Wild Hunt load step: it fetches the wallet again, and the callback continues the
		// setup.
		APIHelper.GetAccountWallet(AxieSessionHelper.GetAccountWallet().id, true, CheckGetAccountWalletAndInitiatePVEBattle);
	}

	public void CheckGetAccountWalletAndInitiatePVEBattle()
	{
		// On success it stores the wallet, counts one of the two load steps and builds the PVE
		// battle, which counts the second. On failure it returns to the lobby.
		if (APIHelper.instance.getAccountWalletResponseWrapper != null && APIHelper.instance.getAccountWalletResponseWrapper.resultCode.Equals("0"))
		{
			AxieSessionHelper.SetAccountWallet(APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet);

			LoadingUpdate();
			InitiatePVEBattle();
		}
		else
		{
			BackToLobby();
		}
	}

	public void InitiatePVEBattle()
	{
		// Builds the default team against the current stage's monsters; no entries are cloned or
		// level-capped here.
		APIHelper.GetAxieList();
		APIHelper.GetMonsterList();

		AxieStage axieStage = AxieSessionHelper.GetAxieStage();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();

		currAxieList = new List<Axie>();
		currAxieList.AddRange(AxieSessionHelper.GetDefaultTeamAxies());

		for (int i = 0; i < axieStage.monsters.Count; i++)
		{
			Axie anAxie = axieStage.monsters[i];
			currAxieList.Add(anAxie);
		}

		battleState.player1.playerName = account.nickname;
		// The opponent's name is built from the stage number; for example, stage 7 gives "Wild
		// Hunt Stage 7".
		battleState.player2.playerName = "Wild Hunt Stage " + axieStage.stageNo;

		List<Axie> spawnPlayer1 = new List<Axie>();
		List<Axie> spawnPlayer2 = new List<Axie>();
		int spawnOrder = 0;
		// Only the first three team axies and the first three monsters take part; a fourth monster
		// would be at index 6 and is dropped.
		foreach (Axie anAxie in currAxieList)
		{
			if (spawnOrder < 3)
			{ spawnPlayer1.Add(anAxie); }
			else if (spawnOrder >= 3 && spawnOrder < 6)
			{ spawnPlayer2.Add(anAxie); }
			spawnOrder++;
		}

		battleState.player1.AddAxies(spawnPlayer1);
		battleState.player1.SetPrimalCores(AxieSessionHelper.GetDefaultTeamPrimalCores());
		battleState.player1.SetMetas(AxieSessionHelper.GetDefaultTeamMetas());
		battleState.player1.SetConfigs(AxieSessionHelper.GetDefaultTeam().configs);
		battleState.player1.SetSkills(AxieSessionHelper.GetDefaultTeam().skills);


		battleState.player2.AddAxies(spawnPlayer2);

		List<PrimalCoreObj> primalList = new List<PrimalCoreObj>();
		List<MetaObj> metaList = new List<MetaObj>();
		// Each monster gets a primal core entry or a null placeholder, so the list lines up with
		// spawnPlayer2. Every monster's meta entry is null.
		foreach (Axie anAxie in spawnPlayer2)
		{
			if (anAxie.primalEffectId != null && !anAxie.primalEffectId.Equals("") && !anAxie.primalEffectId.Equals("null"))
			{
				PrimalCoreObj primal = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(anAxie.primalEffectId);

				if (anAxie.primalEnchantKey != null && !anAxie.primalEnchantKey.Equals("") && !anAxie.primalEnchantKey.Equals("null"))
				{
					PrimalEnchantBaseObj primalEnchantBase = AxieDatabaseHelper.GetPrimalEnchantBasesByUniqueKey(anAxie.primalEnchantKey);
					primal.primalEnchantBase = primalEnchantBase;
				}

				primalList.Add(primal);
			}
			else
			{
				primalList.Add(null);
			}
			metaList.Add(null);
		}

		battleState.player2.SetPrimalCores(primalList);
		battleState.player2.SetMetas(metaList);

		APIHelper.SetAxieList(currAxieList);
		uiController.HideGameModePanel(); //Force Hide GameModePanel

		LoadingUpdate();
	}

	public void SetGetAllAndInitiateLoadAxiesList()
	{
		Debug.Log("SetGetAllAndInitiateLoadAxiesList");
		// On success it stores the shared data, then sets up the competition's current match if
		// there is one, or else a random pairing of teams. On failure it returns to the main menu.
		if (APIHelper.instance.getAllResponse != null && APIHelper.instance.getAllResponse.resultCode.Equals("0"))
		{
			Debug.Log("Set");
			AxieDatabaseHelper.SetGetAllData(APIHelper.instance.getAllResponse.data);
			if (AxieSessionHelper.instance.competition != null)
			{
				CompetitionMatchObj match = AxieSessionHelper.instance.competition.GetCurrentMatch();
				if (match != null)
				{
					InitiateCompetitionMatch(match);
				}
				else
				{
					InitiatePVPRandomTeam();
				}
			}
			else
			{
				InitiatePVPRandomTeam();
			}
		}
		else
		{
			BackToLogin();
		}
	}

	public void InitiateCompetitionMatch(CompetitionMatchObj match)
	{
		Debug.Log("InitiateCompetitionMatch");

		// The spawn list holds only the team axies. The unique list adds the two profile axies and
		// is what SetAxieList receives.
		List<Axie> aggregateUniqueList = new List<Axie>();
		List<Axie> aggregateSpawnList = new List<Axie>();

		TeamObj player1 = match.player1;
		TeamObj player2 = match.player2;

		aggregateSpawnList.AddRange(player1.axies);
		aggregateSpawnList.AddRange(player2.axies);

		aggregateUniqueList.AddRange(aggregateSpawnList);
		aggregateUniqueList.Add(player1.profileAxie);
		aggregateUniqueList.Add(player2.profileAxie);

		// Only the spawn list goes through the database fetch; the profile axies are only
		// registered.
		AxieDatabaseHelper.FetchDatabase(aggregateSpawnList);

		List<Axie> spawnAxies1 = player1.axies;
		List<Axie> spawnAxies2 = player2.axies;

		battleState.player1.AddAxies(spawnAxies1);
		// Both sides are driven by the Hard AI. Their input controllers stay disabled until
		// LoadingFinish enables them.
		battleState.player1.inputController.isAuto = true;
		battleState.player1.inputController.aiType = AIType.Hard;
		battleState.player1.inputController.enabled = false;
		battleState.player1.playerName = player1.accountWalletObj.nickname;
		uiController.player1ProfileAxie = player1.profileAxie;

		battleState.player2.AddAxies(spawnAxies2);
		battleState.player2.inputController.isAuto = true;
		battleState.player2.inputController.aiType = AIType.Hard;
		battleState.player2.inputController.enabled = false;
		battleState.player2.playerName = player2.accountWalletObj.nickname;
		uiController.player2ProfileAxie = player2.profileAxie;

		APIHelper.SetAxieList(aggregateUniqueList);

		// Counts one step already done and one step per registered axie. For example, 3 + 3 axies
		// plus 2 profiles give maxCount 9, so eight more LoadingUpdate calls are needed before
		// LoadingFinish runs.
		APIHelper.instance.loadCount = 1;
		APIHelper.instance.maxCount = aggregateUniqueList.Count + 1;

		Debug.Log("Complete InitiateCompetitionMatch");
	}

	public void InitiatePVPRandomTeam()
	{
		Debug.Log("InitiatePVPRandomTeam");
		List<TeamObj> teamList = AxieDatabaseHelper.GetTeamList();
		List<Axie> aggregateUniqueList = new List<Axie>();
		List<Axie> aggregateSpawnList = new List<Axie>();
		// Random.Range with int arguments excludes the upper bound, so the picks are valid
		// indices. The loop picks again until the two differ, unless only one team exists, in
		// which case both sides use that team.
		int index1 = Random.Range(0, teamList.Count);
		int index2 = Random.Range(0, teamList.Count);
		while (index2.Equals(index1) && teamList.Count > 1)
		{
			index2 = Random.Range(0, teamList.Count);
		}

		aggregateSpawnList.AddRange(teamList[index1].axies);
		aggregateSpawnList.AddRange(teamList[index2].axies);

		// The unique list and load counts follow the same rule as InitiateCompetitionMatch.
		aggregateUniqueList.AddRange(aggregateSpawnList);
		aggregateUniqueList.Add(teamList[index1].profileAxie);
		aggregateUniqueList.Add(teamList[index2].profileAxie);

		AxieDatabaseHelper.FetchDatabase(aggregateSpawnList);

		List<Axie> spawnAxies1 = teamList[index1].axies;
		List<Axie> spawnAxies2 = teamList[index2].axies;

		battleState.player1.AddAxies(spawnAxies1);
		battleState.player1.inputController.isAuto = true;
		battleState.player1.inputController.aiType = AIType.Hard;
		battleState.player1.inputController.enabled = false;
		battleState.player1.playerName = teamList[index1].accountWalletObj.nickname;
		uiController.player1ProfileAxie = teamList[index1].profileAxie;

		battleState.player2.AddAxies(spawnAxies2);
		battleState.player2.inputController.isAuto = true;
		battleState.player2.inputController.aiType = AIType.Hard;
		battleState.player2.inputController.enabled = false;
		battleState.player2.playerName = teamList[index2].accountWalletObj.nickname;
		uiController.player2ProfileAxie = teamList[index2].profileAxie;

		APIHelper.SetAxieList(aggregateUniqueList);

		APIHelper.instance.loadCount = 1;
		APIHelper.instance.maxCount = aggregateUniqueList.Count + 1;

		Debug.Log("Complete InitiatePVPRandomTeam");
	}

	public void LoadingUpdate()
	{
		// Advances the shared load counter and the loading bar. For example, Wild Hunt sets
		// maxCount to 2: the wallet check brings it to 1 and InitiatePVEBattle to 2, which calls
		// LoadingFinish.
		APIHelper.instance.loadCount++;

		uiController.SyncLoadingUI(APIHelper.instance.loadCount, APIHelper.instance.maxCount);

		if (APIHelper.instance.loadCount >= APIHelper.instance.maxCount)
		{
			LoadingFinish();
		}
	}

	//AUTO NEXT BATTLE

	public void InitializeBlitzMode()
	{
		// Fast mode is available only when seasonPassEnabled is above 0. Otherwise the saved
		// setting is forced off, and ActivateBlitzMode then applies whichever value is saved.
		bool isFree = AxieSessionHelper.GetAccountWallet().AccountStat.seasonPassEnabled <= 0;

		if (!isFree)
		{
			bool isActive = AxieSessionHelper.GetFastMode();
			uiController.UpdateBlitzMode(isFree, isActive);
		}
		else
		{
			uiController.UpdateBlitzMode(isFree, false);
			AxieSessionHelper.SetFastMode(false);
		}
		ActivateBlitzMode();
	}

	public void InitializeAutoBattle()
	{
		AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;
		// Auto battle is unlocked when the end timestamp is in the future or the premium flag is
		// above 0. Otherwise the saved setting is turned off before it is applied to player1.
		bool isFree = true;
		if (accountStat.autoBattleEndDate > 0)
		{
			System.DateTime endDate = DateUtil.UnixTimeStampToDateTime(accountStat.autoBattleEndDate);
			System.DateTime currentDate = System.DateTime.Now;
			if (endDate > currentDate)
			{
				isFree = false;
			}
		}

		if (accountStat.autoBattlePremiumEnabled > 0)
		{
			isFree = false;
		}

		if (!isFree)
		{
			bool isActive = AxieSessionHelper.GetAutoBattle();
			uiController.UpdateAutoBattle(isFree, isActive);
		}
		else
		{
			uiController.UpdateAutoBattle(isFree, false);
			AxieSessionHelper.SetAutoBattle(false);
		}
		ActivateAutoBattle();
	}

	public void AddAutoRetry()
	{
		int maxRetry = 100;
		MasterAudio.PlaySoundAndForget("ButtonClick");

		// The cap in arena mode is the smaller of the daily challenges left and the number of
		// AuthBadge items; in every other mode it is the available energy.
		if (AxieSessionHelper.IsArena())
		{
			int arenaMaxChallenge = AxieFormulaHelper.GetArenaChallengeLimit();
			int challengeCount = AxieSessionHelper.GetAccountWallet().AccountStat.dailyArenaCount;
			int freeBattleCount = arenaMaxChallenge - challengeCount;

			int authBadgeQuantity = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge);

			maxRetry = Mathf.Min(freeBattleCount, authBadgeQuantity);
		}
		else
		{
			maxRetry = AxieSessionHelper.GetAvailableEnergy();
		}

		int autoRetry = AxieSessionHelper.GetAutoRetry();
		// The step grows with the count: from 50 up add 10, from 10 to 49 add 5, below 10 add 1.
		// So 9 becomes 10, 48 becomes 53 and 50 becomes 60, all then held to between 0 and the
		// cap.
		if (autoRetry >= 50)
		{
			autoRetry = autoRetry + 10;
		}
		else if (autoRetry >= 10 && autoRetry < 50)
		{
			autoRetry = autoRetry + 5;
		}
		else
		{
			autoRetry = autoRetry + 1;
		}
		autoRetry = Mathf.Clamp(autoRetry, 0, maxRetry);
		RefreshAutoRetry(autoRetry);
	}

	public void MinusAutoRetry()
	{
		int autoRetry = AxieSessionHelper.GetAutoRetry();
		// Mirrors AddAutoRetry's steps on the way down: above 50 subtract 10, from 11 to 50
		// subtract 5, otherwise 1. So 60 becomes 50, 50 becomes 45 and 10 becomes 9, and 0 stays
		// at 0 because of the clamp, whose upper bound is a fixed 100.
		if (autoRetry > 50)
		{
			autoRetry = autoRetry - 10;
		}
		else if (autoRetry > 10 && autoRetry <= 50)
		{
			autoRetry = autoRetry - 5;
		}
		else
		{
			autoRetry = autoRetry - 1;
		}
		autoRetry = Mathf.Clamp(autoRetry, 0, 100);
		RefreshAutoRetry(autoRetry);
	}

	public void ToggleAutoRetry()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		int autoRetry = AxieSessionHelper.GetAutoRetry();
		// A non-zero count turns the feature off. A zero count turns it on at 10, limited by the
		// same cap as AddAutoRetry; for example, with 4 energy it is set to 4.
		if (autoRetry > 0)
		{
			autoRetry = 0;
		}
		else
		{
			int maxRetry = 100;

			if (AxieSessionHelper.IsArena())
			{
				int arenaMaxChallenge = AxieFormulaHelper.GetArenaChallengeLimit();
				int challengeCount = AxieSessionHelper.GetAccountWallet().AccountStat.dailyArenaCount;
				int freeBattleCount = arenaMaxChallenge - challengeCount;

				int authBadgeQuantity = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge);

				maxRetry = Mathf.Min(freeBattleCount, authBadgeQuantity);
			}
			else
			{
				maxRetry = AxieSessionHelper.GetAvailableEnergy();
			}

			autoRetry = Mathf.Clamp(autoRetry + 10, 0, maxRetry);
		}

		RefreshAutoRetry(autoRetry);
	}

	public void RefreshAutoRetry(int autoRetryCount)
	{
		// Saves the count, updates the UI with the mode's resource flag (AuthBadge items in arena
		// mode, energy otherwise) and restarts the countdown. incentives is true only when that
		// resource exists and the count is above 0.
		AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;
		bool autoEnergy = AxieSessionHelper.GetAvailableEnergy() > 0;
		bool authBadgeExists = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge) > 0;
		bool premiumEnergy = accountStat.autoBattlePremiumEnabled > 0;
		if (AxieSessionHelper.IsArena())
		{
			bool incentives = authBadgeExists && autoRetryCount > 0;
			AxieSessionHelper.SetAutoRetry(autoRetryCount);
			uiController.UpdateAutoRetry(isVictory, authBadgeExists, premiumEnergy, incentives, autoRetryCount);
			ActivateAutoRetry();
		}
		else
		{
			bool incentives = autoEnergy && autoRetryCount > 0;
			AxieSessionHelper.SetAutoRetry(autoRetryCount);
			uiController.UpdateAutoRetry(isVictory, autoEnergy, premiumEnergy, incentives, autoRetryCount);
			ActivateAutoRetry();
		}
	}

	public void ActivateAutoRetry()
	{
		// Both branches reset the timer to zero and redraw the slider; only a saved count above 0
		// starts the wait that Update counts down.
		if (AxieSessionHelper.GetAutoRetry() > 0)
		{
			autoRetryTimer = 0;
			isWaitAutoRetry = true;
			uiController.UpdateAutoRetrySlider(isVictory, autoRetryTimer, defaultRetryDuration);
		}
		else
		{
			autoRetryTimer = 0;
			isWaitAutoRetry = false;
			uiController.UpdateAutoRetrySlider(isVictory, autoRetryTimer, defaultRetryDuration);
		}
	}

	public void ConsumeAutoRetry()
	{
		// Uses up one queued retry; a count of 0 is saved unchanged.
		int autoRetry = AxieSessionHelper.GetAutoRetry();
		if (autoRetry > 0)
		{
			autoRetry = autoRetry - 1;
		}
		AxieSessionHelper.SetAutoRetry(autoRetry);
	}

	public void ToggleAutoBattle()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		// Flips and saves the auto-battle flag, redraws it with isFree set to false, and applies
		// it to player1's input.
		bool isActive = AxieSessionHelper.GetAutoBattle();
		isActive = !isActive;
		AxieSessionHelper.SetAutoBattle(isActive);
		uiController.UpdateAutoBattle(false, isActive);
		ActivateAutoBattle();
	}

	public void ToggleBlitzMode()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		bool isActive = AxieSessionHelper.GetFastMode();
		isActive = !isActive;
		AxieSessionHelper.SetFastMode(isActive);
		uiController.UpdateBlitzMode(false, isActive);
		ActivateBlitzMode();
	}

	public void ActivateAutoBattle()
	{
		// Only player1's controller follows the saved setting; player2's isAuto is not changed
		// here.
		bool isAuto = AxieSessionHelper.GetAutoBattle();
		if (isAuto)
		{
			battleState.player1.inputController.isAuto = true;
		}
		else
		{
			battleState.player1.inputController.isAuto = false;
		}
	}

	public void ActivateBlitzMode()
	{
		// Speed is global and held by TimerConstants, not by this controller.
		bool isFast = AxieSessionHelper.GetFastMode();
		TimerConstants.UpdateSpeed(isFast);
	}

	public void LoadingFinish()
	{
		// Runs its body once per scene. It enables both input controllers, including those the
		// competition setup disabled.
		if (!loadingFinished)
		{
			loadingFinished = true;

			battleState.player1.inputController.enabled = true;
			battleState.player2.inputController.enabled = true;

			uiController.LoadAxieImages();
			uiController.SyncStaticUI();

			// The deadline depends on the mode. A spar dojo uses the gym's next challenge date, a
			// spar arena uses now plus 20 minutes, and every other mode uses the battle session's
			// expiry.
			if (AxieSessionHelper.IsSparDojo())
			{
				battleLimitDateTime = DateUtil.UnixTimeStampToDateTime(AxieSessionHelper.GetTrainingGym().nextChallengeDate);
			}
			else if (AxieSessionHelper.IsSparArena())
			{
				long arenaTIme = DateUtil.AddMinutesToUnixTimestamp(DateUtil.GetCurrentUnixTimestamp(), 20);
				battleLimitDateTime = DateUtil.UnixTimeStampToDateTime(arenaTIme);
			}
			else
			{
				battleLimitDateTime = DateUtil.UnixTimeStampToDateTime(AxieSessionHelper.GetBattleSession().expiryDate);
			}
			RefreshTimer();

			InitializeAutoBattle();
			InitializeBlitzMode();

			// Update processes the event queue only while the status is Started. The two opening
			// events are queued after the status is set.
			battleState.status = BattleStatus.Started;
			BattleEventHelper.EnqueueEvent(new InitializeBattleEvent());
			BattleEventHelper.EnqueueEvent(new SpawnGemsEvent());
		}
	}

	public void RefreshTimer()
	{
		// Hours are added into the minutes; for example, 1 hour 5 minutes 30 seconds shows as
		// 65:30. Only Hours, Minutes and Seconds are read, so whole days are not added.
		System.DateTime currentDateTime = System.DateTime.Now;

		System.TimeSpan remainingTime = battleLimitDateTime - currentDateTime;

		int hours = remainingTime.Hours;
		int minutes = remainingTime.Minutes;
		int seconds = remainingTime.Seconds;

		// Once the deadline has passed the components turn negative (5 seconds late gives 0 and
		// -5), which CheckBattleExpired treats as expired.
		if (hours > 0)
		{
			minutes += (hours * 60);
		}

		remainingMinutes = minutes;
		remainingSeconds = seconds;

		uiController.SetTimerText(minutes, seconds);
	}

	public void InitiateEndGame(PlayerState loser)
	{
		// Only the Wild Hunt end is guarded by stopAPI. The Dojo and Arena ends send their request
		// on every call, and the spar ends stay local.
		if (AxieSessionHelper.IsWildHunt())
		{
			if (!stopAPI)
			{
				stopAPI = true;
				EndGame(loser);
			}
		}
		else if (AxieSessionHelper.IsDojo())
		{
			EndChallenge(loser);
		}
		else if (AxieSessionHelper.IsSparDojo() || AxieSessionHelper.IsSparArena())
		{
			EndSpar();
		}
		else if (AxieSessionHelper.IsArena())
		{
			EndArena(loser);
		}
	}

	public void EndSpar()
	{
		// Spar battles end with no server call: the board and inputs are frozen and the spar
		// result panel is shown.
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayEndSpar();
	}

	public void EndChallenge(PlayerState loser)
	{
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		loserPlayer = loser;
		// The loser index is 0 when player1 lost and 1 when player2 lost.
		int loserIndex = loserPlayer.Equals(battleState.player1) ? 0 : 1;

		EndChallengeRequest request = new EndChallengeRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();
		// The converted state is turned into JSON with JsonUtility, encoded as UTF-8 and sent as
		// Base64 text.
		battleStateHeader = battleState.ConvertToStateData();
		string battleStateHeaderJson = JsonUtility.ToJson(battleStateHeader);
		string base64Json = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(battleStateHeaderJson));

		EndChallengeRequestData data = new EndChallengeRequestData(account.id, battleSession.id, loserIndex, base64Json);
		request.data = data;
		APIHelper.EndChallenge(request, CheckAndEndChallenge);
	}

	public void CheckAndEndChallenge()
	{
		// On success it stores the returned session, sets isVictory from result == 1, prepares the
		// dojo end UI, queues the end event and clears stopAPI. On failure it returns to the main
		// menu.
		if (APIHelper.instance.endChallengeResponse != null && APIHelper.instance.endChallengeResponse.resultCode.Equals("0"))
		{
			BattleSessionObj battleSession = APIHelper.instance.endChallengeResponse.data.battleSession;
			GymObj gym = AxieSessionHelper.GetTrainingGym();
			AxieSessionHelper.SetBattleSession(battleSession);
			isVictory = battleSession.result == 1;
			uiController.PrepareChallengeEndGame(isVictory, gym, this);

			BattleEventHelper.EnqueueEvent(new BattleEndGameEvent());
			stopAPI = false;
		}
		else
		{
			Debug.LogError("Error ending battle");
			BackToLogin();
		}
	}

	public void SetDefaultedMasterAxie(int index)
	{
		// Records which master axie index counts as the default, for comparison in
		// ConfirmMasterAxie.
		defaultedMasterAxieIndex = index;
	}

	public void SelectMasterAxie(int index)
	{
		// Records the picked index and highlights it in the UI.
		selectedMasterAxieIndex = index;
		uiController.SetMasterAxieSelected(index);
	}

	public void ConfirmMasterAxie()
	{
		// A changed selection sends SetDojoMaster and prepares the result panel right away, but
		// the panel is shown only in the request's callback. An unchanged selection prepares and
		// shows it at once.
		if (selectedMasterAxieIndex != defaultedMasterAxieIndex)
		{
			uiController.DisplayConnectingPanel();
			InitiateSetDojoMaster();
			PrepareDojoMasterResult();
		}
		else
		{
			PrepareDojoMasterResult();
			uiController.DisplayEndChallengeDojo();
		}
	}

	public void PrepareDojoMasterResult()
	{
		// Reads the stored end-challenge response, so it needs CheckAndEndChallenge to have stored
		// one. The master axie shown is player1's slot 0.
		GymObj gym = AxieSessionHelper.GetTrainingGym();
		Axie masterAxie = battleState.player1.axies[0].axie;
		AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();

		List<AxpInfoObj> axpInfoList = null;
		if (APIHelper.instance.endChallengeResponse.data != null && APIHelper.instance.endChallengeResponse.data.axpInfo != null)
		{
			axpInfoList = APIHelper.instance.endChallengeResponse.data.axpInfo;
		}

		uiController.PrepareVictoryDojoPanel(gym, masterAxie, accountWallet, axpInfoList);
	}

	public void InitiateSetDojoMaster()
	{
		SetDojoMasterRequest request = new SetDojoMasterRequest();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();
		// The request names the axie at the selected index in player1's list.
		Axie masterAxie = battleState.player1.axies[selectedMasterAxieIndex].axie;
		SetDojoMasterRequestData data = new SetDojoMasterRequestData(AxieSessionHelper.GetAccountWallet().id, battleSession.id, masterAxie.id);
		request.data = data;
		APIHelper.SetDojoMaster(request, CheckAndDisplayVictoryDojo);
	}

	public void CheckAndDisplayVictoryDojo()
	{
		// On success it hides the connecting panel and shows the dojo end screen; on failure it
		// returns to the main menu.
		if (APIHelper.instance.setDojoMasterResponse != null && APIHelper.instance.setDojoMasterResponse.resultCode.Equals("0"))
		{
			uiController.HideConnectingPanel();
			uiController.DisplayEndChallengeDojo();
		}
		else
		{
			Debug.LogError("Error setting dojo master");
			BackToLogin();
		}
	}

	public void EndArena(PlayerState loser)
	{
		// Same sequence as EndChallenge, but it uses the arena end request and CheckAndEndArena.
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		loserPlayer = loser;
		int loserIndex = loserPlayer.Equals(battleState.player1) ? 0 : 1;

		EndArenaRequest request = new EndArenaRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();
		battleStateHeader = battleState.ConvertToStateData();
		string battleStateHeaderJson = JsonUtility.ToJson(battleStateHeader);
		string base64Json = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(battleStateHeaderJson));

		EndArenaRequestData data = new EndArenaRequestData(account.id, battleSession.id, loserIndex, base64Json);
		request.data = data;
		APIHelper.EndArena(request, CheckAndEndArena);
	}

	public void CheckAndEndArena()
	{
		// On success it stores the session and sets isVictory. It passes the arena standings
		// recorded at session start and the results from this end to the UI, along with any axp
		// info, then queues the end event and clears stopAPI.
		if (APIHelper.instance.endArenaResponse != null && APIHelper.instance.endArenaResponse.resultCode.Equals("0"))
		{
			EndArenaResponseData endArenaResponseData = APIHelper.instance.endArenaResponse.data;
			BattleSessionObj battleSession = endArenaResponseData.battleSession;
			ArenaPointAuditObj offArenaAudit = endArenaResponseData.offTeamArenaResult;
			ArenaPointAuditObj defArenaAudit = endArenaResponseData.defTeamArenaResult;

			ArenaPointAuditMiniObj offAudit = battleSession.offTeamArenaInit;
			ArenaPointAuditMiniObj defAudit = battleSession.defTeamArenaInit;
			AxieSessionHelper.SetBattleSession(battleSession);
			isVictory = battleSession.result == 1;

			List<AxpInfoObj> axpInfoList = null;
			if (APIHelper.instance.endArenaResponse.data != null && APIHelper.instance.endArenaResponse.data.axpInfo != null)
			{
				axpInfoList = APIHelper.instance.endArenaResponse.data.axpInfo;
			}

			uiController.PrepareEndArena(isVictory, offAudit, defAudit, offArenaAudit, defArenaAudit, axpInfoList);

			BattleEventHelper.EnqueueEvent(new BattleEndGameEvent());
			stopAPI = false;
		}
		else
		{
			BackToLogin();
		}
	}


	//New Update
	public void AttemptEndAndRetry()
	{
		// With energy available it ends and retries at once; without energy, only after the player
		// confirms.
		MasterAudio.PlaySoundAndForget("ButtonClick");

		if (AxieSessionHelper.GetAvailableEnergy() > 0)
		{
			EndAndRetry();
		}
		else
		{
			confirmationController.GetConfirmation("Proceed with no Rewards?", EndAndRetry, null);
		}
	}

	public void EndAndRetry()
	{
		// Only Wild Hunt ends on the server and then retries; every other mode loads the lobby
		// with no end request.
		if (AxieSessionHelper.IsWildHunt())
		{
			EndBattleRetryBattle();
		}
		else
		{
			LoadLobby();
		}
	}

	public void EndAndLoadLobby()
	{
		// Arena, Wild Hunt and Dojo send their end request before leaving; any other mode, such as
		// the spar modes, loads the lobby directly.
		if (AxieSessionHelper.IsArena())
		{
			EndArenaLoadLobby();
		}
		else if (AxieSessionHelper.IsWildHunt())
		{
			EndBattleLoadLobby();
		}
		else if (AxieSessionHelper.IsDojo())
		{
			EndChallengeLoadLobby();
		}
		else
		{
			LoadLobby();
		}
	}

	public void EndArenaLoadLobby()
	{
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		// A fixed loser index of 0 records player1 as the loser of the abandoned match.
		int loserIndex = 0;

		EndArenaRequest request = new EndArenaRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();
		battleStateHeader = battleState.ConvertToStateData();
		string battleStateHeaderJson = JsonUtility.ToJson(battleStateHeader);
		string base64Json = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(battleStateHeaderJson));

		EndArenaRequestData data = new EndArenaRequestData(account.id, battleSession.id, loserIndex, base64Json);
		request.data = data;
		APIHelper.EndArena(request, CheckEndArenaAndLoadLobby);
	}

	public void CheckEndArenaAndLoadLobby()
	{
		// Leaves for the lobby only after the server accepts the end; any failure returns to the
		// main menu.
		if (APIHelper.instance.endArenaResponse != null && APIHelper.instance.endArenaResponse.resultCode.Equals("0"))
		{
			LoadLobby();
		}
		else
		{
			BackToLogin();
		}
	}

	public void EndChallengeLoadLobby()
	{
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		// Same forfeit as EndArenaLoadLobby, sent as an end-challenge request.
		int loserIndex = 0;

		EndChallengeRequest request = new EndChallengeRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();
		battleStateHeader = battleState.ConvertToStateData();
		string battleStateHeaderJson = JsonUtility.ToJson(battleStateHeader);
		string base64Json = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(battleStateHeaderJson));

		EndChallengeRequestData data = new EndChallengeRequestData(account.id, battleSession.id, loserIndex, base64Json);
		request.data = data;
		APIHelper.EndChallenge(request, CheckEndChallengeAndLoadLobby);
	}

	public void CheckEndChallengeAndLoadLobby()
	{
		if (APIHelper.instance.endChallengeResponse != null && APIHelper.instance.endChallengeResponse.resultCode.Equals("0"))
		{
			LoadLobby();
		}
		else
		{
			BackToLogin();
		}
	}

	public void EndBattleLoadLobby()
	{
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		// Wild Hunt end requests send an empty state string instead of a serialized battle state.
		int loserIndex = 0;
		EndBattleRequest request = new EndBattleRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();

		EndBattleRequestData data = new EndBattleRequestData(account.id, battleSession.id, loserIndex, "");
		request.data = data;
		APIHelper.EndBattle(request, CheckEndBattleAndLoadLobby);
	}

	public void CheckEndBattleAndLoadLobby()
	{
		if (APIHelper.instance.endBattleResponse != null && APIHelper.instance.endBattleResponse.resultCode.Equals("0"))
		{
			LoadLobby();
		}
		else
		{
			BackToLogin();
		}
	}

	public void EndBattleRetryBattle()
	{
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		int loserIndex = 0;
		EndBattleRequest request = new EndBattleRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();

		EndBattleRequestData data = new EndBattleRequestData(account.id, battleSession.id, loserIndex, "");
		request.data = data;
		// Its callback calls RetryBattle, which starts a request only while stopAPI is false.
		APIHelper.EndBattle(request, CheckEndBattleAndRetryBattle);
	}

	public void CheckEndBattleAndRetryBattle()
	{
		if (APIHelper.instance.endBattleResponse != null && APIHelper.instance.endBattleResponse.resultCode.Equals("0"))
		{
			// A retry after a forfeit goes through the usual stopAPI gate and settings check.
			RetryBattle();
		}
		else
		{
			BackToLogin();
		}
	}

	//New Update END

	//PVE
	public void EndGame(PlayerState loser)
	{
		// Wild Hunt end: freezes the board and inputs, records the loser and reports the result
		// with an empty state payload.
		isEnded = true;
		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayConnectingPanel();

		loserPlayer = loser;
		int loserIndex = loserPlayer.Equals(battleState.player1) ? 0 : 1;

		EndBattleRequest request = new EndBattleRequest();
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		BattleSessionObj battleSession = AxieSessionHelper.GetBattleSession();

		EndBattleRequestData data = new EndBattleRequestData(account.id, battleSession.id, loserIndex, "");
		request.data = data;
		APIHelper.EndBattle(request, CheckAndEndGame);
	}

	public void CheckAndEndGame()
	{
		// On success it writes the returned levels and experience into the team, stores the
		// session and passes the rewards, stage number and latest cleared stage to the UI. It then
		// queues the end event and clears stopAPI.
		if (APIHelper.instance.endBattleResponse != null && APIHelper.instance.endBattleResponse.resultCode.Equals("0"))
		{
			EndBattleResponseData endBattleResponseData = APIHelper.instance.endBattleResponse.data;
			BattleSessionObj battleSession = endBattleResponseData.battleSession;
			List<AxieExtDataObj> axieExtDataList = endBattleResponseData.axieExtDataList;
			UpdateAxieExtData(axieExtDataList);

			AxieSessionHelper.SetBattleSession(battleSession);
			AxieStage axieStage = AxieSessionHelper.GetAxieStage();
			int latestStageCleared = AxieSessionHelper.GetAccountWallet().AccountStat.latestStageCleared;

			isVictory = battleSession.result == 1;

			uiController.PrepareEndGame(isVictory, axieExtDataList, battleSession.expReward, battleSession.shardReward, axieStage.stageNo, latestStageCleared, battleSession.hasEnergy);

			BattleEventHelper.EnqueueEvent(new BattleEndGameEvent());

			stopAPI = false;
		}
		else
		{
			BackToLogin();
		}
	}

	public void UpdateAxieExtData(List<AxieExtDataObj> axieExtDataList)
	{
		// No change for a null or empty list. Each team axie takes level and exp from the first
		// entry whose axieId matches its id; these values are written into the objects returned by
		// GetDefaultTeamAxies.
		if (axieExtDataList != null && axieExtDataList.Count > 0)
		{
			List<Axie> currTeamList = AxieSessionHelper.GetDefaultTeamAxies();
			foreach (Axie axieSession in currTeamList)
			{
				foreach (AxieExtDataObj axieExtData in axieExtDataList)
				{
					if (axieSession.id.Equals(axieExtData.axieId))
					{
						axieSession.level = axieExtData.level;
						axieSession.exp = axieExtData.exp;
						break;
					}
				}
			}
		}
	}

	public void EndGame()
	{
		// Shows the end screen for the current mode from the stored battle session. The local
		// isVictory declared below does not update the field of the same name.
		AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;
		bool autoEnergy = AxieSessionHelper.GetAvailableEnergy() > 0;
		bool authBadgeExists = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge) > 0;

		int autoRetryCount = AxieSessionHelper.GetAutoRetry();
		bool incentives = autoRetryCount > 0;
		bool premiumEnergy = accountStat.autoBattlePremiumEnabled > 0;

		uiController.HideConnectingPanel();

		// The playlist controller is stopped only when a playlist named "BGM" exists.
		if (MasterAudio.GrabPlaylist("BGM") != null)
		{
			MasterAudio.StopPlaylist("PlaylistController");
		}

		// A result of 1 plays the victory sound and 0 the defeat sound; any other result plays
		// neither.
		if (AxieSessionHelper.GetBattleSession().result == 1)
		{
			MasterAudio.PlaySoundAndForget("Victory");
		}
		else if (AxieSessionHelper.GetBattleSession().result == 0)
		{
			MasterAudio.PlaySoundAndForget("Defeat");
		}

		bool isVictory = AxieSessionHelper.GetBattleSession().result == 1;

		if (AxieSessionHelper.IsDojo())
		{
			uiController.DisplayEndChallengeSolo(isVictory);
		}
		else if (AxieSessionHelper.IsSparDojo() || AxieSessionHelper.IsSparArena())
		{
			uiController.DisplayEndSpar();
		}
		else if (AxieSessionHelper.IsArena())
		{
			uiController.DisplayEndArena(isVictory, authBadgeExists, premiumEnergy, incentives, autoRetryCount);
			// The auto-retry countdown starts only when the mode's resource exists, the retry
			// count is above 0 and the premium flag is set.
			if (authBadgeExists && incentives && premiumEnergy)
			{
				ActivateAutoRetry();
			}
		}
		else
		{
			uiController.DisplayEndGame(isVictory, autoEnergy, premiumEnergy, incentives, autoRetryCount);
			if (autoEnergy && incentives && premiumEnergy)
			{
				ActivateAutoRetry();
			}
		}
	}

	public void CheckBattleExpired()
	{
		// Ends the battle only when both parts are zero or below: 0 minutes and 3 seconds keeps
		// going, while 0 and -2 ends it.
		if (remainingMinutes <= 0 && remainingSeconds <= 0)
		{
			EndExpiredGame();
		}
	}

	public void EndExpiredGame()
	{
		// Expiry ends the battle locally with no server call. Setting the status to End also stops
		// Update from processing the queue.
		isEnded = true;

		battleState.status = BattleStatus.End;

		battleState.board.isEnded = true;
		battleState.player1.inputController.SetActive(false);
		battleState.player2.inputController.SetActive(false);

		uiController.DisplayExpiredEndGame();
	}

	public void RetryArenaBattle()
	{
		// stopAPI gate: it cancels the auto-retry wait, then relaunches the arena through the
		// settings check with InitiateArenaCall as postCallback.
		if (!stopAPI)
		{
			isWaitAutoRetry = false;
			MasterAudio.PlaySoundAndForget("ButtonClick");
			stopAPI = true;
			postCallback = InitiateArenaCall;
			InitiateListSettingsAndCallback();
		}
	}

	public void InitiateListSettingsAndCallback()
	{
		// Every relaunch path goes through here, so the version and maintenance checks run before
		// each new battle request.
		APIHelper.ListSettings(CheckListSettingsAndCallback);
	}

	public void CheckListSettingsAndCallback()
	{
		if (APIHelper.instance.listSettingsResponse != null && APIHelper.instance.listSettingsResponse.resultCode.Equals("0"))
		{
			AxieSessionHelper.SetClientSettings(APIHelper.instance.listSettingsResponse.data.listClientSettings);

			int minVersion = AxieSessionHelper.GetClientMinVersion();
			int maintenanceFlag = AxieSessionHelper.GetMaintenanceFlag();
			// Application.version must parse as a whole number, for example "105" against a
			// minimum of 100; a value such as "1.2" makes int.Parse throw FormatException.
			int buildVersion = int.Parse(Application.version);
			// A BYPASS_MAINTENANCE preference of 1 ignores the server's maintenance flag.
			if (PlayerPrefs.HasKey("BYPASS_MAINTENANCE") && PlayerPrefs.GetInt("BYPASS_MAINTENANCE") == 1)
			{
				maintenanceFlag = 0;
			}

			// A build below the minimum version, or a maintenance flag of 1, returns to the main
			// menu without running postCallback.
			if (buildVersion >= minVersion)
			{
				if (maintenanceFlag == 1)
				{
					BackToLogin();
				}
				else
				{
					if (postCallback != null)
					{
						postCallback();
						postCallback = null;
					}
				}
			}
			else
			{
				BackToLogin();
			}
		}
		else
		{
			// When the settings call fails, stopAPI is cleared so the player can try again;
			// postCallback stays set.
			stopAPI = false;
			uiController.HideConnectingPanel();
		}
	}

	public void InitiateArenaCall()
	{
		// Asks the server for a new arena match for the stored account; CheckAndLoadArenaBattle
		// handles the reply.
		AccountWalletObj account = AxieSessionHelper.GetAccountWallet();
		InitiateArenaRequest request = new InitiateArenaRequest();
		InitiateArenaRequestData data = new InitiateArenaRequestData(account.id);
		request.data = data;
		uiController.DisplayConnectingPanel();
		APIHelper.InitiateArena(request, CheckAndLoadArenaBattle);
	}

	public void CheckAndLoadArenaBattle()
	{
		// On success it stores the session, both arena profiles and the modes, then reloads the
		// Battle scene for InitiateArenaBattle to read. On failure it shows the server's result
		// message and stays on the end screen.
		if (APIHelper.instance.initiateArenaResponse != null && APIHelper.instance.initiateArenaResponse.resultCode.Equals("0"))
		{
			AxieSessionHelper.SetArena();
			AxieSessionHelper.SetBattleSession(APIHelper.instance.initiateArenaResponse.data.battleSession);
			AxieSessionHelper.SetOffArenaProfile(APIHelper.instance.initiateArenaResponse.data.offTeamPlayer);
			AxieSessionHelper.SetDefArenaProfile(APIHelper.instance.initiateArenaResponse.data.defTeamPlayer);
			AxieSessionHelper.SetModes(APIHelper.instance.initiateArenaResponse.data.modes);
			stopAPI = false;
			LoadBattle();
		}
		else
		{
			uiController.HideConnectingPanel();
			uiController.DisplayErrorMessage(APIHelper.instance.initiateArenaResponse.resultMessage);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The branches are exclusive and checked in this order: competition pre-show wait,
		// competition end wait, auto-retry countdown, then the live battle, which runs only when
		// the first three are idle.
		if (waitingBeforeShow)
		{
			if (!battleTimer.running)
			{
				AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;
				bool autoEnergy = AxieSessionHelper.GetAvailableEnergy() > 0;
				int autoRetryCount = AxieSessionHelper.GetAutoRetry();
				// Here authBadgeExists only means that the retry count is above 0.
				bool authBadgeExists = autoRetryCount > 0;
				bool premiumEnergy = accountStat.autoBattlePremiumEnabled > 0;

				if (autoEnergy && authBadgeExists && premiumEnergy)
				{
					isWaitAutoRetry = true;
					uiController.UpdateAutoRetrySlider(isVictory, autoRetryTimer, defaultRetryDuration);
				}
				// Always passes true as the victory flag, then moves to the second stage with a
				// fresh delayEndGame wait.
				uiController.DisplayEndGame(true, autoEnergy, premiumEnergy, authBadgeExists, autoRetryCount);

				waitingEndGame = true;
				waitingBeforeShow = false;
				battleTimer.StartTimer(delayEndGame);
			}
		}
		else if (waitingEndGame)
		{
			if (!battleTimer.running)
			{
				axieTransitionController.LoadScene("CompetitionSimulation");
				waitingEndGame = false;
			}
		}
		else if (isWaitAutoRetry)
		{
			// Counts with unscaled time, so the time scale does not change the countdown.
			autoRetryTimer += Time.unscaledDeltaTime;
			uiController.UpdateAutoRetrySlider(isVictory, autoRetryTimer, defaultRetryDuration);
			if (autoRetryTimer > defaultRetryDuration)
			{
				isWaitAutoRetry = false;
				// Arena spends one queued retry and relaunches the arena. Other modes go to the
				// next stage after a victory when the AUTONEXT preference is 1, and otherwise
				// retry the same stage.
				if (AxieSessionHelper.IsArena())
				{
					ConsumeAutoRetry();
					RetryArenaBattle();
				}
				else
				{
					if (isVictory && PlayerPrefs.HasKey("AUTONEXT") && PlayerPrefs.GetInt("AUTONEXT") == 1)
					{
						NextBattle();
					}
					else
					{
						RetryBattle();
					}
				}
			}
		}
		else if (battleState.status.Equals(BattleStatus.Started))
		{
			// ProcessEvent returns true only after it removes a completed head event, so the loop
			// clears every completed event in one frame. It stops at the first event that gets
			// only a start or progress step.
			if (eventQueue.Count > 0)
			{
				bool continueRecursive = true;
				do
				{
					// Example: with A already Completed and B Pending, A is logged and removed,
					// then B's StartEvent (and EndEvent if that returns true) runs and the loop
					// stops. B stays at the head until a later frame finds it Completed.
					BattleEvent battleEvent = eventQueue.First.Value;
					continueRecursive = ProcessEvent(battleEvent);
				} while (continueRecursive && eventQueue.Count > 0);
			}
			// The countdown and expiry check run only while the battle is still going.
			if (!isEnded)
			{
				RefreshTimer();
				CheckBattleExpired();
			}
		}
	}

	public void DebugEvents()
	{
		// Logs the queue size, then each event's text and status from head to tail by following
		// Next links; the queue is not changed.
		Debug.Log("eventQueue " + eventQueue.Count);
		if (eventQueue.Count > 0)
		{
			bool doLoop = true;
			LinkedListNode<BattleEvent> tempIterator = eventQueue.First;
			BattleEvent battleEvent = tempIterator.Value;

			do
			{
				Debug.Log("event " + battleEvent.ToString());
				Debug.Log("event status " + battleEvent.status.ToString());

				doLoop = tempIterator.Next != null ? true : false;
				if (doLoop)
				{
					tempIterator = tempIterator.Next;
					battleEvent = tempIterator.Value;
				}
			} while (doLoop);
		}
	}

	private bool ProcessEvent(BattleEvent battleEvent)
	{
		// Advances only the head event by one step. A Pending event is started, a Progressing one
		// is advanced, and either is ended when its step returns true. Only a Completed event is
		// logged and removed.
		if (battleEvent.status.Equals(BattleEventStatus.Pending))
		{
			if (battleEvent.StartEvent(this))
			{
				battleEvent.EndEvent(this);
			}
		}
		else if (battleEvent.status.Equals(BattleEventStatus.Progressing))
		{
			if (battleEvent.ProgressEvent(this))
			{
				battleEvent.EndEvent(this);
			}
		}
		else if (battleEvent.status.Equals(BattleEventStatus.Completed))
		{
			AddEventLog(battleEvent);
			eventQueue.RemoveFirst();
			return true;
		}

		return false;
	}

	private void AddEventLog(BattleEvent battleEvent)
	{
		// Events that return no state log are removed without being recorded in the battle's turn
		// log.
		EventStateLog eventStateLog = battleEvent.ConvertToEventStateLog();
		if (eventStateLog != null)
		{
			battleState.LogTurnEvent(eventStateLog);
		}
	}

	private bool BackupProcessEvent(BattleEvent battleEvent)
	{
		// Alternative step that removes the head event right after EndEvent, without checking for
		// Completed and without writing a turn log.
		bool isEnding = false;
		if (battleEvent.status.Equals(BattleEventStatus.Pending))
		{
			if (battleEvent.StartEvent(this))
			{
				isEnding = true;
			}
		}
		else if (battleEvent.status.Equals(BattleEventStatus.Progressing))
		{
			if (battleEvent.ProgressEvent(this))
			{
				isEnding = true;
			}
		}

		if (isEnding)
		{
			battleEvent.EndEvent(this);
			eventQueue.RemoveFirst();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Head-first queue: Update always works on the first node, events are added at the tail, and
	/// urgent events go at the head.
	/// </summary>
	LinkedList<BattleEvent> eventQueue = new LinkedList<BattleEvent>();

	/// <summary>
	/// Modes copied from the session by the arena and dojo setups; null until one of them runs.
	/// </summary>
	public List<ModeBaseObj> gameModes = null; 

	public void EnqueueEvent(BattleEvent battleEvent)
	{
		// Appends to the tail, so the event runs after every event already queued.
		eventQueue.AddLast(battleEvent);
	}

	public void EnqueueImmediateEvent(BattleEvent battleEvent)
	{
		// Pushes to the head, so the next ProcessEvent works on this event; any event already in
		// progress waits behind it until it is removed.
		eventQueue.AddFirst(battleEvent);
	}
}
