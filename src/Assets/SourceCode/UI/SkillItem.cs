/*
 * Shows one skill's icon and name. Init must run before OnClick, because OnClick reads the stored
 * skill to build a tooltip with the skill's name and description, anchored on the icon.
 */
using UnityEngine;

// 영웅 목록(M_AllHeroList)에서 영웅이 가진 스킬 하나를 보여주는 칸.
public class SkillItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel skillName;

    private SkillData skill;

    public void Init(SkillData skill)
    {
        this.skill = skill;

        icon.atlas = skill.GetAtlas();
        icon.spriteName = skill.GetIcon();
        skillName.text = skill.GetSkillName();
    }

    public void OnClick()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(icon.gameObject, string.Format("{0}\r\n{1}", skill.GetSkillName(), skill.GetToolTipSkillDescription()), ePosDirection.Auto, false);
    }
}
