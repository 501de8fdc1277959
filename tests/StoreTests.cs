/*
 * Exercises the asset bar, the store tabs, gold and honor purchases, purchase limits, failed
 * real-money payments, artifacts and the alchemist camp, all on one shared game. Each test calls
 * Game first, which starts that game once and closes leftover message boxes. It then sets the
 * currencies it needs through SetAsset, so its numbers do not depend on earlier tests. Purchases
 * run as host commands that name UI handlers, and results are read back from the player's data or
 * from the printed UI. Stages keep paying gold between commands, so gold checks use ranges or
 * lower bounds.
 */
using System;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

// Assets, store, real-money purchases, artifacts, the alchemist camp and buffs, on one game started for the class.
public class StoreTests
{
    /// <summary>
    /// The first Game call builds the world, starts, plays the prologue and lets five seconds pass.
    /// Later calls reuse that game, so assets, mail and purchase counts carry over between tests.
    /// </summary>
    static readonly Lazy<bool> game = new Lazy<bool>(() =>
    {
        TestGame.NewWorld();
        TestGame.StartGame();
        TestGame.PlayPrologue();
        TestGame.Run("seconds 5");
        return true;
    });

    /// <summary>
    /// Reads the current userData on every access rather than caching it.
    /// </summary>
    static UserData Player => Singleton<DataManager>.Instance.userData;

    // the shared game, on the menu and with no popup open
    static void Game()
    {
        _ = game.Value;
        // At most five closes, each followed by a simulated second, so a box that keeps reopening
        // cannot loop forever.
        for (int i = 0; i < 5 && MessageBoxManager.Instance.IsActiveMessageBox(); i++) TestGame.Run("click MessageBoxManager.CloseMessageBox\nseconds 1");
    }

    /// <summary>
    /// UpdateAsset takes a change, not a total, so the difference is passed. For example, a target
    /// of 3,500 with 1,200 held adds 2,300.
    /// </summary>
    static void SetAsset(eAssetType asset, long amount) => Singleton<DataManager>.Instance.UpdateAsset(asset, amount - Player.GetAssetAmount(asset));
    static long Asset(eAssetType asset) => Player.GetAssetAmount(asset);

    /// <summary>
    /// FindActive is asked for the 1st, 2nd, … object of the type until it returns null, so the
    /// count stops at the first missing index.
    /// </summary>
    static int CountActive<T>() where T : Component
    {
        int n = 0;
        while (UnityPlayer.FindActive(typeof(T).Name, n + 1) != null) n++;
        return n;
    }

    // opens the store on a tab and taps purchase on its n-th item, then on the confirm popup
    static string BuyInStore(int tab, int item) =>
        TestGame.Run($"click MainMenu.OnClick_Store\nclick StoreUI.OnClick_Tab{tab}\nseconds 1\nclick StoreItem#{item}.OnClick_Purchase\nseconds 1\nclick PurchaseConfirm.OnClick_Purchase\nseconds 2");

    [Fact]
    public void AssetBar_ShowsEachCurrency_AndFollowsEveryChange()
    {
        Game();
        SetAsset(eAssetType.Jewel, 123);
        SetAsset(eAssetType.Gold, 4567);
        string bar = TestGame.Run("seconds 1\nshow AssetUI");
        Assert.Contains("defaultAsset[0].amount: 123", bar);
        // 4,567 gold prints as 4.56K: the third decimal is dropped, not rounded up.
        Assert.Contains("defaultAsset[1].amount: 4.56K", bar);

        // Changed by a delta here: 123 - 23 leaves 100.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Jewel, -23);
        Assert.Contains("defaultAsset[0].amount: 100", TestGame.Run("seconds 1\nshow AssetUI"));

        // the store adds its own currencies to the bar
        SetAsset(eAssetType.HonorPoint, 77);
        TestGame.Run("click MainMenu.OnClick_Store\nseconds 1");
        // With the store open, the honor points appear as the bar's third item.
        Assert.Contains("amount: 77", TestGame.Run("show AssetItem#3"));
    }

