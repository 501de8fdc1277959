/*
 * Fills a hero promotion dialog and carries out the cost side of the promotion. Show localizes the
 * labels and shows the hero's skills at list positions 3 and 4. It also shows the gold, essence
 * and material costs and the current grade, then builds the star rows a moment later.
 * OnClick_Process checks gold, essence and material in that order; when all suffice it spends them
 * and opens a HeroPromotionProgress message box, and the grade itself is not changed here. This
 * object listens to the boxes it opens: OnResult refreshes counts after an item shop box and
 * rebuilds the whole dialog after the progress box.
 */
using Server20;
using UnityEngine;

public class HeroPromotion : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UISprite[] heroPortrait;
    public UIGrid[] heroStartGrid;
    public UILabel[] uprgradeInfo;
    public UISprite[] skillIcon;
    public Item[] materialItem;
    public UILabel[] materialAmount;
    public UILabel info;
    public UILabel cancel;
    public UILabel ok;
    public UIButton okButton;
    public GameObject[] selectFrame;

    /// <summary>
    /// Hero being promoted. Show sets it and every later handler reads it, so Show must run first.
    /// </summary>
    UserCharacterInfo hero;

    /// <summary>
    /// Skills taken from the hero's full skill list at indices 3 and 4, kept for the two tooltip
    /// handlers.
    /// </summary>
    SkillData skill1;
    SkillData skill2;

    /// <summary>
    /// Item kinds the promotion consumes. Show fetches them from the hero, and OnClick_Process
    /// reuses them for the stock checks and consumption.
    /// </summary>
    ItemInfo essence = null;
    ItemInfo material = null;

    public void Show(UserCharacterInfo hero)
    {
        this.hero = hero;

        Util.SetTitleFont(title);
        title.text = Locale.Text("영웅 승급");

        uprgradeInfo[0].text = string.Format("{0}, {1}, {2}, {3} {4}",
            Util.GetStatName(eStatType.Attack, false), Util.GetStatName(eStatType.Stamina, true),
            Util.GetStatName(eStatType.Defence, true), Util.GetStatName(eStatType.MagicDefence, true),
            string.Format(Locale.Text("{0}배 증가"), 2));

        uprgradeInfo[1].text = string.Format("{0}, {1}, {2}, \r\n{3} {4}",
            Util.GetStatName(eStatType.Attack, false), Util.GetStatName(eStatType.Stamina, true),
            Util.GetStatName(eStatType.Defence, true), Util.GetStatName(eStatType.MagicDefence, true),
            string.Format(Locale.Text("{0}배 증가"), 4));

        uprgradeInfo[2].text = string.Format("{0}, {1}, {2}, {3} {4}",
            Util.GetStatName(eStatType.Attack, false), Util.GetStatName(eStatType.Stamina, true),
            Util.GetStatName(eStatType.Defence, true), Util.GetStatName(eStatType.MagicDefence, true),
            string.Format(Locale.Text("{0}배 증가"), 6));

        uprgradeInfo[3].text = string.Format("{0}, {1}, {2}, \r\n{3} {4}",
            Util.GetStatName(eStatType.Attack, false), Util.GetStatName(eStatType.Stamina, true),
            Util.GetStatName(eStatType.Defence, true), Util.GetStatName(eStatType.MagicDefence, true),
            string.Format(Locale.Text("{0}배 증가"), 8));

        info.text = Locale.Text("영웅 승급 후 강화 레벨은 그대로 유지됩니다.");
        cancel.text = Locale.Text("취소");
        ok.text = Locale.Text("승급");

        heroPortrait[0].spriteName = hero.GetPortrait();
        heroPortrait[1].spriteName = hero.GetPortrait();

        // Assumes the skill list has at least five entries and that entries 3 and 4 are SkillData;
        // otherwise the indexing or cast throws.
        skill1 = (SkillData)hero.GetAllSkillList()[3];
        skillIcon[0].atlas = skill1.GetAtlas();
        skillIcon[0].spriteName = skill1.GetIcon();
        skill2 = (SkillData)hero.GetAllSkillList()[4];
        skillIcon[1].atlas = skill2.GetAtlas();
        skillIcon[1].spriteName = skill2.GetIcon();

        // Slot 0 shows the gold cost. Slots 1 and 2 show the essence and material items, and
        // UpdateInfo fills their owned and needed counts.
        materialItem[0].SetAsset(eAssetType.Gold);
        materialAmount[0].text = hero.GetPromotionAmount().ToNumberFormat();

        essence = hero.GetUpgradeEssence();
        materialItem[1].SetItem(essence, false, false, true, false, false);

        material = hero.GetUpgradeMaterial();
        materialItem[2].SetItem(material, false, false, true, false, false);

        // All grade frames are hidden first. Below max grade, the frame at index grade minus one
        // is shown, so a grade 2 hero highlights selectFrame[1].
        for (var i = 0; i < selectFrame.Length; ++i)
        {
            selectFrame[i].SetActive(false);
        }

        if (!hero.IsHeroMaxGrade())
        {
            selectFrame[hero.GetGrade() - 1].SetActive(true);
            okButton.isEnabled = true;
        }

        UpdateInfo();

        // Old stars are cleared now and AddStar creates the new ones 0.1 seconds later; the quest
        // arrow follows after 0.5 seconds.
        Util.DestroyChild(heroStartGrid[0].gameObject, true);
        Util.DestroyChild(heroStartGrid[1].gameObject, true);
        Invoke("AddStar", 0.1f);

        Invoke("ShowQuestArrow", 0.5f);
    }

    /// <summary>
    /// Points the selection arrow at the promote button only while the current mission is the hero
    /// promotion mission.
    /// </summary>
    void ShowQuestArrow()
    {
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPromote)
        {
            SelectArrow.Instance.DoShow(okButton.gameObject, 3000);
        }
    }

    /// <summary>
    /// Each item widget gets the owned count from the inventory, and each label shows the count the
    /// hero needs as x followed by the number.
    /// </summary>
    void UpdateInfo()
    {
        materialItem[1].SetItemCount(InventoryManager.Instance.GetItemCount(materialItem[1].GetItem()));
        materialItem[2].SetItemCount(InventoryManager.Instance.GetItemCount(materialItem[2].GetItem()));
        materialAmount[1].text = string.Format("x{0}", hero.GetUpgradeEssenceCount());
        materialAmount[2].text = string.Format("x{0}", hero.GetUpgradeMaterialCount());
    }

    /// <summary>
    /// The first grid gets one star per current grade and the second grid one more, so a grade 3
    /// hero shows 3 and 4 stars. Both grids are repositioned after all stars are added.
    /// </summary>
    void AddStar()
    {
        for (var i = 0; i < hero.GetGrade(); ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StarItem");
            go.transform.SetParent(heroStartGrid[0].transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            var uiSprite = go.GetComponent<UISprite>();
            uiSprite.width = 15;
            uiSprite.height = 15;
            uiSprite.depth = 12;
        }

        for (var i = 0; i < (hero.GetGrade() + 1); ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StarItem");
            go.transform.SetParent(heroStartGrid[1].transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            var uiSprite = go.GetComponent<UISprite>();
            uiSprite.width = 15;
            uiSprite.height = 15;
            uiSprite.depth = 12;
        }

        heroStartGrid[0].Reposition();
        heroStartGrid[1].Reposition();
    }

    public void OnClick_Skill1()
    {
        SoundManager.PlayButtonClick();
        ToolTip.Instance.ShowWindowToolTip(skillIcon[0].gameObject, skill1.GetSkillName(), skill1.GetToolTipSkillDescription(0), ePosDirection.Auto, -0.3f, 0f);
    }

    public void OnClick_Skill2()
    {
        SoundManager.PlayButtonClick();
        ToolTip.Instance.ShowWindowToolTip(skillIcon[1].gameObject, skill2.GetSkillName(), skill2.GetToolTipSkillDescription(0), ePosDirection.Auto, -0.3f, 0f);
    }

    /// <summary>
    /// Gold slot: closes the current message box with Close, then after 0.5 seconds opens the store
    /// menu on tab 3.
    /// </summary>
    public void OnClick_ItemPurchase1()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Close);
        Invoke("GoToStore", 0.5f);
    }

    void GoToStore()
    {
        MainMenu.Instance.ShowMenu(eMainManu.Store, false);
        StoreUI.Instance.ShowTab(3);
    }

    /// <summary>
    /// Opens an item shop box for the essence with this object as listener, so OnResult refreshes
    /// the counts when the box closes.
    /// </summary>
    public void OnClick_ItemPurchase2()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemShop, materialItem[1].GetItem());
    }

    public void OnClick_ItemPurchase3()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemShop, materialItem[2].GetItem());
    }

    /// <summary>
    /// The checks stop at the first shortfall and open a confirm box for it. Gold, essence and
    /// material are spent only when all three suffice. The ok button is then disabled before the
    /// progress box opens, so it cannot be pressed again while that box is up.
    /// </summary>
    public void OnClick_Process()
    {
        SoundManager.PlayButtonClick();

        if (!DataManager.Instance.IsEnoughAsset(eAssetType.Gold, hero.GetPromotionAmount()))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.Gold, hero.GetPromotionAmount(), true);
        }
        else if (!InventoryManager.Instance.IsEnoughItem(essence, hero.GetUpgradeEssenceCount()))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, essence, hero.GetUpgradeEssenceCount());
        }
        else if (!InventoryManager.Instance.IsEnoughItem(material, hero.GetUpgradeMaterialCount()))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, material, hero.GetUpgradeMaterialCount());
        }
        else
        {
            DataManager.Instance.UpdateAsset(eAssetType.Gold, -hero.GetPromotionAmount());
            InventoryManager.Instance.ConsumeItem(essence, hero.GetUpgradeEssenceCount());
            InventoryManager.Instance.ConsumeItem(material, hero.GetUpgradeMaterialCount());

            okButton.isEnabled = false;
            MessageBoxManager.Instance.Show(this, eMessageBoxType.HeroPromotionProgress, hero);
        }
    }

    void ShowProgress()
    {
        MessageBoxManager.Instance.Show(this, eMessageBoxType.HeroPromotionProgress, hero);
    }

    /// <summary>
    /// After the progress box closes, Show runs again so the portraits, costs, frames and stars
    /// match the hero's current grade. The button is re-enabled only below max grade.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.ItemShop)
        {
            UpdateInfo();
        }
        else if (messageBoxType == eMessageBoxType.HeroPromotionProgress)
        {
            Show(hero);

            if (!hero.IsHeroMaxGrade())
            {
                okButton.isEnabled = true;
            }
        }
    }
}
