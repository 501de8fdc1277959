/*
 * Requests the season PvP top user on Init and fills in the portrait and nickname when the reply
 * arrives. A failed reply, or one without a user ID, hides the panel. The last good reply is kept
 * in bestUser, which GetBestUserID and the info button read; before any good reply, the first
 * returns an empty string and the second does nothing.
 */
using UnityEngine;
using Server20;

// 메인 화면의 시즌 PvP 1위 유저 표시
public class SeasonPvPBest : SingletonMono<SeasonPvPBest>, iWWWResult, iMessageBox
{
    public GameObject main;
    public UILabel title;
    public UISprite portrait;
    public UILabel nickname;

    private SeasonBestUserClass bestUser;

    public void Init()
    {
        title.text = Locale.Text("시즌 PvP 1위");
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestSeasonBestUser);
    }

    public void SetShow(bool show)
    {
        main.SetActive(show);
    }

    // 마지막으로 받은 1위 유저 아이디
    public string GetBestUserID()
    {
        if (bestUser != null)
            return bestUser.userID;

        return string.Empty;
    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType != eServerAPIType.RequestSeasonBestUser)
            return;

        SeasonBestUserClass user = data as SeasonBestUserClass;

        if (result != eServerResult.Success || user == null || string.IsNullOrEmpty(user.userID))
        {
            SetShow(false);
            return;
        }

        // Stored only on success, so a later failed request hides the panel but keeps the previous
        // user.
        bestUser = user;

        portrait.spriteName = Util.GetPortrait(user.portrait);
        nickname.text = user.nickname;

        SetShow(true);
    }

    // button click
    public void OnClick_ShowUserInfo()
    {
        if (bestUser == null)
            return;

        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ShowUserInfo, bestUser.userID);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
