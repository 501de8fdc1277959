/*
 * Shows the upgrade for the player's level-up power stat and performs it by spending materials and
 * HonorPoint. Show reads the current power level and labels the current and next level with their
 * percentage bonus. It then picks three materials by tier and computes the shared material count
 * and the HonorPoint cost, and UpdateInfo writes the owned counts onto the item slots.
 * OnClick_Upgrade relies on the amounts Show computed, so Show must run first, and it calls Show
 * again afterwards to redraw for the new level.
 */
using Server20;
using UnityEngine;

public class HeroLevelPowerUp : MonoBehaviour, iMessageBox
{
    public UILabel  title;
    public UILabel  info;

    public UILabel[]    level;
    public Item[]       item;
    public UILabel[]    needAmount;

    public UILabel  amount;

    public UILabel  button;

    public UISprite levelUpEffect;

    /// <summary>
    /// Count required of each of the three materials, set by Show.
    /// </summary>
    private int     needMaterialAmount;
    /// <summary>
    /// HonorPoint cost, set by Show.
    /// </summary>
    private int     needHonorPointAmount;

    public void Show()
    {
        int amount = Singleton<DataManager>.Instance.userData.GetLevelUpPower();

        title.text = Locale.Text("레벨업 파워 업그레이드");
        info.text = Locale.Text("* 영웅들의 레벨업 스텟 상승 효과를 업그레이드 합니다.");

        // At level 1 only the level is shown, with no percentage line.
        if (amount == 1)
        {
            level[0].text = string.Format("Lv. {0}", amount);
        }
        else
        {
            level[0].text = string.Format("Lv. {0}\r\n+{1}%", amount, UserCharacterInfo.GetLevelUpPowerIncreasePercentage(amount));
        }

        level[1].text = string.Format("Lv. {0}\r\n+{1}%", amount + 1, UserCharacterInfo.GetLevelUpPowerIncreasePercentage(amount + 1));
        button.text = Locale.Text("업그레이드");

        // Materials come in tiers: levels below 10, levels 10 to 19, and levels 20 and up each use
        // a different set of three.
        if (amount < 10)
        {
            item[0].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.StrangeEgg), false, false, true, false, false);
            item[1].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.DragonTeeth), false, false, true, false, false);
            item[2].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.EvilEssence), false, false, true, false, false);

            // The count grows linearly within a tier: level 3 gives round(3 × 20^1.5) =
            // round(268.3) = 268.
            needMaterialAmount = Mathf.RoundToInt(amount * Mathf.Pow(20, 1.5f));
        }
        else if (amount < 20)
        {
            item[0].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.MagicFlower), false, false, true, false, false);
            item[1].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.DragonWing), false, false, true, false, false);
            item[2].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.BlackBlood), false, false, true, false, false);

            // The tier restarts its multiplier: level 12 gives round(3 × 15^1.5) = round(174.3) =
            // 174.
            needMaterialAmount = Mathf.RoundToInt((amount - 9) * Mathf.Pow(15, 1.5f));
        }
        else
        {
            item[0].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.AncientStone), false, false, true, false, false);
            item[1].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.DragonHeart), false, false, true, false, false);
            item[2].SetItem(Singleton<ItemData>.Instance.GetItem(eItemID.SpritDead), false, false, true, false, false);

            // Level 25 gives round(6 × 10^1.5) = round(189.7) = 190.
            needMaterialAmount = Mathf.RoundToInt((amount - 19) * Mathf.Pow(10, 1.5f));
        }

        // 50 plus level × 64; level 3 costs 50 + 192 = 242.
        needHonorPointAmount = 50 + Mathf.RoundToInt(amount * Mathf.Pow(8, 2));

        for (int i = 0; i < item.Length; i++)
        {
            needAmount[i].text = string.Format("x{0}", needMaterialAmount.ToNumberFormat());
        }

        UpdateInfo();

        this.amount.text    = needHonorPointAmount.ToNumberFormat();
    }

    private void UpdateInfo()
    {
        for (int i = 0; i < item.Length; i++)
        {
            // Owned counts are read from the inventory on each call, so the slots stay current
            // when this reruns after the shop dialog.
            int count = SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item[i].GetItem());

            item[i].SetItemCount(count);
        }
    }


    public void OnClick_PlusMaterial1()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemShop, item[0].GetItem());       
    }


    public void OnClick_PlusMaterial2()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemShop, item[1].GetItem());       
    }


    public void OnClick_PlusMaterial3()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemShop, item[2].GetItem());      
    }


    public void OnClick_Upgrade()
    {
        SoundManager.PlayButtonClick();

        // Every material and the HonorPoint are checked before anything is consumed. A shortfall
        // therefore leaves the inventory and the balance untouched and shows one message, for the
        // first missing item.
        for (int i = 0; i < item.Length; i++)
        {
            if (!SingletonMono_Destroyable<InventoryManager>.Instance.IsEnoughItem(item[i].GetItem(), needMaterialAmount))
            {
                MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, item[i].GetItem(), needMaterialAmount);
                return;
            }
        }

        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.HonorPoint, needHonorPointAmount))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.HonorPoint, (long)needHonorPointAmount, true);            
            return;
        }

        for (int i = 0; i < item.Length; i++)
        {
            SingletonMono_Destroyable<InventoryManager>.Instance.ConsumeItem(item[i].GetItem(), needMaterialAmount);
        }

        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.HonorPoint, -needHonorPointAmount);
        Singleton<DataManager>.Instance.userData.IncreaseLevelUpPower();

        NGUIEffectManager.Instance.ShowEffect(eEffectType.LevelUpEffect, levelUpEffect, 0.5f);

        // Heroes are refreshed after the power rises, then Show redraws this panel for the next
        // level.
        HeroUI.Instance.UpdateAll();

        Show();
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        // Any ItemShop result, whether or not something was bought, recounts the materials; other
        // dialog results are ignored.
        if (messageBoxType == eMessageBoxType.ItemShop)
        {
            UpdateInfo();
        }
    }
}
