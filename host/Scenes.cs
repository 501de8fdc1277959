// The scenes of the game, as the host builds them in place of Unity's scene files: each creates its root objects, and the
// few things the game looks up by name or path (the UI root's containers, the message boxes, the unit prefab's parts).
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        UnityPlayer.RegisterScene("Start", () =>
        {
            // the touch prompt shows once loading is over
            StartManager start = new GameObject("StartManager").AddComponent<StartManager>();
            start.touch.text = "Touch to Start";
            start.touch.gameObject.SetActive(false);
        });
        UnityPlayer.RegisterScene("Bridge", () => new GameObject("BridgeSceneManager").AddComponent<BridgeSceneManager>());
        UnityPlayer.RegisterScene("Game", BuildGame);
        UnityPlayer.PrefabBuilders["Prefabs/Unit/Unit"] = BuildUnit;
        // the bullet prefab: its sprite, animator and trail (its first child); each effect prefab is a bullet too
        UnityPlayer.PrefabBuilders["Prefabs/Bullet/Bullet"] = go =>
        {
            Child(go, "Trail");
            go.AddComponent<tk2dSprite>();
            go.AddComponent<tk2dSpriteAnimator>();
            go.AddComponent<Bullet>();
        };
        foreach (string effect in Enum.GetNames(typeof(eEffectType)))
            UnityPlayer.PrefabBuilders["Prefabs/Effect/" + effect] = go => go.AddComponent<Bullet>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static void BuildGame()
    {
        GameObject uiRoot = new GameObject("UI Root");
        Child(uiRoot, "PoolingContainer");
        UIManager ui = Child(uiRoot, "UIManager").AddComponent<UIManager>();

        // each message box: /UI Root/MessageBox/<eMessageBoxType> holding the popup of that name, hidden until shown;
        // its second child is the window the open/close animation scales
        GameObject messageBox = Child(uiRoot, "MessageBox");
        foreach (eMessageBoxType type in Enum.GetValues(typeof(eMessageBoxType)))
        {
            if (type == eMessageBoxType.None) continue;
            GameObject box = Child(messageBox, type.ToString());
            Child(box, "Back");
            Child(box, "Window");
            box.AddComponent<UIPanel>();
            Type popup = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == type.ToString() && typeof(MonoBehaviour).IsAssignableFrom(t));
            if (popup != null) box.AddComponent(popup);
            box.SetActive(false);
        }

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        UnityEngine.Object.Destroy(game.worldMapDungeonWindow.gameObject);
        game.worldMapDungeonWindow = messageBox.transform.Find("WorldMapDungeon").GetComponent<WorldMapDungeon>();

        // the battle's result windows show only when a battle ends
        ui.pvpInfoUI.gameObject.SetActive(false);
        ui.dungeonInfoUI.gameObject.SetActive(false);

        // the bag's first rows of slots and the rune slots are laid out in the scene
        for (int i = 0; i < 4 * 7; i++) Child(InventoryManager.Instance.grid.gameObject, "InventorySlot").AddComponent<InventorySlot>();
        for (int i = 0; i < 2; i++) Child(RuneInventoryManager.Instance.grid.gameObject, "RuneSlot").AddComponent<RuneSlot>();

        // the world map: one map (the files WorldMap/map0 and the like), its two base camps at the bottom left and top right
        WorldMap map = WorldMap.Instance;
        Child(map.bgObject, "map0");
        Child(map.baseCampContainer, "camp0").transform.position = new Vector3(80, 40, 0);
        Child(map.baseCampContainer, "camp1").transform.position = new Vector3(600, 560, 0);

        // a world-map battle's places: four teams of nine positions (three friends, then the player), and the enemies' three spots
        UnitManager units = UnitManager.Instance;
        for (int group = 0; group < 4; group++)
        {
            GameObject ally = Child(units.worldMapPositionAlly, "group" + group);
            for (int i = 0; i < 9; i++) Child(ally, "position" + i).transform.localPosition = new Vector3(-1 - i / 3, 0.8f * (1 - i % 3), 0);
            if (group < 3) Child(Child(units.worldMapPositionEnemy, "group" + group), "position0");
        }

        // the prologue's typing effect is on its text
        Prologue prologue = Prologue.Instance;
        UnityEngine.Object.Destroy(prologue.typeEffect.gameObject);
        prologue.typeEffect = prologue.text.gameObject.AddComponent<TypewriterEffect>();

        // the asset bar's two fixed items: jewels and gold
        AssetUI.Instance.defaultAsset = First(AssetUI.Instance.defaultAsset, 2);

        // the buff icons, one a kind
        BuffManager buffs = BuffManager.Instance;
        buffs.buffItem = First(buffs.buffItem, 3);
        for (int i = 0; i < 3; i++) buffs.buffItem[i].buffMenuType = (eBuffMenuType)(i + 1);

        // what each part of the game holds in the scene (host/Scenes.<Part>.cs)
        BuildBattle(uiRoot);
        BuildHeroes(uiRoot);
        BuildItems(uiRoot);
        BuildStore(uiRoot);
        BuildQuests(uiRoot);
        BuildPvP(uiRoot);
        BuildWorldMap(uiRoot);
        BuildSettings(uiRoot);

        // the menu screens, in eMainManu order
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.menuContent = new GameObject[]
        {
            WorldMap.Instance.worldMapUI.gameObject,
            HeroUI.Instance.gameObject, QuestUI.Instance.gameObject, InventoryUI.Instance.gameObject,
            ArtifactUI.Instance.gameObject, PvPUI.Instance.gameObject, StoreUI.Instance.gameObject,
        };
    }

    static partial void BuildBattle(GameObject uiRoot);
    static partial void BuildHeroes(GameObject uiRoot);
    static partial void BuildItems(GameObject uiRoot);
    static partial void BuildStore(GameObject uiRoot);
    static partial void BuildQuests(GameObject uiRoot);
    static partial void BuildPvP(GameObject uiRoot);
    static partial void BuildWorldMap(GameObject uiRoot);
    static partial void BuildSettings(GameObject uiRoot);

    // the first n of an inspector array that the scene holds n of
    static T[] First<T>(T[] array, int n) where T : Component
    {
        for (int i = n; i < array.Length; i++) UnityEngine.Object.Destroy(array[i].gameObject);
        return array.Take(n).ToArray();
    }

    // the first n of an inspector array of objects that the scene holds n of
    static GameObject[] First(GameObject[] array, int n)
    {
        for (int i = n; i < array.Length; i++) UnityEngine.Object.Destroy(array[i]);
        return array.Take(n).ToArray();
    }

    // the unit prefab: the parts Unit finds by name (its class is added by UnitManager)
    static void BuildUnit(GameObject unit)
    {
        GameObject model = Child(unit, "Model");
        GameObject character = Child(model, "Character");
        character.AddComponent<tk2dSprite>();
        character.AddComponent<tk2dSpriteAnimator>();
        Child(unit, "HPBarPos");
        Child(unit, "HeadEffectContainer");
        Child(unit, "BodyEffectContainer");
        Child(unit, "SelectRing").AddComponent<tk2dSprite>();
    }
}
