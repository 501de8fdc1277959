/*
 * Fills a scrolling grid with one MyArtifactItem for each of the user's unallocated artifacts, and
 * reports which one was picked. Show sets the labels and chooses between the grid and an
 * empty-list notice. It then clears the old rows and schedules AddItem after 0.1 s and the quest
 * arrow after 0.5 s, so the arrow comes after the rows exist. AddItem rebuilds artifactList and
 * resets the scroll position, and GetSelectedArtifactItem searches that list.
 */
using Server20;
using UnityEngine;

using System.Collections.Generic;

public class MyArtifactList : MonoBehaviour
{
    public UIPanel panel;
    public UIGrid grid;
    public UILabel title;
    public GameObject content;
    public UILabel info;

    private SpringPanel springPanel;
    /// <summary>
    /// Holds the rows built by the latest AddItem. It still holds the old rows between Show
    /// destroying them and the delayed AddItem clearing the list.
    /// </summary>
    private List<MyArtifactItem> artifactList = new List<MyArtifactItem>();

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("내 유물 목록");
        info.text = Locale.Text("배치 가능한 유물 아이템이 없습니다.\r\n유물 상점에서 새로운 유물 아이템을 구입해보세요.");

        int count = Singleton<DataManager>.Instance.userData.userArtifactData.GetUnAllocatedArtifactList().Count;
        // A count of zero hides the grid content and shows the info label. The grid is still
        // cleared and AddItem still runs, adding nothing.
        if (count == 0)
        {
            content.SetActive(false);
            info.gameObject.SetActive(true);
        }
        else
        {
            content.SetActive(true);
            info.gameObject.SetActive(false);
        }

        // Keeps the scroll panel one depth above this object's own panel; this GameObject needs a
        // UIPanel.
        panel.depth = gameObject.GetComponent<UIPanel>().depth + 1;

        Util.DestroyChild(grid.gameObject, true);
        // Invoke takes method names as strings, so renaming AddItem or ShowQuestArrow stops these
        // delayed calls without a compile error.
        Invoke("AddItem", 0.1f);
        Invoke("ShowQuestArrow", 0.5f);
    }

    private void ShowQuestArrow()
    {
        // Guards the empty list; only the first row gets the arrow.
        if (artifactList.Count > 0)
        {
            artifactList[0].ShowQuestArrow();
        }
    }

    private void AddItem()
    {
        artifactList.Clear();

        List<UserArtifactInfo> list = Singleton<DataManager>.Instance.userData.userArtifactData.GetUnAllocatedArtifactList();

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "MyArtifactItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            go.transform.localPosition = Vector3.zero;

            MyArtifactItem item = go.GetComponent<MyArtifactItem>();
            item.Init(list[i]);

            artifactList.Add(item);
        }

        ResetView();
    }

    private void ResetView()
    {
        grid.Reposition();

        // Puts the panel and its clip offset back to fixed start values, so the list opens at the
        // same scroll spot each time.
        panel.transform.localPosition = new Vector3(0.0f, 51.04f, 0.0f);
        panel.clipOffset = new Vector2(0.0f, -171.3f);

        // The SpringPanel is looked up once and cached. The panel may not have one, so the null
        // check below is kept.
        if (springPanel == null)
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            // Stopping its coroutines and aiming its target at the new position keeps a running
            // spring from pulling the panel away from where it was just placed.
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    public UserArtifactInfo GetSelectedArtifactItem()
    {
        // Returns the artifact of the first selected row. It returns null when no row is selected
        // or no rows exist.
        for (int i = 0; i < artifactList.Count; i++)
        {
            MyArtifactItem item = artifactList[i];
            if (item.IsSelected())
            {
                return item.GetArtifact();
            }
        }

        return null;
    }
}
