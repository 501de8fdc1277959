/*
 * A two-tab alchemy window. Tab 0 lists craftable potions as AlchemyProductItem entries, with a
 * detail pane showing the materials and the jewel cost. Tab 1 lists potions to buy directly as
 * AlchemistCampPotionItem entries. Show sets the localized labels and opens tab 0. Each tab's grid
 * is cleared once and filled 0.1 s later through Invoke, and initedTab guards against filling it
 * twice. Selecting a product fills the detail pane. OnClick_Product checks inventory space, then
 * each material, then jewels, and only when all pass does it consume the materials, deduct the
 * jewels and add one potion.
 */
using System.Collections.Generic;
using UnityEngine;
using Server20;

public class AlchemistCamp : MonoBehaviour, iMessageBox
{
    /// <summary>
    /// Jewel amount shown by Show in the first button's label, next to its title.
    /// </summary>
    private const int AlchemyAllNeedJewel = 20;

    public UILabel title;
    public UILabel[] tabLabel;
    public UISprite[] tabBorder;
    public UIPanel[] panel;
    public UIGrid[] grid;
    public GameObject[] tabContent;
    public UISprite productIcon;
    public UILabel productTitle;
    public UILabel productDescription;
    public UILabel productMaterialTitle;
    public UILabel[] buttonAmount;
    public UILabel[] buttonTitle;
    public AlchemyProductMaterialItem[] productMaterialItems;

    private SpringPanel springPanel;
    private int currentTabIndex;
    /// <summary>
    /// One flag per tab, set when that tab's grid is filled so that later visits skip rebuilding
    /// it.
    /// </summary>
    private bool[] initedTab = new bool[2];

