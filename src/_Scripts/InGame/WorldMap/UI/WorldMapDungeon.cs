using System;
using System.Collections.Generic;
using UnityEngine;
using Server20;

/// <summary>
/// Dungeon entry window with three tabs: party selection, monster list and reward list. It also
/// holds up to SelectPotionItems.Length buff potions and starts the battle request. It receives
/// server results through iWWWResult and message box results through iMessageBox, using two
/// OnResult overloads.
/// </summary>
public class WorldMapDungeon : MonoBehaviour, iWWWResult, iMessageBox
{
    /// <summary>
    /// One scroll panel per tab, indexed like tabContent and grid (0 party, 1 monsters, 2 rewards).
    /// ResetView moves and clips the panel at currentTabIndex.
    /// </summary>
    public UIPanel[] panel;
    public UIGrid[] grid;
    public UILabel title;
    public UILabel[] tabLabel;
    public UISprite[] tabBorder;
    public GameObject[] tabContent;
    public UILabel info;
    public UIButton closeButton;
    public UILabel buffInfo;
    public UILabel autoSelectButtonLabel;
    public UILabel emptyAllButtonLabel;
    public UIButton emptyAllButton;
    /// <summary>
    /// Potion slots. Their order sets the fill order for auto selection and the order in which
    /// potions are consumed at battle start.
    /// </summary>
    public SelectPotionItem[] SelectPotionItems;
    /// <summary>
    /// Index 0 holds the start button, shown when the dungeon can be entered. Indices 1 and 2 hold
    /// the reset controls and timer, shown when it cannot. UpdateInfo shows exactly one of these
    /// two groups.
    /// </summary>
    public GameObject[] buttonsContainer;
    public UIButton[] buttons;
    public UILabel[] buttonLabels;
    public UISprite timeProgress;
    public GameObject ticketFrame;
    public UILabel resetTicketCount;

    /// <summary>
    /// The slot the player tapped. It is kept between SetSelected and the SelectPotionUI
    /// confirmation so the chosen potion lands in that slot.
    /// </summary>
    private SelectPotionItem selectedPotionItem;

    /// <summary>
    /// Cached from the first tab panel that has a SpringPanel component, then reused on later
    /// ResetView calls.
    /// </summary>
    private SpringPanel springPanel;
    /// <summary>
    /// Party candidates created by AddItem1. OnClick_BattleStart reads their toggles. Show clears
    /// the list, and it is refilled only when tab 0 is rebuilt.
    /// </summary>
    private List<DungeonFriendItem> dungeonFriendList = new List<DungeonFriendItem>();
    /// <summary>
    /// Copies of the potions consumed at battle start. GetPotionStatPlusRate sums effect rates from
    /// this list.
    /// </summary>
    private List<ItemInfo> usedPotionList = new List<ItemInfo>();
    private int currentTabIndex;

    private WorldMapUnit dungeon;

    /// <summary>
    /// Per-tab build flags. While a flag is set, ShowTab keeps that grid's children and AddItemN
    /// skips rebuilding. Show clears all three flags.
    /// </summary>
    private bool initedTab1;
    private bool initedTab2;
    private bool initedTab3;

    /// <summary>
    /// Party size. The battle start check requires exactly this many toggled candidates, and
    /// AddItem1 pre-toggles the first this-many entries.
    /// </summary>
    public const int TEAM_MEMBER_COUNT = 3;

    /// <summary>
    /// Set once the battle request is sent. It stops the periodic UpdateInfo so the start button is
    /// not re-enabled while the request is pending.
    /// </summary>
    private bool enterDungeon;

