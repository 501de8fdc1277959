/*
 * Container for the PvP rows. Init hides slot 0 and binds slots 1 to 5 to the Normal, Season,
 * beginner, intermediate and expert types, so the array needs at least six entries. BattleUpdate
 * is skipped while the object is inactive. Otherwise it forwards to every row each tick, and about
 * every 30 s of game time it asks the save data to update the player's PvP info.
 */
using UnityEngine;

public class PvPMenu : MonoBehaviour
{
	public PvPItem[] pvpItem;
	public UIGrid grid;
	public UIPanel panel;
	private SpringPanel springPanel;

    private float sumTime;

	public void Init()
	{
		pvpItem[0].gameObject.SetActive(false);
		pvpItem[1].Init(Server20.ePvPType.Normal, this);
		pvpItem[2].Init(Server20.ePvPType.Season, this);
		pvpItem[3].Init(Server20.ePvPType.BeginnerDaily, this);
		pvpItem[4].Init(Server20.ePvPType.IntermediateDaily, this);
		pvpItem[5].Init(Server20.ePvPType.ExpertDaily, this);
		grid.Reposition();
	}
	
	public void BattleUpdate()
	{
		if(this.gameObject.activeSelf == false)
		{
			return;
		}

        // Once sumTime reaches 30, it is reset and the update fires, instead of that tick's delta
        // being added.
        if (sumTime < 30.0f)
        {
            sumTime += SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime();
        }
        else
        {
            sumTime = 0f;
            Singleton<DataManager>.Instance.userData.userSaveData.UpdateMyPvPInfo();
        }

        for(int i = 0; i < pvpItem.Length; i ++)
		{
	        pvpItem[i].BattleUpdate();
		}
	}

	public void SetButtonEnable(bool enable)
	{
		for(int i = 0; i < pvpItem.Length; i ++)
		{
			pvpItem[i].SetButtonEnable(enable);
		}
	}

	public void ShowQuestArrow()
	{
		if(this.gameObject.activeInHierarchy == true && SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.BeginnerPvP)
		{
			// Slot 3 is the BeginnerDaily row, so the arrow points at the beginner search button
			// during the BeginnerPvP mission.
			SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(this.pvpItem[3].searchButton.gameObject, 300);
		}
	}

	public void SetRefreshButtonEnable(bool enable)
	{
		for(int i = 0; i < pvpItem.Length; i ++)
		{
			PvPItem item = pvpItem[i];
			item.SetRefreshButtonEnable(enable);
		}
	}

	public void ResetView()
	{
    	this.grid.Reposition();
		this.panel.transform.localPosition = new Vector3(0f, -192.5f, 0f);
		this.panel.clipOffset = new Vector2(0f, -150.6f);
		Util.SetPanelSize(this.panel);
		if(this.springPanel == null)
		{
			this.springPanel = this.panel.transform.GetComponent<SpringPanel>();
		}
		
		// 뭔가 위치를 옮기면 스프링 패널은 이전에 지정된 위치로 되돌아가려고 한다.
		// 이는 1프레임만에 되는 것이기 때문에 보이지 않으므로 돌아가려고 하는 모션을 중지해준다.
		// 이거 안하면 몇 프레임에 한번씩 움직이는 현상 목격 할 수 있음.
		if(this.springPanel != null)
		{
			this.springPanel.StopAllCoroutines();
			this.springPanel.target = this.panel.transform.localPosition;
		}
	}
}
