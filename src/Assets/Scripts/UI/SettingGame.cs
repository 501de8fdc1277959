/*
 * Sets up two combat-text options and applies them together. Show binds option[0] and option[1] to
 * their option types with localized choices, so option needs at least two entries. OnClick_Apply
 * applies every entry in option and then closes the box with Confirm.
 */
using UnityEngine;

public class SettingGame : MonoBehaviour
{
    public UILabel title;
    public OptionItem[] option;
    public UILabel cancel;
    public UILabel ok;

    public void Show()
    {
        Util.SetTitleFont(title);

        title.text = Locale.Text("게임 설정");

        option[0].InitButton(eOptionType.CombatShowText, Locale.Text("데미지 표시"), new string[] { Locale.Text("모두"), Locale.Text("내 공격만"), Locale.Text("적 공격만") });
        option[1].InitButton(eOptionType.CombatTextSize, Locale.Text("데미지 텍스트 크기"), new string[] { Locale.Text("보통"), Locale.Text("작게") });

        cancel.text = Locale.Text("취소");
        ok.text = Locale.Text("적용");
    }

    public void OnClick_Apply()
    {
        SoundManager.PlayButtonClick();

        for (int i = 0; i < option.Length; i++)
        {
            option[i].Apply();
        }

        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