    /// <summary>
    /// Resets the window for a new dungeon before the first tab is built. Because the build flags
    /// and friend list are cleared, every tab is rebuilt on its next display.
    /// </summary>
    public void Show(WorldMapUnit dungeon)
    {
        this.dungeon = dungeon;
        this.enterDungeon = false;

        // Registers the dungeon with GameManager before any UI setup.
        SingletonMono_Destroyable<GameManager>.Instance.SetWorldMapDungeonUnit(dungeon);

        Util.SetTitleFont(this.title);
        this.title.text = Locale.Text("월드맵 던전");

        this.tabLabel[0].text = Locale.Text("전투 준비");
        this.tabLabel[1].text = Locale.Text("몬스터 정보");
        this.tabLabel[2].text = Locale.Text("보상 정보");
        this.buttonLabels[0].text = Locale.Text("전투 시작");
        this.buttonLabels[1].text = Locale.Text("던전 리셋");
        this.autoSelectButtonLabel.text = Locale.Text("자동선택");
        this.emptyAllButtonLabel.text = Locale.Text("모두 비우기");
        // Starts disabled because SetEmptyAllPotion below clears every slot.
        // CheckEnableEmptyAllButton re-enables it once a slot is filled.
        this.emptyAllButton.isEnabled = false;
        this.buffInfo.text = string.Format("* {0}({1})", Locale.Text("버프 물약 선택"), Locale.Text("옵션"));
        this.info.text = string.Format("* {0}", Locale.Text("전투를 함께할 플레이어 3명을 선택해 주세요."));

        this.dungeonFriendList.Clear();

        this.initedTab1 = false;
        this.initedTab2 = false;
        this.initedTab3 = false;

        this.buttons[0].isEnabled = true;
        this.closeButton.isEnabled = true;

        for (int i = 0; i < this.SelectPotionItems.Length; i++)
        {
            // Each slot gets this window as its parent before the slots are emptied.
            this.SelectPotionItems[i].SetParent(this);
        }

        SetEmptyAllPotion();
        this.ShowTab(0);

        this.UpdateInfo();
    }

    /// <summary>
    /// Refreshes the enter/reset state every 60th frame while the window is active. It stops after
    /// a battle start.
    /// </summary>
    private void Update()
    {
        if (!GameManager.inited) return;

        if (!this.gameObject.activeSelf) return;

        if (Time.frameCount % 60 == 0)
        {
            if (this.enterDungeon)
                return;

            this.UpdateInfo();
        }
    }

    /// <summary>
    /// Hides all three containers first, so only the group matching CanEnter stays visible.
    /// </summary>
    private void UpdateInfo()
    {
        this.buttonsContainer[0].SetActive(false);
        this.buttonsContainer[1].SetActive(false);
        this.buttonsContainer[2].SetActive(false);

        if (this.dungeon.GetDungeonInfo().CanEnter())
        {
            this.buttonsContainer[0].SetActive(true);
            this.buttons[0].isEnabled = true;
        }
        else
        {
            this.buttonsContainer[1].SetActive(true);
            this.buttonsContainer[2].SetActive(true);
            // The reset timer text lives in buttonLabels[2]. fillAmount is the inverse of the
            // remaining progress: with 0.25 progress remaining, the bar is 0.75 full.
            this.buttons[2].isEnabled = true;
            this.resetTicketCount.text = string.Format("x{0}", this.dungeon.GetDungeonInfo().GetNeedTicketAmountForReset());
            this.buttonLabels[2].text = string.Format("{0}: {1}", Locale.Text("남은 시간"), this.dungeon.GetDungeonInfo().GetRemainTime());
            this.timeProgress.fillAmount = 1f - this.dungeon.GetDungeonInfo().GetRemainProgress();
        }
    }

