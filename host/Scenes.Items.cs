// The items' part of the Game scene: what the bag, rune slots and storage hold in the scene beyond their inspector fields.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildItems(GameObject uiRoot)
    {
        // each expand button is the last cell of its grid (the rune grid's empty-slot search stops before it)
        InventoryUI inventory = InventoryUI.Instance;
        inventory.expandInventoryButton.transform.SetParent(InventoryManager.Instance.grid.transform);
        inventory.expandRuneButton.transform.SetParent(RuneInventoryManager.Instance.grid.transform);

        // the storage window opens from the world map's storage menu
        StorageUI.Instance.main.SetActive(false);

        // the popups' rows: four quality tabs, two items before/after, the sort and sell options, two asset icons
        Transform boxes = uiRoot.transform.Find("MessageBox");
        ItemUpgradeInfo upgradeInfo = boxes.Find("ItemUpgradeInfo").GetComponent<ItemUpgradeInfo>();
        upgradeInfo.tabLabel = First(upgradeInfo.tabLabel, 4);
        upgradeInfo.tabBorder = First(upgradeInfo.tabBorder, 4);
        upgradeInfo.tabButton = First(upgradeInfo.tabButton, 4);
        ItemPromotionProgress promotion = boxes.Find("ItemPromotionProgress").GetComponent<ItemPromotionProgress>();
        promotion.item = First(promotion.item, 2);
        ItemSortOption sort = boxes.Find("ItemSortOption").GetComponent<ItemSortOption>();
        sort.optionLabel = First(sort.optionLabel, 6);
        sort.checkIcon = First(sort.checkIcon, 6);
        ItemSellFilter sell = boxes.Find("ItemSellFilter").GetComponent<ItemSellFilter>();
        sell.optionLabel = First(sell.optionLabel, 7);
        sell.checkIcon = First(sell.checkIcon, 7);
        NeedAssetQuestion question = boxes.Find("NeedAssetQuestion").GetComponent<NeedAssetQuestion>();
        question.assetIcon = First(question.assetIcon, 2);
        NotEnoughItemConfirm notEnough = boxes.Find("NotEnoughItemConfirm").GetComponent<NotEnoughItemConfirm>();
        notEnough.assetIcon = First(notEnough.assetIcon, 2);
    }
}
