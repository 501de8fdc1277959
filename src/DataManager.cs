/*
 * Holds the player's data, another player's data and common data in a singleton, plus static
 * helpers for the language option and a prefab cache check. Init must run first: it builds a new
 * UserData and CommonData, and until userData exists Update and ForceSaveData do nothing. Asset
 * and achievement calls go straight to userData, so they also depend on Init. The remaining
 * methods return fixed stat limits and the two item option arrays.
 */
using System;
using UnityEngine;
using Server20;

public class DataManager : Singleton<DataManager>
{
	#region static

	// 게임 서버 주소 (환경 설정 GAME_SERVER_URL)
	public static string URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";

	public const int PREFAB_VERSION = 1;

	// 프리팹 버전이 바뀌었으면 캐시된 리소스를 비운다
	public static void CheckPrefabVersion()
	{
		// The stored version defaults to 0, so a device that has never saved one unloads once;
		// after that it returns early until PREFAB_VERSION changes.
		if (PlayerPrefs.GetInt("PrefabVersion", 0) == PREFAB_VERSION)
			return;

		PlayerPrefs.SetInt("PrefabVersion", PREFAB_VERSION);
		Resources.UnloadUnusedAssets();
	}

	// 게임 옵션의 언어 (0: 자동, 1: 한국어, 2: 영어, 3: 일본어, 4: 중국어(간체))
	public static SystemLanguage GetSystemLanguage()
	{
		switch (GameOption.GetOptionValue(eOptionType.GameLanguage))
		{
		case 1:
			return SystemLanguage.Korean;
		case 2:
			return SystemLanguage.English;
		case 3:
			return SystemLanguage.Japanese;
		case 4:
			return SystemLanguage.ChineseSimplified;
		}

		// Option 0 and any value outside 1 to 4 fall back to the device language.
		return Application.systemLanguage;
	}

	public static bool IsMultibyteLanguage()
	{
		switch (GetSystemLanguage())
		{
		case SystemLanguage.Korean:
		case SystemLanguage.Japanese:
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			return true;
		}

		return false;
	}

	#endregion

	public UserData userData;
	public UserData otherUserData;
	public CommonData commonData;

	/// <summary>
	/// The getters return these arrays themselves, so a caller that changes an element changes the
	/// option held here.
	/// </summary>
	private bool[] itemSortOption = new bool[6] { true, false, true, false, false, false };
	private bool[] itemSellOption = new bool[7] { false, true, false, true, false, false, false };

	#region Init / Update

	public void Init()
	{
		// 서버에서 유저 데이터를 받는다 (UserData 생성자에서 LoadUserData 요청)
		userData = null;
		userData = new UserData();
		commonData = new CommonData();
	}

	public void Update()
	{
		if (userData == null)
			return;

		userData.Update();
	}

	public void ForceSaveData()
	{
		if (userData == null)
			return;

		userData.SetLastSaveTime();
		userData.SaveData();
	}

	public void SetOtherUserData(SaveDataClass saveDataClass)
	{
		otherUserData = new UserData(saveDataClass);
	}

	#endregion

	#region User

	public string GetUserID()
	{
		// A user ID from userData wins when userData exists and the ID is not empty. Otherwise the
		// ID in PlayerPrefs is used, and if none is stored a 32-character hex GUID is created once
		// and saved, so later calls return the same value.
		if (userData != null && (string)userData.userSaveData.userID != string.Empty)
			return (string)userData.userSaveData.userID;

		string userID = PlayerPrefs.GetString("UserID");
		if (userID == string.Empty)
		{
			userID = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString("UserID", userID);
		}

		return userID;
	}

	public bool IsMultiLanguage()
	{
		return IsMultibyteLanguage();
	}

	public void IncreaseArchivementCount(eArchivementID archivementID, int count)
	{
		userData.archivementData.IncreaseCount(archivementID, count);
	}

	#endregion

	#region Asset

	public bool IsEnoughAsset(eAssetType assetType, long amount = 1)
	{
		return GetAssetAmount(assetType) >= amount;
	}

	public long GetAssetAmount(eAssetType assetType)
	{
		return userData.GetAssetAmount(assetType);
	}

	// 재화 증감 (저장값은 2배로 보관) 후 재화 UI 갱신
	public void UpdateAsset(eAssetType assetType, long amount)
	{
		// The old amount is read before the change, so the asset UI gets it along with the
		// unscaled amount, while userData receives the amount doubled.
		long prevAmount = GetAssetAmount(assetType);

		userData.UpdateAsset(assetType, amount * 2);

		SingletonMono_Destroyable<AssetUI>.Instance.UpdateAsset(assetType, prevAmount, amount);
	}

	#endregion

	#region Stat limit

	// 기본 공격 간격(초)
	public float GetDefaultValue(eStatType statType)
	{
		// Only Haste has a value in these three tables; every other stat gets 0.
		switch (statType)
		{
		case eStatType.Haste:
			return 1.5f;
		}

		return 0f;
	}

	// 최소 공격 간격(초)
	public float GetLimitValue(eStatType statType)
	{
		switch (statType)
		{
		case eStatType.Haste:
			return 0.3f;
		}

		return 0f;
	}

	// 스킬로 올릴 수 있는 최대 비율
	public float GetLimitSkillValue(eStatType statType)
	{
		switch (statType)
		{
		case eStatType.Haste:
			return 0.5f;
		}

		return 0f;
	}

	// 능력치 최대값(%), 0이면 제한 없음
	public float GetLimitSkillValuePercent(eStatType statType)
	{
		switch (statType)
		{
		case eStatType.Evade:
		case eStatType.Critical:
			return 130f;
		case eStatType.Cooltime:
		case eStatType.DamageReduce:
			return 90f;
		case eStatType.Resist:
			return 100f;
		case eStatType.Haste:
			// For Haste, 0.3 / 1.5 = 0.2 and (1 - 0.2) * 100 = 80, so the cap is 80.
			return Mathf.RoundToInt((1f - GetLimitValue(statType) / GetDefaultValue(statType)) * 100f);
		}

		return 0f;
	}

	#endregion

	#region Item option

	// [0]: 오름차순, [1]: -, [2]: 종류, [3]: 품질, [4]: 강화, [5]: 잠금
	public bool[] GetItemSortOption()
	{
		return itemSortOption;
	}

	// [0]: 룬, [1]: 장비, [2]: -, [3]: D, [4]: B, [5]: A, [6]: S
	public bool[] GetItemSellOption()
	{
		return itemSellOption;
	}

	#endregion
}