    /// <summary>
    /// Raises the chosen tab's panel one depth above this window's panel. It shows only that tab's
    /// content and highlights its label and border. The content is built 0.1 seconds later through
    /// Invoke.
    /// </summary>
    private void ShowTab(int tabIndex)
    {
        this.currentTabIndex = tabIndex;

        this.panel[this.currentTabIndex].depth = GetComponent<UIPanel>().depth + 1;

        // Loops a fixed 3 times, matching the three tabs, rather than tabContent.Length.
        for (int i = 0; i < 3; i++)
        {
            this.tabContent[i].SetActive(false);
        }

        this.tabContent[this.currentTabIndex].SetActive(true);

        for (int i = 0; i < this.tabLabel.Length; i++)
        {
            if (tabIndex == i)
            {
                this.tabLabel[i].color = Util.ToColor(240, 175, 60);
                this.tabBorder[i].color = Util.ToColor(240, 175, 60);
            }
            else
            {
                this.tabLabel[i].color = Util.ToColor(255, 235, 171);
                this.tabBorder[i].color = Util.ToColor(255, 235, 171);
            }
        }

        if (tabIndex == 0)
        {
            if (!this.initedTab1)
            {
                // Stale children are destroyed only while the tab is unbuilt. An already built tab
                // keeps its items and is only repositioned.
                Util.DestroyChild(this.grid[this.currentTabIndex].gameObject, true);
            }

            this.Invoke("AddItem1", 0.1f);
        }
        else if (tabIndex == 1)
        {
            if (!this.initedTab2)
            {
                Util.DestroyChild(this.grid[this.currentTabIndex].gameObject, true);
            }

            this.Invoke("AddItem2", 0.1f);
        }
        else
        {
            if (!this.initedTab3)
            {
                Util.DestroyChild(this.grid[this.currentTabIndex].gameObject, true);
            }

            this.Invoke("AddItem3", 0.1f);
        }
    }

    /// <summary>
    /// Builds up to 5 party candidates from the battle friend list. Candidates are taken near the
    /// player's own cleared stage, and the first TEAM_MEMBER_COUNT are pre-toggled.
    /// </summary>
    private void AddItem1()
    {
        if (!this.initedTab1)
        {
            List<ArmyUserInfoClass> tempOtherUserList = new List<ArmyUserInfoClass>();
            tempOtherUserList.AddRange(SingletonMono_Destroyable<WorldMap>.Instance.GetBattleFriendList());

            // With no friends, it returns before initedTab1 is set and before ResetView. The next
            // showing of tab 0 tries again.
            if (tempOtherUserList.Count == 0) return;

            // Sorts ascending by realMaxStage. The reverse inner loop therefore tries the highest
            // stages first under each threshold.
            tempOtherUserList.Sort(delegate (ArmyUserInfoClass a, ArmyUserInfoClass b) {
                return a.realMaxStage.CompareTo(b.realMaxStage);
            });

            this.initedTab1 = true;

            List<ArmyUserInfoClass> createDungeonFriendList = new List<ArmyUserInfoClass>();

            int incValue = 1;
            int minStage = Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel();
            int index = 1;

            // The threshold alternates around minStage and widens on odd steps. With minStage 250
            // the thresholds are 260, 230, 280, 210, 300 and so on. Each pass takes users at or
            // below the threshold, from the highest stage down, until 5 are collected.
            while (createDungeonFriendList.Count < 5 && tempOtherUserList.Count > 0)
            {
                for (int i = tempOtherUserList.Count - 1; i >= 0; i--)
                {
                    int safeMaxStage = minStage + index * incValue * 10;

                    // Thresholds under 200 take no one. For low minStage values, the negative
                    // steps add nothing.
                    if (safeMaxStage < 200)
                        continue;

                    int realMaxStage = tempOtherUserList[i].realMaxStage;

                    if (realMaxStage <= safeMaxStage)
                    {
                        createDungeonFriendList.Add(tempOtherUserList[i]);
                        // Removing while iterating backwards leaves the indices still to be
                        // visited unchanged.
                        tempOtherUserList.Remove(tempOtherUserList[i]);

                        if(createDungeonFriendList.Count >= 5)
                        {
                            break;
                        }
                    }
                }

                index++;

                if (incValue == 1)
                {
                    incValue = -1;
                }
                else
                {
                    incValue = 1;
                }
            }

            // Shows the chosen candidates from highest stage to lowest. The strongest
            // TEAM_MEMBER_COUNT are pre-toggled.
            createDungeonFriendList.Sort(delegate (ArmyUserInfoClass a, ArmyUserInfoClass b) {
                return b.realMaxStage.CompareTo(a.realMaxStage);
            });

            for (int i = 0; i < createDungeonFriendList.Count; i++)
            {
                GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "DungeonFriendItem");
                // Scale and position are reset after parenting so the grid's Reposition in
                // ResetView lays the item out.
                go.transform.SetParent(this.grid[this.currentTabIndex].transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = Vector3.zero;

                DungeonFriendItem item = go.GetComponent<DungeonFriendItem>();
                item.Init(createDungeonFriendList[i], i < WorldMapDungeon.TEAM_MEMBER_COUNT);

                this.dungeonFriendList.Add(item);
            }
        }

        this.ResetView();
    }

