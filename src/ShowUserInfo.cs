/*
 * Shows a user profile popup, either from the current player's own data or, for any other ID, from
 * a GetUserInfo server request. Show(string) shows a loading message and clears userData; the
 * response arrives in OnResult, which wraps it in a UserData and calls Show(UserData).
 * Show(UserData) fills the labels and PvP rows, sets the respect button, and queues AddHero to
 * build the hero list 0.1 s later. Tapping a hero fills the detail sub-panel through
 * ShowCharacterInfo. The respect button opens a log for your own profile and sends DoRespect for
 * anyone else; on success the result handler updates and saves both profiles' respect data.
 */
using System.Collections.Generic;
using UnityEngine;
using Server20;

// 유저 정보창: 내 정보 또는 다른 유저(아이디로 서버에서 받아온) 정보
public class ShowUserInfo : MonoBehaviour, iWWWResult, iMessageBox
{
    public UILabel title;
    public UILabel info;
    public GameObject content;

    public UISprite portrait;
    public UISprite badge;
    public UILabel nickname;
    public UILabel stage;
    public UILabel battlePower;
    public UILabel battleRecord;
    public UILabel respectCount;
    public UIButton respectButton;
    public UILabel respectLabel;

    public CurrentPvPInfo[] pvpInfo;
    public UIGrid heroGrid;

    // 영웅 상세 정보
    public GameObject characterInfo;
    public UILabel characterName;
    public UILabel characterLevel;
    public UILabel characterJob;
    public UILabel characterPower;
    public UIGrid itemGrid;

    /// <summary>
    /// Index i of this array feeds pvpInfo[i]. The loop in Show(UserData) stops at the shorter of
    /// the two arrays, so with 3 slots only Season, BeginnerDaily and IntermediateDaily are shown.
    /// </summary>
    private static readonly ePvPType[] pvpTypeList = { ePvPType.Season, ePvPType.BeginnerDaily, ePvPType.IntermediateDaily, ePvPType.ExpertDaily };

    /// <summary>
    /// Null while a server request is pending; AddHero and OnClick_Respect check for this and
    /// return early.
    /// </summary>
    private UserData userData;
    private string userID = string.Empty;
    /// <summary>
    /// Set only in Show(UserData); it picks between the respect log and sending respect.
    /// </summary>
    private bool isMine;

