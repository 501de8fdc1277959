/*
 * Reward table screen for the ranked PvP types. Show raises topPanel one depth above this panel,
 * fills the type selector once with Season and the three daily types, then shows Season.
 * ShowPvPRewardData records the type and clears the grid. AddItem runs 0.1 s later, builds one
 * PvPRewardItem per reward entry for that type and repositions the grid.
 */
using UnityEngine;

public class PvPReward : MonoBehaviour
{
	public UIPanel topPanel;
    public UILabel title;
    public UILabel currentPvPReward;
    public UIGrid grid;
	public SelectUI selectPvPType;
    public UILabel info;

    private Server20.ePvPType pvpType;

    public void Show()
    {
		this.topPanel.depth = this.GetComponent<UIPanel>().depth + 1;
        Util.SetTitleFont(this.title);

        this.title.text         = Locale.Text("PvP 보상");
        this.info.text          = Locale.Text("시즌 종료 후 보상은 우편함으로 자동 발송됩니다.");
		if(this.selectPvPType.IsInited() == false)
		{
			// 상수 263 : 검색 메뉴 폰트 사이즈
			this.selectPvPType.Init(this, 263);
	
			this.selectPvPType.AddItem((int)Server20.ePvPType.Season, 			Util.GetPvPName(Server20.ePvPType.Season), 					0);
			this.selectPvPType.AddItem((int)Server20.ePvPType.BeginnerDaily, 	Util.GetPvPName(Server20.ePvPType.BeginnerDaily), 			0);
			this.selectPvPType.AddItem((int)Server20.ePvPType.IntermediateDaily,Util.GetPvPName(Server20.ePvPType.IntermediateDaily), 	0);
			this.selectPvPType.AddItem((int)Server20.ePvPType.ExpertDaily, 		Util.GetPvPName(Server20.ePvPType.ExpertDaily), 			0);
		}
		this.ShowPvPRewardData(Server20.ePvPType.Season);
    }

    public void ShowPvPRewardData(Server20.ePvPType pvpType)
    {
        this.pvpType 			= pvpType;
        this.currentPvPReward.text          = Util.GetPvPName(pvpType);

        Util.DestroyChild(this.grid.gameObject);

        Invoke("AddItem", 0.1f);
	}

	void AddItem()
	{
        // The type is read when AddItem runs, not when it was scheduled, so the last type passed
        // to ShowPvPRewardData is the one built.
        Server20.PvPRewardRanking rankPvPReward = Singleton<DataManager>.Instance.commonData.pvpRewardInfo.GetRankingList(this.pvpType);
        
        for(int i = 0; i < rankPvPReward.rewardItem.Length; i ++)
        {
            Server20.PvPRewardAsset item       = rankPvPReward.rewardItem[i];

            GameObject obj				= Util.CreateGameObject(eGamePrefabType.UI, "PvPRewardItem");
            // Each row is parented to the grid, with its scale and position reset, so the grid can
            // lay it out.
            obj.transform.SetParent(this.grid.transform);
            obj.transform.localScale 	= Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            PvPRewardItem pvpRewardItem     = obj.GetComponent<PvPRewardItem>();
            pvpRewardItem.Init(item);
        }
        
        this.grid.Reposition();
	}
	
	public void OnClick_SelectPvP()
    {
		SoundManager.PlayButtonClick();
        // Opens the selector that Show registered with this screen.
        this.selectPvPType.Show();
    }
}