    /// <summary>
    /// Each case gives a tab, how many active items it lists, and text found in the printed list.
    /// </summary>
    [Theory]
    [InlineData(2, 5, "랜덤 장비 상자")]
    [InlineData(3, 9, "x1")]
    [InlineData(4, 2, "$ 0.99")]   // the paid 2x speed is not sold: AppInfo.PURCHASED_VERSION is off
    [InlineData(5, 12, "$ 0.99")]
    public void StoreTab_ListsItsItems(int tab, int count, string first)
    {
        Game();
        TestGame.Run($"click MainMenu.OnClick_Store\nclick StoreUI.OnClick_Tab{tab}\nseconds 1");
        Assert.Equal(count, CountActive<StoreItem>());
        Assert.Contains(first, TestGame.Run("show StoreItem"));
        Assert.False(AppInfo.PURCHASED_VERSION);
    }

    [Fact]
    public void BuyingWithGold_PaysAndGrants_AndWithTooLittle_OpensNotEnoughInstead()
    {
        Game();
        SetAsset(eAssetType.Gold, 3500);
        int mails = Player.mailData.mailList.Count;
        BuyInStore(2, 4);   // ProficiencyBundlePack: 10 metal for 3,000 gold, sent by mail
        long gold = Asset(eAssetType.Gold);
        Assert.InRange(gold, 500, 700);   // 3,000 paid; the stages still pay a little gold meanwhile
        Assert.Equal(mails + 1, Player.mailData.mailList.Count);
        // The mailed reward carries the 10 metal as the amount of its first asset.
        Assert.Equal(10, Player.mailData.mailList.Last().assetList[0].amount);

        // Only about 500 to 700 gold remains, below the 3,000 price, so this second tap opens the
        // not-enough popup instead.
        BuyInStore(2, 4);
        string popup = TestGame.Run("show NotEnoughAssetConfirm");
        Assert.Contains("needAmountLabel: 3,000", popup);
        // Nothing was charged. The comparison is >= because the stages may have paid gold since.
        Assert.True(Asset(eAssetType.Gold) >= gold);
        Assert.Equal(mails + 1, Player.mailData.mailList.Count);
    }

    [Fact]
    public void ExchangePrice_RisesWithEachPurchase()
    {
        Game();
        SetAsset(eAssetType.HonorPoint, 100);
        long gold = Asset(eAssetType.Gold);
        BuyInStore(3, 4);   // GoldExchange: 20 honor, then 5 more each time
        BuyInStore(3, 4);
        // The first exchange costs 20 and the second 25, leaving 55.
        Assert.Equal(100 - 20 - 25, Asset(eAssetType.HonorPoint));
        // Two exchanges give about 20,000 gold together; the extra 500 of range allows for stage
        // income.
        Assert.InRange(Asset(eAssetType.Gold) - gold, 20000, 20500);
        // After 20 and 25, the listed price has risen to 30.
        Assert.Contains("price: 30", TestGame.Run("show StoreItem#4"));
    }

    [Fact]
    public void OneTimeAndDailyItems_SellOnlyUpToTheirLimit_AndTheSpeedBuffRunsOut()
    {
        Game();
        long jewel = Asset(eAssetType.Jewel);
        BuyInStore(1, 1);   // the beginner's gift: free, once; 100 jewels and 30 minutes of double speed
        Assert.Equal(jewel + 100, Asset(eAssetType.Jewel));
        // The gift is a one-time item, so after one purchase it can no longer be bought.
        Assert.False(Player.storeData.itemList[(int)eStoreItemID.BeginnerPackage].CanPurchase());
        TestGame.Run("click StoreUI.OnClick_Tab1\nseconds 1");
        // After the tab reloads, the gift's name is no longer printed.
        Assert.DoesNotContain("초보자 선물", TestGame.Run("show StoreItem"));

        // Kept for later: the buff should switch off once the clock moves past its 30 minutes.
        BuffItem speed = BuffManager.Instance.GetBuffItem(eBuffMenuType.Speed);
        Assert.True(speed.gameObject.activeSelf);
        Assert.Matches("remainTime: (29|30)m", TestGame.Run("seconds 1\nshow BuffManager"));   // 30 minutes, on the wall clock

        // a daily item comes back the next day
        SetAsset(eAssetType.HonorPoint, 100);
        // Kept as a reference so CanPurchase can be asked again after the clock moves.
        StoreInfo daily = Player.storeData.itemList[(int)eStoreItemID.CrystalQuestSet1];
        BuyInStore(3, 8);
        // 100 - 50: the daily item costs 50 honor.
        Assert.Equal(50, Asset(eAssetType.HonorPoint));
        Assert.False(daily.CanPurchase());

        // serverTimeOffsetSec is static and shared by the whole class, so it is restored in
        // finally even when an assert fails.
        double offset = TimeManager.serverTimeOffsetSec;
        try
        {
            // 86,400 s is one day. It makes the daily item available again and puts the 30-minute
            // buff well past its end.
            TimeManager.serverTimeOffsetSec += 86400;
            Assert.True(daily.CanPurchase());
            TestGame.Run("seconds 2");
            Assert.False(speed.gameObject.activeSelf);
        }
        finally
        {
            TimeManager.serverTimeOffsetSec = offset;
        }
    }

