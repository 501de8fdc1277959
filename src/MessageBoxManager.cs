/*
 * Opens and closes pop-up message boxes, each found by name under the scene's MessageBox root, and
 * keeps them on a stack so boxes can nest and the box beneath comes back when the top one closes.
 * Every typed Show overload goes through Show(caller, type), which activates the box, pushes a
 * record of it, sets its panel depth and starts the open animation, then hands the overload's own
 * data to the box's component. Closing pops the top record, makes the box beneath current again
 * and then calls OnResult on the caller that opened the closed box. Almost every public entry
 * point does nothing while a popup animation is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server20;

public class MessageBoxManager : SingletonMono_Destroyable<MessageBoxManager>
{
    /// <summary>
    /// Record pushed for each opened box: the box, its caller and type, plus whatever was current
    /// just before it, which Close uses to restore the box beneath.
    /// </summary>
    private class confirmBoxInfo
    {
        public iMessageBox currentCaller;
        public GameObject currentBox;
        public eMessageBoxType currentMessageBoxType;
        public iMessageBox prevCaller;
        public GameObject prevBox;
        public eMessageBoxType prevMessageBoxType;
    }

    private GameObject currentMessageBox;
    /// <summary>
    /// The prev* fields are overwritten on every Show and never touched by Close, so they describe
    /// the box that was current at the most recent Show, not necessarily the box under the current
    /// top.
    /// </summary>
    private GameObject prevMessageBox;
    private eMessageBoxType prevMessageBoxType;
    private iMessageBox currentCaller;
    private iMessageBox prevCaller;
	private eMessageBoxType currentMessageBoxType;
    /// <summary>
    /// Its count equals the number of open boxes and drives both the panel depth and
    /// IsActiveMessageBox.
    /// </summary>
    private Stack<confirmBoxInfo> messageBoxStack = new Stack<confirmBoxInfo>();

    /// <summary>
    /// Base open path used by every overload. While a popup animation runs it returns without
    /// changing any state, so the current* fields keep pointing at the previous box.
    /// </summary>
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;

        UIManager.Instance.HideAllInfoMessage();
        UIManager.Instance.SetCurrentActivePopupType(eActivePopupType.MessageBox);

        // The outgoing current box moves into prev* before being replaced; on the very first open
        // these become null and the default type.
        prevCaller = currentCaller;
        prevMessageBox = currentMessageBox;
		prevMessageBoxType = currentMessageBoxType;
        currentCaller = caller;
        // Needs a child of the MessageBox root named exactly like the enum member.
        currentMessageBox = GetPopupObject(messageBoxType);
		currentMessageBoxType = messageBoxType;

        currentMessageBox.SetActive(true);

        // The push happens before GetDepth below, so the count already includes this box.
        messageBoxStack.Push(new confirmBoxInfo
        {
            currentCaller = currentCaller,
            currentBox = currentMessageBox,
            currentMessageBoxType = messageBoxType,
            prevCaller = prevCaller,
            prevBox = prevMessageBox,
            prevMessageBoxType = prevMessageBoxType
        });

        // 팝업창이 겹쳐지면 DEPTH 값에 영향을 주어서 인터페이스가 어그러지는 부분들이 불편하여
        // DEPTH 값을 다시 조절해 줌(20130130)
        currentMessageBox.GetComponent<UIPanel>().depth = GetDepth();
        // The open animation is aimed at the box's second child (index 1), so every box object
        // needs at least two children.
        UIManager.Instance.PopupAnimation(currentMessageBox, currentMessageBox.transform.GetChild(1).gameObject, PopupAnimationType.Open);

        // Types whose component needs its own setup get a parameterless Show here. Any other type
        // is only activated and animated, and the typed overloads add their data after this method
        // returns.
        if (messageBoxType == eMessageBoxType.ItemSortOption)
        {
            currentMessageBox.GetComponent<ItemSortOption>().Show();
        }
        else if (messageBoxType == eMessageBoxType.ItemSellFilter)
        {
            currentMessageBox.GetComponent<ItemSellFilter>().Show();
        }
        else if (messageBoxType == eMessageBoxType.ItemSell)
        {
            currentMessageBox.GetComponent<ItemSell>().Show();
        }
        else if (messageBoxType == eMessageBoxType.ItemSell)
        {
            currentMessageBox.GetComponent<ItemSell>().Show();
        }
        else if (messageBoxType == eMessageBoxType.AllHeroList)
        {
            // AllHeroList is reached through its own singleton rather than a component on the box.
            AllHeroList.Instance.Show();
        }
        else if (messageBoxType == eMessageBoxType.RebirthConfirm)
        {
            currentMessageBox.GetComponent<RebirthConfirm>().Show();
        }
        else if (messageBoxType == eMessageBoxType.Setting)
        {
            currentMessageBox.GetComponent<Setting>().Show();
        }
        else if (messageBoxType == eMessageBoxType.SettingPerformance)
        {
            currentMessageBox.GetComponent<SettingPerformance>().Show();
        }
		else if (messageBoxType == eMessageBoxType.SettingSound)
		{
            currentMessageBox.GetComponent<SettingSound>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingPush)
		{
            currentMessageBox.GetComponent<SettingPush>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingContact)
		{
            currentMessageBox.GetComponent<SettingContact>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingAccount)
		{
            currentMessageBox.GetComponent<SettingAccount>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingDeviceChange)
        {
            currentMessageBox.GetComponent<SettingDeviceChange>().Show();
        }
        else if (messageBoxType == eMessageBoxType.SettingLanguage)
        {
            currentMessageBox.GetComponent<SettingLanguage>().Show();
        }
		else if (messageBoxType == eMessageBoxType.MyAssetList)
		{
            currentMessageBox.GetComponent<MyAssetList>().Show();
		}
		else if (messageBoxType == eMessageBoxType.RuneStatInfo)
		{
			currentMessageBox.GetComponent<RuneStatInfo>().Show();
		}
		else if (messageBoxType == eMessageBoxType.MyArtifactList)
		{
			currentMessageBox.GetComponent<MyArtifactList>().Show();
		}
		else if (messageBoxType == eMessageBoxType.ArtifactShop)
		{
			currentMessageBox.GetComponent<ArtifactShop>().Show();
		}
		else if (messageBoxType == eMessageBoxType.Ranking)
        {
            currentMessageBox.GetComponent<Ranking>().Show();
        }
		else if (messageBoxType == eMessageBoxType.BattleLog)
		{
			currentMessageBox.GetComponent<BattleLog>().Show();
		}
		else if (messageBoxType == eMessageBoxType.PvPReward)
		{
			currentMessageBox.GetComponent<PvPReward>().Show();
		}
		else if (messageBoxType == eMessageBoxType.MailBox)
		{
			currentMessageBox.GetComponent<MailBox>().Show();
		}
		else if (messageBoxType == eMessageBoxType.Archivement)
		{
			currentMessageBox.GetComponent<Archivement>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingNickname)
		{
			currentMessageBox.GetComponent<SettingNickname>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingNicknamePay)
		{
			currentMessageBox.GetComponent<SettingNicknamePay>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingUserInfo)
		{
			currentMessageBox.GetComponent<SettingUserInfo>().Show();
		}
		else if (messageBoxType == eMessageBoxType.SettingUserIcon)
		{
			currentMessageBox.GetComponent<SettingUserIcon>().Show();
		}
		else if (messageBoxType == eMessageBoxType.Mission)
		{
			currentMessageBox.GetComponent<Mission>().Show();
		}
		else if (messageBoxType == eMessageBoxType.AccountList)
        {
            currentMessageBox.GetComponent<AccountList>().Show();
        }
        else if (messageBoxType == eMessageBoxType.RespectLog)
        {
            currentMessageBox.GetComponent<RespectLog>().Show();
        }
        else if (messageBoxType == eMessageBoxType.AutoLevelUp)
        {
            currentMessageBox.GetComponent<AutoLevelUp>().Show();
        }
        else if (messageBoxType == eMessageBoxType.HeroLevelPowerUp)
        {
            currentMessageBox.GetComponent<HeroLevelPowerUp>().Show();
        }
        else if (messageBoxType == eMessageBoxType.SettingGame)
        {
            currentMessageBox.GetComponent<SettingGame>().Show();
        }
        else if (messageBoxType == eMessageBoxType.Review)
        {
            currentMessageBox.GetComponent<Review>().Show();
        }
        else if (messageBoxType == eMessageBoxType.SettingCoupon)
        {
            currentMessageBox.GetComponent<SettingCoupon>().Show();
        }
        else if (messageBoxType == eMessageBoxType.AlchemistCamp)
        {
            currentMessageBox.GetComponent<AlchemistCamp>().Show();
        }
        else if (messageBoxType == eMessageBoxType.BillingProgress)
        {
            currentMessageBox.GetComponent<BillingProgress>().Show();
        }

        // Layers and the event mask are applied 0.1 s later. Invoke looks the method up by name at
        // run time, so renaming SetEventMask breaks this without a compile error.
        Invoke("SetEventMask", 0.1f);
    }

    /// <summary>
    /// Runs delayed, so the box may already have been closed in between; the null check covers
    /// that.
    /// </summary>
    void SetEventMask()
    {
        if (currentMessageBox == null)
            return;

        // The camera event mask is switched to the MessageBox layer, and only the current box goes
        // on that layer while the rest of the MessageBox root goes on MessageBoxBack.
        UIManager.Instance.SetUICameraEventMask(eLayerType.MessageBox);
        // The current box is a child of this root (see GetPopupObject), so the root is set first
        // and the current box after it; swapped, the root call would be the one that takes effect
        // last.
        Util.SetLayer(GameObject.Find("UI Root/MessageBox").transform, eLayerType.MessageBoxBack);
        Util.SetLayer(currentMessageBox.transform, eLayerType.MessageBox);
    }

    /// <summary>
    /// Each typed overload repeats the animation guard before calling the base Show. The base Show
    /// returns silently while animating, and currentMessageBox would then still be the older box or
    /// null, so the typed call would hit the wrong object. The extra argument is used only when the
    /// type matches and is ignored otherwise.
    /// </summary>
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, List<SelectItemInfo> list)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.AutoEquipItem)
        {
            currentMessageBox.GetComponent<AutoEquipItem>().Show(list);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, List<ItemInfo> selectedItemList)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.SelectPotionUI)
        {
            // The potion selection is reached through its singleton instead of the box's
            // component.
            SelectPotionUI.Instance.Show(selectedItemList);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, StoreInfo item)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.PurchaseConfirm)
        {
            currentMessageBox.GetComponent<PurchaseConfirm>().Show(item);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, eAssetType asset, long amount, string title, string message, string cancel, string ok)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.NeedAssetQuestion)
        {
            currentMessageBox.GetComponent<NeedAssetQuestion>().Show(asset, amount, title, message, cancel, ok);
        }
    }
    
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, eAssetType asset, long amount, bool showPlusIcon = true)
    {
        if(UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.NotEnoughAssetConfirm)
        {
            currentMessageBox.GetComponent<NotEnoughAssetConfirm>().Show(asset, amount, showPlusIcon);
        }
    }

    /// <summary>
    /// The int goes to TipDetailInfo or AutoBattleResult; any other type ignores it.
    /// </summary>
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, int i)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.TipDetailInfo)
        {
            currentMessageBox.GetComponent<TipDetailInfo>().Show(i);
        }
        else if (messageBoxType == eMessageBoxType.AutoBattleResult)
        {
            currentMessageBox.GetComponent<AutoBattleResult>().Show(i);
        }
    }

    /// <summary>
    /// ShowUserInfo can be filled from a string here or from a UserData through the overload below.
    /// </summary>
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, string s)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.SimpleConfirm)
        {
            currentMessageBox.GetComponent<SimpleConfirm>().Show(s);
        }
        else if (messageBoxType == eMessageBoxType.SimpleOK)
        {
            currentMessageBox.GetComponent<SimpleOK>().Show(s);
        }
        else if (messageBoxType == eMessageBoxType.ShowUserInfo)
        {
            currentMessageBox.GetComponent<ShowUserInfo>().Show(s);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, UserData userData)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.ShowUserInfo)
        {
            currentMessageBox.GetComponent<ShowUserInfo>().Show(userData);
        }
    }
    

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, SkillData skill)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.SkillInfo)
        {
            currentMessageBox.GetComponent<SkillInfo>().Show(skill);
        }
    }

    /// <summary>
    /// ItemSynthesis and SynthesisItemSelect are reached through their singletons, and the other
    /// item boxes through the component on the opened box.
    /// </summary>
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, ItemInfo item)
    {
        if(UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.ItemReinforce)
        {
            currentMessageBox.GetComponent<ItemReinforce>().Show(item);
        }
        else if (messageBoxType == eMessageBoxType.ItemSynthesis)
        {
            ItemSynthesis.Instance.Show(item);
        }
        else if (messageBoxType == eMessageBoxType.ItemPromotion)
        {
            currentMessageBox.GetComponent<ItemPromotion>().Show(item);
        }
        else if (messageBoxType == eMessageBoxType.ItemConvert)
        {
            currentMessageBox.GetComponent<ItemConvert>().Show(item);
        }
        else if (messageBoxType == eMessageBoxType.SynthesisItemSelect)
		{
			SynthesisItemSelect.Instance.Show(item);
		}
		else if (messageBoxType == eMessageBoxType.ItemShop)
		{
			currentMessageBox.GetComponent<ItemShop>().Show(item);
		}
		else if (messageBoxType == eMessageBoxType.SingleItemSell)
		{
			currentMessageBox.GetComponent<SingleItemSell>().Show(item);
		}
		else if (messageBoxType == eMessageBoxType.RandomBoxOpen)
		{
			currentMessageBox.GetComponent<RandomBoxOpen>().Show(item);
		}
		else if (messageBoxType == eMessageBoxType.ItemPromotionProgress)
		{
			currentMessageBox.GetComponent<ItemPromotionProgress>().Show(item);
		}
        else if (messageBoxType == eMessageBoxType.ItemUpgradeInfo)
        {
			currentMessageBox.GetComponent<ItemUpgradeInfo>().Show(item);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, ItemInfo item, int amount)
    {
        if(UIManager.Instance.IsPopupAnimating())
            return;

        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.NotEnoughItemConfirm)
        {
            currentMessageBox.GetComponent<NotEnoughItemConfirm>().Show(item, amount);
        }
    }

    /// <summary>
    /// A ReinforceProgress box cannot be closed through the parameterless CloseMessageBox; it
    /// closes only through the result overload or the OnClick handlers.
    /// </summary>
    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, ItemInfo item, int successPercentage, ItemReinforce itemReinforce)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.ReinforceProgress)
        {
            currentMessageBox.GetComponent<ReinforceProgress>().Show(item, successPercentage, itemReinforce);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, UserCharacterInfo hero)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.HeroPromotion)
        {
            currentMessageBox.GetComponent<HeroPromotion>().Show(hero);
        }
        else if (messageBoxType == eMessageBoxType.HeroPromotionProgress)
        {
            currentMessageBox.GetComponent<HeroPromotionProgress>().Show(hero);
        }
        else if (messageBoxType == eMessageBoxType.HeroReset)
        {
            currentMessageBox.GetComponent<HeroReset>().Show(hero);
        }
    }

    public void Show(iMessageBox caller, eMessageBoxType messageBoxType, WorldMapUnit dungeon)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        Show(caller, messageBoxType);

        if (messageBoxType == eMessageBoxType.WorldMapDungeon)
        {
            currentMessageBox.GetComponent<WorldMapDungeon>().Show(dungeon);
        }
    }

    /// <summary>
    /// GameObject.Find resolves the root by absolute path, and the child is looked up by
    /// messageBoxType.ToString(), so renaming an enum member also requires renaming its scene
    /// object.
    /// </summary>
    GameObject GetPopupObject(eMessageBoxType messageBoxType)
    {
        return GameObject.Find("/UI Root/MessageBox/").transform.Find(messageBoxType.ToString()).gameObject;
    }

    /// <summary>
    /// The button handlers play the click sound only when the close is not blocked by an animation,
    /// then close with their own result value.
    /// </summary>
    public void OnClick_Close()
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        SoundManager.Instance.PlaySound("Button Click");
        CloseMessageBox(eMessageBoxResult.Close);
    }

    public void OnClick_Confirm()
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        SoundManager.Instance.PlaySound("Button Click");
        CloseMessageBox(eMessageBoxResult.Confirm);
    }

    public void OnClick_Cancel()
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        SoundManager.Instance.PlaySound("Button Click");
        CloseMessageBox(eMessageBoxResult.Cancel);
    }

    /// <summary>
    /// Generic close with result Close that leaves a ReinforceProgress box open. The OnClick
    /// handlers call the result overload directly and so skip this check.
    /// </summary>
    public void CloseMessageBox()
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        if (currentMessageBoxType == eMessageBoxType.ReinforceProgress)
            return;

        CloseMessageBox(eMessageBoxResult.Close);
    }

    /// <summary>
    /// Closes the top box and reports the result to the caller that opened it. It does nothing when
    /// no box is current.
    /// </summary>
    public void CloseMessageBox(eMessageBoxResult result)
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;
        
        if (currentMessageBox == null)
            return;

        // Caller, type and object are captured before Close, because Close repoints the current*
        // fields at the box beneath. Without this, OnResult would describe the wrong box.
        iMessageBox caller = currentCaller;
        eMessageBoxType messageBoxType = currentMessageBoxType;
        GameObject go = currentMessageBox;

        Close();

        // Called after Close, so a handler that opens a new box stacks it on top of the restored
        // state.
        caller.OnResult(messageBoxType, result, go);
    }
    /// <summary>
    /// Pops the top record and either restores the box beneath or, when the stack becomes empty,
    /// returns the UI to its no-popup state.
    /// </summary>
    private void Close()
    {
        if (UIManager.Instance.IsPopupAnimating())
            return;

        UIManager.Instance.HideAllInfoMessage();
        
        // The stack is empty, so there is nothing to animate or pop.
        if (messageBoxStack.Count == 0)
            return;

        // The close animation starts on the outgoing box before the current* fields are repointed.
        UIManager.Instance.PopupAnimation(currentMessageBox, currentMessageBox.transform.GetChild(1).gameObject, PopupAnimationType.Close);
        confirmBoxInfo box = messageBoxStack.Pop();

        // With boxes still open, the popped record's prev* values were current when it opened, so
        // they become current again. For example, A opened and then B opened: popping B's record
        // makes A current.
        if (messageBoxStack.Count > 0)
        {
            if (box.prevBox != null)
            {
                currentCaller = box.prevCaller;
                currentMessageBox = box.prevBox;
				currentMessageBoxType = box.prevMessageBoxType;

                // Layers are applied again so the restored box receives input instead of the
                // closed one.
                Invoke("SetEventMask", 0.05f);
            }
        }
        else
        {
			// The last box has closed, so the current box and type are cleared and
			// IsShowMessageBox stops matching.
			currentMessageBoxType = eMessageBoxType.None;
			currentMessageBox = null;

            UIManager.Instance.SetCurrentActivePopupType(eActivePopupType.None);
            AllHeroList.Instance.HideStatGraph();

            // An active guide keeps control of focus. Only without a guide is the game unpaused
            // and the UI event mask set back.
            if (GuideManager.Instance.IsShow())
            {
                GuideManager.Instance.SetFocus();
            }
            else
            {
                GameManager.Instance.SetPause(false, false);
                UIManager.Instance.SetUICameraEventMask(eLayerType.UI);
            }
        }
    }

    /// <summary>
    /// True while any box is on the stack, whichever box is current.
    /// </summary>
    public bool IsActiveMessageBox()
    {
        if (messageBoxStack.Count == 0)
            return false;

        return true;
    }

    public eMessageBoxType GetCurrentMessageBoxType()
    {
        return currentMessageBoxType;
    }

    /// <summary>
    /// Compares against the current (top) box only, not against boxes further down the stack.
    /// </summary>
    public bool IsShowMessageBox(eMessageBoxType messageBoxType)
    {
        if (currentMessageBoxType == messageBoxType)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the panel of the box that was current at the most recent Show. It needs at least two
    /// Show calls, because after the first one prevMessageBox is null.
    /// </summary>
    public UIPanel GetPrevMessageBoxPanel()
    {
        return prevMessageBox.gameObject.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Each nesting level sits 10 above the previous one, starting at 501. Called right after the
    /// push: the first box gets 501 + 1*10 = 511 and a box opened above it gets 521.
    /// </summary>
    int GetDepth()
    {
        return 501 + (messageBoxStack.Count * 10);
    }
}
