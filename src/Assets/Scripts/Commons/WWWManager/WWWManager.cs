/*
 * Sends the game client's server requests, all to the single address in DataManager.URL, and
 * reports each outcome to a caller object. The two CallServerAPI overloads map a request type to a
 * private starter, and the starter runs a coroutine. Each coroutine builds a WWWForm whose "Mode"
 * field names the request and whose optional "Data" field carries JSON; every field value goes
 * through ToZip first. The coroutine posts the form, waits for the reply, then calls
 * caller.OnResult once with the request type, an eServerResult and either the raw text or a
 * deserialized Server20 object. Byte counters, a small form pool and two coroutine handles are the
 * state shared across requests.
 */
using System;
using System.Collections;
using JsonFx.Json;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Every public entry point returns at once. The result arrives later through iWWWResult.OnResult,
/// so callers must not expect data on the same frame. No callback arrives if the coroutine is
/// stopped, or if the component stops running it.
/// </summary>
public class WWWManager : SingletonMono<WWWManager>
{
	/// <summary>
	/// Sum of posted body lengths in bytes. Only GetWWW adds to it, so requests that create their
	/// WWW directly are left out of this total.
	/// </summary>
	public long totalSentByte;

	public long totalReceivedByte;

	/// <summary>
	/// Pool of prebuilt forms, indexed by the int value of eServerAPIType and holding 36 slots.
	/// Slots stay null until a coroutine stores a form, and only the CheckConnect and GetServerTime
	/// coroutines touch it.
	/// </summary>
	private WWWForm[] wwwForm = new WWWForm[36];

	/// <summary>
	/// Handle to the SaveUserData coroutine that is still running. It is null when none is pending,
	/// so SaveUserData can tell whether there is one to stop.
	/// </summary>
	private IEnumerator ieSaveUserData;

	/// <summary>
	/// Handle to the RankingList coroutine that is still running. It follows the same set-on-start,
	/// clear-on-finish rule as ieSaveUserData.
	/// </summary>
	private IEnumerator ieRankingList;

	public string IAPKey = string.Empty;

	/// <summary>
	/// Overload for requests that take no payload from the caller; any request data comes from
	/// singletons read inside the coroutine. A type with no case here, including every type handled
	/// only by the other overload, starts nothing and never calls back.
	/// </summary>
	public void CallServerAPI(iWWWResult caller, eServerAPIType apiType)
	{
		switch (apiType)
		{
		case eServerAPIType.GetDownloadURL:
			GetDownloadURL(caller);
			break;
		case eServerAPIType.GetNewAppURL:
			GetNewAppURL(caller);
			break;
		case eServerAPIType.GetVersion:
			GetVersion(caller);
			break;
		case eServerAPIType.GetServerTime:
			GetServerTime(caller);
			break;
		case eServerAPIType.SetBlock:
			SetBlock(caller);
			break;
		case eServerAPIType.GetPvPInfo:
			GetPvPInfo(caller);
			break;
		case eServerAPIType.GetMyPvPInfo:
			GetMyPvPInfo(caller);
			break;
		case eServerAPIType.GetPvPRewardInfo:
			GetPvPRewardInfo(caller);
			break;
		case eServerAPIType.DeleteMail:
			DeleteMail(caller);
			break;
		case eServerAPIType.GetEventList:
			GetEventList(caller);
			break;
		case eServerAPIType.GetRespectLog:
			GetRespectLog(caller);
			break;
		case eServerAPIType.AdLog:
			AdLog(caller);
			break;
		case eServerAPIType.RequestOtherStageUser:
			RequestOtherStageUser(caller);
			break;
		case eServerAPIType.RequestResetOtherStageUser:
			RequestResetOtherStageUser(caller);
			break;
		case eServerAPIType.RequestOtherStageUserUpdate:
			RequestOtherStageUserUpdate(caller);
			break;
		case eServerAPIType.RequestSeasonBestUser:
			RequestSeasonBestUser(caller);
			break;
		case eServerAPIType.RequestStageProgress:
			RequestStageProgress(caller);
			break;
		}
	}