    /// <summary>
    /// Two ways a payment fails: the store refuses it, or the store accepts it and the receipt
    /// check fails. Each case gives the message it must show.
    /// </summary>
    [Theory]
    [InlineData(false, "결제에 실패했습니다.")]
    [InlineData(true, "결제 검증에 실패했습니다.")]   // the store takes the payment, the server refuses the receipt
    public void RealMoneyItem_EndsUnpaid_GrantingNothing(bool storeSucceeds, string message)
    {
        Game();
        long jewel = Asset(eAssetType.Jewel);
        // Sets whether the fake store's next purchase reports success.
        UnityEngine.Purchasing.FakeStore.NextPurchaseSucceeds = storeSucceeds;
        // BillingProgress is printed right after confirming and Toast three seconds later, so both
        // messages land in run.
        string run = TestGame.Run("click MainMenu.OnClick_Store\nclick StoreUI.OnClick_Tab5\nseconds 1\nclick StoreItem.OnClick_Purchase\nseconds 1\n" +
                                  "click PurchaseConfirm.OnClick_Purchase\nshow BillingProgress\nseconds 3\nshow Toast");
        Assert.Contains("결재가 진행 중 입니다.", run);
        Assert.Contains(message, run);
        Assert.False(MessageBoxManager.Instance.IsActiveMessageBox());
        Assert.Equal(jewel, Asset(eAssetType.Jewel));
        // No jewels were granted and the item's purchase count stays at zero.
        Assert.Equal(0, Player.storeData.itemList[(int)eStoreItemID.ExpireCrystal10_29].totalPurchaseCount);
        Assert.False(AppInfo.PURCHASED_VERSION);
    }

    [Fact]
    public void Artifact_IsBought_Allocated_LeveledUp_AndASlotAdded()
    {
        Game();
        // 900 gold is short of the artifact's 1,000 price.
        SetAsset(eAssetType.Gold, 900);
        TestGame.Run("click MainMenu.OnClick_Artifact\nseconds 1\nclick ArtifactUI.OnClick_ArtifactShop\nseconds 1\nclick ArtifactShopItem.OnClick_Purchase\nseconds 1");
        Assert.Contains("needAmountLabel: 1,000", TestGame.Run("show NotEnoughAssetConfirm"));
        Assert.Empty(Player.userArtifactData.GetUnAllocatedArtifactList());

        SetAsset(eAssetType.Gold, 1200);
        TestGame.Run("click MessageBoxManager.CloseMessageBox\nseconds 1\nclick ArtifactShopItem.OnClick_Purchase\nseconds 1");
        // 1,200 - 1,000 leaves 200.
        Assert.Equal(200, Asset(eAssetType.Gold));
        Assert.Equal(9, CountActive<ArtifactShopItem>());

        string slot = TestGame.Run("click MessageBoxManager.CloseMessageBox\nseconds 1\nclick ArtifactUI.OnClick_ShowMyArtifactList\nseconds 1\n" +
                                   "click MyArtifactItem.OnClick_Allocate\nseconds 1\nshow ArtifactItem");
        // Allocating places the bought artifact in a slot at level 1.
        Assert.Contains("title: 황금 나침반 Lv.1", slot);
        Assert.Single(Player.userArtifactData.GetAllocatedArtifactList());

        ItemInfo egg = Singleton<ItemData>.Instance.GetItem(eItemID.StrangeEgg);
        egg.itemQuality = eItemQuality.B;
        // Seven B-quality eggs are put in the inventory for the level-up.
        InventoryManager.Instance.AddItem(egg, 7);
        slot = TestGame.Run("click ArtifactItem.OnClick_Button\nseconds 1\nshow ArtifactItem");
        Assert.Contains("Lv.2", slot);
        Assert.Contains("amount: x10", slot);
        // The level-up consumed five eggs, 7 - 5 = 2, and the label now shows x10.
        Assert.Equal(2, InventoryManager.Instance.GetItemCount(eItemID.StrangeEgg));

        SetAsset(eAssetType.Jewel, 150);
        // Adding a slot is paid in jewels through the NeedAssetQuestion box.
        string ui = TestGame.Run("click ArtifactUI.OnClick_AddSlot\nseconds 1\nclick NeedAssetQuestion.OnClick_Purchase\nseconds 1\nshow ArtifactUI");
        // 150 - 100: the first extra row costs 100 jewels.
        Assert.Equal(50, Asset(eAssetType.Jewel));
        Assert.Equal(1, Player.GetExpandedArtifactRowCount());
        // The next expansion is shown at 200, and the panel now has four artifact slots.
        Assert.Contains("expandAmount: 200", ui);
        Assert.Equal(4, CountActive<ArtifactItem>());
    }

