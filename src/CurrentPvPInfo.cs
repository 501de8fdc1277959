/*
 * Fills a PvP rank panel from a given grade, title, rating and ranking, and shows the grade's name
 * in a tooltip when the badge is clicked.
 */
using UnityEngine;

public class CurrentPvPInfo : MonoBehaviour 
{

    public UISprite badge;
	public UILabel title;
	public UILabel rating;
	public UILabel ranking;
    public UILabel rankingInfo;

    Server20.eRankGrade grade;

    ShowUserInfo showUserInfo;

    public void Init(Server20.eRankGrade grade, string title, int rating, int ranking, ShowUserInfo showUserInfo = null)
    {
        this.grade = grade;
        this.showUserInfo = showUserInfo;

        this.badge.spriteName = Util.GetRankIcon(grade);
        // The button's normal sprite gets the same name, so going back to the normal state keeps
        // the rank icon.
        this.badge.GetComponent<UIButton>().normalSprite = badge.spriteName;

        this.badge.MakePixelPerfect();

        this.title.text = title;
        this.rating.text = rating.ToString();
        // A ranking of exactly 9999 shows "-" with no suffix, and the title font is left
        // unchanged.
        if (ranking == 9999)
        {
            this.ranking.text = "-";
            this.rankingInfo.text = string.Empty;
        }
        else
        { 
            this.ranking.text = ranking.ToString();

            if (DataManager.IsMultibyteLanguage() == true)
            {
                this.title.trueTypeFont = SingletonMono_Destroyable<UIManager>.Instance.defaultBoldFont;
            }
            else
            {
                this.title.trueTypeFont = SingletonMono_Destroyable<UIManager>.Instance.trajanTextFont;
            }

            // Only 1, 2 and 3 get st, nd and rd; every other value, e.g. 22, gets th.
            if (ranking == 1)
            {
                this.rankingInfo.text = "st";
            }
            else if (ranking == 2)
            {
                this.rankingInfo.text = "nd";
                
            }
            else if (ranking == 3)
            {
                this.rankingInfo.text = "rd";               
            }
            else
            {
                this.rankingInfo.text = "th";           
            }
        }

    }

    public void OnClick_Badge()
    {
        // Clicks are ignored while an attached ShowUserInfo is showing character info; with no
        // ShowUserInfo the tooltip always opens.
        if (showUserInfo != null && showUserInfo.IsShowCharacterInfo() == true)
            return;

        SoundManager.PlayButtonClick();

        SingletonMono_Destroyable<ToolTip>.Instance.Show(badge.gameObject, Util.GetRankName(grade), ePosDirection.Auto, false);

    }


}