	/// <summary>
	/// Overload for requests whose JSON payload comes from the caller. jsonData is passed unchanged
	/// to the starter and ends up as the zipped "Data" field. Types not listed here are silently
	/// ignored, with no callback.
	/// </summary>
	public void CallServerAPI(iWWWResult caller, eServerAPIType apiType, string jsonData)
	{
		switch (apiType)
		{
		case eServerAPIType.CheckConnect:
			CheckConnect(caller, jsonData);
			break;
		case eServerAPIType.LoadUserData:
			LoadUserData(caller, jsonData);
			break;
		case eServerAPIType.SaveUserData:
			SaveUserData(caller, jsonData);
			break;
		case eServerAPIType.SearchPvP:
			SearchPvP(caller, jsonData);
			break;
		case eServerAPIType.SendPvPWin:
			SendPvPWin(caller, jsonData);
			break;
		case eServerAPIType.RankingList:
			RankingList(caller, jsonData);
			break;
		case eServerAPIType.GetUserInfo:
			GetUserInfo(caller, jsonData);
			break;
		case eServerAPIType.VertifyBilling:
			VertifyBilling(caller, jsonData);
			break;
		case eServerAPIType.SendEventInfo:
			SendEventInfo(caller, jsonData);
			break;
		case eServerAPIType.SendContact:
			SendContact(caller, jsonData);
			break;
		case eServerAPIType.GetAccountList:
			GetAccountList(caller, jsonData);
			break;
		case eServerAPIType.ChangeDevice:
			ChangeDevice(caller, jsonData);
			break;
		case eServerAPIType.SetSendDailyPackage:
			SetSendDailyPackage(caller, jsonData);
			break;
		case eServerAPIType.DoRespect:
			DoRespect(caller, jsonData);
			break;
		case eServerAPIType.BattleLogList:
			BattleLogList(caller, jsonData);
			break;
		case eServerAPIType.RequestOtherStageUserClearStageUpdate:
			RequestOtherStageUserClearStageUpdate(caller, jsonData);
			break;
		case eServerAPIType.RequestWorldMapBattleFriendList:
			RequestWorldMapBattleFriendList(caller, jsonData);
			break;
		case eServerAPIType.RequestCoupon:
			RequestCoupon(caller, jsonData);
			break;
		}
	}

	/// <summary>
	/// Only the value is passed through ToZip; the key is sent as given. This applies to every
	/// field in the file, including "Mode".
	/// </summary>
	private void AddField(WWWForm form, string str1, string str2)
	{
		form.AddField(str1, str2.ToZip());
	}

	/// <summary>
	/// Used only by GetServerTime. That request unzips a single field value out of an otherwise
	/// plain JSON reply, instead of unzipping the whole response text.
	/// </summary>
	private string ToData(string data)
	{
		return data.ToUnZip();
	}

	/// <summary>
	/// Returns true when the transport reports any error text, or when the text is null. An empty
	/// body counts as an error only when checkReturnData is true, which the requests that
	/// deserialize their reply ask for. For example, a successful empty reply with checkReturnData
	/// false returns false and adds 0 to totalReceivedByte. The counter is updated only on the
	/// success path.
	/// </summary>
	private bool IsError(WWW www, bool checkReturnData = false)
	{
		if (!string.IsNullOrEmpty(www.error))
		{
			return true;
		}
		if (www.text == null)
		{
			return true;
		}
		if (checkReturnData && www.text == string.Empty)
		{
			return true;
		}
		totalReceivedByte += www.text.Length;
		return false;
	}

	/// <summary>
	/// Adds a "CheckMode" field with an empty value (still passed through ToZip) and a "Hash" field
	/// from DeviceManager.signaturesHash. Only LoadUserData calls it, before its Mode field.
	/// </summary>
	private void AddHashField(WWWForm form)
	{
		AddField(form, "CheckMode", string.Empty);
		AddField(form, "Hash", DeviceManager.signaturesHash.ToString());
	}

	/// <summary>
	/// Formatting of the counters is left to the GetByteUnit extension.
	/// </summary>
	public string GetTotalSentByte()
	{
		return totalSentByte.GetByteUnit();
	}

	public string GetTotalReceivedByte()
	{
		return totalReceivedByte.GetByteUnit();
	}

	/// <summary>
	/// The two totals are summed before formatting. For example, 1500 sent plus 2500 received is
	/// formatted once as 4000.
	/// </summary>
	public string GetTotalByte()
	{
		return (totalSentByte + totalReceivedByte).GetByteUnit();
	}

