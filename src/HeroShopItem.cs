/*
 * Fills one hero entry in the hero shop list. It sets the portrait from the unit ID in lower case,
 * the name and job, and four stats. The star row is created 0.1 seconds after the old stars are
 * cleared.
 */
using UnityEngine;
using Server20;

public class HeroShopItem : MonoBehaviour
{
    public UISprite portrait;
    public UILabel title;
    public UISprite attackIcon;
    public UILabel[] statLabel;
    public UIButton button;
    public UILabel amount;
    public UILabel buttonLabel;

    public UIGrid starGrid;

    public UserCharacterInfo hero;

    public void Init(UserCharacterInfo hero)
    {
        this.hero = hero;

        portrait.spriteName = hero.unitID.ToString().ToLower();
        title.text = string.Format("{0}   {1}: {2}", hero.GetHeroName(), Locale.Text("직업"), hero.GetJobName());
        buttonLabel.text = Locale.Text("구매");

        // Casts 0 to 3 to eStatType, so the first four stat types fill statLabel[0] to
        // statLabel[3]; the array needs at least four labels.
        for (var i = 0; i < 4; ++i)
        {
            statLabel[i].text = hero.GetTotalStatLongValue((eStatType)i, 0, 1f).ToAbbFormat(true);
        }

        Util.DestroyChild(starGrid.gameObject, true);
        Invoke("CreateStar", 0.1f);
    }

    void CreateStar()
    {
        for (var i = 0; i < hero.GetGrade(); ++i)
        {
            GameObject obj = Util.CreateGameObject(eGamePrefabType.UI, "StarItem");
            obj.transform.SetParent(starGrid.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = Vector3.zero;
        }

        starGrid.Reposition();
    }

    /// <summary>
    /// Both handlers only play the click sound.
    /// </summary>
    public void OnClick_Button1()
    {
        SoundManager.PlayButtonClick();
    }

    public void OnClick_MoreInfo()
    {
        SoundManager.PlayButtonClick();
    }
}
