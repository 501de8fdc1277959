/*
 * Runs the hero reset dialog, which has two tabs. Tab 0 resets the reinforce level and refunds
 * RebirthPoint; tab 1 resets all skills and refunds Gold. Each reset costs one OblivionBead item.
 * ShowTab sets the refund asset, labels and button state for the chosen tab. OnClick_Reset spends
 * the bead, pays the refund and then performs the reset.
 */
using UnityEngine;
using Server20;

public class HeroReset : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UILabel[] tabLabel;
    public UISprite[] tabBorder;
    public UILabel[] assetLabel;
    public UISprite[] assetIcon;
    public UILabel[] assetAmount;
    public UILabel info;
    public UILabel reset;
    public UIButton resetButton;

    UserCharacterInfo hero;

    /// <summary>
    /// Selected tab, 0 or 1, where -1 means none yet. GetReturnAmount and OnClick_Reset branch on
    /// it.
    /// </summary>
    int currentTabIndex;
    ItemInfo oblivionBead;

    eAssetType returnAsset;

    public void Show(UserCharacterInfo hero)
    {
        this.hero = hero;
        // Setting -1 lets the ShowTab(0) call below pass the same-tab guard even if tab 0 was
        // shown before.
        currentTabIndex = -1;

        title.text = Locale.Text("영웅 초기화");

        tabLabel[0].text = Locale.Text("강화 레벨 초기화");
        tabLabel[1].text = Locale.Text("스킬 레벨 초기화");

        reset.text = Locale.Text("초기화");

        oblivionBead = Singleton<ItemData>.Instance.GetItem(eItemID.OblivionBead);

        ShowTab(0);
    }

    void ShowTab(int index)
    {
        if(currentTabIndex == index)
        {
            return;
        }

        // The index is stored before GetReturnAmount is called, because that method branches on
        // it. A zero refund disables the reset button.
        currentTabIndex = index;

        if (GetReturnAmount() > 0)
        {
            resetButton.isEnabled = true;
        }
        else
        {
            resetButton.isEnabled = false;
        }

        // The selected tab's label and border get the orange color and the others get the pale
        // one.
        for (int i = 0; i < tabLabel.Length; ++i)
        {
            if (currentTabIndex == i)
            {
                tabLabel[i].color = Util.ToColor(240, 175, 60);
                tabBorder[i].color = Util.ToColor(240, 175, 60);
            }
            else
            {
                tabLabel[i].color = Util.ToColor(255, 235, 171);
                tabBorder[i].color = Util.ToColor(255, 235, 171);
            }
        }

        if (currentTabIndex == 0)
        {
            returnAsset = eAssetType.RebirthPoint;

            assetLabel[0].text = string.Format("{0}:", Locale.Text("반환\r\n환생 포인트"));
            assetLabel[1].text = string.Format("{0}:", Locale.Text("필요 아이템"));

            assetIcon[0].spriteName = Util.GetAssetSprite(returnAsset);
            assetIcon[1].spriteName = oblivionBead.GetTransparentSprite();

            assetAmount[0].text = GetReturnAmount().ToNumberFormat();
            assetAmount[1].text = "1";

            info.text = Locale.Text("* 영웅의 강화 레벨을 초기화 하며\r\n투자된 환생 포인트의 80%를 돌려 받습니다.");
        }
        else if (currentTabIndex == 1)
        {
            returnAsset = eAssetType.Gold;

            assetLabel[0].text = string.Format("{0}:", Locale.Text("반환 골드"));
            assetLabel[1].text = string.Format("{0}:", Locale.Text("필요 아이템"));

            assetIcon[0].spriteName = Util.GetAssetSprite(returnAsset);
            assetIcon[1].spriteName = oblivionBead.GetTransparentSprite();

            assetAmount[0].text = GetReturnAmount().ToNumberFormat();
            assetAmount[1].text = "1";

            info.text = Locale.Text("* 영웅의 모든 스킬 레벨을 초기화 하며\r\n투자된 골드의 80%를 돌려 받습니다.");
        }

        // Each icon button's normalSprite is set to the new sprite so the button keeps showing it
        // in its normal state.
        assetIcon[0].GetComponent<UIButton>().normalSprite = assetIcon[0].spriteName;
        assetIcon[1].GetComponent<UIButton>().normalSprite = assetIcon[1].spriteName;
    }

    /// <summary>
    /// Any index other than 0 returns the skill gold refund.
    /// </summary>
    public long GetReturnAmount()
    {
        if (currentTabIndex == 0)
        {
            return hero.GetTotalAmountHonorForRefund();
        }
        else
        {
            return hero.GetRefundAmountGoldForSkill();
        }
    }

    public void OnClick_Tab1()
    {
        SoundManager.PlayButtonClick();
        ShowTab(0);
    }

    public void OnClick_Tab2()
    {
        SoundManager.PlayButtonClick();
        ShowTab(1);
    }

    public void OnClick_Asset1()
    {
        SoundManager.PlayButtonClick();
        ToolTip.Instance.Show(assetIcon[0].gameObject, Util.GetAssetString(returnAsset), ePosDirection.Auto, false);
    }

    public void OnClick_Asset2()
    {
        SoundManager.PlayButtonClick();
        ToolTip.Instance.Show(assetIcon[1].gameObject, oblivionBead.GetItemShortTooltip(), ePosDirection.Auto, false);
    }

    public void OnClick_Reset()
    {
        SoundManager.PlayButtonClick();

        // The refund is paid before the reset because GetReturnAmount asks the hero's refund
        // methods, and they must read the reinforce level or skills before these are cleared.
        if (InventoryManager.Instance.IsEnoughItem(oblivionBead, 1))
        {
            InventoryManager.Instance.ConsumeItem(eItemID.OblivionBead, 1);
            DataManager.Instance.UpdateAsset(returnAsset, GetReturnAmount());

            if(currentTabIndex == 0)
            {
                hero.reinforceLevel = 0;
            }
            else
            {
                hero.ResetAllSkill();
            }

            // After the change the hero info is refreshed, the data is saved at once and the box
            // closes with Confirm.
            HeroUI.Instance.heroInfoUI.UpdateInfo(true);
            DataManager.Instance.ForceSaveData();
            MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
        }
        else
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, oblivionBead, 1);
        }
    }

    /// <summary>
    /// Required by iMessageBox; nothing happens when the shortage box closes.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {

    }
}