    /// <summary>
    /// Builds one monster info row per unit in the dungeon's unitList, once per Show.
    /// </summary>
    private void AddItem2()
    {
        if (!this.initedTab2)
        {
            this.initedTab2 = true;

            List<eUnitID> unitList = this.dungeon.GetDungeonInfo().unitList;

            for (int i = 0; i < unitList.Count; i++)
            {
                GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "DungeonMonsterInfoItem");
                go.transform.SetParent(this.grid[this.currentTabIndex].transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = Vector3.zero;

                DungeonMonsterInfoItem item = go.GetComponent<DungeonMonsterInfoItem>();
                item.Init(unitList[i]);
            }
        }

        this.ResetView();
    }

    /// <summary>
    /// Builds one reward row per entry in the dungeon's reward list, once per Show.
    /// </summary>
    private void AddItem3()
    {
        if (!this.initedTab3)
        {
            this.initedTab3 = true;

            List<WorldMapDungeonRewardInfo> rewardList = this.dungeon.GetDungeonInfo().worldMapDungeonRewardList;

            for (int i = 0; i < rewardList.Count; i++)
            {
                GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "WorldMapDungeonRewardItem");
                go.transform.SetParent(this.grid[this.currentTabIndex].transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = Vector3.zero;

                WorldMapDungeonRewardItem item = go.GetComponent<WorldMapDungeonRewardItem>();
                item.Init(rewardList[i]);
            }
        }

        this.ResetView();
    }

    /// <summary>
    /// Repositions the current grid and snaps its panel to a fixed scroll start. Tab 0 uses its own
    /// offset; tabs 1 and 2 share one.
    /// </summary>
    private void ResetView()
    {
        this.grid[this.currentTabIndex].Reposition();

        if (this.currentTabIndex == 0)
        {
            this.panel[this.currentTabIndex].transform.localPosition = new Vector3(0f, -52.83981f, 0f);
            this.panel[this.currentTabIndex].clipOffset = new Vector2(0f, 32.8f);
        }
        else if (this.currentTabIndex == 1)
        {
            this.panel[this.currentTabIndex].transform.localPosition = new Vector3(0f, -56.2f, 0f);
            this.panel[this.currentTabIndex].clipOffset = new Vector2(0f, 29f);
        }
        else
        {
            this.panel[this.currentTabIndex].transform.localPosition = new Vector3(0f, -56.2f, 0f);
            this.panel[this.currentTabIndex].clipOffset = new Vector2(0f, 29f);
        }

        if (this.springPanel == null)
            this.springPanel = this.panel[this.currentTabIndex].transform.GetComponent<SpringPanel>();
        
        if(this.springPanel != null)
        {
            // Stops any running spring and aims it at the new position, so an earlier scroll
            // animation does not drag the panel away from the reset position.
            this.springPanel.StopAllCoroutines();
            this.springPanel.target = this.panel[this.currentTabIndex].transform.localPosition;
        }
    }

