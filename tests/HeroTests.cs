using System;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

// The heroes: the hero list, a hero's info, level up, reinforce, auto level up, promotion, reset, purchase, positions, skills.
// One game is started for the class (a new player past the prologue); each test gives itself what it spends.
public class HeroTests : IClassFixture<HeroTests.Game>
{
    public class Game
    {
        public Game()
        {
            TestGame.NewWorld();
            TestGame.StartGame();
            for (int i = 0; i < 20 && !Data.userData.IsFinishedShowPrologue(); i++)
                TestGame.Run("seconds 5\nclick Prologue.OnClick_Dialog\nclick Prologue.OnClick_Dialog");
            TestGame.RunUntil(() => Data.userData.IsFinishedShowPrologue(), 60);
        }
    }

    static DataManager Data => Singleton<DataManager>.Instance;

    // the hero tab opened anew, with no popup left open
    static void OpenHeroTab()
    {
        while (MessageBoxManager.Instance.IsActiveMessageBox()) TestGame.Run("seconds 1\nclick MessageBoxManager.OnClick_Close");
        TestGame.Run("click MainMenu.OnClick_WorldMap\nclick MainMenu.OnClick_Hero");
    }

    // a hero's info, from its item in the hero list: the first tap selects it, the second opens it
    static UserCharacterInfo OpenFirstHeroInfo()
    {
        OpenHeroTab();
        TestGame.Run("click HeroItem.OnClick_Item\nclick HeroItem.OnClick_Item");
        return HeroUI.Instance.GetSelectedHero();
    }

    static void SetAsset(eAssetType asset, long amount) => Data.UpdateAsset(asset, amount - Data.GetAssetAmount(asset));

    static void SetItemCount(eItemID id, eItemQuality quality, int count)
    {
        ItemInfo item = Singleton<ItemData>.Instance.GetItem(id);
        item.itemQuality = quality;
        int have = InventoryManager.Instance.GetItemCount(item);
        if (have > count) InventoryManager.Instance.ConsumeItem(item, have - count);
        else if (have < count) InventoryManager.Instance.AddItem(item, count - have);
    }

    static T Active<T>() where T : Component => UnityPlayer.FindActive<T>();

    [Fact]
    public void Probe()
    {
        OpenHeroTab();
        var h = HeroUI.Instance;
        string s = $"main {h.main.activeInHierarchy} grid {h.grid.transform.childCount} parent {h.grid.transform.parent.name} root {h.transform.parent?.name} active {h.gameObject.activeInHierarchy}";
        Assert.Fail(s + "\n" + string.Join("\n", UnityPlayer.Errors.Select(e => e.Message + e.StackTrace).Distinct().Take(5)));
    }
}