    public void Show(string userID)
    {
        // Your own ID skips the server round trip and uses the local UserData directly.
        if (userID == Singleton<DataManager>.Instance.GetUserID())
        {
            Show(Singleton<DataManager>.Instance.userData);
            return;
        }

        // Clearing userData makes any AddHero or respect click that lands during loading do
        // nothing.
        this.userData = null;
        this.userID = userID;

        ShowLoading();

        RequestUserIDClass req = new RequestUserIDClass();
        req.userID = userID;
        // The reply comes back through OnResult(eServerAPIType, ...), because this class is passed
        // as the iWWWResult.
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetUserInfo, req.ToJson());
    }

    public void Show(UserData userData)
    {
        this.userData = userData;
        // Taken from the save data, so a profile loaded from the server also gets the ID that
        // DoRespect will target.
        this.userID = (string)userData.userSaveData.userID;
        this.isMine = this.userID == Singleton<DataManager>.Instance.GetUserID();

        Util.SetTitleFont(title);
        title.text = Locale.Text("유저 정보");

        // Swaps the loading message for the content and closes any hero detail panel left open
        // from a previous profile.
        info.gameObject.SetActive(false);
        content.SetActive(true);
        characterInfo.SetActive(false);

        portrait.spriteName = userData.GetPortrait();
        badge.spriteName = userData.GetBadgeIcon();
        nickname.text = userData.GetNickName();
        stage.text = string.Format("{0}: {1}", Locale.Text("최고 스테이지"), userData.GetClearedRealMaxStageLevel().ToNumberFormat());
        battlePower.text = string.Format("{0}: {1}", Locale.Text("전투력"), userData.GetTotalBattlePower().ToNumberFormat());
        battleRecord.text = userData.GetTotalBattleRecord();

        for (int i = 0; i < pvpInfo.Length && i < pvpTypeList.Length; i++)
        {
            ePvPType pvpType = pvpTypeList[i];
            pvpInfo[i].Init(userData.userSaveData.GetRankGrade(pvpType), Util.GetPvPName(pvpType), userData.userSaveData.GetRating(pvpType), userData.userSaveData.GetRanking(pvpType), this);
        }

        UpdateRespect();

        // Old hero items are destroyed now. CancelInvoke drops an AddHero still pending from an
        // earlier Show, so two quick Show calls build the list once, with the latest userData.
        Util.DestroyChild(heroGrid.gameObject, true);
        CancelInvoke();
        Invoke("AddHero", 0.1f);
    }

    private void ShowLoading()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("유저 정보");

        info.gameObject.SetActive(true);
        info.text = Locale.Text("유저 정보를 불러오는 중입니다.");
        content.SetActive(false);
        characterInfo.SetActive(false);
    }

    private void UpdateRespect()
    {
        // Shows the displayed user's count, which OnResult bumps locally after a successful
        // respect.
        respectCount.text = string.Format("{0}: {1}", Locale.Text("존경"), userData.GetRespectCount().ToNumberFormat());

        if (isMine)
        {
            respectLabel.text = Locale.Text("존경 로그");
            respectButton.isEnabled = true;
        }
        else
        {
            respectLabel.text = Locale.Text("존경하기");
            // For other users, whether the button is enabled depends on the current player's own
            // CanRespect, not on the target.
            respectButton.isEnabled = Singleton<DataManager>.Instance.userData.userSaveData.CanRespect();
        }
    }

    void AddHero()
    {
        if (userData == null)
            return;

        // Only heroes allocated in the eFormationType.All formation are listed.
        List<UserCharacterInfo> heroList = userData.userCharacterData.GetAllocatedCharacterList(eFormationType.All);

        for (int i = 0; i < heroList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "UserInfoCharacterItem");
            go.transform.SetParent(heroGrid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // Local scale and position are reset after parenting so the new item sits at grid
            // scale before heroGrid.Reposition lays it out.
            go.transform.localPosition = Vector3.zero;

            UserInfoCharacterItem item = go.GetComponent<UserInfoCharacterItem>();
            item.Init(heroList[i], this);
        }

        heroGrid.Reposition();
    }

    #region 영웅 상세 정보

    public bool IsShowCharacterInfo()
    {
        // OnClick_Close uses this to close the detail panel first, and the whole popup only on a
        // second click.
        return characterInfo.activeSelf;
    }

    public void ShowCharacterInfo(UserCharacterInfo hero)
    {
        characterInfo.SetActive(true);

        characterName.text = hero.GetHeroName();
        characterLevel.text = string.Format("Lv.{0}", hero.level);
        characterJob.text = hero.GetJobName();
        characterPower.text = string.Format("{0}: {1}", Locale.Text("전투력"), hero.GetTotalBattlePower().ToNumberFormat());

        // Clears the previous hero's items before the new list is added.
        Util.DestroyChild(itemGrid.gameObject, true);

        List<ItemInfo> itemList = hero.GetCharacterItemList();
        for (int i = 0; i < itemList.Count; i++)
        {
            // Null entries are skipped, so the grid holds only equipped items and has no gaps.
            if (itemList[i] == null)
                continue;

            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "UserInfoRuneItem");
            go.transform.SetParent(itemGrid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;

            UserInfoRuneItem item = go.GetComponent<UserInfoRuneItem>();
            item.Init(itemList[i]);
        }

        itemGrid.Reposition();
    }

    // button click
    public void OnClick_CloseCharacterInfo()
    {
        SoundManager.PlayButtonClick();
        characterInfo.SetActive(false);
    }

    #endregion

    // button click: 다른 유저는 존경하기, 내 정보에서는 존경 로그
    public void OnClick_Respect()
    {
        // Ignores clicks while a profile is still loading.
        if (userData == null)
            return;

        SoundManager.PlayButtonClick();

        if (isMine)
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.RespectLog);
            return;
        }

        // CanRespect is checked again at click time; if respect is not allowed, a toast explains
        // why instead of sending a request.
        if (!Singleton<DataManager>.Instance.userData.userSaveData.CanRespect())
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("존경은 하루에 한 번만 할 수 있습니다."), string.Empty);
            return;
        }

        // Disabled before the request to block repeat taps. UpdateRespect in the DoRespect result
        // decides the final state, whether the call succeeds or fails.
        respectButton.isEnabled = false;

        RequestDoRespectClass req = new RequestDoRespectClass();
        req.userID = Singleton<DataManager>.Instance.GetUserID();
        // Sender is the current player; the target is the profile on screen.
        req.respectTargetUserID = userID;
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.DoRespect, req.ToJson());
    }

    // button click
    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();

        if (IsShowCharacterInfo())
        {
            characterInfo.SetActive(false);
            return;
        }

        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Close);
    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.GetUserInfo)
        {
            if (result == eServerResult.Success)
            {
                // On success the data is expected to be a SaveDataClass; Show then rebuilds the
                // whole panel from it.
                SaveDataClass saveData = (SaveDataClass)data;
                Show(new UserData(saveData));
            }
            else
            {
                // On failure the loading layout stays, with content still hidden, and only the
                // message text changes.
                info.text = Locale.Text("유저 정보를 불러오지 못했습니다.");
            }
        }
        else if (apiType == eServerAPIType.DoRespect)
        {
            if (result == eServerResult.Success)
            {
                // Stamps the current time into the current player's save data as respectTime.
                Singleton<DataManager>.Instance.userData.userSaveData.respectTime = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)Util.Now().ToString();
                // Bumps the target's local copy, for example 12 to 13, so UpdateRespect shows the
                // new count without fetching the profile again.
                userData.userSaveData.respectCount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(userData.GetRespectCount() + 1);
                Singleton<DataManager>.Instance.ForceSaveData();

                SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, string.Format(Locale.Text("{0}님을 존경합니다."), userData.GetNickName()), string.Empty);
            }
            else
            {
                SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("인터넷 연결을 확인하세요."), string.Empty);
            }

            // Runs on success and on failure, which re-evaluates the button that was disabled
            // before the request.
            UpdateRespect();
        }
    }

    /// <summary>
    /// Intentionally empty: the RespectLog message box result needs no handling.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
