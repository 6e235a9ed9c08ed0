/*
 * Runs the game's HTTP backend calls as Unity coroutines hosted on one persistent MonoBehaviour
 * singleton. Each public static entry point forwards to the instance, which starts a coroutine.
 * That coroutine builds the URL from GetBaseGameServicesUrl, stamps the shared headers taken from
 * AxieSessionHelper, sends the request, and stores the parsed or synthesized response in a
 * per-service public field. The caller's argument-less callback runs afterwards, so callers read
 * their result from that field. The axie lookups retry up to MAX_RETRY times, three seconds apart,
 * and a resultCode of "4" first re-runs the token login to renew the session.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using System.Net.Sockets;
using System.Linq;

public partial class APIHelper : MonoBehaviour {

	/// <summary>
	/// Counts total attempts, not extra ones. The loop sends, then continues while tryCount &lt; 3,
	/// so at most three requests go out with two 3-second waits between them.
	/// </summary>
	public const int MAX_RETRY = 3;
	/// <summary>
	/// Ceiling read by WaitForThread: a coroutine waiting on it stays parked while currThreadCount
	/// is 4 or more.
	/// </summary>
	public const int MAX_THREAD = 4;

	/// <summary>
	/// The default URL is built from this host, and GetBaseGameServicesUrl swaps this exact text
	/// for baseIP.
	/// </summary>
	public const string BASE_HOST_NAME = "api.game.example";
	/// <summary>
	/// The string must keep containing BASE_HOST_NAME verbatim, because GetBaseGameServicesUrl
	/// finds the host by plain string replacement.
	/// </summary>
	public const string DEFAULT_BASE_BACKEND_GAME_SERVICES_URL = "https://" + BASE_HOST_NAME + "/game-services/";
	/// <summary>
	/// DNS-over-HTTPS JSON query asking for A records of the game host; CallGetDNSResolvedIP reads
	/// the answer.
	/// </summary>
	public const string DNS_QUERY_URL = "https://cloudflare-dns.com/dns-query?name=" + BASE_HOST_NAME + "&type=A";
	/// <summary>
	/// This is a property, so it is recomputed on every access and follows both the -server
	/// argument and later changes to baseIP.
	/// </summary>
	public static string BASE_RESOURCE_URL => GetBaseGameServicesUrl() + "resources/"; // the images the game server hosts
	/// <summary>
	/// Target of the identify event. It uses its own header set (SetTrackingRequestHeaders), not
	/// the game-service headers.
	/// </summary>
	public const string SM_TRACKING_API = "https://x.skymavis.com/track";

	public const string CONTENT_TYPE = "Content-Type";
	public const string ACCEPT_HEADER = "Accept";
	public const string APPLICATION_JSON = "application/json";
	public const string AUTHORIZATION_HEADER = "Authorization";
	public const string PLATFORM_OS_HEADER = "X-Platform-OS";
	public const string DEVICE_MODEL_HEADER = "X-Device-Model";
	public const string CLIENT_TYPE_HEADER = "X-Client-Type";
	public const string CLIENT_VERSION_HEADER = "X-Client-Version";
	public const string SESSION_ID_HEADER = "X-Session-Id";
	/// <summary>
	/// These two headers make a round trip: ReadResponseHeaders stores the server's values in
	/// AxieSessionHelper, and SetRequestHeaders sends them back on the next call.
	/// </summary>
	public const string LAST_EVENT_HEADER = "X-Last-Event";
	public const string EVENT_COUNT_HEADER = "X-Event-Count";
	public const string USER_ID_HEADER = "X-User-Id";
	/// <summary>
	/// Only SetIVRequestHeaders sets this header; SetRequestHeaders never adds it.
	/// </summary>
	public const string IV_HEADER = "X-IV";

	/// <summary>
	/// Service names are appended directly to the base URL, which ends in a slash. Each caller then
	/// adds its own query string.
	/// </summary>
	public const string GET_AXIE_DETAIL_SERVICE_NAME = "get-axie-detail";
	public const string GET_AXIE_BRIEF_LIST_SERVICE_NAME = "get-axie-brief-list";
	public const string GET_AXIE_LIST_SERVICE_NAME = "get-axie-list";
	public const string GET_GYM_OWNER_SESSIONS_SERVICE_NAME = "get-gym-owner-sessions";
	public const string ABANDON_GYM_SERVICE_NAME = "abandon-gym";
	public const string COLLECT_GYM_EARNING_SERVICE_NAME = "collect-gym-earning";
	public const string COLLECT_ALL_GYM_EARNING_SERVICE_NAME = "collect-all-gym-earning";
	public const string RECEIVE_BLESSING_SERVICE_NAME = "receive-blessing";
	public const string USE_ITEM_SERVICE_NAME = "use-item";
	public const string CLAIM_QUEST_SERVICE_NAME = "claim-quest";
	public const string COLLECT_MAIL_SERVICE_NAME = "collect-mail";
	public const string REMOVE_MAIL_SERVICE_NAME = "remove-mail";
	public const string CLAIM_ALL_QUESTS_SERVICE_NAME = "claim-all-quests";
	public const string CLAIM_ALL_SEASON_QUESTS_SERVICE_NAME = "claim-all-season-quests";
	public const string UPGRADE_ITEM_SERVICE_NAME = "upgrade-item";
	public const string ENCHANT_ITEM_SERVICE_NAME = "enchant-item";
	public const string RESET_ITEM_SERVICE_NAME = "reset-item";
	public const string SALVAGE_ITEM_SERVICE_NAME = "salvage-item";
	public const string SALVAGE_SCROLL_SERVICE_NAME = "salvage-scroll";
	public const string GET_ITEMS_BY_LIST_TYPE_SERVICE_NAME = "get-items-by-list-type";
	public const string GET_ITEMS_BY_ACCOUNT_SERVICE_NAME = "get-items-by-account";
	public const string GET_ITEMS_BY_TYPE_SERVICE_NAME = "get-items-by-type";
	public const string GET_ITEMS_BY_BASE_SERVICE_NAME = "get-items-by-base";
	public const string GET_BIDS_BY_ACCOUNT_SERVICE_NAME = "get-bids-by-account";
	public const string GET_BIDS_BY_ITEM_SERVICE_NAME = "get-bids-by-item";
	public const string GET_GYM_LIST_SERVICE_NAME = "get-gym-list";
	public const string GET_EXPLORE_SESSIONS_SERVICE_NAME = "get-explore-sessions";
	public const string GET_ACCOUNT_FULL_SERVICE_NAME = "get-account-full";
	public const string GET_ACCOUNT_SERVICE_NAME = "get-account";
	public const string GET_ACCOUNT_ITEMS_SERVICE_NAME = "get-account-items";
	public const string CHALLENGE_DOJO_SERVICE_NAME = "challenge-dojo";
	public const string SET_DOJO_MASTER_SERVICE_NAME = "set-dojo-master";
	public const string MERGE_SCROLL_SERVICE_NAME = "merge-scroll";
	public const string CRAFT_META_SERVICE_NAME = "craft-meta";
	public const string GET_ACCOUNT_BY_TOKEN_SERVICE_NAME = "get-account-by-token";
	public const string GET_ACCOUNT_BY_ACCESS_TOKEN_SERVICE_NAME = "get-account-by-access-token";
	public const string GET_TOKEN_ACCOUNT_SERVICE_NAME = "get-token-account";
	public const string LIST_SETTINGS_SERVICE_NAME = "list-settings";
	public const string GET_ALL_SERVICE_NAME = "get-all";
	public const string RELIST_ITEM_SERVICE_NAME = "relist-item";
	public const string INITIATE_BATTLE_SERVICE_NAME = "initiate-battle";
	public const string END_BATTLE_SERVICE_NAME = "end-battle";
	public const string INITIATE_ARENA_SERVICE_NAME = "initiate-arena";
	public const string END_ARENA_SERVICE_NAME = "end-arena";
	public const string END_CHALLENGE_SERVICE_NAME = "end-challenge";
	public const string INITIATE_TRAINING_SERVICE_NAME = "initiate-training";
	public const string CREATE_TEAM_SERVICE_NAME = "create-team";
	public const string UPDATE_TEAM_SERVICE_NAME = "update-team";
	public const string SET_DEFAULT_TEAM_SERVICE_NAME = "set-default-team";
	public const string SET_TEAM_NAME_SERVICE_NAME = "set-team-name";
	public const string SET_ARENA_DEF_TEAM_SERVICE_NAME = "set-arena-def-team";
	public const string UPDATE_ENLIST_AXIE_SERVICE_NAME = "update-enlist-axie";
	public const string TRANSFER_EXP_SERVICE_NAME = "transfer-exp";
	public const string REFINE_SPIRIT_SERVICE_NAME = "refine-spirit";
	public const string MORPH_PART_SERVICE_NAME = "morph-part";
	public const string REMOVE_EQUIP_SERVICE_NAME = "remove-equip";
	public const string UPGRADE_META_SERVICE_NAME = "upgrade-meta";
	public const string SALVAGE_META_SERVICE_NAME = "salvage-meta";
	public const string PURCHASE_OFFER_SERVICE_NAME = "purchase-offer";
	public const string LIST_ITEM_SERVICE_NAME = "list-item";
	public const string BID_ITEM_SERVICE_NAME = "bid-item";
	public const string COLLECT_MARKETPLACE_ITEM_SALES_SERVICE_NAME = "collect-marketplace-item-sales";
	public const string COLLECT_MARKETPLACE_ITEM_RETURN_SERVICE_NAME = "collect-marketplace-item-return";
	public const string COLLECT_MARKETPLACE_ITEM_BID_SALES_SERVICE_NAME = "collect-marketplace-item-bid-sales";
	public const string COLLECT_MARKETPLACE_ITEM_BID_RETURN_SERVICE_NAME = "collect-marketplace-item-bid-return";
	public const string INITIATE_SCOUTING_SERVICE_NAME = "initiate-scouting";
	public const string INITIATE_SPEED_SCOUT_SERVICE_NAME = "initiate-speed-scout";
	public const string INITIATE_RESCOUTING_SERVICE_NAME = "initiate-rescouting";
	public const string INITIATE_MASS_SPEED_SCOUT_SERVICE_NAME = "initiate-mass-speed-scout";
	public const string INITIATE_MASS_RESCOUTING_SERVICE_NAME = "initiate-mass-rescouting";
	public const string CANCEL_SESSION_SERVICE_NAME = "cancel-session";
	public const string INITIATE_EXPLORE_SERVICE_NAME = "initiate-explore";
	public const string CAMP_EXPLORE_SERVICE_NAME = "camp-explore";
	public const string MOVE_EXPLORE_SERVICE_NAME = "move-explore";
	public const string HARVEST_EXPLORE_SERVICE_NAME = "harvest-explore";
	public const string UPDATE_PROFILE_ICON_ID_SERVICE_NAME = "update-profile-icon-id";
	public const string GET_LEADERBOARD_SERVICE_NAME = "get-leaderboard";
	public const string GET_DOJO_LEADERBOARD_SERVICE_NAME = "get-dojo-leaderboard";
	public const string GET_ARENA_LEADERBOARD_SERVICE_NAME = "get-arena-leaderboard";
	public const string GET_VALOR_LEADERBOARD_SERVICE_NAME = "get-valor-leaderboard";
	public const string GET_AIRDROP_LEADERBOARD_SERVICE_NAME = "get-airdrop-leaderboard";
	public const string GET_EXPLORE_LEADERBOARD_SERVICE_NAME = "get-explore-leaderboard";
	public const string GET_ARENA_HISTORY_SERVICE_NAME = "get-arena-history";

	/// <summary>
	/// Starts equal to the host name, so the replacement in GetBaseGameServicesUrl is a no-op until
	/// a DNS lookup stores an address here. RevertBaseIP puts the host name back.
	/// </summary>
	public string baseIP = BASE_HOST_NAME;
	public int maxCount = 0;

	/// <summary>
	/// Set by the first Awake. Every static method dereferences it, so they all require that Awake
	/// has already run.
	/// </summary>
	public static APIHelper instance;

	/// <summary>
	/// Shared slot counter for WaitForThread, which increments it once a slot is free.
	/// </summary>
	public int currThreadCount = 0;

	/// <summary>
	/// Each response field is overwritten by the latest call of its service, including synthesized
	/// error responses. Since callbacks carry no arguments, callers read the outcome here inside
	/// their callback.
	/// </summary>
	public EventResponse sendIdentifyEventResponse;
	public GetAxieDetailResponse getAxieDetailResponse;
	public GetAxieListResponse getAxieListResponse;
	/// <summary>
	/// Enlisted, starter and brief lists share the GetAxieListResponse type but have separate
	/// fields, so the result of one kind of list call does not replace another's.
	/// </summary>
	public GetAxieListResponse getEnlistedAxieListResponse;
	public GetAxieListResponse getAxieBriefListResponse;
	public GetGymOwnerSessionsResponse getGymOwnerSessionsResponse;
	public GetAllResponse getAllResponse;
	public GetLeaderboardResponse getLeaderboardResponse;
	public GetDojoLeaderboardResponse getDojoLeaderboardResponse;
	public GetArenaLeaderboardResponse getArenaLeaderboardResponse;
	public GetValorLeaderboardResponse getValorLeaderboardResponse;
	/// <summary>
	/// The airdrop leaderboard reuses the valor leaderboard response type.
	/// </summary>
	public GetValorLeaderboardResponse getAirdropLeaderboardResponse;
	public GetExploreLeaderboardResponse getExploreLeaderboardResponse;

	public GetArenaHistoryResponse getArenaHistoryResponse;
	public GenericResponse updateProfileIconIdResponse;
	public ListSettingsResponse listSettingsResponse;
	public LoginResponse loginResponse;
	public GetAccountWalletResponseWrapper getAccountWalletResponseWrapper;
	public GetAccountItemsResponseWrapper getAccountItemsResponseWrapper;
	public ChallengeDojoResponse challengeDojoResponse;
	public SetDojoMasterResponse setDojoMasterResponse;
	public EndChallengeResponse endChallengeResponse;
	public TransferExpResponse transferExpResponse;
	public GenericResponse morphPartResponse;
	public GenericResponse refineSpiritResponse;

	public GenericItemResponse mergeScrollResponse;
	public GenericItemResponse salvageScrollResponse;
	public GenericItemResponse craftScrollResponse;

	// Equip
	public GenericItemResponse removeEquipResponse;

	public GenericTeamResponse createTeamResponse;
	public GenericTeamResponse updateTeamResponse;
	public GetTeamListResponse getTeamListResponse;
	public GenericResponse setDefaultTeamResponse;
	public GenericResponse setArenaDefTeamResponse;
	public GenericResponse setTeamNameResponse;
	public InitiateArenaResponse initiateArenaResponse;
	public InitiateBattleResponse initiateBattleResponse;
	public InitiateTrainingResponse initiateTrainingResponse;
	public GenericScoutingResponse initiateScoutingResponse;
	public GenericResponse initiateMassScoutingResponse;
	public GenericResponse cancelSessionResponse;
	public InitiateExploreResponse initiateExploreResponse;
	public GenericExploreResponse campExploreResponse;
	public MoveExploreResponse moveExploreResponse;
	public GenericItemResponse harvestExploreResponse;

	public GenericItemResponse purchaseOfferResponse;

	public GenericItemResponse craftMetaResponse;
	public GenericItemResponse upgradeMetaResponse;
	public GenericItemResponse salvageMetaResponse;
	public GenericItemResponse useItemResponse;
	public GenericItemResponse enchantItemResponse;
	public GenericItemResponse upgradeItemResponse;
	public GenericItemResponse resetItemResponse;
	public GenericItemResponse salvageItemResponse;

	public GenericItemResponse claimQuestResponse;
	public GenericItemResponse collectMailResponse;
	public GenericResponse removeMailResponse;
	public GenericItemResponse claimAllQuestsResponse;
	public GenericItemResponse claimAllSeasonQuestsResponse;
	public CollectGymEarningResponse abandonGymResponse;
	public CollectGymEarningResponse collectGymEarningResponse;
	public CollectGymEarningResponse collectAllGymEarningResponse;
	public ReceiveBlessingResponse receiveBlessingResponse;
	public EndBattleResponse endBattleResponse;
	public EndArenaResponse endArenaResponse;
	public GetAccountTokenResponse getAccountTokenResponse;
	public GetGymListResponse getGymListResponse;
	public GetMarketplaceItemsResponse getMarketplaceItemsResponse;
	public GetMarketplaceItemBidsResponse getMarketplaceItemBidsResponse;
	public GetExploreSessionsResponse getExploreSessionsResponse;
	public GenericResponse updateEnlistAxieResponse;
	public GenericMarketplaceItemResponse listItemResponse;
	public GenericMarketplaceItemResponse relistItemResponse;
	public GenericMarketplaceItemBidResponse bidItemResponse;
	public GenericItemResponse collectMarketplaceItemReturnResponse;
	public GenericItemResponse collectMarketplaceItemSalesResponse;
	public GenericItemResponse collectMarketplaceItemBidReturnResponse;
	public GenericItemResponse collectMarketplaceItemBidSalesResponse;

	/// <summary>
	/// Holds the raw JSON after the "class"-to-"type" rewrite. It is set by the axie detail call,
	/// by the starter list call, or directly through SetAxieResponse.
	/// </summary>
	public string axieResponseString;
	/// <summary>
	/// Filled only through SetMonsterResponse and parsed again on every GetMonsterList call.
	/// </summary>
	public string monsterResponseString;
	/// <summary>
	/// fullAxieList is refreshed by GetAxieListFromAccount, fullMonsterList by GetMonsterList, and
	/// currAxieList only by SetAxieList.
	/// </summary>
	public List<Axie> fullAxieList;
	public List<Axie> fullMonsterList;
	public List<Axie> currAxieList;

	public int loadCount = 0;

	/// <summary>
	/// The first instance survives scene loads. Any later copy destroys its own GameObject, leaving
	/// a single coroutine host and a single set of response fields.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		} else {
			Destroy(this.gameObject);
		}
	}

	// -server URL on the command line points the client at a game server; else the default host (baseIP after a DNS override)
	public static string GetBaseGameServicesUrl() {
		// A non-blank -server argument takes precedence over the default host and over any
		// DNS-resolved address.
		string server = CommandLineUtil.GetArg("-server");
		if (StringUtil.IsNotBlank(server)) {
			// Guarantees a trailing slash, so a value ending in /gs becomes /gs/ and service names
			// concatenate into a valid path.
			return server.EndsWith("/") ? server : server + "/";
		}
		// Once a DNS lookup has stored an address in baseIP, the default URL's host becomes that
		// address; before then the host replaces itself and the URL is unchanged.
		return DEFAULT_BASE_BACKEND_GAME_SERVICES_URL.Replace(BASE_HOST_NAME, instance.baseIP);
	}
 
    /// <summary>
    /// The assignment copies only the list reference, so FetchDatabase works on the caller's own
    /// list. The same list object is then cached in fullAxieList and returned.
    /// </summary>
    public static List<Axie> GetAxieListFromAccount(List<Axie> rawAxieList) {
    	List<Axie> tmpList = rawAxieList;
	    AxieDatabaseHelper.FetchDatabase(tmpList);
	    instance.fullAxieList = tmpList;
	 	return instance.fullAxieList;
    }
 
    public static List<Axie> GetAxieList() {
    	// Needs the wallet response to be loaded: every link in this chain of fields is
    	// dereferenced without a check.
    	GetAxieListFromAccount(instance.getAccountWalletResponseWrapper.response.data.getAccountWallet.accountAxies);
	 	return instance.fullAxieList;
    }

    public static List<Axie> GetMonsterList() {
	 	// Parses the stored monster JSON afresh on every call. SetMonsterResponse must run first
	 	// so there is text to parse.
	 	GetAxieBriefListResponse resp = JsonUtility.FromJson<GetAxieBriefListResponse>(instance.monsterResponseString);
    	instance.fullMonsterList = resp.GetAxieList();
    	return instance.fullMonsterList;
    }

    public static void SetAxieList(List<Axie> axieList) {
    	instance.currAxieList = axieList;
    }
 
 	public static void SetAxieResponse(string response) {
    	instance.axieResponseString = response;
    }

    public static void SetMonsterResponse(string response) {
    	instance.monsterResponseString = response;
    }

    /// <summary>
    /// Polls once per frame until a slot is free below MAX_THREAD, then claims it by incrementing
    /// currThreadCount.
    /// </summary>
    IEnumerator WaitForThread() {
		while(currThreadCount >= MAX_THREAD) {
			yield return null;
		}
		currThreadCount++;
	}

	/// <summary>
	/// After this call, the next GetBaseGameServicesUrl uses the host name again instead of a
	/// resolved address.
	/// </summary>
	public static void RevertBaseIP() {
		instance.DoRevertBaseIP();
	}

	public void DoRevertBaseIP() {
		baseIP = BASE_HOST_NAME;
	}

 	/// <summary>
 	/// Static entry point: resolves the game host and then calls back, whatever the outcome.
 	/// </summary>
 	public static void GetDNSResolvedIP(UnityAction callbackAction) {
    	instance.StartCoroutineCallGetDNSResolvedIP(callbackAction);
	}

    public void StartCoroutineCallGetDNSResolvedIP(UnityAction callbackAction) {
		StartCoroutine(instance.CallGetDNSResolvedIP(callbackAction));
	}
 
    /// <summary>
    /// The request uses the fixed DNS query URL, not GetBaseGameServicesUrl, so it works regardless
    /// of the current baseIP.
    /// </summary>
    IEnumerator CallGetDNSResolvedIP(UnityAction callbackAction) {
    	UnityWebRequest req = UnityWebRequest.Get(DNS_QUERY_URL);
		// Asks the resolver for its JSON answer format, which DNSResponse is parsed from.
		req.SetRequestHeader("accept", "application/dns-json");

		yield return req.SendWebRequest();
		
		if(req.result == UnityWebRequest.Result.Success) {
			DNSResponse resp = JsonUtility.FromJson<DNSResponse>(req.downloadHandler.text);
			// Only the first answer is used, and only when its data contains a dot. On any other
			// outcome (failed request, empty answer list, no dot) baseIP keeps its previous value.
			if (resp != null && resp.Answer != null && resp.Answer.Count > 0 && resp.Answer[0].data.Contains(".")) {
				baseIP = resp.Answer[0].data;
			}
		}
		
		// Runs after both success and failure, so a caller continues with either the resolved
		// address or the unchanged host.
		if(callbackAction != null) {
			callbackAction();
		}
    }

	/// <summary>
	/// Static entry point: the callback receives the resource name together with the sprite, or
	/// with null when loading fails.
	/// </summary>
	public static void DownloadImage(string resourceName, UnityAction<string, Sprite> callbackAction) {
    	instance.StartCoroutineDownloadImage(resourceName, callbackAction);
	}

    public void StartCoroutineDownloadImage(string resourceName, UnityAction<string, Sprite> callbackAction) {
		StartCoroutine(instance.CallDownloadImage(resourceName, callbackAction));
	}
 
    IEnumerator CallDownloadImage(string resourceName, UnityAction<string, Sprite> callbackAction) {
    	// Resolved against the current services URL, so a resource name of icon.png is fetched
    	// from the services root plus resources/icon.png.
    	var url = BASE_RESOURCE_URL + resourceName;
        var www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        Sprite spr=null;
        // Texture extraction and sprite creation sit in the try block; an exception from either is
        // logged and reported to the callback as a null sprite.
        try {
			var texture = DownloadHandlerTexture.GetContent (www);
			var rect = new Rect(0, 0, texture.width, texture.height);
            var pivot = new Vector2(0.5f,0.5f);
            // Covers the whole texture with a centred pivot, 100 pixels per unit, extrusion 1 and
            // a full-rect mesh.
            spr = Sprite.Create (texture,rect,pivot,100,1,SpriteMeshType.FullRect);
			if(callbackAction != null) {
				callbackAction(resourceName, spr);
			}
		} catch (Exception e) {
			Debug.LogError("Error Loading [" + resourceName + "] Msg: " + e);
			if(callbackAction != null) {
				callbackAction(resourceName, null);
			}
		}
    }

    /// <summary>
    /// Common header set stamped on every game-service request, drawing device information from
    /// Unity and session state from AxieSessionHelper.
    /// </summary>
    public static void SetRequestHeaders(UnityWebRequest webRequest) {
    	
    	webRequest.SetRequestHeader(CONTENT_TYPE, APPLICATION_JSON);
    	webRequest.SetRequestHeader(ACCEPT_HEADER, APPLICATION_JSON);
 
    	webRequest.SetRequestHeader(PLATFORM_OS_HEADER, SystemInfo.operatingSystem);
    	webRequest.SetRequestHeader(DEVICE_MODEL_HEADER, SystemInfo.deviceModel);
    	webRequest.SetRequestHeader(CLIENT_TYPE_HEADER, SystemInfo.deviceType.ToString());
    	webRequest.SetRequestHeader(CLIENT_VERSION_HEADER, Application.version.ToString());

    	// Before login there is no session id, so this header is left out rather than sent empty.
    	if(AxieSessionHelper.GetSessionId() != null) {
    		webRequest.SetRequestHeader(SESSION_ID_HEADER, AxieSessionHelper.GetSessionId());
    	}

    	if(AxieSessionHelper.GetLastEvent() != null) {
    		webRequest.SetRequestHeader(LAST_EVENT_HEADER, AxieSessionHelper.GetLastEvent());
    	}

    	// A negative event count leaves the header out; zero and above are sent as decimal text.
    	if(AxieSessionHelper.GetEventCount() >= 0) {
    		webRequest.SetRequestHeader(EVENT_COUNT_HEADER, AxieSessionHelper.GetEventCount().ToString());
    	}

		// The user id header needs both a stored wallet and a non-null userId on it.
		if(AxieSessionHelper.GetAccountWallet() != null && AxieSessionHelper.GetAccountWallet().userId != null) {
    		webRequest.SetRequestHeader(USER_ID_HEADER, AxieSessionHelper.GetAccountWallet().userId); 
    	}
    }

	/// <summary>
	/// Sets only the IV header; callers needing it call this in addition to SetRequestHeaders.
	/// </summary>
	public static void SetIVRequestHeaders(UnityWebRequest webRequest, string iv) {
    	webRequest.SetRequestHeader(IV_HEADER, iv); 
    }

	/// <summary>
	/// The tracker value from AxieSessionHelper is placed after the Basic scheme exactly as stored.
	/// </summary>
	public static void SetTrackingRequestHeaders(UnityWebRequest webRequest) {
    	webRequest.SetRequestHeader(CONTENT_TYPE, APPLICATION_JSON);
    	webRequest.SetRequestHeader(AUTHORIZATION_HEADER, "Basic " + AxieSessionHelper.GetTracker()); 
    }

	/// <summary>
	/// Copies the server's event bookkeeping into the session so the next SetRequestHeaders echoes
	/// it back. A missing or empty header leaves the stored value untouched.
	/// </summary>
	public static void ReadResponseHeaders(UnityWebRequest webRequest) {
    	string lastEvent = webRequest.GetResponseHeader(LAST_EVENT_HEADER);
    	if(lastEvent != null && lastEvent.Length > 0) {
    		AxieSessionHelper.SetLastEvent(lastEvent);
    	}

    	string eventCount = webRequest.GetResponseHeader(EVENT_COUNT_HEADER);
    	if(eventCount != null && eventCount.Length > 0) {
    		// int.Parse throws on non-numeric text. In the axie calls this runs inside their try
    		// block, so such a header turns the attempt into an "Exception" result.
    		AxieSessionHelper.SetEventCount(int.Parse(eventCount));
    	}
    }

	/// <summary>
	/// Renews the session by running the get-account-by-token flow with the stored access token and
	/// waiting for it to finish. With no stored token it does nothing, and the next retry goes out
	/// with the old session.
	/// </summary>
	public IEnumerator RefreshSessionIfExpired() {
    	string accessToken = AxieSessionHelper.GetAccessToken();
    	if(accessToken != null && accessToken.Length > 0) {
			// Waits for the login coroutine to complete before the caller's retry loop continues;
			// a null callback is passed because nothing needs notifying.
			yield return StartCoroutine(instance.CallGetAccountByToken(accessToken, null));
		}
    }

    /// <summary>
    /// Static entry points for the three token flows; each forwards through a StartCoroutine
    /// wrapper on the singleton.
    /// </summary>
    public static void GetAccountByToken(string accessToken, UnityAction callbackAction) {
    	instance.StartCoroutineCallGetAccountByToken(accessToken, callbackAction);
	}

    public void StartCoroutineCallGetAccountByToken(string accessToken, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetAccountByToken(accessToken, callbackAction));
	}

    public static void GetAccountByAccessToken(string accessToken, UnityAction callbackAction) {
    	instance.StartCoroutineCallGetAccountByAccessToken(accessToken, callbackAction);
	}

    public void StartCoroutineCallGetAccountByAccessToken(string accessToken, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetAccountByAccessToken(accessToken, callbackAction));
	}


	public static void GetTokenAccount(string code, UnityAction callbackAction) {
    	instance.StartCoroutineCallGetTokenAccount(code, callbackAction);
	}

    public void StartCoroutineCallGetTokenAccount(string code, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetTokenAccount(code, callbackAction));
	}

    /// <summary>
    /// The three token flows differ only in service name and query parameter, and all funnel into
    /// CallGetAccountTokenService. The token or code is appended without encoding.
    /// </summary>
    IEnumerator CallGetAccountByToken(string accessToken, UnityAction callbackAction) {
		return CallGetAccountTokenService(GET_ACCOUNT_BY_TOKEN_SERVICE_NAME + "?accessToken=" + accessToken, callbackAction);
    }

    IEnumerator CallGetAccountByAccessToken(string accessToken, UnityAction callbackAction) {
		return CallGetAccountTokenService(GET_ACCOUNT_BY_ACCESS_TOKEN_SERVICE_NAME + "?accessToken=" + accessToken, callbackAction);
    }

    IEnumerator CallGetTokenAccount(string code, UnityAction callbackAction) {
		return CallGetAccountTokenService(GET_TOKEN_ACCOUNT_SERVICE_NAME + "?code=" + code, callbackAction);
    }

    /// <summary>
    /// This flow is the one RefreshSessionIfExpired runs, which matches refreshSession: false being
    /// passed to CallService here.
    /// </summary>
    IEnumerator CallGetAccountTokenService(string servicePath, UnityAction callbackAction) {
		yield return CallService<GetAccountTokenResponse>(servicePath, null, apiResponse => {
			instance.getAccountTokenResponse = apiResponse;
			// "0" marks success. Only then are the access token, session id and wallet stored and
			// the logged-in flag set, so a failed login leaves earlier session state as it was.
			if(apiResponse.resultCode.Equals("0")) {
				AxieSessionHelper.SetAccessToken(apiResponse.data.accessToken);
				AxieSessionHelper.SetSessionId(apiResponse.data.session.id);
				AxieSessionHelper.SetAccountWallet(apiResponse.data.accountWallet);
				AxieSessionHelper.SetLoggedIn(true);
			}
		}, null, classAsType: true, refreshSession: false);

		// identify the signed-in user to the tracker (only when the settings name one)
		if(instance.getAccountTokenResponse.resultCode.Equals("0") && StringUtil.IsNotBlank(AxieSessionHelper.GetTracker())) {
			AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
			EventRequest eventRequest = new EventRequest();
			eventRequest.type = "identify";
			eventRequest.sessionId = AxieSessionHelper.GetSessionId();
			eventRequest.userProperties = new UserProperties();
			eventRequest.userProperties.shortId = accountWallet.userId;
			eventRequest.userProperties.accountWalletId = accountWallet.id;
			eventRequest.userProperties.username = accountWallet.username;
			eventRequest.userProperties.nickname = accountWallet.nickname;
			eventRequest.userProperties.roninAddress = accountWallet.roninAddress;
			// The identify post is awaited, so the caller's callback fires only after tracking has
			// completed.
			yield return CallSendIdentifyEvent(JsonUtility.ToJson(eventRequest), null);
		}

		if(callbackAction != null) {
			callbackAction();
		}
    }

	/// <summary>
	/// Static entry point: the wrapper serializes the request to JSON before starting the post.
	/// </summary>
	public static void SendIdentifyEvent(EventRequest request, UnityAction callbackAction) {    
    	instance.StartCoroutineCallSendIdentifyEvent(request, callbackAction);
	}

	public void StartCoroutineCallSendIdentifyEvent(EventRequest request, UnityAction callbackAction) {
    	string requestString = JsonUtility.ToJson(request);
		StartCoroutine(instance.CallSendIdentifyEvent(requestString, callbackAction));
	}

    IEnumerator CallSendIdentifyEvent(string payload, UnityAction callbackAction) {
    	// The using block disposes the request after the callback has run.
    	using (UnityWebRequest webRequest = new UnityWebRequest(SM_TRACKING_API, UnityWebRequest.kHttpVerbPOST)) {
			SetTrackingRequestHeaders(webRequest);

			// The JSON is sent as raw UTF-8 bytes. The buffer download handler makes the reply
			// text available for parsing.
			byte[] jsonToSend = new UTF8Encoding().GetBytes(payload);
			webRequest.uploadHandler = new UploadHandlerRaw(jsonToSend);
			webRequest.downloadHandler = new DownloadHandlerBuffer();
			
			yield return webRequest.SendWebRequest();

			EventResponse apiResponse = null;
			// Each transport failure becomes an EventResponse whose code names the failure. Unlike
			// the game calls, there is no retry and no response-header processing here.
			switch (webRequest.result) {
				case UnityWebRequest.Result.ConnectionError:
					apiResponse = new EventResponse();
					apiResponse.code = "ConnectionError";
					instance.sendIdentifyEventResponse = apiResponse;
					break;
				case UnityWebRequest.Result.DataProcessingError:
					apiResponse = new EventResponse();
					apiResponse.code = "DataProcessingError [" + webRequest.error + "]";
					instance.sendIdentifyEventResponse = apiResponse;
					break;
				case UnityWebRequest.Result.ProtocolError:
					apiResponse = new EventResponse();
					apiResponse.code = "ProtocolError [" + webRequest.error + "]";
					instance.sendIdentifyEventResponse = apiResponse;
					break;
				case UnityWebRequest.Result.Success:
					try {
						apiResponse = JsonUtility.FromJson<EventResponse>(webRequest.downloadHandler.text);
						instance.sendIdentifyEventResponse = apiResponse;
					} catch(System.Exception e) {
						apiResponse = new EventResponse();
						apiResponse.code = "Exception [" + e.Message + "]";
						instance.sendIdentifyEventResponse = apiResponse;
					}
					break;
			}

			if(callbackAction != null) {
				callbackAction();
			}
    	}	
    }

	public static void GetAxieDetail(string axieId, UnityAction callbackAction) {    
    	instance.StartCoroutineCallGetAxieDetail(axieId, callbackAction);
	}

	public void StartCoroutineCallGetAxieDetail(string axieId, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetAxieDetail(axieId, callbackAction));
	}

    /// <summary>
    /// Retry loop: transport or parse failures, and resultCode "4", cause another attempt, up to
    /// MAX_RETRY in total. The callback fires once after the loop ends.
    /// </summary>
    IEnumerator CallGetAxieDetail(string axieId, UnityAction callbackAction) {
    	int tryCount = 0;
    	bool success = false;
		do {
			// The pre-increment makes the first attempt go out immediately; only the second and
			// third wait three real-time seconds, unaffected by timeScale.
			if(++tryCount > 1) {
				yield return new WaitForSecondsRealtime(3);
			}

			// Rebuilt on every attempt, so a baseIP change between tries takes effect. The axieId
			// is appended without encoding.
			using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_AXIE_DETAIL_SERVICE_NAME + "?axieId=" + axieId)) {
				SetRequestHeaders(webRequest);

				yield return webRequest.SendWebRequest();

				GetAxieDetailResponse apiResponse = null;
				// Each failure kind stores a synthesized response with resultCode "1". Because
				// success stays false, the loop tries again.
				switch (webRequest.result) {
					case UnityWebRequest.Result.ConnectionError:
						apiResponse = new GetAxieDetailResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ConnectionError";
						instance.getAxieDetailResponse = apiResponse;
						break;
					case UnityWebRequest.Result.DataProcessingError:
						apiResponse = new GetAxieDetailResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "DataProcessingError [" + webRequest.error + "]";
						instance.getAxieDetailResponse = apiResponse;
						break;
					case UnityWebRequest.Result.ProtocolError:
						apiResponse = new GetAxieDetailResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ProtocolError [" + webRequest.error + "]";
						instance.getAxieDetailResponse = apiResponse;
						break;
					case UnityWebRequest.Result.Success:
						try {
							string rawResponse = webRequest.downloadHandler.text;
							// Headers are read before parsing, so the event state is updated even
							// if the body then fails to parse.
							ReadResponseHeaders(webRequest);
							// A textual rewrite of every "class": sequence, so {"class":"Beast"}
							// becomes {"type":"Beast"} and is read into a member named type. It
							// also rewrites the sequence if it appears inside a string value.
							string response = rawResponse.Replace("\"class\":", "\"type\":");
							apiResponse = JsonUtility.FromJson<GetAxieDetailResponse>(response);
							instance.axieResponseString = response;
							instance.getAxieDetailResponse = apiResponse;
							// Success means only that the body parsed. A server resultCode other
							// than "4" (for example "1") still ends the loop without retrying.
							success = true;
						} catch(System.Exception e) {
							apiResponse = new GetAxieDetailResponse();
							apiResponse.resultCode = "1";
							apiResponse.resultMessage = "Exception [" + e.Message + "]";
							instance.getAxieDetailResponse = apiResponse;
						}
						// A "4" code forces another round after a session refresh. If this was
						// already the last try, the loop ends holding the "4" response.
						if(apiResponse != null && apiResponse.resultCode != null && apiResponse.resultCode.Equals("4")) {
							success = false;
							yield return RefreshSessionIfExpired();
						}
						break;
				}
			}
		} while(!success && tryCount < MAX_RETRY);
		
		// Fires exactly once, whether the final attempt succeeded or not; callers check
		// getAxieDetailResponse.resultCode.
		if(callbackAction != null) {
			callbackAction();
		}
    }

	public static void GetAxieBriefList(string accountWalletId, int from, int size, string axieClass, string axiePart, bool isDelegated, UnityAction callbackAction) {
    	instance.StartCoroutineCallGetAxieBriefList(accountWalletId, from, size, axieClass, axiePart, isDelegated, callbackAction);
	}

	public void StartCoroutineCallGetAxieBriefList(string accountWalletId, int from, int size, string axieClass, string axiePart, bool isDelegated, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetAxieBriefList(accountWalletId, from, size, axieClass, axiePart, isDelegated, callbackAction));
	}

    /// <summary>
    /// Paged brief list, optionally filtered by class and part. The retry and error handling match
    /// the axie detail call, but the raw JSON is not kept in axieResponseString.
    /// </summary>
    IEnumerator CallGetAxieBriefList(string accountWalletId, int from, int size, string axieClass, string axiePart, bool isDelegated, UnityAction callbackAction) {
    	int tryCount = 0;
    	bool success = false;
		do {
			if(++tryCount > 1) {
				yield return new WaitForSecondsRealtime(3);
			}

			// Example: from 0, size 20, isDelegated false, axieClass Beast, blank part gives
			// get-axie-brief-list?accountWalletId=W&from=0&size=20&axieClass=Beast. The delegated
			// flag is added only when true.
			string servicePath = GetBaseGameServicesUrl() + GET_AXIE_BRIEF_LIST_SERVICE_NAME + "?accountWalletId=" + accountWalletId + "&from=" + from + "&size=" + size + (isDelegated ? "&delegated=true" : "");
			// Blank filters are left out of the query entirely rather than sent empty.
			if(StringUtil.IsNotBlank(axieClass)) {
				servicePath += "&axieClass=" + axieClass;
			}
			if(StringUtil.IsNotBlank(axiePart)) {
				servicePath += "&axiePart=" + axiePart;
			}

			using (UnityWebRequest webRequest = UnityWebRequest.Get(servicePath)) {
				SetRequestHeaders(webRequest);

				yield return webRequest.SendWebRequest();

				GetAxieListResponse apiResponse = null;
				switch (webRequest.result) {
					case UnityWebRequest.Result.ConnectionError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ConnectionError";
						instance.getAxieBriefListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.DataProcessingError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "DataProcessingError [" + webRequest.error + "]";
						instance.getAxieBriefListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.ProtocolError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ProtocolError [" + webRequest.error + "]";
						instance.getAxieBriefListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.Success:
						try {
							string rawResponse = webRequest.downloadHandler.text;
							ReadResponseHeaders(webRequest);
							string response = rawResponse.Replace("\"class\":", "\"type\":");
							apiResponse = JsonUtility.FromJson<GetAxieListResponse>(response);
							instance.getAxieBriefListResponse = apiResponse;
							success = true;
						} catch(System.Exception e) {
							apiResponse = new GetAxieListResponse();
							apiResponse.resultCode = "1";
							apiResponse.resultMessage = "Exception [" + e.Message + "]";
							instance.getAxieBriefListResponse = apiResponse;
						}
						if(apiResponse != null && apiResponse.resultCode != null && apiResponse.resultCode.Equals("4")) {
							success = false;
							yield return RefreshSessionIfExpired();
						}
						break;
				}
			}
		} while(!success && tryCount < MAX_RETRY);
		
		if(callbackAction != null) {
			callbackAction();
		}
    }

	public static void GetEnlistedAxieList(string accountWalletId, UnityAction callbackAction) {    
    	instance.StartCoroutineCallGetEnlistedAxieList(accountWalletId, callbackAction);
	}

	public void StartCoroutineCallGetEnlistedAxieList(string accountWalletId, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetEnlistedAxieList(accountWalletId, callbackAction));
	}

    /// <summary>
    /// Enlisted list without starter axies (onlyEnlisted=true&amp;starter=false). The result goes
    /// only to getEnlistedAxieListResponse, leaving axieResponseString alone.
    /// </summary>
    IEnumerator CallGetEnlistedAxieList(string accountWalletId, UnityAction callbackAction) {
    	int tryCount = 0;
    	bool success = false;
		do {
			if(++tryCount > 1) {
				yield return new WaitForSecondsRealtime(3);
			}

			using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_AXIE_LIST_SERVICE_NAME + "?accountWalletId=" + accountWalletId + "&onlyEnlisted=true&starter=false")) {
				SetRequestHeaders(webRequest);

				yield return webRequest.SendWebRequest();

				GetAxieListResponse apiResponse = null;
				switch (webRequest.result) {
					case UnityWebRequest.Result.ConnectionError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ConnectionError";
						instance.getEnlistedAxieListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.DataProcessingError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "DataProcessingError [" + webRequest.error + "]";
						instance.getEnlistedAxieListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.ProtocolError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ProtocolError [" + webRequest.error + "]";
						instance.getEnlistedAxieListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.Success:
						try {
							string rawResponse = webRequest.downloadHandler.text;
							ReadResponseHeaders(webRequest);
							string response = rawResponse.Replace("\"class\":", "\"type\":");
							apiResponse = JsonUtility.FromJson<GetAxieListResponse>(response);
							instance.getEnlistedAxieListResponse = apiResponse;
							success = true;
						} catch(System.Exception e) {
							apiResponse = new GetAxieListResponse();
							apiResponse.resultCode = "1";
							apiResponse.resultMessage = "Exception [" + e.Message + "]";
							instance.getEnlistedAxieListResponse = apiResponse;
						}
						if(apiResponse != null && apiResponse.resultCode != null && apiResponse.resultCode.Equals("4")) {
							success = false;
							yield return RefreshSessionIfExpired();
						}
						break;
				}
			}
		} while(!success && tryCount < MAX_RETRY);
		
		if(callbackAction != null) {
			callbackAction();
		}
    }

	public static void GetAxieListService(string accountWalletId, UnityAction callbackAction) {    
    	instance.StartCoroutineCallGetAxieListService(accountWalletId, callbackAction);
	}

	public void StartCoroutineCallGetAxieListService(string accountWalletId, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetAxieListService(accountWalletId, callbackAction));
	}

    /// <summary>
    /// Enlisted list including starter axies (starter=true). It updates both getAxieListResponse
    /// and axieResponseString, replacing any JSON stored by the detail call.
    /// </summary>
    IEnumerator CallGetAxieListService(string accountWalletId, UnityAction callbackAction) {
    	int tryCount = 0;
    	bool success = false;
		do {
			if(++tryCount > 1) {
				yield return new WaitForSecondsRealtime(3);
			}

			using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_AXIE_LIST_SERVICE_NAME + "?accountWalletId=" + accountWalletId + "&onlyEnlisted=true&starter=true")) {
				SetRequestHeaders(webRequest);

				yield return webRequest.SendWebRequest();

				GetAxieListResponse apiResponse = null;
				switch (webRequest.result) {
					case UnityWebRequest.Result.ConnectionError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ConnectionError";
						instance.getAxieListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.DataProcessingError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "DataProcessingError [" + webRequest.error + "]";
						instance.getAxieListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.ProtocolError:
						apiResponse = new GetAxieListResponse();
						apiResponse.resultCode = "1";
						apiResponse.resultMessage = "ProtocolError [" + webRequest.error + "]";
						instance.getAxieListResponse = apiResponse;
						break;
					case UnityWebRequest.Result.Success:
						try {
							string rawResponse = webRequest.downloadHandler.text;
							ReadResponseHeaders(webRequest);
							string response = rawResponse.Replace("\"class\":", "\"type\":");
							apiResponse = JsonUtility.FromJson<GetAxieListResponse>(response);
							// Keeps the rewritten JSON next to the parsed response, so later
							// readers of axieResponseString see this list rather than a previous
							// detail.
							instance.axieResponseString = response;
							instance.getAxieListResponse = apiResponse;
							success = true;
						} catch(System.Exception e) {
							apiResponse = new GetAxieListResponse();
							apiResponse.resultCode = "1";
							apiResponse.resultMessage = "Exception [" + e.Message + "]";
							instance.getAxieListResponse = apiResponse;
						}
						if(apiResponse != null && apiResponse.resultCode != null && apiResponse.resultCode.Equals("4")) {
							success = false;
							yield return RefreshSessionIfExpired();
						}
						break;
				}
			}
		} while(!success && tryCount < MAX_RETRY);
		
		if(callbackAction != null) {
			callbackAction();
		}
    }

	/// <summary>
	/// Static entry point for the gym owner sessions lookup; it forwards to the instance wrapper.
	/// </summary>
	public static void GetGymOwnerSessionsService(string accountWalletId, UnityAction callbackAction) {    
    	instance.StartCoroutineCallGetGymOwnerSessionsService(accountWalletId, callbackAction);
	}

	public void StartCoroutineCallGetGymOwnerSessionsService(string accountWalletId, UnityAction callbackAction) {
		// Runs on the singleton, so the coroutine keeps going across scene loads.
		StartCoroutine(instance.CallGetGymOwnerSessionsService(accountWalletId, callbackAction));
	}
}
