// The battle's part of the Game scene: what the scene holds for the stage battle and its DPS meter that no wiring rule fills.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildBattle(GameObject uiRoot)
    {
        // the DPS meter's three tabs, in eGameType order: stage, PvP, dungeon
        DPSUI dps = HeroUI.Instance.dpsUI;
        dps.tabItem = First(dps.tabItem, 3);
    }
}
