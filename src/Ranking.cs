/*
 * Shows the PvP ranking for one of four PvP types, chosen by tab. ShowTab highlights the tab,
 * clears the view and requests page 0 of that ranking from the server. OnResult turns the response
 * into one text line per entry and records each entry's user ID in the same order. OnClick_User
 * uses that order to map a clicked index to a user and open their info popup. The info label stays
 * visible while loading, on failure and on an empty list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Server20;

// PvP 랭킹 (PvP 종류별 탭)
public class Ranking : MonoBehaviour, iWWWResult, iMessageBox
{
    public UILabel title;
    public UILabel[] tabLabel;
    public UISprite[] tabBorder;
    public UILabel pvpType;
    public UILabel myRanking;
    public UILabel rankingList;
    public UILabel info;

    /// <summary>
    /// Maps tab index to PvP type: tab 0 is the season ranking, and tabs 1 to 3 are the three daily
    /// rankings.
    /// </summary>
    private static readonly ePvPType[] tabPvPType = { ePvPType.Season, ePvPType.BeginnerDaily, ePvPType.IntermediateDaily, ePvPType.ExpertDaily };

    /// <summary>
    /// Starts at -1 so the first ShowTab(0) in Show is not skipped by the same-tab check.
    /// </summary>
    private int currentTabIndex = -1;
    private List<string> userIDList = new List<string>();

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("PvP 랭킹");

        for (int i = 0; i < tabLabel.Length && i < tabPvPType.Length; i++)
        {
            tabLabel[i].text = Util.GetPvPName(tabPvPType[i]);
        }

        currentTabIndex = -1;
        ShowTab(0);
    }

    void ShowTab(int tabIndex)
    {
        // Clicking the tab already shown sends no new request.
        if (currentTabIndex == tabIndex)
            return;

        currentTabIndex = tabIndex;

        // Only indexes present in both arrays are recolored; the selected tab gets the highlight
        // color and the rest get the normal color.
        for (int i = 0; i < tabBorder.Length && i < tabLabel.Length; i++)
        {
            if (i == tabIndex)
            {
                tabLabel[i].color = Util.ToColor(240, 175, 60);
                tabBorder[i].color = Util.ToColor(240, 175, 60);
            }
            else
            {
                tabLabel[i].color = Util.ToColor(255, 235, 171);
                tabBorder[i].color = Util.ToColor(255, 235, 171);
            }
        }

        userIDList.Clear();
        rankingList.text = string.Empty;
        myRanking.text = string.Empty;
        info.gameObject.SetActive(true);
        info.text = Locale.Text("랭킹 정보를 불러오는 중입니다.");

        ePvPType pvpType = tabPvPType[tabIndex];
        this.pvpType.text = Util.GetPvPName(pvpType);

        RequestRankingClass req = new RequestRankingClass();
        req.pvpType = pvpType;
        req.userID = Singleton<DataManager>.Instance.GetUserID();
        req.page = 0;
        // The season count sent is the current one for the selected PvP type.
        req.seasonCount = Singleton<DataManager>.Instance.commonData.pvpInfo.GetCurrentSeasonCount(pvpType);

        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RankingList, req.ToJson());
    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        // Results for other API types are not handled here.
        if (apiType != eServerAPIType.RankingList)
            return;

        if (result != eServerResult.Success)
        {
            info.text = Locale.Text("랭킹 정보를 불러오지 못했습니다.");
            return;
        }

        RankingDataClass rankingData = (RankingDataClass)data;

        userIDList.Clear();
        StringBuilder sb = new StringBuilder();

        if (rankingData.rankingList != null)
        {
            for (int i = 0; i < rankingData.rankingList.Length; i++)
            {
                RankingInfoClass rank = rankingData.rankingList[i];
                // User IDs are stored in list order, so index i in OnClick_User matches line i of
                // the text.
                userIDList.Add(rank.userID);

                if (i > 0)
                    sb.Append("\r\n");
                sb.AppendFormat("{0}. {1} ({2} {3})", rank.ranking, rank.nickName, Util.GetRankName(rank.rankGrade), rank.rating);
            }
        }

        rankingList.text = sb.ToString();

        if (rankingData.myRanking != null)
        {
            // A ranking of exactly 9999 is printed as a dash instead of a number.
            myRanking.text = string.Format("{0}: {1} ({2} {3})", Locale.Text("내 순위"), rankingData.myRanking.ranking == 9999 ? "-" : rankingData.myRanking.ranking.ToString(), Util.GetRankName(rankingData.myRanking.rankGrade), rankingData.myRanking.rating);
        }

        // An empty or missing list leaves the info label showing the no-data message.
        if (userIDList.Count == 0)
        {
            info.text = Locale.Text("랭킹 정보가 없습니다.");
        }
        else
        {
            info.gameObject.SetActive(false);
        }
    }

    public void OnClick_Tab1()
    {
        SoundManager.PlayButtonClick();
        ShowTab(0);
    }

    public void OnClick_Tab2()
    {
        SoundManager.PlayButtonClick();
        ShowTab(1);
    }

    public void OnClick_Tab3()
    {
        SoundManager.PlayButtonClick();
        ShowTab(2);
    }

    public void OnClick_Tab4()
    {
        SoundManager.PlayButtonClick();
        ShowTab(3);
    }

    // button click: 목록의 index 번째 유저 정보 보기
    public void OnClick_User(int index)
    {
        // Indexes outside the loaded list are ignored, which includes every click while a tab is
        // still loading.
        if (index < 0 || index >= userIDList.Count)
            return;

        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ShowUserInfo, userIDList[index]);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
