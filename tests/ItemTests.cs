/*
 * Exercises the bag, a hero's equipment and the item popups on one game, started by the Lazy field
 * the first time any test is constructed. xUnit builds a new ItemTests for each test; the
 * constructor brings each one to the same start, with no popup, the character inventory hidden, an
 * empty bag and the inventory tab open. Give adds items through the game's InventoryManager and
 * returns the bag entry, Tap opens its detail popup by clicking its slot, and the scripts run by
 * TestGame.Run then push the popups' buttons. AssertNoErrors fails a test if the game logged any
 * error after that test's instance was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

// The bag, a hero's equipment and the item popups, on one game started once (prologue done) for the class.
public class ItemTests
{
    /// <summary>
    /// Lazy runs the start only once, on first use; later instances get the stored true back
    /// without starting a game again
    /// </summary>
    static readonly Lazy<bool> game = new Lazy<bool>(() =>
    {
        TestGame.NewWorld();
        TestGame.StartGame();
        // at most 200 one-second steps, stopping as soon as the prologue counts as finished
        for (int i = 0; i < 200 && !Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue(); i++)
        {
            // the dialog is tapped only while it shows; with no prologue active the
            // null-conditional gives null, which is not true
            if (UnityPlayer.FindActive<Prologue>()?.dialog.activeSelf == true) TestGame.Run("click Prologue.OnClick_Dialog");
            TestGame.Run("seconds 1");
        }
        TestGame.Run("seconds 3");
        return true;
    });

    public ItemTests()
    {
        // reading Value starts the game on the first test and does nothing after
        _ = game.Value;
        // each test starts on the bag tab with no popup and an empty bag
        while (MessageBoxManager.Instance.IsActiveMessageBox()) TestGame.Run("seconds 1\nclick MessageBoxManager.OnClick_Close");
        if (CharacterInventoryUI.Instance.IsShow()) TestGame.Run("click CharacterInventoryUI.OnClick_Hide");
        // ToList takes a copy first, so removing items does not change the sequence the loop walks
        foreach (ItemInfo item in Bag.ToList()) InventoryManager.Instance.RemoveItem(item);
        TestGame.Run("seconds 1\nclick MainMenu.OnClick_Inventory");
    }

    static List<ItemInfo> Bag => Singleton<DataManager>.Instance.userData.userInventoryData.GetItemList();
    static long Gold => Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Gold);

    // the game's own AddItem, as a stage drop gives an item; returns the bag's item
    static ItemInfo Give(eItemID id, eItemQuality quality = eItemQuality.C, int reinforce = 0, int count = 1)
    {
        // the quality and reinforce level are set on the item before it goes into the bag
        ItemInfo item = Singleton<ItemData>.Instance.GetItem(id, quality);
        item.reinforceLevel = reinforce;
        InventoryManager.Instance.AddItem(item, count);
        // the last entry with that id and quality, which for a split stack is the newest stack
        return Bag.Last(i => i.itemID == id && i.itemQuality == quality);
    }

    static void SetGold(long amount) => Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, amount - Gold);

    // a tap on the item's icon, then waits out the popup animation
    static string Tap(ItemInfo item, string then = "")
    {
        // clicks the slot directly, not through a script; the returned text is the output of the
        // "then" script, such as a "show" line
        item.itemSlot.OnClick();
        return TestGame.Run("seconds 1\n" + then);
    }

    // no error thrown by the game since the test began
    readonly int errorsBefore = UnityPlayer.Errors.Count;
    void AssertNoErrors()
    {
        var errors = UnityPlayer.Errors.Skip(errorsBefore).ToList();
        // the failure message lists each error logged since the start
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void Inventory_ShowsTheBag_AndHeroEquipmentPagesThroughTheHeroes()
    {
        ItemInfo sword = Give(eItemID.Sword), metal = Give(eItemID.Metal, count: 3);
        string bag = TestGame.Run("click MainMenu.OnClick_Inventory\nshow InventoryUI");
        // the label is entries over slots, seven to a row: with 4 rows and these 2 entries it
        // reads 2/28, as the three metals share one stack
        Assert.Contains("itemCountLabel: " + Bag.Count + "/" + InventoryManager.Instance.GetTotalRowCount() * 7, bag);
        Assert.Equal("item_sword", sword.itemSlot.icon.spriteName);
        Assert.Equal("3", metal.itemSlot.count.text);

        string first = TestGame.Run("click InventoryUI.OnClick_CharacterInventory\nseconds 1\nshow CharacterInventoryUI");
        // the first hero's page has prev disabled, the next one has it enabled
        Assert.Contains("prev: disabled", first);
        string second = TestGame.Run("click CharacterInventoryUI.OnClick_Next\nshow CharacterInventoryUI");
        Assert.Contains("prev: enabled", second);
        // picks the heroName line out of a "show" output
        string name(string shown) => shown.Split('\n').First(l => l.Contains("heroName"));
        Assert.NotEqual(name(first), name(second));
        // prev from the second page returns to the first hero
        Assert.Equal(name(first), name(TestGame.Run("click CharacterInventoryUI.OnClick_Prev\nshow CharacterInventoryUI")));
        AssertNoErrors();
    }

    [Fact]
    public void ItemDetail_EquipsTheItemOnTheHero_AndTakesItOff()
    {
        ItemInfo armor = Give(eItemID.ChainArmor);
        TestGame.Run("click InventoryUI.OnClick_CharacterInventory\nseconds 1");
        // the hero whose equipment page is showing
        UserCharacterInfo hero = CharacterInventoryUI.Instance.characterInfoItem.GetHero();
        string detail = Tap(armor, "show DetailItemInfo");
        Assert.Contains("title: " + armor.GetItemName(), detail);
        // the detail popup's second button is enabled for a wearable item
        Assert.Contains("button2Frame: enabled", detail);

        TestGame.Run("click DetailItemInfo.OnClick_Button2");
        // the second button equips the armour into the hero's armour slot and takes it out of the
        // bag
        ItemInfo worn = hero.GetItem(eEquipSlotType.Armor);
        Assert.Equal(eItemID.ChainArmor, worn?.itemID);
        Assert.DoesNotContain(Bag, i => i.itemID == eItemID.ChainArmor);
        Assert.Contains("item_chain_armor", TestGame.Run("show CharacterInfoItem"));

        // on a worn item the second button's label becomes the unequip text
        Assert.Contains("button2Label: " + Locale.Text("장착 해제"), Tap(worn, "show DetailItemInfo"));
        TestGame.Run("click DetailItemInfo.OnClick_Button2");
        Assert.Null(hero.GetItem(eEquipSlotType.Armor));
        // unequipping returns the armour to the bag exactly once
        Assert.Single(Bag, i => i.itemID == eItemID.ChainArmor);
        AssertNoErrors();
    }

    [Fact]
    public void AutoEquip_PutsTheStrongestItemOfEachSlotOnTheHero()
    {
        // two swords at C and A, a staff at S and leather armour at B
        Give(eItemID.Sword);
        Give(eItemID.Sword, eItemQuality.A);
        Give(eItemID.Staff, eItemQuality.S);
        Give(eItemID.LeatherArmor, eItemQuality.B);
        TestGame.Run("click InventoryUI.OnClick_CharacterInventory\nseconds 1");
        UserCharacterInfo hero = CharacterInventoryUI.Instance.characterInfoItem.GetHero();
        // auto equip is enabled while better items wait in the bag
        Assert.Contains("autoEquip: enabled", TestGame.Run("show CharacterInventoryUI"));

        TestGame.Run("click CharacterInventoryUI.OnClick_AutoEquip\nseconds 1\nclick AutoEquipItem.OnClick_Equip\nseconds 1");
        // the A sword is worn, while the S staff stays in the bag
        Assert.Equal(eItemQuality.A, hero.GetItem(eEquipSlotType.Weapon)?.itemQuality);
        Assert.Equal(eItemID.Sword, hero.GetItem(eEquipSlotType.Weapon)?.itemID);
        Assert.Equal(eItemID.LeatherArmor, hero.GetItem(eEquipSlotType.Armor)?.itemID);
        Assert.Contains(Bag, i => i.itemID == eItemID.Staff);
        Assert.Contains(Bag, i => i.itemID == eItemID.Sword && i.itemQuality == eItemQuality.C);
        // once equipped, auto equip is disabled
        Assert.Contains("autoEquip: disabled", TestGame.Run("show CharacterInventoryUI"));
        // the bag's count label reflects the items the hero took out
        Assert.Contains("itemCountLabel: " + Bag.Count + "/", TestGame.Run("click CharacterInventoryUI.OnClick_Hide\nshow InventoryUI"));
        AssertNoErrors();
    }

    [Fact]
    public void Reinforce_PaysTheCost_RaisesTheLevel_AndTheUpgradeInfoTabsListEachQualitysLevels()
    {
        ItemInfo sword = Give(eItemID.Sword);
        // enough gold for the reinforce
        SetGold(10000);
        Tap(sword, "click DetailItemInfo.OnClick_Reinforce\nseconds 1");
        // gold and cost are read once the reinforce popup is open, before the click
        long gold = Gold, cost = sword.GetReinforceGoldAmount();
        TestGame.Run("click ItemReinforce.OnClick_Reinforce");
        // the cost is taken on the click itself, before the two-second result
        Assert.Equal(gold - cost, Gold);
        string result = TestGame.Run("seconds 2\nshow ReinforceProgress");
        // the result shows the success text with the new level, +1
        Assert.Contains(string.Format(Locale.Text("강화 성공! +{0}"), 1), result);
        Assert.Equal(1, sword.reinforceLevel);
        Assert.Contains("reinforce: +1", TestGame.Run("click ReinforceProgress.OnClick_OK\nseconds 1\nclick ItemReinforce.OnClick_Close\nseconds 1\nshow DetailItemInfo"));

        TestGame.Run("click DetailItemInfo.OnClick_UpgradeInfo\nseconds 1");
        ItemUpgradeInfo info = UnityPlayer.FindActive<ItemUpgradeInfo>();
        // the upgrade info lists one row for each level from +0 to the quality's top, so a count
        // one above the top level
        Assert.Equal(ItemInfo.GetMaxReinforceLevel(eItemQuality.C) + 1, info.grid.transform.childCount);
        TestGame.Run("click ItemUpgradeInfo.OnClick_Tab3\nseconds 1");
        Assert.Equal(ItemInfo.GetMaxReinforceLevel(eItemQuality.A) + 1, info.grid.transform.childCount);
        // rows begin at +0, so the sixteenth row of the A tab shows +15
        Assert.Contains("+15", TestGame.Run("show ItemUpgradeInfoItem#16"));
        AssertNoErrors();
    }

    [Fact]
    public void Reinforce_AtLowOdds_SometimesFails_AndOnlyASuccessRaisesTheLevel()
    {
        ItemInfo sword = Give(eItemID.Sword, eItemQuality.S, 18);
        // at S quality and level 18 the odds are 10 percent
        Assert.Equal(10, sword.GetReinforceSuccessPercentage());
        SetGold(1000000);
        Tap(sword, "click DetailItemInfo.OnClick_Reinforce\nseconds 1");
        // a fixed seed makes UnityEngine.Random's rolls, and so the run of results, repeatable
        UnityEngine.Random.InitState(7);
        bool failed = false;
        // up to ten tries, stopping at the first failure or at level 20
        for (int i = 0; i < 10 && !failed && sword.reinforceLevel < 20; i++)
        {
            long gold = Gold, cost = sword.GetReinforceGoldAmount();
            int level = sword.reinforceLevel;
            failed = TestGame.Run("click ItemReinforce.OnClick_Reinforce\nseconds 2\nshow ReinforceProgress").Contains(Locale.Text("강화 실패"));
            // the cost is paid whether the try fails or succeeds
            Assert.Equal(gold - cost, Gold);
            // a failure keeps the level, a success raises it by one
            Assert.Equal(failed ? level : level + 1, sword.reinforceLevel);
            TestGame.Run("click ReinforceProgress.OnClick_OK\nseconds 1");
        }
        Assert.True(failed);
        AssertNoErrors();
    }

    [Fact]
    public void Convert_TurnsTenMaterialsIntoOneOfTheNextQuality()
    {
        // twelve metals at quality C
        ItemInfo metal = Give(eItemID.Metal, count: 12);
        SetGold(1000);
        Tap(metal, "click DetailItemInfo.OnClick_Convert\nseconds 1");
        long gold = Gold;
        TestGame.Run("click ConvertItem.OnClick_Convert");
        // ten C metals become one B metal, leaving 2
        Assert.Equal(2, InventoryManager.Instance.GetItemCount(metal));
        Assert.Equal(1, InventoryManager.Instance.GetItemCount(Singleton<ItemData>.Instance.GetItem(eItemID.Metal, eItemQuality.B)));
        // the convert's gold is taken once
        Assert.Equal(gold - metal.GetGoldAmountForConvert(), Gold);

        // with only 2 left a second convert changes nothing
        TestGame.Run("click ConvertItem.OnClick_Convert");
        Assert.Equal(2, InventoryManager.Instance.GetItemCount(metal));
        AssertNoErrors();
    }

    [Theory]
    [InlineData(eItemID.Sword, eItemQuality.C, 5, eItemQuality.B)]
    [InlineData(eItemID.RareRune1, eItemQuality.B, 10, eItemQuality.A)]
    public void Promote_LiftsAFullyReinforcedItemToTheNextQuality_ForGold(eItemID id, eItemQuality quality, int maxLevel, eItemQuality next)
    {
        // the item is given already at its quality's top level, 5 for C and 10 for B
        ItemInfo item = Give(id, quality, maxLevel);
        SetGold(50000);
        Tap(item, "click DetailItemInfo.OnClick_Promote\nseconds 1");
        long gold = Gold, cost = item.GetPromotionGoldAmount();
        TestGame.Run("click ItemPromotion.OnClick_Promotion");
        Assert.Equal(gold - cost, Gold);
        TestGame.Run("seconds 2");
        // it keeps its id, moves to the next quality and restarts at level 0
        Assert.Equal((id, next, 0), (item.itemID, item.itemQuality, item.reinforceLevel));
        AssertNoErrors();
    }

    [Fact]
    public void Synthesize_UsesAMatchingItemAsMaterial_ToLiftTheItem()
    {
        // the sword to lift, at C +5
        ItemInfo sword = Give(eItemID.Sword, eItemQuality.C, 5);
        Give(eItemID.Sword, eItemQuality.C, 4);
        ItemInfo material = Give(eItemID.AssassinSword, eItemQuality.C, 5);
        Tap(sword, "click DetailItemInfo.OnClick_Synthesis\nseconds 1\nclick ItemSynthesis.OnClick_SelectMaterial\nseconds 1");
        // of the other two, only the assassin sword at the sword's level 5 is offered as material;
        // the +4 sword is not
        Assert.Equal(new[] { material }, UnityPlayer.FindActive<SynthesisItemSelect>().grid.GetComponentsInChildren<Item>().Select(i => i.GetItem()));
        // the only offered material, at index 0, is chosen before synthesising
        TestGame.Run("click SynthesisItemSelect.OnClick_Select 0\nseconds 1\nclick ItemSynthesis.OnClick_Synthesis\nseconds 2");
        Assert.Equal(eItemQuality.B, sword.itemQuality);
        Assert.DoesNotContain(material, Bag);
        // the +4 sword was not consumed
        Assert.Contains(Bag, i => i.itemID == eItemID.Sword && i.reinforceLevel == 4);
        AssertNoErrors();
    }

    [Fact]
    public void Sell_ALockedItemIsRefused_AnUnlockedOnePaysGold()
    {
        ItemInfo sword = Give(eItemID.Sword, eItemQuality.B, 2);
        // the item is locked first, then the first button opens the sell popup
        Tap(sword, "click DetailItemInfo.OnClick_ItemLock\nclick DetailItemInfo.OnClick_Button1\nseconds 1");
        long gold = Gold;
        TestGame.Run("click SingleItemSell.OnClick_Sell");
        Assert.True(sword.itemLock);
        Assert.Contains(sword, Bag);
        // the locked sword stays locked and in the bag, and no gold is paid
        Assert.Equal(gold, Gold);

        // the sell popup is closed, the lock is toggled off and the sell popup opened again
        TestGame.Run("seconds 1\nclick SingleItemSell.OnClick_Close\nseconds 1\nclick DetailItemInfo.OnClick_ItemLock\nclick DetailItemInfo.OnClick_Button1\nseconds 1");
        gold = Gold;
        TestGame.Run("click SingleItemSell.OnClick_Sell");
        Assert.DoesNotContain(sword, Bag);
        // the expected payout for this B +2 sword works out to 120 gold
        Assert.Equal(gold + 20 * 2 * 3, Gold);
        AssertNoErrors();
    }

    [Fact]
    public void RandomBox_SendsItsItemByMail_AndTheMailPutsItInTheBag()
    {
        ItemInfo prize = Singleton<ItemData>.Instance.GetItem(eItemID.Bow, eItemQuality.A);
        // the random box popup is opened directly with its prize
        MessageBoxManager.Instance.Show(InventoryUI.Instance, eMessageBoxType.RandomBoxOpen, prize);
        // Get sends the prize by mail; taking the mail puts it in the bag
        TestGame.Run("seconds 2\nclick RandomBoxOpen.OnClick_Get\nseconds 1\nclick UIManager.OnClick_Mail\nseconds 1\nclick MailBoxItem.OnClick_Get\nseconds 1");
        Assert.Single(Bag, i => i.itemID == eItemID.Bow && i.itemQuality == eItemQuality.A);
        AssertNoErrors();
    }

    // a mail whose second bow finds the bag full keeps only that bow: taking it again does not give the first bow twice
    [Fact]
    public void AMailThatFillsTheBag_KeepsOnlyWhatItCouldNotGive()
    {
        // seven slots a row
        int slots = InventoryManager.Instance.GetTotalRowCount() * 7;
        // the bag is filled to one free slot
        for (int i = 0; i < slots - 1; i++) Give(eItemID.Sword);
        MailInfo mail = new MailInfo { title = "선물" };
        // two separate entries of one bow each
        for (int i = 0; i < 2; i++) mail.assetList.Add(new AssetInfoClass { assetType = eAssetType.Item, itemID = eItemID.Bow, itemQuility = eItemQuality.A, amount = 1 });
        Singleton<DataManager>.Instance.userData.AddMail(mail);
        TestGame.Run("click UIManager.OnClick_Mail\nseconds 1\nclick MailBoxItem.OnClick_Get\nseconds 1");
        // only the first bow fits
        Assert.Single(Bag, i => i.itemID == eItemID.Bow);

        // one slot freed, so the mail's remaining bow now fits
        InventoryManager.Instance.RemoveItem(Bag.First(i => i.itemID == eItemID.Sword));
        TestGame.Run("click MailBoxItem.OnClick_Get\nseconds 1");
        Assert.Equal(2, Bag.Count(i => i.itemID == eItemID.Bow));
        // the mail is gone once it holds nothing more
        Assert.DoesNotContain(mail, Singleton<DataManager>.Instance.userData.GetMailList());
        AssertNoErrors();
    }

    [Fact]
    public void Rune_EquipsIntoARuneSlot_AndItsStatsShowInTheRuneStatInfo()
    {
        ItemInfo rune = Give(eItemID.RareRune1, eItemQuality.B);
        // a rune's second button puts it into a rune slot instead of on a hero
        Tap(rune, "click DetailItemInfo.OnClick_Button2");
        Assert.DoesNotContain(rune, Bag);
        List<ItemInfo> worn = Singleton<DataManager>.Instance.userData.userRuneInventoryData.GetItemList();
        Assert.Single(worn, r => r.itemID == eItemID.RareRune1);
        string stats = TestGame.Run("click InventoryUI.OnClick_RuneStatInfo\nseconds 1\nshow RuneStatInfo");
        // the rune stat info lists the rune's bonus
        Assert.Contains("+22", stats);

        // the rune stat info is closed before the worn rune is tapped
        TestGame.Run("click MessageBoxManager.OnClick_Close\nseconds 1");
        // tapping the worn rune and its second button takes it off again
        Tap(worn.Single(), "click DetailItemInfo.OnClick_Button2");
        Assert.Empty(worn);
        Assert.Single(Bag, r => r.itemID == eItemID.RareRune1);
        AssertNoErrors();
    }

    [Fact]
    public void Storage_TakesAPotionFromTheMail_AndTheWorldMapStorageGivesItBack()
    {
        MailInfo mail = new MailInfo { title = "potion" };
        // a defence potion, two of them, sent by mail
        mail.assetList.Add(new AssetInfoClass { assetType = eAssetType.Item, itemID = eItemID.PortionDefence, itemQuility = eItemQuality.B, amount = 2 });
        Singleton<DataManager>.Instance.userData.AddMail(mail);
        // taking the mail sends the potion to storage, not the bag; the popup that follows is
        // closed
        TestGame.Run("click UIManager.OnClick_Mail\nseconds 1\nclick MailBoxItem.OnClick_Get\nseconds 1\nclick MessageBoxManager.OnClick_Close\nseconds 1");
        ItemInfo potion = StorageManager.Instance.GetItemList().Single(i => i.itemID == eItemID.PortionDefence);
        Assert.Equal(2, potion.count);
        Assert.DoesNotContain(Bag, i => i.itemID == eItemID.PortionDefence);

        string storage = TestGame.Run("click MainMenu.OnClick_WorldMap\nclick WorldMapUI.OnClick_OpenStorage\nshow StorageUI");
        // the storage shows its entry count over 28
        Assert.Contains("itemCountLabel: " + StorageManager.Instance.GetItemList().Count + "/28", storage);
        Assert.Contains("title: " + potion.GetItemName(), Tap(potion, "show DetailItemInfo"));
        // the second button and its confirm give the potion back out of storage
        TestGame.Run("click DetailItemInfo.OnClick_Button2\nseconds 1\nclick SimpleConfirm.OnClick_Confirm\nseconds 1\nclick MainMenu.OnClick_Inventory");
        Assert.DoesNotContain(potion, StorageManager.Instance.GetItemList());
        AssertNoErrors();
    }

    // the bag's rules: what stacks with what, up to 999 a stack; consuming takes from the last stack
    [Theory]
    [InlineData(eItemID.Metal, eItemQuality.C, 5, eItemQuality.C, 3, new[] { 8 })]
    [InlineData(eItemID.Metal, eItemQuality.C, 5, eItemQuality.B, 3, new[] { 5, 3 })]
    [InlineData(eItemID.Metal, eItemQuality.C, 990, eItemQuality.C, 10, new[] { 999, 1 })]
    [InlineData(eItemID.Sword, eItemQuality.C, 1, eItemQuality.C, 1, new[] { 1, 1 })]
    public void AddItem_StacksTheSameItemAndQuality_UpToTheStackLimit(eItemID id, eItemQuality q1, int n1, eItemQuality q2, int n2, int[] stacks)
    {
        Give(id, q1, count: n1);
        Give(id, q2, count: n2);
        // worked rows: 5 + 3 C metals make one stack of 8; C and B stay apart; 990 + 10 fill 999
        // with 1 left over; swords never stack
        Assert.Equal(stacks, Bag.Where(i => i.itemID == id).Select(i => i.count));
    }

    [Fact]
    public void ConsumeItem_TakesFromTheLastStack_AndRemovesItWhenEmpty()
    {
        // 1001 metals make stacks of 999 and 2; Give returns the last one
        ItemInfo metal = Give(eItemID.Metal, count: 1001);
        InventoryManager.Instance.ConsumeItem(metal, 3);
        // the 3 consumed take the 2 of the last stack, removing it, and 1 from the first, leaving
        // 998
        Assert.Equal(new[] { 998 }, Bag.Where(i => i.itemID == eItemID.Metal).Select(i => i.count));
        // the remaining stack's slot shows its new count
        Assert.Equal("998", Bag.Single(i => i.itemID == eItemID.Metal).itemSlot.count.text);
    }

    [Fact]
    public void FullBag_RefusesANewItem_UntilARowIsBoughtWithJewels()
    {
        int slots = InventoryManager.Instance.GetTotalRowCount() * 7;
        // every slot is filled
        for (int i = 0; i < slots; i++) Give(eItemID.Sword);
        Assert.True(InventoryManager.Instance.IsFullInventory());
        InventoryManager.Instance.AddItem(Singleton<ItemData>.Instance.GetItem(eItemID.Bow), 1);
        // the bow is refused: the count stays at the slot total and no bow is in the bag
        Assert.Equal(slots, Bag.Count);
        Assert.DoesNotContain(Bag, i => i.itemID == eItemID.Bow);

        // jewels for the row
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Jewel, 1000);
        long jewels = Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Jewel);
        // the row's price is read before buying
        long price = Singleton<DataManager>.Instance.userData.GetAmountForExpandInventorySlot();
        TestGame.Run("click InventoryUI.OnClick_Expand\nseconds 1\nclick NeedAssetQuestion.OnClick_Purchase\nseconds 1");
        Assert.Equal(jewels - price, Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Jewel));
        // one row adds seven slots
        Assert.Equal(slots + 7, InventoryManager.Instance.GetTotalRowCount() * 7);
        // the bow now fits, and its slot shows its icon
        Assert.Equal("item_bow", Give(eItemID.Bow).itemSlot.icon.spriteName);
        AssertNoErrors();
    }

    [Fact]
    public void Runes_FillBothRuneSlots_AndAThirdStaysInTheBag()
    {
        ItemInfo[] runes = { Give(eItemID.RareRune1, eItemQuality.B), Give(eItemID.RareRune2, eItemQuality.B), Give(eItemID.RareRune1, eItemQuality.A) };
        // each rune is tapped and put on with the second button
        foreach (ItemInfo rune in runes) Tap(rune, "click DetailItemInfo.OnClick_Button2\nseconds 1");
        // two runes take the two rune slots; the third is left in the bag
        Assert.Equal(2, Singleton<DataManager>.Instance.userData.userRuneInventoryData.GetItemList().Count);
        Assert.Contains(runes[2], Bag);
        // every rune slot in the grid is filled
        Assert.All(UnityPlayer.FindActive<RuneInventoryManager>().grid.GetComponentsInChildren<RuneSlot>(), slot => Assert.False(slot.IsEmpty()));
    }

    // reinforcing opens only below the quality's top level; without the gold nothing is paid or raised
    [Theory]
    [InlineData(eItemQuality.C, 4, true)]
    [InlineData(eItemQuality.C, 5, false)]
    [InlineData(eItemQuality.B, 10, false)]
    [InlineData(eItemQuality.S, 19, true)]
    [InlineData(eItemQuality.S, 20, false)]
    public void Reinforce_OpensOnlyBelowTheQualitysTopLevel(eItemQuality quality, int level, bool opens)
    {
        // the top levels these rows use are 5 for C, 10 for B and 20 for S
        ItemInfo sword = Give(eItemID.Sword, quality, level);
        Tap(sword, "click DetailItemInfo.OnClick_Reinforce\nseconds 1");
        // the reinforce popup opens only below the top level
        Assert.Equal(opens, UnityPlayer.FindActive<ItemReinforce>() != null);
        // opening or not, the level is unchanged
        Assert.Equal(level, sword.reinforceLevel);
    }

    [Fact]
    public void Reinforce_WithoutEnoughGold_AsksForGold_AndKeepsTheLevel()
    {
        ItemInfo sword = Give(eItemID.Sword, eItemQuality.A, 3);
        Tap(sword, "click DetailItemInfo.OnClick_Reinforce\nseconds 1");
        // the gold is set one short of the cost after the popup opens
        SetGold(sword.GetReinforceGoldAmount() - 1);
        TestGame.Run("click ItemReinforce.OnClick_Reinforce");
        // nothing is taken on the click
        Assert.Equal(sword.GetReinforceGoldAmount() - 1, Gold);
        TestGame.Run("seconds 3");
        // three seconds later the not-enough-asset popup is showing
        Assert.NotNull(UnityPlayer.FindActive<NotEnoughAssetConfirm>());
        // the level is unchanged
        Assert.Equal(3, sword.reinforceLevel);
    }

    [Fact]
    public void SavedItems_ComeBackOnTheNextStart_WithTheirQualityLevelCountAndLock()
    {
        ItemInfo sword = Give(eItemID.AssassinSword, eItemQuality.A, 7);
        // the lock is set directly on the bag's item before saving
        sword.itemLock = true;
        Give(eItemID.Flower, eItemQuality.B, count: 12);
        // a save is forced, then the run waits until the save counts as finished, with 10 as
        // RunUntil's limit
        Singleton<DataManager>.Instance.ForceSaveData();
        TestGame.RunUntil(() => Singleton<DataManager>.Instance.userData.IsFinishedSave(), 10);

        // the game is started again over the saved data
        TestGame.StartGame();
        TestGame.Run("seconds 1");
        ItemInfo loaded = Bag.Single(i => i.itemID == eItemID.AssassinSword);
        // the sword comes back with its quality, level and lock
        Assert.Equal((eItemQuality.A, 7, true), (loaded.itemQuality, loaded.reinforceLevel, loaded.itemLock));
        Assert.Equal(12, Bag.Single(i => i.itemID == eItemID.Flower).count);
        // the reloaded item's slot shows its icon
        Assert.Equal("item_assassin_sword", loaded.itemSlot.icon.spriteName);
    }
}
