/*
 * Fills one hero slot of a user info view with portrait, class icon, level, reinforcement and
 * grade stars. Clicks go to the view for hero details or to the tooltip for the class name.
 */
using Server20;
using UnityEngine;
using I2.Loc;

public class UserInfoCharacterItem : MonoBehaviour {
	public UISprite icon;
	public GameObject selected;
	public UILabel reinforce;
	public UILabel level;
	public UIGrid grid;
	public GameObject[] star;
	public UISprite classIcon;  

	UserCharacterInfo hero;
	ShowUserInfo userInfo;

	public void Init(UserCharacterInfo hero, ShowUserInfo userInfo) {
		this.hero = hero;
		this.userInfo = userInfo;
        icon.spriteName = hero.GetPortrait();
		selected.SetActive (false);
		if (hero.reinforceLevel == 0) {
			reinforce.text = string.Empty;
		} else {
            reinforce.text = string.Format("+{0}", hero.reinforceLevel);
		}

        classIcon.spriteName = Util.GetJobIcon(hero.GetJob()); 
        level.text = string.Format("Lv.{0}", hero.level);
		// All five stars are cleared first and then grade of them are lit, so grade must stay
		// within the star array.
		for (int i = 0; i < 5; ++i) {
			star [i].SetActive (false);
		}

		for (int i = 0; i < (int)hero.grade; ++i) {
			star [i].SetActive (true);
		}

		// Relays out the grid after the stars change.
		grid.Reposition ();
	}

	public void OnClick_Item() {
		SoundManager.PlayButtonClick ();
		userInfo.ShowCharacterInfo (hero);
	}

    public void OnClick_JobInfo() {
        SoundManager.PlayButtonClick();
        ToolTip.Instance.Show(classIcon.gameObject, hero.GetJobName(), ePosDirection.Auto);
    }
}
