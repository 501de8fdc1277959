/*
 * Asks the player to confirm rebirth, showing the rebirth points to be gained and the current
 * stage, and closes with Confirm or Cancel; this class performs no rebirth itself and only reports
 * the choice.
 */
using UnityEngine;
using Server20;

// 환생 확인창
public class RebirthConfirm : MonoBehaviour
{
    public UILabel title;
    public UILabel message;
    public UISprite assetIcon;
    public UILabel assetAmount;
    public UILabel cancel;
    public UILabel ok;
    public UIButton okButton;

    public void Show()
    {
        UserData userData = Singleton<DataManager>.Instance.userData;

        Util.SetTitleFont(title);
        title.text = Locale.Text("환생");
        cancel.text = Locale.Text("취소");
        ok.text = Locale.Text("환생");

        assetIcon.atlas = Util.GetAssetAtlas(eAssetType.RebirthPoint);
        assetIcon.spriteName = Util.GetAssetSprite(eAssetType.RebirthPoint);
        assetAmount.text = string.Format("+{0}", userData.GetAmountRebirthPoint().ToNumberFormat());

        // When CanRebirth is false, the OK button is disabled and the message explains the
        // requirement instead.
        if (userData.CanRebirth())
        {
            message.text = string.Format(Locale.Text("{0} 스테이지에서 환생할까요?\r\n환생하면 스테이지가 처음부터 시작됩니다."), userData.GetCurrentStageLevel().ToNumberFormat());
            okButton.isEnabled = true;
        }
        else
        {
            message.text = Locale.Text("30 스테이지 이상 클리어하면 환생할 수 있습니다.");
            okButton.isEnabled = false;
        }
    }

    // button click
    public void OnClick_Rebirth()
    {
        // Re-checks CanRebirth at click time, so Confirm is reported only while rebirth is
        // allowed.
        if (!Singleton<DataManager>.Instance.userData.CanRebirth())
            return;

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
