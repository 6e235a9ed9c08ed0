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


	public static APIHelper instance;

	public int currThreadCount = 0;

	public EventResponse sendIdentifyEventResponse;
	public GetAxieDetailResponse getAxieDetailResponse;
	public GetAxieListResponse getAxieListResponse;
	public GetAxieListResponse getEnlistedAxieListResponse;
	public GetAxieListResponse getAxieBriefListResponse;
	public GetGymOwnerSessionsResponse getGymOwnerSessionsResponse;
	public GetAllResponse getAllResponse;
	public GetLeaderboardResponse getLeaderboardResponse;
	public GetDojoLeaderboardResponse getDojoLeaderboardResponse;
	public GetArenaLeaderboardResponse getArenaLeaderboardResponse;
	public GetValorLeaderboardResponse getValorLeaderboardResponse;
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

	public string axieResponseString;
	public string monsterResponseString;
	public List<Axie> fullAxieList;
	public List<Axie> fullMonsterList;
	public List<Axie> currAxieList;

	public int loadCount = 0;
 
    public static List<Axie> GetAxieListFromAccount(List<Axie> rawAxieList) {
    	List<Axie> tmpList = rawAxieList;
	    AxieDatabaseHelper.FetchDatabase(tmpList);
	    instance.fullAxieList = tmpList;
	 	return instance.fullAxieList;
    }
 
    public static List<Axie> GetAxieList() {
    	GetAxieListFromAccount(instance.getAccountWalletResponseWrapper.response.data.getAccountWallet.accountAxies);
	 	return instance.fullAxieList;
    }

    public static List<Axie> GetMonsterList() {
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

    IEnumerator WaitForThread() {
		while(currThreadCount >= MAX_THREAD) {
			yield return null;
		}
		currThreadCount++;
	}

	public static void RevertBaseIP() {
		instance.DoRevertBaseIP();
	}

	public void DoRevertBaseIP() {
		baseIP = BASE_HOST_NAME;
	}

 	public static void GetDNSResolvedIP(UnityAction callbackAction) {
    	instance.StartCoroutineCallGetDNSResolvedIP(callbackAction);
	}

    public void StartCoroutineCallGetDNSResolvedIP(UnityAction callbackAction) {
		StartCoroutine(instance.CallGetDNSResolvedIP(callbackAction));
	}
 
    IEnumerator CallGetDNSResolvedIP(UnityAction callbackAction) {
    	UnityWebRequest req = UnityWebRequest.Get(DNS_QUERY_URL);
		req.SetRequestHeader("accept", "application/dns-json");

		yield return req.SendWebRequest();
		
		if(req.result == UnityWebRequest.Result.Success) {
			DNSResponse resp = JsonUtility.FromJson<DNSResponse>(req.downloadHandler.text);
			if (resp != null && resp.Answer != null && resp.Answer.Count > 0 && resp.Answer[0].data.Contains(".")) {
				baseIP = resp.Answer[0].data;
			}
		}
		
		if(callbackAction != null) {
			callbackAction();
		}
    }

	public static void DownloadImage(string resourceName, UnityAction<string, Sprite> callbackAction) {
    	instance.StartCoroutineDownloadImage(resourceName, callbackAction);
	}

    public void StartCoroutineDownloadImage(string resourceName, UnityAction<string, Sprite> callbackAction) {
		StartCoroutine(instance.CallDownloadImage(resourceName, callbackAction));
	}
 
    IEnumerator CallDownloadImage(string resourceName, UnityAction<string, Sprite> callbackAction) {
    	var url = BASE_RESOURCE_URL + resourceName;
        var www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        Sprite spr=null;
        try {
			var texture = DownloadHandlerTexture.GetContent (www);
			var rect = new Rect(0, 0, texture.width, texture.height);
            var pivot = new Vector2(0.5f,0.5f);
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

    public static void SetRequestHeaders(UnityWebRequest webRequest) {
    	
    	webRequest.SetRequestHeader(CONTENT_TYPE, APPLICATION_JSON);
    	webRequest.SetRequestHeader(ACCEPT_HEADER, APPLICATION_JSON);
 
    	webRequest.SetRequestHeader(PLATFORM_OS_HEADER, SystemInfo.operatingSystem);
    	webRequest.SetRequestHeader(DEVICE_MODEL_HEADER, SystemInfo.deviceModel);
    	webRequest.SetRequestHeader(CLIENT_TYPE_HEADER, SystemInfo.deviceType.ToString());
    	webRequest.SetRequestHeader(CLIENT_VERSION_HEADER, Application.version.ToString());

    	if(AxieSessionHelper.GetSessionId() != null) {
    		webRequest.SetRequestHeader(SESSION_ID_HEADER, AxieSessionHelper.GetSessionId());
    	}

    	if(AxieSessionHelper.GetLastEvent() != null) {
    		webRequest.SetRequestHeader(LAST_EVENT_HEADER, AxieSessionHelper.GetLastEvent());
    	}

    	if(AxieSessionHelper.GetEventCount() >= 0) {
    		webRequest.SetRequestHeader(EVENT_COUNT_HEADER, AxieSessionHelper.GetEventCount().ToString());
    	}

		if(AxieSessionHelper.GetAccountWallet() != null && AxieSessionHelper.GetAccountWallet().userId != null) {
    		webRequest.SetRequestHeader(USER_ID_HEADER, AxieSessionHelper.GetAccountWallet().userId); 
    	}
    }

	public static void SetIVRequestHeaders(UnityWebRequest webRequest, string iv) {
    	webRequest.SetRequestHeader(IV_HEADER, iv); 
    }

	public static void SetTrackingRequestHeaders(UnityWebRequest webRequest) {
    	webRequest.SetRequestHeader(CONTENT_TYPE, APPLICATION_JSON);
    	webRequest.SetRequestHeader(AUTHORIZATION_HEADER, "Basic " + AxieSessionHelper.GetTracker()); 
    }

	public static void ReadResponseHeaders(UnityWebRequest webRequest) {
    	string lastEvent = webRequest.GetResponseHeader(LAST_EVENT_HEADER);
    	if(lastEvent != null && lastEvent.Length > 0) {
    		AxieSessionHelper.SetLastEvent(lastEvent);
    	}

    	string eventCount = webRequest.GetResponseHeader(EVENT_COUNT_HEADER);
    	if(eventCount != null && eventCount.Length > 0) {
    		AxieSessionHelper.SetEventCount(int.Parse(eventCount));
    	}
    }

	public IEnumerator RefreshSessionIfExpired() {
    	string accessToken = AxieSessionHelper.GetAccessToken();
    	if(accessToken != null && accessToken.Length > 0) {
			yield return StartCoroutine(instance.CallGetAccountByToken(accessToken, null));
		}
    }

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

	public static void SendIdentifyEvent(EventRequest request, UnityAction callbackAction) {    
    	instance.StartCoroutineCallSendIdentifyEvent(request, callbackAction);
	}

	public void StartCoroutineCallSendIdentifyEvent(EventRequest request, UnityAction callbackAction) {
    	string requestString = JsonUtility.ToJson(request);
		StartCoroutine(instance.CallSendIdentifyEvent(requestString, callbackAction));
	}

    IEnumerator CallSendIdentifyEvent(string payload, UnityAction callbackAction) {
    	using (UnityWebRequest webRequest = new UnityWebRequest(SM_TRACKING_API, UnityWebRequest.kHttpVerbPOST)) {
			SetTrackingRequestHeaders(webRequest);

			byte[] jsonToSend = new UTF8Encoding().GetBytes(payload);
			webRequest.uploadHandler = new UploadHandlerRaw(jsonToSend);
			webRequest.downloadHandler = new DownloadHandlerBuffer();
			
			yield return webRequest.SendWebRequest();

			EventResponse apiResponse = null;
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

    IEnumerator CallGetAxieDetail(string axieId, UnityAction callbackAction) {
    	int tryCount = 0;
    	bool success = false;
		do {
			if(++tryCount > 1) {
				yield return new WaitForSecondsRealtime(3);
			}

			using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_AXIE_DETAIL_SERVICE_NAME + "?axieId=" + axieId)) {
				SetRequestHeaders(webRequest);

				yield return webRequest.SendWebRequest();

				GetAxieDetailResponse apiResponse = null;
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
							ReadResponseHeaders(webRequest);
							string response = rawResponse.Replace("\"class\":", "\"type\":");
							apiResponse = JsonUtility.FromJson<GetAxieDetailResponse>(response);
							instance.axieResponseString = response;
							instance.getAxieDetailResponse = apiResponse;
							success = true;
						} catch(System.Exception e) {
							apiResponse = new GetAxieDetailResponse();
							apiResponse.resultCode = "1";
							apiResponse.resultMessage = "Exception [" + e.Message + "]";
							instance.getAxieDetailResponse = apiResponse;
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

	public static void GetAxieBriefList(string accountWalletId, int from, int size, string axieClass, string axiePart, bool isDelegated, UnityAction callbackAction) {
    	instance.StartCoroutineCallGetAxieBriefList(accountWalletId, from, size, axieClass, axiePart, isDelegated, callbackAction);
	}

	public void StartCoroutineCallGetAxieBriefList(string accountWalletId, int from, int size, string axieClass, string axiePart, bool isDelegated, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetAxieBriefList(accountWalletId, from, size, axieClass, axiePart, isDelegated, callbackAction));
	}

    IEnumerator CallGetAxieBriefList(string accountWalletId, int from, int size, string axieClass, string axiePart, bool isDelegated, UnityAction callbackAction) {
    	int tryCount = 0;
    	bool success = false;
		do {
			if(++tryCount > 1) {
				yield return new WaitForSecondsRealtime(3);
			}

			string servicePath = GetBaseGameServicesUrl() + GET_AXIE_BRIEF_LIST_SERVICE_NAME + "?accountWalletId=" + accountWalletId + "&from=" + from + "&size=" + size + (isDelegated ? "&delegated=true" : "");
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

	public static void GetGymOwnerSessionsService(string accountWalletId, UnityAction callbackAction) {    
    	instance.StartCoroutineCallGetGymOwnerSessionsService(accountWalletId, callbackAction);
	}

	public void StartCoroutineCallGetGymOwnerSessionsService(string accountWalletId, UnityAction callbackAction) {
		StartCoroutine(instance.CallGetGymOwnerSessionsService(accountWalletId, callbackAction));
	}
}
