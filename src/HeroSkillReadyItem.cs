/*
 * Shows a skill's icon by copying its atlas and sprite name.
 */
using UnityEngine;

public class HeroSkillReadyItem : MonoBehaviour
{
    public UISprite icon;

    public void Init(SkillData skill)
    {
        icon.atlas = skill.atlas;
        icon.spriteName = skill.icon;
    }
}