    [Fact]
    public void AlchemistCamp_ProducesFromMaterials_SellsPotions_AndAPotionIsPickedForTheDungeon()
    {
        Game();
        StorageManager storage = StorageManager.Instance;
        storage.AddItem(Singleton<ItemData>.Instance.GetItem(eItemID.Wood), 12);
        storage.AddItem(Singleton<ItemData>.Instance.GetItem(eItemID.Flower), 7);
        // 70 jewels: 10 for one production and 50 for one shop potion, as traced below.
        SetAsset(eAssetType.Jewel, 70);

        TestGame.Run("click MainMenu.OnClick_WorldMap\nseconds 3\nclick WorldMapNPC.DoTouch\nseconds 1");
        Assert.Contains("[1]", TestGame.Run("show AlchemyProductItem#2"));   // 12 wood and 7 flowers, 5 of each a potion

        string camp = TestGame.Run("click AlchemyProductItem#2.OnClick_Select\nclick AlchemistCamp.OnClick_Product\nseconds 1\nshow AlchemistCamp");
        Assert.Contains("productIcon: item_portion2", camp);
        Assert.Equal(1, storage.GetItemCount(eItemID.PortionDefence));
        Assert.Equal(7, storage.GetItemCount(eItemID.Wood));
        Assert.Equal(2, storage.GetItemCount(eItemID.Flower));
        // One potion used 5 wood (12 to 7), 5 flowers (7 to 2) and 10 jewels (70 to 60).
        Assert.Equal(60, Asset(eAssetType.Jewel));
        // Two flowers are fewer than five, so the product count drops to 0.
        Assert.Contains("[0]", TestGame.Run("show AlchemyProductItem#2"));

        // Producing without enough materials opens NotEnoughItemConfirm and spends nothing.
        TestGame.Run("click AlchemistCamp.OnClick_Product\nseconds 1");
        Assert.True(UnityPlayer.FindActive<NotEnoughItemConfirm>() != null);
        Assert.Equal(1, storage.GetItemCount(eItemID.PortionDefence));
        Assert.Equal(7, storage.GetItemCount(eItemID.Wood));

        TestGame.Run("click MessageBoxManager.CloseMessageBox\nseconds 1\nclick AlchemistCamp.OnClick_Tab2\nseconds 1\nclick AlchemistCampPotionItem.OnClick_Purchase\nseconds 1");
        // The shop potion costs 50 jewels: 60 to 10.
        Assert.Equal(10, Asset(eAssetType.Jewel));
        Assert.Equal(1, storage.GetItemCount(eItemID.PortionAttackStamina));

        // before a dungeon battle, a potion from the storage goes into the dungeon's potion slot
        TestGame.Run("click MessageBoxManager.CloseMessageBox\nseconds 1\nclick WorldMapUnit.DoTouch\nseconds 2\nclick SelectPotionItem.OnClick_Item\nseconds 1");
        // The selection grid is read directly, and its first entry is tapped in code so the chosen
        // item is known.
        SelectPotionItem choice = SelectPotionUI.Instance.grid.GetComponentsInChildren<SelectPotionItem>().First();
        choice.OnClick_Item();
        TestGame.Run("click SelectPotionUI.OnClick_Confirm\nseconds 1");
        // After confirming, the dungeon window's first potion slot holds an item with the chosen
        // ID.
        SelectPotionItem slot = GameManager.Instance.worldMapDungeonWindow.SelectPotionItems[0];
        Assert.False(slot.IsEmpty());
        Assert.Equal(choice.GetItem().itemID, slot.GetItem().itemID);
    }
}