	/// <summary>
	/// Returns null for a slot that has not been filled yet. A type whose int value is 36 or more
	/// would fall outside the array.
	/// </summary>
	private WWWForm GetPoolingWWWForm(eServerAPIType apiType)
	{
		return wwwForm[(int)apiType];
	}

	/// <summary>
	/// Counts the body before the request starts, so an upload that later fails is still counted as
	/// sent.
	/// </summary>
	private WWW GetWWW(byte[] rawData)
	{
		totalSentByte += rawData.Length;
		return new WWW(DataManager.URL, rawData);
	}

	private void GetNewAppURL(iWWWResult caller)
	{
		StartCoroutine(coGetNewAppURL(caller));
	}

	private IEnumerator coGetNewAppURL(iWWWResult caller)
	{
		Server20.RequestNewAppURLClass request = new Server20.RequestNewAppURLClass();
		request.package = Global.PACKAGE;
		request.clientOS = Util.GetOS();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetNewAppURL");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		// Suspends the coroutine until the WWW download completes. Everything below runs on a
		// later frame.
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.GetNewAppURL, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.GetNewAppURL, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetDownloadURL(iWWWResult caller)
	{
		StartCoroutine(coGetDownloadURL(caller));
	}

	/// <summary>
	/// Sends only the Mode field, with no Data, and returns the reply text unparsed.
	/// </summary>
	private IEnumerator coGetDownloadURL(iWWWResult caller)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetNewDownloadURL");
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.GetDownloadURL, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.GetDownloadURL, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void CheckConnect(iWWWResult caller, string data)
	{
		StartCoroutine(coCheckConnect(caller, data));
	}

	/// <summary>
	/// Reuses the pooled form unless the pool slot is empty or SystemPopupManager's check-connect
	/// count is below 2; in those cases it rebuilds the form from data. For example, with a count
	/// of 0 a fresh form carries this call's data. With a count of 3 and a filled slot, the stored
	/// form's body is sent again and the data argument is not used.
	/// </summary>
	private IEnumerator coCheckConnect(iWWWResult caller, string data)
	{
		WWWForm form = GetPoolingWWWForm(eServerAPIType.CheckConnect);
		if (form == null || SingletonMono_Destroyable<SystemPopupManager>.Instance.GetCheckConnectCount() < 2)
		{
			form = new WWWForm();
			AddField(form, "Mode", "CheckConnect");
			AddField(form, "Data", data);
			wwwForm[2] = form;
		}
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		// The empty-body check runs before ToUnZip and Deserialize. On success the caller receives
		// a CheckConnectClass, on error the raw text, so the caller must check the result before
		// casting the payload.
		if (IsError(www, true))
		{
			Debug.Log("coCheckConnect www.text:" + www.text);
			caller.OnResult(eServerAPIType.CheckConnect, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.CheckConnectClass obj = JsonReader.Deserialize<Server20.CheckConnectClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.CheckConnect, eServerResult.OK, obj);
		}
		www.Dispose();
		www = null;
	}

	private void GetServerTime(iWWWResult caller)
	{
		StartCoroutine(coGetServerTime(caller));
	}

	/// <summary>
	/// The form carries only Mode, so it is built once and kept in the pool for later calls.
	/// </summary>
	private IEnumerator coGetServerTime(iWWWResult caller)
	{
		WWWForm form = GetPoolingWWWForm(eServerAPIType.GetServerTime);
		if (form == null)
		{
			form = new WWWForm();
			AddField(form, "Mode", "GetServerTime");
			wwwForm[5] = form;
		}
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.GetServerTime, eServerResult.ERROR, www.text);
		}
		else
		{
			// The reply is parsed as plain JSON, and only its "ServerTime" value is unzipped. If
			// the parsed object has no members, the OK branch makes no OnResult call, so the
			// caller hears nothing back.
			JsonData jsonData = JsonMapper.ToObject(www.text);
			if (jsonData.Count > 0)
			{
				caller.OnResult(eServerAPIType.GetServerTime, eServerResult.OK, ToData(jsonData["ServerTime"].ToString()));
			}
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetVersion(iWWWResult caller)
	{
		StartCoroutine(coGetVersion(caller));
	}

	/// <summary>
	/// Writes the OS into Global.CLIENT_VERSION as a side effect before sending. The request
	/// carries the package, the scene about to load, the user ID and the OS.
	/// </summary>
	private IEnumerator coGetVersion(iWWWResult caller)
	{
		Global.CLIENT_VERSION.clientOS = Util.GetOS();
		Server20.RequestVersionClass request = new Server20.RequestVersionClass();
		request.package = Global.PACKAGE;
		request.requestScene = SingletonMono<LoadSceneManager>.Instance.sceneToLoad;
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		request.clientOS = Util.GetOS();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetVersion");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetVersion, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.Version obj = JsonReader.Deserialize<Server20.Version>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetVersion, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void LoadUserData(iWWWResult caller, string data)
	{
		StartCoroutine(coLoadUserData(caller, data));
	}

	/// <summary>
	/// LoadUserData is the only request that includes the hash fields. The reply must be non-empty
	/// and is deserialized into a SaveDataClass.
	/// </summary>
	private IEnumerator coLoadUserData(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddHashField(form);
		AddField(form, "Mode", "LoadUserData");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.LoadUserData, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.SaveDataClass obj = JsonReader.Deserialize<Server20.SaveDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.LoadUserData, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	/// <summary>
	/// Stops any save still in flight before starting the new one. Only the latest call's coroutine
	/// can deliver a SaveUserData result, and a stopped save never calls OnResult.
	/// </summary>
	private void SaveUserData(iWWWResult caller, string data)
	{
		if (ieSaveUserData != null)
		{
			StopCoroutine(ieSaveUserData);
		}
		ieSaveUserData = coSaveUserData(caller, data);
		StartCoroutine(ieSaveUserData);
	}

	private IEnumerator coSaveUserData(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SaveUserData");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			// Picks NotFound by an exact match on the error text. Any other error, such as "500
			// Internal Server Error", reports ERROR.
			if (www.error == "404 Not Found")
			{
				caller.OnResult(eServerAPIType.SaveUserData, eServerResult.NotFound, www.text);
			}
			else
			{
				caller.OnResult(eServerAPIType.SaveUserData, eServerResult.ERROR, www.text);
			}
		}
		else
		{
			caller.OnResult(eServerAPIType.SaveUserData, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
		// Cleared on completion so the next SaveUserData call does not try to stop a finished
		// coroutine.
		ieSaveUserData = null;
	}

	private void SearchPvP(iWWWResult caller, string data)
	{
		StartCoroutine(coSearchPvP(caller, data));
	}

	private IEnumerator coSearchPvP(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SearchPvP");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.SearchPvP, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.SearchPvPResultClass obj = JsonReader.Deserialize<Server20.SearchPvPResultClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.SearchPvP, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void SendPvPWin(iWWWResult caller, string data)
	{
		StartCoroutine(coSendPvPWin(caller, data));
	}

	private IEnumerator coSendPvPWin(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SendPvPWin");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.SendPvPWin, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.SendPvPWin, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	/// <summary>
	/// Uses the same stop-then-restart rule as SaveUserData, so only the newest ranking request
	/// reports back.
	/// </summary>
	private void RankingList(iWWWResult caller, string data)
	{
		if (ieRankingList != null)
		{
			StopCoroutine(ieRankingList);
		}
		ieRankingList = coRankingList(caller, data);
		StartCoroutine(ieRankingList);
	}

	private IEnumerator coRankingList(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RankingList");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		// The reply must be non-empty before it is unzipped and deserialized into a
		// RankingDataClass.
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RankingList, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.RankingDataClass obj = JsonReader.Deserialize<Server20.RankingDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RankingList, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
		// Cleared here so RankingList sees no pending request afterwards.
		ieRankingList = null;
	}

	private void GetUserInfo(iWWWResult caller, string data)
	{
		StartCoroutine(coGetUserInfo(caller, data));
	}

	/// <summary>
	/// Deserializes into the same SaveDataClass that LoadUserData uses, but without the hash
	/// fields.
	/// </summary>
	private IEnumerator coGetUserInfo(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetUserInfo");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetUserInfo, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.SaveDataClass obj = JsonReader.Deserialize<Server20.SaveDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetUserInfo, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void SetBlock(iWWWResult caller)
	{
		StartCoroutine(coSetBlock(caller));
	}

	/// <summary>
	/// The JSON carries only the current user ID. The WWW is created directly rather than through
	/// GetWWW, so this upload is not added to totalSentByte, though a successful reply is still
	/// counted as received.
	/// </summary>
	private IEnumerator coSetBlock(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SetBlock");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.SetBlock, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.SetBlock, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetPvPInfo(iWWWResult caller)
	{
		StartCoroutine(coGetPvPInfo(caller));
	}

	/// <summary>
	/// Sends only Mode and creates its WWW directly. The non-empty reply is unzipped into a
	/// PvPInfoClass.
	/// </summary>
	private IEnumerator coGetPvPInfo(iWWWResult caller)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetPvPInfo");
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetPvPInfo, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.PvPInfoClass obj = JsonReader.Deserialize<Server20.PvPInfoClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetPvPInfo, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetMyPvPInfo(iWWWResult caller)
	{
		StartCoroutine(coGetMyPvPInfo(caller));
	}

	/// <summary>
	/// Sends the current user ID and expects a non-empty reply that deserializes into a
	/// MyPvPInfoClass.
	/// </summary>
	private IEnumerator coGetMyPvPInfo(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetMyPvPInfo");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetMyPvPInfo, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.MyPvPInfoClass obj = JsonReader.Deserialize<Server20.MyPvPInfoClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetMyPvPInfo, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void BattleLogList(iWWWResult caller, string data)
	{
		StartCoroutine(coBattleLogList(caller, data));
	}

	/// <summary>
	/// Forwards the caller's data and parses the reply into a BattleLogDataClass. The upload
	/// bypasses the sent-byte counter.
	/// </summary>
	private IEnumerator coBattleLogList(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "BattleLogList");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.BattleLogList, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.BattleLogDataClass obj = JsonReader.Deserialize<Server20.BattleLogDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.BattleLogList, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void VertifyBilling(iWWWResult caller, string data)
	{
		StartCoroutine(coVertifyBilling(caller, data));
	}

	/// <summary>
	/// The raw reply is written to the log before the error check, so it appears even when the
	/// request fails.
	/// </summary>
	private IEnumerator coVertifyBilling(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "VertifyBilling");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		Debug.Log("s:" + www.text);
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.VertifyBilling, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.RequestBillingClass obj = JsonReader.Deserialize<Server20.RequestBillingClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.VertifyBilling, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetPvPRewardInfo(iWWWResult caller)
	{
		StartCoroutine(coGetPvPRewardInfo(caller));
	}

	/// <summary>
	/// Sends only Mode and parses the reply into a PvPRewardInfoClass; the WWW is created directly.
	/// </summary>
	private IEnumerator coGetPvPRewardInfo(iWWWResult caller)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetPvPRewardInfo");
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetPvPRewardInfo, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.PvPRewardInfoClass obj = JsonReader.Deserialize<Server20.PvPRewardInfoClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetPvPRewardInfo, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void DeleteMail(iWWWResult caller)
	{
		StartCoroutine(coDeleteMail(caller));
	}

	/// <summary>
	/// Sends the user ID and passes the reply text through unparsed on both outcomes. An empty
	/// reply is accepted as OK.
	/// </summary>
	private IEnumerator coDeleteMail(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "DeleteMail");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.DeleteMail, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.DeleteMail, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetEventList(iWWWResult caller)
	{
		StartCoroutine(coGetEventList(caller));
	}

	/// <summary>
	/// Sends the user ID and deserializes the non-empty reply into an EventDataClass.
	/// </summary>
	private IEnumerator coGetEventList(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetEventList");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetEventList, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.EventDataClass obj = JsonReader.Deserialize<Server20.EventDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetEventList, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void SetSendDailyPackage(iWWWResult caller, string data)
	{
		StartCoroutine(coSetSendDailyPackage(caller, data));
	}

	/// <summary>
	/// Forwards the caller's data and parses the reply into a SetSendDailyPackageInfo. The upload
	/// is not counted in totalSentByte.
	/// </summary>
	private IEnumerator coSetSendDailyPackage(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SetSendDailyPackage");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.SetSendDailyPackage, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.SetSendDailyPackageInfo obj = JsonReader.Deserialize<Server20.SetSendDailyPackageInfo>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.SetSendDailyPackage, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void SendEventInfo(iWWWResult caller, string data)
	{
		StartCoroutine(coSendEventInfo(caller, data));
	}

	/// <summary>
	/// Fire-and-report request: the data goes out as-is, and the reply text comes back unparsed,
	/// even when it is empty.
	/// </summary>
	private IEnumerator coSendEventInfo(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SendEventInfo");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.SendEventInfo, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.SendEventInfo, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void SendContact(iWWWResult caller, string data)
	{
		StartCoroutine(coSendContact(caller, data));
	}

	/// <summary>
	/// Same shape as SendEventInfo, but with the "SendContact" mode.
	/// </summary>
	private IEnumerator coSendContact(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "SendContact");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.SendContact, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.SendContact, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetAccountList(iWWWResult caller, string data)
	{
		StartCoroutine(coGetAccountList(caller, data));
	}

	/// <summary>
	/// The reply must be non-empty and is deserialized into an AccountListClass.
	/// </summary>
	private IEnumerator coGetAccountList(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetAccountList");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetAccountList, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.AccountListClass obj = JsonReader.Deserialize<Server20.AccountListClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetAccountList, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void ChangeDevice(iWWWResult caller, string data)
	{
		StartCoroutine(coChangeDevice(caller, data));
	}

	/// <summary>
	/// Forwards the caller's data. The reply text is returned unparsed, and an empty body still
	/// reports OK.
	/// </summary>
	private IEnumerator coChangeDevice(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "ChangeDevice");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.ChangeDevice, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.ChangeDevice, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void DoRespect(iWWWResult caller, string data)
	{
		StartCoroutine(coDoRespect(caller, data));
	}

	/// <summary>
	/// Same unparsed-reply pattern as ChangeDevice, with the "DoRespect" mode.
	/// </summary>
	private IEnumerator coDoRespect(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "DoRespect");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.DoRespect, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.DoRespect, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void GetRespectLog(iWWWResult caller)
	{
		StartCoroutine(coGetRespectLog(caller));
	}

	/// <summary>
	/// Sends the user ID and deserializes the non-empty reply into a RespectLogClass.
	/// </summary>
	private IEnumerator coGetRespectLog(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "GetRespectLog");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.GetRespectLog, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.RespectLogClass obj = JsonReader.Deserialize<Server20.RespectLogClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.GetRespectLog, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void AdLog(iWWWResult caller)
	{
		StartCoroutine(coAdLog(caller));
	}

	/// <summary>
	/// Sends the user ID and returns the reply text unparsed on both outcomes.
	/// </summary>
	private IEnumerator coAdLog(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "AdLog");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.AdLog, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.AdLog, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestResetOtherStageUser(iWWWResult caller)
	{
		StartCoroutine(coRequestResetOtherStageUser(caller));
	}

	/// <summary>
	/// Sends the user ID and deserializes the reply into an ArmyUserDataClass, the same type
	/// RequestOtherStageUser uses.
	/// </summary>
	private IEnumerator coRequestResetOtherStageUser(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestResetOtherStageUser");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestResetOtherStageUser, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.ArmyUserDataClass obj = JsonReader.Deserialize<Server20.ArmyUserDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestResetOtherStageUser, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestOtherStageUser(iWWWResult caller)
	{
		StartCoroutine(coRequestOtherStageUser(caller));
	}

	/// <summary>
	/// Sends the user ID and expects a non-empty reply that deserializes into an ArmyUserDataClass.
	/// </summary>
	private IEnumerator coRequestOtherStageUser(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestOtherStageUser");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestOtherStageUser, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.ArmyUserDataClass obj = JsonReader.Deserialize<Server20.ArmyUserDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestOtherStageUser, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestOtherStageUserUpdate(iWWWResult caller)
	{
		StartCoroutine(coRequestOtherStageUserUpdate(caller));
	}

	/// <summary>
	/// Sends the user ID and deserializes the reply into an ArmyUserUpdateDataClass.
	/// </summary>
	private IEnumerator coRequestOtherStageUserUpdate(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestOtherStageUserUpdate");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestOtherStageUserUpdate, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.ArmyUserUpdateDataClass obj = JsonReader.Deserialize<Server20.ArmyUserUpdateDataClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestOtherStageUserUpdate, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestSeasonBestUser(iWWWResult caller)
	{
		StartCoroutine(coRequestSeasonBestUser(caller));
	}

	private IEnumerator coRequestSeasonBestUser(iWWWResult caller)
	{
		Server20.RequestUserIDClass request = new Server20.RequestUserIDClass();
		// The ID sent is the one SeasonPvPBest reports as its best user, not the local user's ID.
		request.userID = SingletonMono<SeasonPvPBest>.Instance.GetBestUserID();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestSeasonBestUser");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestSeasonBestUser, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.SeasonBestUserClass obj = JsonReader.Deserialize<Server20.SeasonBestUserClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestSeasonBestUser, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestOtherStageUserClearStageUpdate(iWWWResult caller, string data)
	{
		StartCoroutine(coRequestOtherStageUserClearStageUpdate(caller, data));
	}

	/// <summary>
	/// Forwards the caller's data with a directly created WWW, so the upload is not in
	/// totalSentByte. The reply text is returned unparsed.
	/// </summary>
	private IEnumerator coRequestOtherStageUserClearStageUpdate(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestOtherStageUserClearStageUpdate");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = new WWW(DataManager.URL, rawData);
		yield return www;
		if (IsError(www))
		{
			caller.OnResult(eServerAPIType.RequestOtherStageUserClearStageUpdate, eServerResult.ERROR, www.text);
		}
		else
		{
			caller.OnResult(eServerAPIType.RequestOtherStageUserClearStageUpdate, eServerResult.OK, www.text);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestStageProgress(iWWWResult caller)
	{
		StartCoroutine(coRequestStageProgress(caller));
	}

	/// <summary>
	/// Sends the user ID and the current stage level from DataManager's user data. The non-empty
	/// reply is deserialized into a SeasonBestUserClass.
	/// </summary>
	private IEnumerator coRequestStageProgress(iWWWResult caller)
	{
		Server20.RequestStageProgressClass request = new Server20.RequestStageProgressClass();
		request.userID = Singleton<DataManager>.Instance.GetUserID();
		request.stage = Singleton<DataManager>.Instance.userData.GetCurrentStageLevel();
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestStageProgress");
		AddField(form, "Data", request.ToJson());
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestStageProgress, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.SeasonBestUserClass obj = JsonReader.Deserialize<Server20.SeasonBestUserClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestStageProgress, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestWorldMapBattleFriendList(iWWWResult caller, string data)
	{
		StartCoroutine(coRequestWorldMapBattleFriendList(caller, data));
	}

	/// <summary>
	/// Forwards the caller's data and parses the reply into a WorldMapBattleFriendListClass.
	/// </summary>
	private IEnumerator coRequestWorldMapBattleFriendList(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestWorldMapBattleFriendList");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestWorldMapBattleFriendList, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.WorldMapBattleFriendListClass obj = JsonReader.Deserialize<Server20.WorldMapBattleFriendListClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestWorldMapBattleFriendList, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}

	private void RequestCoupon(iWWWResult caller, string data)
	{
		StartCoroutine(coRequestCoupon(caller, data));
	}

	/// <summary>
	/// Forwards the caller's data. A non-empty reply is unzipped into a CouponResultClass, while an
	/// empty or failed one reports ERROR with the raw text.
	/// </summary>
	private IEnumerator coRequestCoupon(iWWWResult caller, string data)
	{
		WWWForm form = new WWWForm();
		AddField(form, "Mode", "RequestCoupon");
		AddField(form, "Data", data);
		byte[] rawData = form.data;
		WWW www = GetWWW(rawData);
		yield return www;
		if (IsError(www, true))
		{
			caller.OnResult(eServerAPIType.RequestCoupon, eServerResult.ERROR, www.text);
		}
		else
		{
			Server20.CouponResultClass obj = JsonReader.Deserialize<Server20.CouponResultClass>(www.text.ToUnZip());
			caller.OnResult(eServerAPIType.RequestCoupon, eServerResult.OK, obj);
		}
		form = null;
		www.Dispose();
		www = null;
	}
}
