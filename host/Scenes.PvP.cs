// The PvP part of the Game scene: how many tabs, PvP items and badges the PvP screens and their popups hold.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildPvP(GameObject uiRoot)
    {
        // the PvP screen: two tabs (dungeon, PvP); item 0 of the PvP list is hidden, then one a PvP type (Normal..ExpertDaily)
        PvPUI pvpUI = PvPUI.Instance;
        pvpUI.tabButton = First(pvpUI.tabButton, 2);
        pvpUI.tabLabel = First(pvpUI.tabLabel, 2);
        pvpUI.tabSprite = First(pvpUI.tabSprite, 2);
        pvpUI.pvp.pvpItem = First(pvpUI.pvp.pvpItem, 6);

        // the fight's result window: its three confirm buttons and the two win titles
        PvPInfoUI pvpInfoUI = UIManager.Instance.pvpInfoUI;
        pvpInfoUI.button = First(pvpInfoUI.button, 3);
        pvpInfoUI.pvpWinTitle = First(pvpInfoUI.pvpWinTitle, 2);

        // the popups: the ranking's four PvP tabs, the battle log's two tabs (attack, defence), the user info's four PvP badges
        Transform messageBox = uiRoot.transform.Find("MessageBox");
        Ranking ranking = messageBox.Find("Ranking").GetComponent<Ranking>();
        ranking.tabLabel = First(ranking.tabLabel, 4);
        ranking.tabBorder = First(ranking.tabBorder, 4);
        BattleLog battleLog = messageBox.Find("BattleLog").GetComponent<BattleLog>();
        battleLog.tabLabel = First(battleLog.tabLabel, 2);
        battleLog.tabBorder = First(battleLog.tabBorder, 2);
        ShowUserInfo userInfo = messageBox.Find("ShowUserInfo").GetComponent<ShowUserInfo>();
        userInfo.pvpInfo = First(userInfo.pvpInfo, 4);
    }
}
