/*
 * Shows a store review request with a review button and a later button, which close the popup with
 * Confirm and Cancel respectively.
 */
using UnityEngine;

// 스토어 리뷰 요청창
public class Review : MonoBehaviour
{
    public UILabel title;
    public UILabel message;
    public UILabel later;
    public UILabel ok;

    public void Show()
    {
        Util.SetTitleFont(title);

        title.text = Locale.Text("리뷰 작성");
        message.text = Locale.Text("게임이 즐거우셨다면 리뷰를 남겨주세요.\r\n여러분의 리뷰가 큰 힘이 됩니다.");
        later.text = Locale.Text("다음에");
        ok.text = Locale.Text("리뷰 작성");
    }

    // button click
    public void OnClick_Review()
    {
        SoundManager.PlayButtonClick();

        // Only this button stores 1 under ReviewUI.REVIEW_KEY, before opening the store page for
        // Global.PACKAGE; Later stores nothing.
        PlayerPrefs.SetInt(ReviewUI.REVIEW_KEY, 1);
        Application.OpenURL(string.Format("market://details?id={0}", Global.PACKAGE));

        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }

    // button click
    public void OnClick_Later()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Cancel);
    }
}
