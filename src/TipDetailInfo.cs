/*
 * Fills the tip popup's title and body from TipMassageManager for the given tip index. Its OK
 * button plays the click sound and closes the message box with a Confirm result.
 */
using UnityEngine;

// 게임 팁 자세히 보기
public class TipDetailInfo : MonoBehaviour
{
    public UILabel title;
    public UILabel content;
    public UILabel ok;

    public void Show(int i)
    {
        TipMassageManager tip = SingletonMono_Destroyable<TipMassageManager>.Instance;

        Util.SetTitleFont(title);
        title.text = tip.GetTipTitle(i);
        content.text = tip.GetTipDetail(i);
        ok.text = Locale.Text("확인");
    }

    // button click
    public void OnClick_Ok()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
