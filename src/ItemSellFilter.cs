/*
 * Shows checkboxes for the item-sell options array taken from DataManager and flips entries in
 * that array when options are clicked. UpdateCheck keeps each check sprite in step with its entry,
 * and Confirm closes the popup with Confirm.
 */
using UnityEngine;

// 판매 설정 팝업: 일괄 판매에 넣을 종류/품질을 고른다(DataManager 의 판매 옵션).
// 옵션 번호: 0 룬, 1 장비, 3 D등급, 4 B등급, 5 A등급, 6 S등급 (InventoryManager.GetSellItemList 참고)
public class ItemSellFilter : MonoBehaviour
{
    public UILabel title;
    public UILabel[] optionLabel;
    public UISprite[] checkIcon;

    private bool[] option;

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("판매 설정");

        optionLabel[0].text = Locale.Text("룬");
        optionLabel[1].text = Locale.Text("장비");
        optionLabel[3].text = Locale.Text("D 등급");
        optionLabel[4].text = Locale.Text("B 등급");
        optionLabel[5].text = Locale.Text("A 등급");
        optionLabel[6].text = Locale.Text("S 등급");

        option = Singleton<DataManager>.Instance.GetItemSellOption();

        UpdateCheck();
    }

    void UpdateCheck()
    {
        // Stops at the shorter of the sprite and option arrays, so extra entries on either side
        // are left alone.
        for (int i = 0; i < checkIcon.Length && i < option.Length; i++)
        {
            checkIcon[i].spriteName = option[i] ? "check_on" : "check_off";
        }
    }

    public void OnClick_Option(int index)
    {
        // Index 2 has no label in Show and is never toggled; out-of-range indexes are ignored as
        // well.
        if (index < 0 || index >= option.Length || index == 2)
            return;

        SoundManager.PlayButtonClick();

        option[index] = !option[index];
        UpdateCheck();
    }

    public void OnClick_Confirm()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
