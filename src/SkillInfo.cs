/*
 * Fills the skill info popup from a SkillData given to Show. Show must run before the auto toggle,
 * because UpdateAuto and OnClick_Auto read the stored skill. The auto button flips the skill's own
 * flag and redraws the check sprite. Close reports Close to the message box manager.
 */
using UnityEngine;
using Server20;

// 스킬 정보 팝업: 스킬의 설명, 다음 레벨 설명, 자동 사용 설정.
public class SkillInfo : MonoBehaviour
{
    public UISprite icon;
    public UILabel title;
    public UILabel skillName;
    public UILabel skillDesc;
    public UILabel nextLevelDesc;
    public UILabel autoLabel;
    public UISprite autoCheck;

    private SkillData skill;

    public void Show(SkillData skill)
    {
        this.skill = skill;

        Util.SetTitleFont(title);
        title.text = Locale.Text("스킬 정보");

        icon.atlas = skill.GetAtlas();
        icon.spriteName = skill.GetIcon();

        skillName.text = string.Format("{0} Lv.{1}", skill.GetSkillName(), skill.level);
        skillDesc.text = skill.GetSkillDescription();

        // The next-level text appears only when CanLevelUp(1) holds; otherwise it is blanked, so a
        // previous skill's text does not linger.
        if (skill.CanLevelUp(1))
            nextLevelDesc.text = string.Format("{0}\r\n{1}", Locale.Text("다음 레벨"), skill.GetSkillDescription(1));
        else
            nextLevelDesc.text = string.Empty;

        autoLabel.text = Locale.Text("자동 사용");
        UpdateAuto();
    }

    void UpdateAuto()
    {
        autoCheck.spriteName = skill.IsAuto() ? "check_on" : "check_off";
    }

    public void OnClick_Auto()
    {
        SoundManager.PlayButtonClick();

        skill.SetAuto(!skill.IsAuto());
        UpdateAuto();
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Close);
    }
}
