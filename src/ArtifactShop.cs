/*
 * Lists the artifacts the user has not bought as items in a scrolling grid. Show clears the grid
 * and schedules AddItem a tenth of a second later, which builds one item per artifact and scrolls
 * back to the start; the empty notice shows whenever no items remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtifactShop : MonoBehaviour
{
  public UIPanel panel;
  public UIGrid grid;
  public UILabel title;
  public UILabel info;

  List<ArtifactShopItem> itemList = new List<ArtifactShopItem>();
  SpringPanel springPanel;

  public void Show()
  {
    Util.SetTitleFont(title);
    title.text = Locale.Text("유물 상점");
    info.text = Locale.Text("구매 가능한 유물 아이템이 없습니다.");

    // Drawn one depth above the shop's own panel so the list shows over it.
    panel.depth = gameObject.GetComponent<UIPanel>().depth + 1;

    Util.DestroyChild(grid.gameObject, true);
    itemList.Clear();

    // Cancels an AddItem still pending from an earlier Show, so two quick calls build the list
    // once.
    CancelInvoke();
    Invoke("AddItem", 0.1f);
  }

  void AddItem()
  {
    itemList.Clear();

    List<UserArtifactInfo> list = Singleton<DataManager>.Instance.userData.userArtifactData.GetUnPurchasedArtifactList();

    for (int i = 0; i < list.Count; ++i)
    {
      GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "ArtifactShopItem");
      go.transform.SetParent(grid.transform);
      go.transform.localScale = new Vector3(1, 1, 1);
      go.transform.localPosition = Vector3.zero;

      ArtifactShopItem item = go.GetComponent<ArtifactShopItem>();
      item.Init(this, list[i]);
      itemList.Add(item);
    }

    info.gameObject.SetActive(itemList.Count == 0);

    if (itemList.Count > 0)
    {
      itemList[0].ShowQuestArrow();
    }

    ResetView();
  }

  // 구매한 유물은 목록에서 뺀다.
  public void UpdateGrid(ArtifactShopItem item)
  {
    itemList.Remove(item);
    // Detached first because Destroy takes effect only at the end of the frame; still a child,
    // Reposition would lay it out.
    item.transform.SetParent(null);
    Destroy(item.gameObject);

    info.gameObject.SetActive(itemList.Count == 0);

    grid.Reposition();
  }

  void ResetView()
  {
    grid.Reposition();

    panel.transform.localPosition = Vector3.zero;
    panel.clipOffset = Vector2.zero;

    if (springPanel == null)
    {
      springPanel = panel.transform.GetComponent<SpringPanel>();
    }

    if (springPanel != null)
    {
      // Pointing the spring at the reset position keeps it from pulling the list back to its old
      // scroll.
      springPanel.StopAllCoroutines();
      springPanel.target = panel.transform.localPosition;
    }
  }
}