    /// <summary>
    /// Holds only the tab 0 entries. SetSelected and UpdateProductInfo both iterate this list.
    /// </summary>
    private List<AlchemyProductItem> alchemyProductItemList = new List<AlchemyProductItem>();
    private AlchemyProductItem selectedAlchemyProductItem;

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("연금술사 캠프");
        tabLabel[0].text = Locale.Text("포션 제작");
        tabLabel[1].text = Locale.Text("포션 구입");
        buttonTitle[0].text = string.Format("{0}({1})", Locale.Text("모두 제작"), AlchemyAllNeedJewel);
        buttonTitle[1].text = Locale.Text("제작");
        productMaterialTitle.text = string.Format("{0}:", Locale.Text("재료"));
        ShowTab(0);
    }

    private void Update()
    {
        // Refreshes the craftable counts on every frame whose frameCount is not a multiple of 60,
        // so the list follows storage changes as they happen.
        if (Time.frameCount % 60 != 0)
        {
            UpdateProductInfo();
        }
    }

    private void ShowTab(int tabIndex)
    {
        currentTabIndex = tabIndex;
        // Puts the tab's scroll panel one depth above this window's own panel so that it draws on
        // top.
        panel[currentTabIndex].depth = GetComponent<UIPanel>().depth + 1;
        for (int i = 0; i < tabContent.Length; i++)
        {
            tabContent[i].SetActive(false);
        }
        tabContent[currentTabIndex].SetActive(true);
        for (int i = 0; i < tabLabel.Length; i++)
        {
            if (tabIndex == i)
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

        // Clearing and the delayed fill run only on a tab's first visit. Later visits only switch
        // visibility and colours, so existing entries and the current selection are kept.
        if (!initedTab[tabIndex])
        {
            Util.DestroyChild(grid[currentTabIndex].gameObject);
            if (tabIndex == 0)
            {
                // Invoke is called by method name with a 0.1 s delay. AddItem1 re-checks
                // initedTab, so a second ShowTab call before the first fill fires does not build
                // the list twice.
                Invoke("AddItem1", 0.1f);
            }
            else
            {
                Invoke("AddItem2", 0.1f);
            }
        }
    }

    private void AddItem1()
    {
        if (initedTab[0])
        {
            return;
        }

        initedTab[0] = true;
        // Cleared before refilling so that selection and refresh only ever see the entries built
        // here.
        alchemyProductItemList.Clear();
        List<eItemID> itemIDList = new List<eItemID>();
        itemIDList.Add(eItemID.PortionAttackStamina);
        itemIDList.Add(eItemID.PortionDefence);
        itemIDList.Add(eItemID.PortionCriticalTough);
        itemIDList.Add(eItemID.PortionHasteCriticalDamage);
        itemIDList.Add(eItemID.PortionCooltimeHit);
        itemIDList.Add(eItemID.RarePortionAttackStamina);
        itemIDList.Add(eItemID.RarePortionDefence);
        itemIDList.Add(eItemID.RarePortionCriticalTough);
        itemIDList.Add(eItemID.RarePortionHasteCriticalDamage);
        itemIDList.Add(eItemID.RarePortionCooltimeHit);
        for (int i = 0; i < itemIDList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "AlchemyProductItem");
            go.transform.SetParent(grid[0].transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            AlchemyProductItem script = go.GetComponent<AlchemyProductItem>();
            script.Init(this, itemIDList[i]);
            alchemyProductItemList.Add(script);
            // Selecting the first entry also fills the detail pane, so the pane shows a product as
            // soon as the tab is built.
            if (i == 0)
            {
                SetSelected(script);
            }
        }

        ResetView();
    }

    /// <summary>
    /// Compares by reference against every entry. The match is highlighted, stored and shown, and
    /// all others are unhighlighted. An item not in the list unhighlights everything and leaves the
    /// previous selection stored.
    /// </summary>
    public void SetSelected(AlchemyProductItem item)
    {
        for (int i = 0; i < alchemyProductItemList.Count; i++)
        {
            if (item == alchemyProductItemList[i])
            {
                alchemyProductItemList[i].SetSelected(true);
                selectedAlchemyProductItem = alchemyProductItemList[i];
                ShowProductInfo();
            }
            else
            {
                alchemyProductItemList[i].SetSelected(false);
            }
        }
    }

    /// <summary>
    /// Needs selectedAlchemyProductItem to be set. buttonAmount[1] gets the product's jewel cost.
    /// Each material slot gets a material ID and needed amount, and Init also rewrites that slot's
    /// owned/needed text.
    /// </summary>
    private void ShowProductInfo()
    {
        ItemInfo productInfo = selectedAlchemyProductItem.GetItem();

        productIcon.atlas = productInfo.GetAtlas();
        productIcon.spriteName = productInfo.GetSprite();
        productTitle.text = productInfo.GetItemNameBBCode();
        productDescription.text = productInfo.productTooltip;
        buttonAmount[1].text = productInfo.GetAlchemyNeedJewelAmount().ToNumberFormat();
        productMaterialItems[0].Init(productInfo.GetAlchemyMaterial1(), productInfo.GetAlchemyMaterialNeedAmount1());
        productMaterialItems[1].Init(productInfo.GetAlchemyMaterial2(), productInfo.GetAlchemyMaterialNeedAmount2());
    }

    private void AddItem2()
    {
        if (initedTab[1])
        {
            return;
        }

        initedTab[1] = true;
        eItemID[] idList = new eItemID[]
        {
            eItemID.PortionAttackStamina,
            eItemID.PortionDefence,
            eItemID.PortionCriticalTough,
            eItemID.PortionHasteCriticalDamage,
            eItemID.PortionCooltimeHit,
            eItemID.RarePortionAttackStamina,
            eItemID.RarePortionDefence,
            eItemID.RarePortionCriticalTough,
            eItemID.RarePortionHasteCriticalDamage,
            eItemID.RarePortionCooltimeHit
        };
        for (int i = 0; i < idList.Length; i++)
        {
            // These entries are created with selected false and are kept in no list, so this tab
            // has no selection and no periodic refresh.
            ItemInfo itemInfo = Singleton<ItemData>.Instance.GetItem(idList[i]);
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "AlchemistCampPotionItem");
            go.transform.SetParent(grid[1].transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            AlchemistCampPotionItem item = go.GetComponent<AlchemistCampPotionItem>();
            item.Init(itemInfo, false);
        }

        ResetView();
    }

    /// <summary>
    /// Re-lays the current tab's grid and moves its panel to a fixed position with a matching clip
    /// offset, using one pair of values per tab. Any running SpringPanel motion is stopped and its
    /// target set to that same position, so it does not pull the panel elsewhere.
    /// </summary>
    private void ResetView()
    {
        grid[currentTabIndex].Reposition();

        if (currentTabIndex == 0)
        {
            panel[currentTabIndex].transform.localPosition = new Vector3(0f, -56.20041f, 0f);
            panel[currentTabIndex].clipOffset = new Vector2(0f, 170.6f);
        }
        else
        {
            panel[currentTabIndex].transform.localPosition = new Vector3(0f, 237.1394f, 0f);
            panel[currentTabIndex].clipOffset = new Vector2(0f, -260.6f);
        }

        // springPanel is looked up from whichever tab's panel is current on the first call, then
        // reused afterwards.
        if (springPanel == null)
        {
            springPanel = panel[currentTabIndex].transform.GetComponent<SpringPanel>();
        }
        if (springPanel != null)
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel[currentTabIndex].transform.localPosition;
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

    public void OnClick_ProductAll()
    {
        SoundManager.PlayButtonClick();
    }

    /// <summary>
    /// Checks run in order: inventory space, each material slot, then jewels. The first failure
    /// shows its message and returns before anything is spent. For example, slots needing 3 and 2
    /// with 3 and 1 owned stop at the second slot with a not-enough-item box.
    /// </summary>
    public void OnClick_Product()
    {
        SoundManager.PlayButtonClick();

        if (SingletonMono_Destroyable<StorageManager>.Instance.IsFullInventory())
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.WorldMapMessage, eToastMessage.FullStorage);
            return;
        }

        for (int i = 0; i < productMaterialItems.Length; i++)
        {
            AlchemyProductMaterialItem item = productMaterialItems[i];
            if (!item.IsEnoughItem())
            {
                SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, item.GetItem(), item.GetNeedAmount());
                return;
            }
        }

        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.Jewel, selectedAlchemyProductItem.GetItem().GetAlchemyNeedJewelAmount()))
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.Jewel, selectedAlchemyProductItem.GetItem().GetAlchemyNeedJewelAmount(), true);
            return;
        }

        for(int i = 0; i < productMaterialItems.Length; i++)
        {
            AlchemyProductMaterialItem item = productMaterialItems[i];
            item.ConsumeItem();
        }
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Jewel, -selectedAlchemyProductItem.GetItem().GetAlchemyNeedJewelAmount());
        SingletonMono_Destroyable<StorageManager>.Instance.AddItem(selectedAlchemyProductItem.GetItem(), 1);
        SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.WorldMapMessage, Locale.Text("포션을 제작했습니다."));
        // Re-running ShowProductInfo re-inits the material slots so their owned/needed counts
        // reflect what was consumed. UpdateProductInfo refreshes the counts in the list.
        ShowProductInfo();
        UpdateProductInfo();
    }

    private void UpdateProductInfo()
    {
        for (int i = 0; i < alchemyProductItemList.Count; i++)
        {
            alchemyProductItemList[i].UpdateInfo();
        }
    }

    /// <summary>
    /// Message boxes opened here report back to this method, and it takes no action on any result.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {

    }
}
