/*
 * Singleton list of purchased heroes shown as an NGUI grid inside a clipped, scrolling panel. Show
 * clears the grid and rebuilds it a tenth of a second later in AddHeroList, which preselects the
 * hero chosen in HeroUI. heroList mirrors the grid entries and backs the select and lookup
 * methods, and ResetView scrolls the panel to the focused entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterInventoryList : SingletonMono_Destroyable<CharacterInventoryList> {

    public GameObject container;
    public UIPanel panel;
    public UIGrid grid;
    SpringPanel springPanel;

    List<CharacterInventoryItem> heroList = new List<CharacterInventoryItem>();

    public void Show() {
        container.SetActive(true);

        Util.DestroyChild(grid.gameObject);
        // The rebuild is deferred with Invoke, so new entries are added after the old children are
        // cleared.
        Invoke("AddHeroList", 0.1f);
    }

    public void Hide() {
        container.SetActive(false);
    }

    void AddHeroList() {
        heroList.Clear();

        var list = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);
        for (int i = 0; i < list.Count; i++) {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "CharacterInventoryItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;

            CharacterInventoryItem characterInventoryItem = go.GetComponent<CharacterInventoryItem>();
            characterInventoryItem.Init(list[i]);

            if (SingletonMono_Destroyable<HeroUI>.Instance.GetSelectedHero() == list[i]) {
                // SetSelect(true) also opens this hero in CharacterInventoryUI.
                characterInventoryItem.SetSelect(true);
            }

            heroList.Add(characterInventoryItem);
        }

        grid.Reposition();

        ResetView();
    }

    /// <summary>
    /// A focusIndex below 5, including the default -1, resets to the start. Otherwise the panel
    /// moves left by index times cellWidth and its clip offset moves right by the same amount, so
    /// content stays aligned with the clip window. The clamp uses gridSize; with 10 heroes it is
    /// 407.22, so panel x never goes below -407.22.
    /// </summary>
    void ResetView(int focusIndex = -1) {

        grid.Reposition();

        var localPanelClipOffset = new Vector3(0f, -0.91f, 0f);
        var clipOffset = new Vector2(199.2f, 0f);

        float gridSize = heroList.Count * 40.72222f;

        if (focusIndex < 5) {
            panel.transform.localPosition = localPanelClipOffset;
            panel.clipOffset = clipOffset;
        }
        else if (focusIndex != -1) {
            float offset = focusIndex * grid.cellWidth;
            panel.transform.localPosition = localPanelClipOffset + new Vector3(Mathf.Clamp(-offset, -gridSize, 0f), 0f, 0f);

            panel.clipOffset = new Vector2(Mathf.Clamp(clipOffset.x + offset, 0f, clipOffset.x + gridSize), 0f);
        }
        else {
            panel.transform.localPosition = localPanelClipOffset;
            panel.clipOffset = clipOffset;
        }

        if (springPanel == null) {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        // Any running spring is stopped and retargeted to the new position, so it does not pull
        // the panel back.
        if (springPanel != null) {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    public void SetUnselect() {
        for (int i = 0; i < heroList.Count; i++) {
            heroList[i].SetUnselect();
        }
    }

    public UserCharacterInfo GetSelectedHero() {
        for (int i = 0; i < heroList.Count; i++) {
            if (heroList[i].IsSelected()) {
                return heroList[i].hero;
            }
        }

        return null;
    }

    public void SetSelectHero(UserCharacterInfo hero) {
        for (int i = 0; i < heroList.Count; i++) {
            if (heroList[i].hero == hero) {
                // SetSelect(false) skips reopening the inventory, because the caller has already
                // shown this hero.
                heroList[i].SetSelect(false);
                ResetView(i);
                break;
            }
        }
    }
}
