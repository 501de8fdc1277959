using System;
using System.Collections.Generic;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

// The bag, a hero's equipment and the item popups, on one game started once (prologue done) for the class.
public class ItemTests
{
    static readonly Lazy<bool> game = new Lazy<bool>(() =>
    {
        TestGame.NewWorld();
        TestGame.StartGame();
        for (int i = 0; i < 200 && !Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue(); i++)
        {
            if (UnityPlayer.FindActive<Prologue>()?.dialog.activeSelf == true) TestGame.Run("click Prologue.OnClick_Dialog");
            TestGame.Run("seconds 1");
        }
        TestGame.Run("seconds 3");
        return true;
    });

    public ItemTests()
    {
        _ = game.Value;
        // each test starts on the bag tab with no popup and an empty bag
        while (MessageBoxManager.Instance.IsActiveMessageBox()) TestGame.Run("seconds 1\nclick MessageBoxManager.OnClick_Close");
        if (CharacterInventoryUI.Instance.IsShow()) TestGame.Run("click CharacterInventoryUI.OnClick_Hide");
        foreach (ItemInfo item in Bag.ToList()) InventoryManager.Instance.RemoveItem(item);
        TestGame.Run("seconds 1\nclick MainMenu.OnClick_Inventory");
    }

    static List<ItemInfo> Bag => Singleton<DataManager>.Instance.userData.userInventoryData.GetItemList();
    static long Gold => Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Gold);

    // the game's own AddItem, as a stage drop gives an item; returns the bag's item
    static ItemInfo Give(eItemID id, eItemQuality quality = eItemQuality.C, int reinforce = 0, int count = 1)
    {
        ItemInfo item = Singleton<ItemData>.Instance.GetItem(id, quality);
        item.reinforceLevel = reinforce;
        InventoryManager.Instance.AddItem(item, count);
        return Bag.Last(i => i.itemID == id && i.itemQuality == quality);
    }

    static void SetGold(long amount) => Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, amount - Gold);

    // a tap on the item's icon, then waits out the popup animation
    static string Tap(ItemInfo item, string then = "")
    {
        item.itemSlot.OnClick();
        return TestGame.Run("seconds 1\n" + then);
    }

    static void AssertNoErrors() => Assert.True(UnityPlayer.Errors.Count == 0, string.Join("\n", UnityPlayer.Errors));

    [Fact]
    public void Inventory_ShowsTheBag_AndHeroEquipmentPagesThroughTheHeroes()
    {
        Give(eItemID.Sword);
        Give(eItemID.Metal, count: 3);
        string bag = TestGame.Run("click MainMenu.OnClick_Inventory\nshow InventoryUI\nshow InventorySlot\nshow InventorySlot#2");
        Assert.Contains("itemCountLabel: 2/28", bag);
        Assert.Contains("item.icon: item_sword", bag);
        Assert.Contains("item.count: 3", bag);

        string first = TestGame.Run("click InventoryUI.OnClick_CharacterInventory\nseconds 1\nshow CharacterInventoryUI");
        Assert.Contains("prev: disabled", first);
        string second = TestGame.Run("click CharacterInventoryUI.OnClick_Next\nshow CharacterInventoryUI");
        Assert.Contains("prev: enabled", second);
        string name(string shown) => shown.Split('\n').First(l => l.Contains("heroName"));
        Assert.NotEqual(name(first), name(second));
        Assert.Equal(name(first), name(TestGame.Run("click CharacterInventoryUI.OnClick_Prev\nshow CharacterInventoryUI")));
        AssertNoErrors();
    }
}
