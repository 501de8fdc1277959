// The heroes part of the Game scene: what the hero tab, its windows, the hero popups and the hero list prefabs hold.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildHeroes(GameObject uiRoot)
    {
        // the hero tab: the hero list lies on its main screen and hides with it
        HeroUI heroUI = HeroUI.Instance;
        heroUI.grid.transform.SetParent(heroUI.main.transform);

        // a hero's info: four stats with their help icons, two tabs (skills, abilities), three reinforce buttons (+1, +10, +100)
        HeroInfoUI info = heroUI.heroInfoUI;
        info.statValue = First(info.statValue, 4);
        info.abilityIcon = First(info.abilityIcon, 4);
        info.tabSprite = First(info.tabSprite, 2);
        info.tabButton = First(info.tabButton, 2);
        info.tabLabel = First(info.tabLabel, 2);
        info.reinforceButton = First(info.reinforceButton, 3);
        info.reinforceButtonLabel = First(info.reinforceButtonLabel, 3);
        info.reinforceAmount = First(info.reinforceAmount, 3);

        // the team screen: the nine positions (A..I) and the hero list lie on its main screen; the positions belong to it
        TeamManagementUI team = heroUI.teamManagementUI;
        Position position = Position.Instance;
        position.transform.SetParent(team.main.transform);
        UnityEngine.Object.Destroy(position.teamUI.gameObject);
        position.teamUI = team;
        position.positionItem = First(position.positionItem, 9);
        foreach (PositionItem item in position.positionItem)
        {
            item.activeBorder.gameObject.SetActive(false);   // it blinks only while a hero is being placed
            item.jobIcon.transform.SetParent(item.jobContainer.transform);
        }
        TeamManagementHeroList.Instance.transform.SetParent(team.main.transform);

        // the popups
        Transform messageBox = uiRoot.transform.Find("MessageBox");

        // the hero list: eight base stats, four armour icons (fabric, leather, chain, plate); AllHeroList.Instance is the one in
        // its box, found while the box is shown (a hidden one is not found, and a new empty list would stand in)
        GameObject allHeroBox = messageBox.Find("AllHeroList").gameObject;
        AllHeroList allHeroList = allHeroBox.GetComponent<AllHeroList>();
        allHeroList.statType = First(allHeroList.statType, 8);
        allHeroList.statValue = First(allHeroList.statValue, 8);
        allHeroList.heroArmorIcon = First(allHeroList.heroArmorIcon, 4);
        allHeroBox.SetActive(true);
        _ = AllHeroList.Instance;
        allHeroBox.SetActive(false);

        // level-up power: the level now and next, three materials
        HeroLevelPowerUp levelPowerUp = messageBox.Find("HeroLevelPowerUp").GetComponent<HeroLevelPowerUp>();
        levelPowerUp.level = First(levelPowerUp.level, 2);
        levelPowerUp.item = First(levelPowerUp.item, 3);
        levelPowerUp.needAmount = First(levelPowerUp.needAmount, 3);

        // promotion: the hero before and after, the four grade steps, the two skills it brings, three materials (gold, essence, material)
        HeroPromotion promotion = messageBox.Find("HeroPromotion").GetComponent<HeroPromotion>();
        promotion.heroPortrait = First(promotion.heroPortrait, 2);
        promotion.heroStartGrid = First(promotion.heroStartGrid, 2);
        promotion.uprgradeInfo = First(promotion.uprgradeInfo, 4);
        promotion.selectFrame = First(promotion.selectFrame, 4);
        promotion.skillIcon = First(promotion.skillIcon, 2);
        promotion.materialItem = First(promotion.materialItem, 3);
        promotion.materialAmount = First(promotion.materialAmount, 3);
        HeroPromotionProgress progress = messageBox.Find("HeroPromotionProgress").GetComponent<HeroPromotionProgress>();
        progress.icon = First(progress.icon, 2);
        progress.grid = First(progress.grid, 2);

        // reset: two tabs (reinforce level, skill levels), the asset returned and the item needed
        HeroReset reset = messageBox.Find("HeroReset").GetComponent<HeroReset>();
        reset.tabLabel = First(reset.tabLabel, 2);
        reset.tabBorder = First(reset.tabBorder, 2);
        reset.assetLabel = First(reset.assetLabel, 2);
        reset.assetIcon = First(reset.assetIcon, 2);
        reset.assetAmount = First(reset.assetAmount, 2);

        // the hero list items: four stats, three level-up buttons (+1, +10, +100)
        UnityPlayer.PrefabBuilders["Prefabs/UI/HeroItem"] = go =>
        {
            HeroItem item = go.AddComponent<HeroItem>();
            item.statLabel = First(item.statLabel, 4);
            item.abilityIcon = First(item.abilityIcon, 4);
            item.button = First(item.button, 3);
            item.amount = First(item.amount, 3);
            item.buttonLabel = First(item.buttonLabel, 3);
        };
        // a grade's star
        UnityPlayer.PrefabBuilders["Prefabs/UI/StarItem"] = go => go.AddComponent<UISprite>();
        UnityPlayer.PrefabBuilders["Prefabs/UI/HeroShopItem"] = go =>
        {
            HeroShopItem item = go.AddComponent<HeroShopItem>();
            item.statLabel = First(item.statLabel, 4);
        };
    }
}
