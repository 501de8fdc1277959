/*
 * Two-button confirm dialog. Show fills the localized title and button labels and shows the
 * caller's message as given; each button closes the current message box through MessageBoxManager
 * with Confirm or Cancel, and the opener reads that result.
 */
using UnityEngine;

// 확인/취소를 묻는 창
public class SimpleConfirm : MonoBehaviour
{
    public UILabel title;
    public UILabel message;
    public UILabel cancel;
    public UILabel ok;

    public void Show(string s)
    {
        Util.SetTitleFont(title);

        title.text = Locale.Text("확인");
        // The message is shown as passed in; the caller must localize it.
        message.text = s;
        cancel.text = Locale.Text("취소");
        ok.text = Locale.Text("확인");
    }

    // button click
    public void OnClick_Confirm()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }

    // button click
    public void OnClick_Cancel()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Cancel);
    }
}
