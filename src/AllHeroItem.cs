/*
 * A list entry for one hero. Init fills the name, portrait and class icon from the given
 * UserCharacterInfo and shows the purchased frame. A click hides any open tooltip and passes this
 * item to the AllHeroList singleton, which can call SetSelect back to toggle the selection frame.
 */
using UnityEngine;
using Server20;

public class AllHeroItem : MonoBehaviour
{
    public GameObject selectFrame;
    public UILabel heroName;
    public UISprite icon;
    public GameObject purchasedFrame;
    public UISprite classIcon;

    private UserCharacterInfo hero;

    private bool selected;

    public void Init(UserCharacterInfo hero)
    {
        this.hero = hero;
        selected = false;
        UpdatePurchaseFrame();
        heroName.text = hero.GetHeroName();
        icon.spriteName = hero.GetPortrait();
        classIcon.spriteName = Util.GetJobIcon(hero.GetJob());
    }

    public void OnClick_Item()
    {
        SingletonMono_Destroyable<ToolTip>.Instance.Hide();
        SingletonMono_Destroyable<AllHeroList>.Instance.SetSelect(this);
    }

    /// <summary>
    /// Reads hero.purchased when called, so calling it again after that flag changes refreshes the
    /// frame without re-running Init.
    /// </summary>
    public void UpdatePurchaseFrame()
    {
        purchasedFrame.SetActive(hero.purchased);
    }

    public void SetSelect(bool select)
    {
        selectFrame.SetActive(select);
        selected = select;
    }

    public bool IsSelected()
    {
        return selected;
    }

    public void ShowQuestArrow()
    {
        // The arrow points at the portrait only while the current mission is HeroPurchase.
        // Otherwise the call does nothing.
        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.HeroPurchase)
        {
            SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(icon.gameObject, 3000);
        }
    }

    public UserCharacterInfo GetHero()
    {
        return hero;
    }

    public void OnClick_JobInfo()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<ToolTip>.Instance.Show(classIcon.gameObject, hero.GetJobName(), ePosDirection.Auto, false);
    }
}
