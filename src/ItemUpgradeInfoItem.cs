/*
 * Fills one row of the upgrade list: icon, "+level" tag, quality-coloured name, a stat list and a
 * frame height. The frame height follows the item's grade with the same 133 + 25-per-grade rule as
 * ItemUpgradeInfo's grid cells.
 */
using UnityEngine;
using Server20;

public class ItemUpgradeInfoItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel reinforce;
    public UILabel title;
    public UILabel statInfo;


    public UISprite frame;

    ItemInfo item;
    public void Init(ItemInfo item)
    {
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();

        if (item.reinforceLevel > 0)
        {
            // Level 0 shows no tag. The same text is also appended to the title below.
            reinforce.text = string.Format("+{0}", item.reinforceLevel);
        }
        else
        {
            reinforce.text = string.Empty;
        }

        // [-] closes the colour code that starts the title.
        title.text = string.Format("{0}{1} {2}[-]", item.GetItemQualityColorCode(), item.GetItemName(), reinforce.text);
        statInfo.text = string.Empty;

        // Checks 14 stat types, each with two calculation types, and writes one line for each pair
        // the item has.
        for (int i = 0; i < 14; ++i)
        {
            eStatType statType = (eStatType)i;
            for (int j = 0; j < 2; ++j)
            {
                eStatValueCalcType calcType = (eStatValueCalcType)j;
                if (item.IsExistStat(statType, calcType))
                {
                    if (calcType == eStatValueCalcType.Value)
                    {
                        statInfo.text += string.Format("{0}: [00FF00]{1}[-]", Util.GetStatName(statType,item.itemID), Singleton<StatData>.Instance.GetStatString(statType, item, calcType));
                    }
                    else
                    {
                        // The percentage form also shows the flat amount it adds. A Value of 200
                        // and a Percentage of 15 read "+15%(+30)", since 200 × 15 / 100 = 30.
                        statInfo.text += string.Format("{0}: [00FF00]+{1}%(+{2})[-]", Util.GetStatName(statType,item.itemID), item.GetStatLongValue(statType, calcType), (Util.ToLong(item.GetStatLongValue(statType, eStatValueCalcType.Value) * (item.GetStatLongValue(statType, eStatValueCalcType.Percentage) / 100.0f))).ToNumberFormat());
                    }

                    // No line break is added after stat type 13, the last one checked.
                    if (i < 13)
                    {
                        statInfo.text += string.Format("\r\n");
                    }
                }
            }
        }
        int plusHeight = 25;
        // 룬일땐 최상단이 B 부터다
        if (item.itemType == eItemType.Rune)
        {
            //기본높이 133 , + 등급에 따라 25씩 늘림, 최대 133 + (25 * 2)
            frame.height = 133 + Mathf.Clamp((int)item.itemQuality - 2, 0, 2) * plusHeight;
        }
        // 나머지 아이템은  최상단이 C 임니다
        else
        {
            //기본높이 133 , + 등급에 따라 25씩 늘림, 최대 133 + (25 * 2)
            frame.height = 133 + Mathf.Clamp((int)item.itemQuality - 1, 0, 2) * plusHeight;
        }
    }
}
