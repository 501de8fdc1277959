/*
 * Fills one row of the dungeon reward tab. Init looks up the reward's item, applies the reward's
 * quality, and writes the icon, the name with an equipment type tag, and a line with drop chance
 * and amount; clicking the row opens the item tooltip at the icon.
 */
using UnityEngine;

using Server20;

public class WorldMapDungeonRewardItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel title;
    public UILabel description;

    private WorldMapDungeonRewardInfo reward;

    private ItemInfo item;

    public void Init(WorldMapDungeonRewardInfo reward)
    {
        this.reward = reward;

        this.item = Singleton<ItemData>.Instance.GetItem(this.reward.asset.itemID);
        this.item.itemQuality = this.reward.asset.itemQuility;
        this.item.SetData();

        string itemTypeDesc = string.Empty;

        // Only equipment gets a type tag, shaped as [type-slot(kind)] for weapons and armour and
        // [type-slot] otherwise; other items show the name alone.
        if (this.item.IsEquipmentItem())
        {
            if (this.item.IsWeapon())
            {
                itemTypeDesc = string.Format("[{0}-{1}({2})]", this.item.GetItemTypeString(), this.item.GetEquipmentTypeString(), this.item.GetWeaponTypeString());
            }
            else if (this.item.IsArmor())
            {
                itemTypeDesc = string.Format("[{0}-{1}({2})]", this.item.GetItemTypeString(), this.item.GetEquipmentTypeString(), this.item.GetArmorTypeString());
            }
            else
            {
                itemTypeDesc = string.Format("[{0}-{1}]", this.item.GetItemTypeString(), this.item.GetEquipmentTypeString());
            }
        }

        this.icon.atlas = this.item.GetAtlas();
        this.icon.spriteName = this.item.GetSprite();
        this.title.text = string.Format("{0} {1}", this.item.GetItemNameBBCode(), itemTypeDesc);

        // Four layouts: a single amount or a min~max range, and either a plain 100% or the base
        // percent plus the player's extra drop rate to one decimal. Example: dropRate 0.25 with
        // counts 1 and 3 shows 25%(+bonus%) and 1~3, followed by the asset's amount suffix.
        if (this.reward.minDropCount == this.reward.maxDropCount)
        {
            // Exact comparison with 1; any other rate, however close, shows the percent with the
            // bonus.
            if (this.reward.dropRate == 1f)
            {
                this.description.text = string.Format("{0}: 100%, {1}: {2}{3}",
                                                        Locale.Text("드롭 확률"), Locale.Text("드롭량"), this.reward.minDropCount, Util.GetAssetAmountString(this.reward.asset.assetType));
            }
            else
            {
                this.description.text = string.Format("{0}: {1}%(+{2}%), {3}: {4}{5}",
                                                        Locale.Text("드롭 확률"), (this.reward.dropRate * 100f).ToInt(), Singleton<DataManager>.Instance.userData.GetAddWorldDungeonDropRate().ToDecimalPointFormat(1), Locale.Text("드롭량"), this.reward.minDropCount, Util.GetAssetAmountString(this.reward.asset.assetType));
            }
        }
        else
        {
            if (this.reward.dropRate == 1f)
            {
                this.description.text = string.Format("{0}: 100%, {1}: {2}~{3}{4}",
                                                        Locale.Text("드롭 확률"), Locale.Text("드롭량"), this.reward.minDropCount, this.reward.maxDropCount, Util.GetAssetAmountString(this.reward.asset.assetType)); ;
            }
            else
            {
                this.description.text = string.Format("{0}: {1}%(+{2}%), {3}: {4}~{5}{6}",
                                                        Locale.Text("드롭 확률"), (this.reward.dropRate * 100f).ToInt(), Singleton<DataManager>.Instance.userData.GetAddWorldDungeonDropRate().ToDecimalPointFormat(1), Locale.Text("드롭량"), this.reward.minDropCount, this.reward.maxDropCount, Util.GetAssetAmountString(this.reward.asset.assetType));
            }
        }
    }

    public void OnClick_Item()
    {
        SoundManager.PlayButtonClick();
        
        SingletonMono_Destroyable<ToolTip>.Instance.Show(this.item, this.icon.gameObject,
                                                ePosDirection.Center);
    }
}
