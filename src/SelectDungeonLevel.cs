/*
 * Lets the player pick a dungeon level between 1 and the highest cleared level before entering.
 * Show starts at the highest level, and every change goes through SetLevel, which clamps the
 * level, rewrites the reward text and enables or disables the step buttons. Entering requires a
 * dungeon ticket. Entering and going back both hide this view and restore the PvP menu's top bar
 * and first tab.
 */
using UnityEngine;
using Server20;

// 던전 입장 전 레벨 선택 화면 (PvP 메뉴의 던전 탭 안)
public class SelectDungeonLevel : MonoBehaviour
{
    public UISprite icon;
    public UILabel title;
    public UILabel level;
    public UILabel reward;
    public UIButton levelDownButton;
    public UIButton levelUpButton;
    public UILabel enterLabel;
    public UILabel backLabel;

    private DungeonInfo dungeon;
    private int selectedLevel;

    public void Show(DungeonInfo dungeon)
    {
        this.dungeon = dungeon;
        gameObject.SetActive(true);

        icon.atlas = dungeon.GetAtlas();
        icon.spriteName = dungeon.GetIcon();
        title.text = dungeon.GetName();
        enterLabel.text = Locale.Text("입장");
        backLabel.text = Locale.Text("뒤로");

        SetLevel(GetMaxLevel());
    }

    public void SetHide()
    {
        gameObject.SetActive(false);
    }

    private int GetMaxLevel()
    {
        // Never below 1, so a maxClearLevel of 0 still offers level 1.
        return Mathf.Clamp(dungeon.maxClearLevel, 1, int.MaxValue);
    }

    private void SetLevel(int newLevel)
    {
        // Out-of-range requests are pulled back; with a maximum of 5, asking for 6 keeps level 5.
        selectedLevel = Mathf.Clamp(newLevel, 1, GetMaxLevel());

        level.text = string.Format("{0} {1}", Locale.Text("레벨"), selectedLevel);

        ItemInfo itemB = dungeon.GetDropItem(eItemQuality.B);
        ItemInfo itemA = dungeon.GetDropItem(eItemQuality.A);
        ItemInfo itemS = dungeon.GetDropItem(eItemQuality.S);

        // B drops show only a count; A and S rates are scaled by 100 and shown with one decimal,
        // so a rate of 0.125 prints 12.5%.
        reward.text = string.Format("{0}:\r\n{1} x{2}\r\n{3} x{4} ({5}%)\r\n{6} x{7} ({8}%)",
            Locale.Text("획득 가능 보상"),
            itemB.GetItemName(), dungeon.GetDropCount(eItemQuality.B, selectedLevel),
            itemA.GetItemName(), dungeon.GetDropCount(eItemQuality.A, selectedLevel), (dungeon.GetDropRate(eItemQuality.A, selectedLevel) * 100f).ToDecimalPointFormat(1),
            itemS.GetItemName(), dungeon.GetDropCount(eItemQuality.S, selectedLevel), (dungeon.GetDropRate(eItemQuality.S, selectedLevel) * 100f).ToDecimalPointFormat(1));

        levelDownButton.isEnabled = selectedLevel > 1;
        levelUpButton.isEnabled = selectedLevel < GetMaxLevel();
    }

    public int GetSelectedLevel()
    {
        return selectedLevel;
    }

    // button click
    public void OnClick_LevelDown()
    {
        SoundManager.PlayButtonClick();
        SetLevel(selectedLevel - 1);
    }

    // button click
    public void OnClick_LevelUp()
    {
        SoundManager.PlayButtonClick();
        SetLevel(selectedLevel + 1);
    }

    // button click
    public void OnClick_Enter()
    {
        SoundManager.PlayButtonClick();

        // Only checks that at least one ticket is held; nothing is deducted in this class.
        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.DungeonTicket, 1))
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("던전 입장권이 부족합니다."), string.Empty);
            return;
        }

        // Back runs before StartDungeon, so this view is hidden and the PvP menu is reset first.
        Back();
        SingletonMono_Destroyable<GameManager>.Instance.StartDungeon(dungeon, selectedLevel);
    }

    // button click
    public void OnClick_Back()
    {
        SoundManager.PlayButtonClick();
        Back();
    }

    private void Back()
    {
        SetHide();
        SingletonMono_Destroyable<PvPUI>.Instance.top.SetActive(true);
        SingletonMono_Destroyable<PvPUI>.Instance.ShowTab(0);
    }
}
