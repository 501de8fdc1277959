/*
 * One-button notice dialog. Show sets the localized title and OK label plus the caller's message,
 * and OK closes the message box with the Confirm result.
 */
using UnityEngine;

// 확인 버튼 하나만 있는 알림창
public class SimpleOK : MonoBehaviour
{
    public UILabel title;
    public UILabel message;
    public UILabel ok;

    public void Show(string s)
    {
        Util.SetTitleFont(title);

        title.text = Locale.Text("알림");
        message.text = s;
        ok.text = Locale.Text("확인");
    }

    // button click
    public void OnClick_Ok()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
