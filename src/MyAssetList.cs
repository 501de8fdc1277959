/*
 * Shows a scrolling list of the user's currencies, one AssetListItem for each asset type, under
 * headers for abbreviated and real values. Show sets the depth and labels, clears the old rows and
 * schedules AddAssetList after 0.1 s. AddAssetList builds the rows and then resets the scroll
 * position the same way MyArtifactList does.
 */
using Server20;
using UnityEngine;

public class MyAssetList : MonoBehaviour
{
    public UILabel title;
    public UILabel abbLabel;
    public UILabel realLabel;
    public UIPanel panel;
    public UIGrid grid;

    private SpringPanel springPanel;

    public void Show()
    {
        panel.depth = gameObject.GetComponent<UIPanel>().depth + 1;
        
        Util.SetTitleFont(title);
        title.text = Locale.Text("내 재화 정보");

        abbLabel.text = Locale.Text("축약 수치");
        realLabel.text = Locale.Text("실제 수치");

        Util.DestroyChild(grid.gameObject, true);
        // The name string must match AddAssetList, or the delayed call does nothing.
        Invoke("AddAssetList", 0.1f);
    }

    private void AddAssetList()
    {
        // Rows are built by casting the indexes 0 to 7 to eAssetType, so the count of 8 has to
        // follow that enum's order.
        for (int i = 0; i < 8; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "AssetListItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            go.transform.localPosition = Vector3.zero;

            AssetListItem item = go.GetComponent<AssetListItem>();

            item.Init((eAssetType)i);
        }

        ResetView();
    }

    private void ResetView()
    {
        grid.Reposition();

        // Fixed start values for the panel and clip offset, set together with the SpringPanel
        // reset below.
        panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        panel.clipOffset = new Vector2(0.0f, -292.5f);

        if (springPanel == null)
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }
}
