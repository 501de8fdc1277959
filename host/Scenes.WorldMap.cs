// The world-map part of the Game scene: the map's two cameras, the armies' arrows, its one menu (the storage), the
// world-map dungeon window's three tabs, potion slots and button rows, the dungeon menu's drop icons, and the dungeon
// result window's buttons and reward slots.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildWorldMap(GameObject uiRoot)
    {
        // the UI camera shows the map in pixels; the unit camera shows 50 pixels as one unit (units on the right half of
        // the 700-pixel map, x > 7, face left)
        WorldMap map = WorldMap.Instance;
        map.uiCamera.orthographicSize = Screen.height / 2f;
        map.unitCamera.orthographicSize = Screen.height / 2f / 50f;

        // an army on the map (mine, and each other player's): two arrows (right, left)
        map.myArmy.arrow = First(map.myArmy.arrow, 2);
        UnityPlayer.PrefabBuilders["Prefabs/UI/MapArmy"] = go =>
        {
            MapArmy army = go.AddComponent<MapArmy>();
            army.arrow = First(army.arrow, 2);
        };

        // the world map's menus, in eWorldMapMenu order: the storage
        map.worldMapUI.worldMapMenu = First(map.worldMapUI.worldMapMenu, 1);

        // the world-map dungeon window: three tabs (battle, monsters, rewards), three potion slots, three button rows
        // (start; reset; the time left)
        WorldMapDungeon dungeon = GameManager.Instance.worldMapDungeonWindow;
        dungeon.panel = First(dungeon.panel, 3);
        dungeon.grid = First(dungeon.grid, 3);
        dungeon.tabLabel = First(dungeon.tabLabel, 3);
        dungeon.tabBorder = First(dungeon.tabBorder, 3);
        dungeon.tabContent = First(dungeon.tabContent, 3);
        dungeon.SelectPotionItems = First(dungeon.SelectPotionItems, 3);
        dungeon.buttonsContainer = First(dungeon.buttonsContainer, 3);
        dungeon.buttons = First(dungeon.buttons, 3);
        dungeon.buttonLabels = First(dungeon.buttonLabels, 3);

        // a dungeon of the dungeon menu: its three drop icons (B, A, S)
        UnityPlayer.PrefabBuilders["Prefabs/UI/DungeonItem"] = go =>
        {
            DungeonItem item = go.AddComponent<DungeonItem>();
            item.dropIcon = First(item.dropIcon, 3);
        };

        // the dungeon result window: its two confirm buttons (win, lose) and three reward slots
        DungeonInfoUI result = UIManager.Instance.dungeonInfoUI;
        result.button = First(result.button, 2);
        result.rewardItem = First(result.rewardItem, 3);
    }
}
