using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests
{
    readonly ITestOutputHelper output;
    public BattleTests(ITestOutputHelper output) { this.output = output; }

    static void FinishPrologue()
    {
        for (int i = 0; i < 10 && !Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue(); i++)
            TestGame.Run("click Prologue.OnClick_Dialog\nclick Prologue.OnClick_Dialog\nseconds 10");
    }

    [Fact]
    public void Scratch()
    {
        TestGame.NewWorld();
        TestGame.StartGame();
        FinishPrologue();
        TestGame.Run("seconds 5");
        var dict = (System.Collections.IDictionary)typeof(DPSManager).GetField("stageDPSDict", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(DPSManager.Instance);
        var items = (System.Collections.IList)typeof(DPSUI).GetField("dpsItemList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(HeroUI.Instance.dpsUI);
        var heroes = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList();
        output.WriteLine($"dict {dict.Count} items {items.Count} heroes {heroes.Count}");
        foreach (UserCharacterInfo h in dict.Keys) output.WriteLine($"key {h.unitID} {heroes.Contains(h)}");
        output.WriteLine(string.Join("\n", UnityPlayer.Errors.Select(e => e.Message + e.StackTrace).Distinct().Take(3)));
    }
}