    public void OnClick_Tab1()
    {
        SoundManager.PlayButtonClick();
        this.ShowTab(0);
    }

    public void OnClick_Tab2()
    {
        SoundManager.PlayButtonClick();
        this.ShowTab(1);
    }

    public void OnClick_Tab3()
    {
        SoundManager.PlayButtonClick();
        this.ShowTab(2);
    }

    public void OnClick_TicketInfo()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<ToolTip>.Instance.Show(this.ticketFrame, Util.GetAssetString(eAssetType.DungeonTicket),
                           ePosDirection.Auto, false);
    }

    /// <summary>
    /// If the player has enough reset tickets, it deducts the required amount, resets the dungeon
    /// and refreshes the buttons. Otherwise it opens the not-enough-asset prompt and nothing is
    /// spent.
    /// </summary>
    public void OnClick_DungeonReset()
    {
        SoundManager.PlayButtonClick();

        if (Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.ResetTicket, this.dungeon.GetDungeonInfo().GetNeedTicketAmountForReset()))
        {
            Singleton<DataManager>.Instance.UpdateAsset(eAssetType.ResetTicket, -this.dungeon.GetDungeonInfo().GetNeedTicketAmountForReset());
            this.dungeon.GetDungeonInfo().DoReset();
            this.UpdateInfo();
        }
        else
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.ResetTicket,
                        this.dungeon.GetDungeonInfo().GetNeedTicketAmountForReset(), true);
        }
    }

    /// <summary>
    /// Checks for one dungeon ticket and an exact party size. It then consumes the chosen potions,
    /// computes their stat rates, stores the party on the dungeon and asks the server for the
    /// party's user data. The ticket is only checked here, not deducted.
    /// </summary>
    public void OnClick_BattleStart()
    {
        SoundManager.PlayButtonClick();

        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.DungeonTicket, 1))
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.DungeonTicket,
                                    1, true);
            return;
        }

        int toggleCount = 0;

        for (int i = 0; i < this.dungeonFriendList.Count; i++)
        {
            DungeonFriendItem item = this.dungeonFriendList[i];

            if (item.toggle.value)
            {
                toggleCount++;
            }
        }

        // Both too few and too many toggles abort before anything is consumed. For example, 2 or 4
        // selections only show a toast.
        if (toggleCount < TEAM_MEMBER_COUNT)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("전투를 함께할 플레이어 3명을 선택해 주세요."),
                                               string.Empty);
            return;
        }
        else if (toggleCount > TEAM_MEMBER_COUNT)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("3명만 선택 가능합니다."),
                                               string.Empty);
            return;
        }

        this.enterDungeon = true;

        this.usedPotionList.Clear();

        // Each filled slot is copied into usedPotionList before one unit is consumed from storage.
        // The rate calculation then still has the item data.
        for (int i = 0, slotCount = this.SelectPotionItems.Length; i < slotCount; i++)
        {
            SelectPotionItem selectedPotionItem = this.SelectPotionItems[i];

            if (selectedPotionItem.IsEmpty())
                continue;

            this.usedPotionList.Add(selectedPotionItem.GetItem().ShallowCopy(false));
            SingletonMono_Destroyable<StorageManager>.Instance.ConsumeItem(selectedPotionItem.GetItem(), 1);
        }

        // Caches a plus rate for stat indices 0 to 13 into statValue. GetCalcPotionStatPlusRate
        // reads these later.
        for (int i = 0; i < 14; i++)
        {
            eStatType stat = (eStatType)i;
            this.statValue[i] = this.GetPotionStatPlusRate(stat);
        }

        this.dungeon.startBattleFriendList.Clear();
        for (int i = 0; i < this.dungeonFriendList.Count; i++)
        {
            DungeonFriendItem item = this.dungeonFriendList[i];

            if (item.toggle.value)
            {
                this.dungeon.startBattleFriendList.Add(item.GetArmyData());
            }
        }

        // Blocks a second start and closing the window until the request finishes.
        this.buttons[0].isEnabled = false;
        this.closeButton.isEnabled = false;

        List<int> userNoList = new List<int>();

        // Takes the first TEAM_MEMBER_COUNT entries. The count check above guarantees exactly that
        // many were added.
        for (int i = 0; i < WorldMapDungeon.TEAM_MEMBER_COUNT; i++)
        {
            userNoList.Add(this.dungeon.startBattleFriendList[i].userNo);
        }

        RequestWorldMapBattleFriendListClass reqClass = new RequestWorldMapBattleFriendListClass();
        reqClass.userNoList = userNoList.ToArray();
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestWorldMapBattleFriendList, reqClass.ToJson());
    }

    /// <summary>
    /// On a successful party request, it stores the response and builds one UserData per returned
    /// save record. It then closes the open message box with Confirm. Other API types and results
    /// are ignored.
    /// </summary>
    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if(apiType == eServerAPIType.RequestWorldMapBattleFriendList)
        {
            if (result == eServerResult.Success)
            {
                this.dungeon.worldMapBattleFriend = (WorldMapBattleFriendListClass)data;
                // Cleared before filling, so the list matches this response only.
                this.dungeon.startBattleFriendUserDataList.Clear();

                for (int i = 0; i < this.dungeon.worldMapBattleFriend.userSaveDataList.Length; i++)
                {
                    SaveDataClass saveData = this.dungeon.worldMapBattleFriend.userSaveDataList[i];
                    UserData userData = new UserData(saveData);
                    this.dungeon.startBattleFriendUserDataList.Add(userData);
                }

                SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
            }
        }
    }

    // 물약 퍼센티지 계산은 이럼
    private float[] statValue = new float[14];

    /// <summary>
    /// Sums the effect rates of used potions that boost this stat. Each potion type raises a pair
    /// of stats. For example, two attack/stamina potions rated 0.1 and 0.2 give 0.3 for both Attack
    /// and Stamina and 0 elsewhere. Stats outside the five pairs always get 0.
    /// </summary>
    private float GetPotionStatPlusRate(eStatType stat)
    {
        float plusRate = 0f;

        for (int i = 0; i < this.usedPotionList.Count; i++)
        {
            ItemInfo item = this.usedPotionList[i];

            switch (stat)
            {
                case eStatType.Attack:
                case eStatType.Stamina:
                    if (item.itemID == eItemID.PortionAttackStamina || item.itemID == eItemID.RarePortionAttackStamina)
                    {
                        plusRate = plusRate + item.GetPortionEffectRate();
                    }
                    break;
                case eStatType.Defence:
                case eStatType.MagicDefence:
                    if (item.itemID == eItemID.PortionDefence || item.itemID == eItemID.RarePortionDefence)
                    {
                        plusRate = plusRate + item.GetPortionEffectRate();
                    }
                    break;
                case eStatType.Critical:
                case eStatType.Tough:
                    if (item.itemID == eItemID.PortionCriticalTough || item.itemID == eItemID.RarePortionCriticalTough)
                    {
                        plusRate = plusRate + item.GetPortionEffectRate();
                    }
                    break;
                case eStatType.Haste:
                case eStatType.CriticalDamage:
                    if (item.itemID == eItemID.PortionHasteCriticalDamage || item.itemID == eItemID.RarePortionHasteCriticalDamage)
                    {
                        plusRate = plusRate + item.GetPortionEffectRate();
                    }
                    break;
                case eStatType.Cooltime:
                case eStatType.Hit:
                    if (item.itemID == eItemID.PortionCooltimeHit || item.itemID == eItemID.RarePortionCooltimeHit)
                    {
                        plusRate = plusRate + item.GetPortionEffectRate();
                    }
                    break;
            }
        }

        return plusRate;
    }

    /// <summary>
    /// Returns the value cached at the last battle start. It is 0 for every stat before any start.
    /// </summary>
    public float GetCalcPotionStatPlusRate(eStatType stat)
    {
        return this.statValue[(int)stat];
    }

    public void OnClick_AutoSelectPotion()
    {
        SoundManager.PlayButtonClick();
        this.SetAutoSelectPotion();
    }

    public void OnClick_SetEmptyAllPotion()
    {
        SoundManager.PlayButtonClick();
        this.SetEmptyAllPotion();
    }

    /// <summary>
    /// The first call, with false, only checks whether storage has any potion. After the slots are
    /// cleared, the loop passes the growing filteredItemList back in and appends the first item
    /// returned, until an empty list comes back.
    /// </summary>
    private void SetAutoSelectPotion()
    {
        List<ItemInfo> filteredItemList = new List<ItemInfo>();

        if (SingletonMono_Destroyable<StorageManager>.Instance.GetPotionItemList(filteredItemList, false).Count == 0)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.WorldMapMessage, Locale.Text("왕국 창고에 포션이 없습니다."), string.Empty);
            return;
        }

        this.SetEmptyAllPotion();

        while (true)
        {
            var list = SingletonMono_Destroyable<StorageManager>.Instance.GetPotionItemList(filteredItemList, true);

            if (list.Count == 0)
            {
                break;
            }

            filteredItemList.Add(list[0]);
        }

        // Fills at most one potion per slot. Five candidates with three slots fill slots 0 to 2.
        int max = Mathf.Clamp(filteredItemList.Count, 0, this.SelectPotionItems.Length);

        for (int i = 0; i < max; i++)
        {
            this.SelectPotionItems[i].Init(filteredItemList[i]);
        }

        this.CheckEnableEmptyAllButton();
    }

    /// <summary>
    /// Only ever enables the button. SetEmptyAllPotion is what disables it.
    /// </summary>
    public void CheckEnableEmptyAllButton()
    {
        for (int i = 0; i < this.SelectPotionItems.Length; i++)
        {
            if (!this.SelectPotionItems[i].IsEmpty())
            {
                this.emptyAllButton.isEnabled = true;
                break;
            }
        }
    }

    private void SetEmptyAllPotion()
    {
        for (int i = 0; i < this.SelectPotionItems.Length; i++)
        {
            this.SelectPotionItems[i].SetEmpty();
        }

        this.emptyAllButton.isEnabled = false;
    }

    /// <summary>
    /// Returns the items of filled slots in slot order, skipping empty ones.
    /// </summary>
    private List<ItemInfo> GetSelectedItemList()
    {
        List<ItemInfo> itemList = new List<ItemInfo>();

        for (int i = 0; i < this.SelectPotionItems.Length; i++)
        {
            SelectPotionItem selectedPotionItem = this.SelectPotionItems[i];

            if (selectedPotionItem.IsEmpty())
                continue;

            itemList.Add(selectedPotionItem.GetItem());
        }

        return itemList;
    }

    /// <summary>
    /// Remembers which slot was tapped and opens the potion picker with the current selections.
    /// </summary>
    public void SetSelected(SelectPotionItem item)
    {
        this.selectedPotionItem = item;
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SelectPotionUI, this.GetSelectedItemList());
    }

    /// <summary>
    /// On Confirm from the potion picker, it puts the picker's selected item into the remembered
    /// slot and updates the empty-all button. Cancel leaves the slot unchanged.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if(messageBoxType == eMessageBoxType.SelectPotionUI)
        {
            if(result == eMessageBoxResult.Confirm)
            {
                this.selectedPotionItem.Init(SingletonMono_Destroyable<SelectPotionUI>.Instance.GetSelectedItem().GetItem());
                this.CheckEnableEmptyAllButton();
            }
        }
    }
}
