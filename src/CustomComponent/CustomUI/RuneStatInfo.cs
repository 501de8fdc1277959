/*
 * Fills two labels side by side with the rune stat totals, stat names in one and signed values in
 * the other, one row for each stat index from 0 to 13.
 */
using UnityEngine;
using Server20;

// 룬 능력치 팝업: 장착한 룬들이 주는 능력치 합계를 보여준다.
public class RuneStatInfo : MonoBehaviour
{
    public UILabel title;
    public UILabel statType;
    public UILabel statValue;

    const int statCount = 14;

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("룬 능력치");

        UserRuneInventoryData runeData = Singleton<DataManager>.Instance.userData.userRuneInventoryData;

        statType.text = string.Empty;
        statValue.text = string.Empty;

        for (int i = 0; i < statCount; i++)
        {
            eStatType type = (eStatType)i;

            statType.text += Util.GetStatName(type, false);

            // Long-valued stats use number formatting and the rest use decimal formatting, each
            // prefixed with a plus sign.
            if (Util.IsLongValueType(type))
                statValue.text += string.Format("+{0}", runeData.GetStatLongValue(type).ToNumberFormat());
            else
                statValue.text += string.Format("+{0}", runeData.GetStatFloatValue(type).ToDecimalPointFormat());

            // No line break follows the last row, so neither label ends with an empty line and the
            // rows stay paired.
            if (i < statCount - 1)
            {
                statType.text += "\r\n";
                statValue.text += "\r\n";
            }
        }
    }
}
