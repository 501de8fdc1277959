/*
 * Shows the account settings box: the user ID, the Google Play sign-in state from GPGSManager, a
 * sign-in or sign-out button and a device change button. UpdateInfo redraws all of it from
 * GPGSManager's current state and runs after each change. Signing out redraws at once. Signing in
 * disables the button, clears finishLogin, starts DoLogin and polls finishLogin every frame in a
 * coroutine, then redraws.
 */
using UnityEngine;

// 계정 설정: 게임 아이디, 구글 플레이 로그인 상태, 디바이스 변경
public class SettingAccount : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UILabel userID;
    public UILabel googleAccount;
    public UIButton loginButton;
    public UILabel loginLabel;
    public UIButton deviceChangeButton;
    public UILabel deviceChangeLabel;

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("계정 설정");
        deviceChangeLabel.text = Locale.Text("디바이스 변경");

        UpdateInfo();
    }

    private void UpdateInfo()
    {
        userID.text = string.Format("ID: {0}", Singleton<DataManager>.Instance.GetUserID());

        if (Singleton<GPGSManager>.Instance.IsLogon())
        {
            googleAccount.text = string.Format("{0}: {1}", Locale.Text("구글 플레이"), Singleton<GPGSManager>.Instance.GetName());
            loginLabel.text = Locale.Text("로그아웃");
        }
        else
        {
            googleAccount.text = string.Format("{0}: {1}", Locale.Text("구글 플레이"), Locale.Text("로그인 안 됨"));
            loginLabel.text = Locale.Text("로그인");
        }

        loginButton.isEnabled = true;
        // Device change can only be pressed while GPGSManager reports a sign-in.
        deviceChangeButton.isEnabled = Singleton<GPGSManager>.Instance.IsLogon();
    }

    // button click
    public void OnClick_Login()
    {
        SoundManager.PlayButtonClick();

        if (Singleton<GPGSManager>.Instance.IsLogon())
        {
            Singleton<GPGSManager>.Instance.DoLogout();
            UpdateInfo();
        }
        else
        {
            // Stays disabled until coWaitLogin calls UpdateInfo, so a second tap can't start
            // another login while one is pending.
            loginButton.isEnabled = false;
            // Cleared before DoLogin so that a true left over from an earlier login doesn't end
            // the wait at once.
            Singleton<GPGSManager>.Instance.finishLogin = false;
            Singleton<GPGSManager>.Instance.DoLogin();
            StartCoroutine(coWaitLogin());
        }
    }

    System.Collections.IEnumerator coWaitLogin()
    {
        while (!Singleton<GPGSManager>.Instance.finishLogin)
        {
            yield return null;
        }

        UpdateInfo();
    }

    // button click
    public void OnClick_DeviceChange()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SettingDeviceChange);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
