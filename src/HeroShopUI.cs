/*
 * Builds the hero shop list. Init clears the grid, and 0.1 seconds later one HeroShopItem is
 * created for each character in the user's character list. ResetView then lays out the grid and
 * puts the scroll panel back at a fixed start position.
 */
using System.Collections.Generic;
using UnityEngine;
using Server20;

public class HeroShopUI : MonoBehaviour
{
    public UIPanel panel;
    public UIGrid grid;

    SpringPanel springPanel;

    public void Init()
    {
        Util.DestroyChild(grid.gameObject, true);

        Invoke("AddHeroList", 0.1f);
    }

    void AddHeroList()
    {
        List<UserCharacterInfo> charList = DataManager.Instance.userData.userCharacterData.GetCharacterList();

        for (var i = 0; i < charList.Count; ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "HeroShopItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;

            HeroShopItem item = go.GetComponent<HeroShopItem>();
            item.Init(charList[i]);
        }

        ResetView();
    }

    public void OnClick_Close()
    {
        HeroUI.Instance.ShowMenu(eHeroMenu.Main, 0);
    }

    void ResetView()
    {
        grid.Reposition();

        // The panel position and clip offset are set to the same fixed values each time the list
        // is built.
        panel.transform.localPosition = new Vector3(0f, -89.8f, 0f);
        panel.clipOffset = new Vector2(0f, -213.4f);

        //타이틀 이동과 동시에 스프링 이벤트가 호출되어 원상 복귀되는 현상이 발생됨에 따라 스프링 고정 처리함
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
