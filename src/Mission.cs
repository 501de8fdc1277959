/*
 * Shows the beginner mission list. The first Show builds rows from the user's mission data using
 * pooled MissionItem objects, leaving out missions already completed and rewarded. Later Shows
 * only refresh the existing rows. MissionItem calls back into UpdateMissionList and
 * SetCurrentMissionCanReward after a reward is claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

public class Mission : MonoBehaviour
{
    public UIPanel panel;
    public UIGrid grid;
    public UILabel title;


    SpringPanel springPanel = null;
    bool inited = false;
    /// <summary>
    /// Holds the pooled objects taken for the rows.
    /// </summary>
    List<PoolingObjectInfo> poolingList = new List<PoolingObjectInfo>();
    List<MissionItem> missionList = new List<MissionItem>();
    public void Show()
    {
        panel.depth = GetComponent<UIPanel>().depth + 1;
        Util.SetTitleFont(title);
        title.text = Locale.Text("초보자 미션");

        // inited is set here, before the scheduled AddItem runs, so the rows are built only once
        // per instance.
        if(inited == false)
        {
            Util.DestroyChild(grid.gameObject, true);
            Invoke("AddItem", 0.1f);
            inited = true;
        }
        else
        {
            UpdateItem();
        }
    }

    void AddItem()
    {
        // Clears the field list. The local missionList below holds the source data, and the two
        // share a name.
        this.missionList.Clear();
        List<MissionInfo> missionList = Singleton<DataManager>.Instance.userData.missionData.missionList;

        int readyRewardTabIndex = -1;

        for (int i = 0; i < missionList.Count; ++i)
        {
            MissionInfo mission = missionList[i];

            //완료되면서 보상을 받았다면 리스트에 보여주지 않으삼씀
            if (mission.completed && mission.getReward)
                continue;


            PoolingObjectInfo item = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.UI, "MissionItem");
            item.SetParent(grid.transform);
            MissionItem missionItem = item.go.GetComponent<MissionItem>();
            missionItem.Init(this, mission);
            this.missionList.Add(missionItem);
            poolingList.Add(item);

            if (missionItem.CanGetReward())
            {
                // Ends as the data-list index of the last mission whose reward can be claimed, or
                // -1 if there is none.
                readyRewardTabIndex = i;
            }
        }

        ResetView(readyRewardTabIndex);
    }

    void UpdateItem()
    {
        int readyRewardTabIndex = -1;

        for (int i = 0; i < missionList.Count; ++i)
        {
            MissionItem item = missionList[i];
            item.UpdateInfo();
        }

        ResetView(readyRewardTabIndex);
    }

    public void SetCurrentMissionCanReward()
    {
        eMissionID currentMission = MissionManager.Instance.GetCurrentMissionID();

        for (int i = 0; i < missionList.Count; ++i)
        {
            MissionItem item = missionList[i];
            // Enables the button only on the first row whose mission is the current one.
            if (item.GetMissionInfo().GetMissionID() == currentMission)
            {
                item.buttonGet.isEnabled = true;
                break;
            }
        }
    }

    void ResetView( int focusIndex = -1 )
    {
        grid.Reposition();

        // The fixed start position and clip offset put the list back at its top before the spring
        // panel is stopped and aimed there.
        Vector3 localPosition = new Vector3(0.0f, -261.4f, 0.0f);
        Vector2 clipOffset = new Vector2(0.0f, -126.9f);

        panel.transform.localPosition = localPosition;
        panel.clipOffset = clipOffset;

        if ( springPanel == null )
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        if ( springPanel != null )
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    public void UpdateMissionList()
    {
        for (int i = 0; i < missionList.Count; ++i)
        {
            MissionItem item = missionList[i];
            item.UpdateInfo();
        }
    }
}
