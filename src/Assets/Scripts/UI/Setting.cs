/*
 * Fills the settings menu and routes each item to its own message box. Show writes the title, the
 * version line, the user ID and every item label from localized text. Each OnClick_ handler plays
 * the button sound and asks MessageBoxManager to open the matching settings box, passing this
 * object as the iMessageBox listener. The user info and nickname items pick their box by whether a
 * nickname is already stored. OnResult acts only on the Review type, where it initializes
 * ReviewUI.
 */
using UnityEngine;

// 설정 메뉴: 항목을 누르면 해당 설정창(Setting*)을 연다.
public class Setting : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UILabel version;
    public UILabel userID;

    public UILabel userInfoLabel;
    public UILabel nicknameLabel;
    public UILabel gameLabel;
    public UILabel soundLabel;
    public UILabel performanceLabel;
    public UILabel pushLabel;
    public UILabel languageLabel;
    public UILabel accountLabel;
    public UILabel contactLabel;
    public UILabel couponLabel;
    public UILabel reviewLabel;

    public void Show()
    {
        // The font is chosen for the current language, so the title keeps its old font after a
        // language change until Show runs again.
        Util.SetTitleFont(title);
        title.text = Locale.Text("설정");

        version.text = string.Format("{0}: {1}", Locale.Text("버전"), Global.CLIENT_VERSION.GetVersion());
        userID.text = string.Format("ID: {0}", Singleton<DataManager>.Instance.GetUserID());

        userInfoLabel.text = Locale.Text("유저 정보");
        nicknameLabel.text = Locale.Text("닉네임");
        gameLabel.text = Locale.Text("게임 설정");
        soundLabel.text = Locale.Text("사운드 설정");
        performanceLabel.text = Locale.Text("게임 성능");
        pushLabel.text = Locale.Text("푸시 알림 설정");
        languageLabel.text = Locale.Text("언어 설정");
        accountLabel.text = Locale.Text("계정 설정");
        contactLabel.text = Locale.Text("문의하기");
        couponLabel.text = Locale.Text("쿠폰");
        reviewLabel.text = Locale.Text("리뷰 작성");
    }

    /// <summary>
    /// Shared by every button handler; passing this makes Setting the listener whose OnResult
    /// receives the outcome of the box.
    /// </summary>
    private void ShowSetting(eMessageBoxType messageBoxType)
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, messageBoxType);
    }

    #region button click

    // 닉네임이 없으면 닉네임과 아이콘을 함께 정하고, 있으면 아이콘만 바꾼다.
    public void OnClick_UserInfo()
    {
        if (HasNickname())
            ShowSetting(eMessageBoxType.SettingUserIcon);
        else
            ShowSetting(eMessageBoxType.SettingUserInfo);
    }

    // 처음 정하는 닉네임은 무료, 이미 있는 닉네임을 바꾸려면 보석이 든다.
    public void OnClick_Nickname()
    {
        if (HasNickname())
            ShowSetting(eMessageBoxType.SettingNicknamePay);
        else
            ShowSetting(eMessageBoxType.SettingNickname);
    }

    /// <summary>
    /// Any non-empty stored nickname counts as set, which moves both the user info flow and the
    /// nickname flow onto their second branch.
    /// </summary>
    private bool HasNickname()
    {
        return Singleton<DataManager>.Instance.userData.GetNickName() != string.Empty;
    }

    public void OnClick_Game()
    {
        ShowSetting(eMessageBoxType.SettingGame);
    }

    public void OnClick_Sound()
    {
        ShowSetting(eMessageBoxType.SettingSound);
    }

    public void OnClick_Performance()
    {
        ShowSetting(eMessageBoxType.SettingPerformance);
    }

    public void OnClick_Push()
    {
        ShowSetting(eMessageBoxType.SettingPush);
    }

    public void OnClick_Language()
    {
        ShowSetting(eMessageBoxType.SettingLanguage);
    }

    public void OnClick_Account()
    {
        ShowSetting(eMessageBoxType.SettingAccount);
    }

    public void OnClick_Contact()
    {
        ShowSetting(eMessageBoxType.SettingContact);
    }

    public void OnClick_Coupon()
    {
        ShowSetting(eMessageBoxType.SettingCoupon);
    }

    public void OnClick_Review()
    {
        ShowSetting(eMessageBoxType.Review);
    }

    #endregion

    /// <summary>
    /// Only the Review type is acted on, and result and go are not read, so ReviewUI.Init runs
    /// whichever button closed the box.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.Review)
        {
            SingletonMono_Destroyable<ReviewUI>.Instance.Init();
        }
    }
}
