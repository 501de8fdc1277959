using UnityEngine;

// 정렬 설정 팝업: 인벤토리 정렬 기준을 고른다(DataManager 의 정렬 옵션).
// 옵션 번호: 0 오름차순(끄면 내림차순), 2 종류, 3 품질, 4 강화 레벨, 5 잠금 (InventoryManager.Sort 참고)
public class ItemSortOption : MonoBehaviour
{
    public UILabel title;
    public UILabel[] optionLabel;
    public UISprite[] checkIcon;

    private bool[] option;

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("정렬");

        optionLabel[0].text = Locale.Text("오름차순");
        optionLabel[2].text = Locale.Text("종류");
        optionLabel[3].text = Locale.Text("품질");
        optionLabel[4].text = Locale.Text("강화 레벨");
        optionLabel[5].text = Locale.Text("잠금");

        // Taken from DataManager. Confirm only closes the popup, and this class writes nothing
        // back.
        option = Singleton<DataManager>.Instance.GetItemSortOption();

        UpdateCheck();
    }

    void UpdateCheck()
    {
        for (int i = 0; i < checkIcon.Length && i < option.Length; i++)
        {
            checkIcon[i].spriteName = option[i] ? "check_on" : "check_off";
        }
    }

    // 0 은 정렬 방향을 바꾸고, 2~5 는 정렬 기준 중 하나를 고른다.
    public void OnClick_Option(int index)
    {
        // Index 1 has no label and is ignored, as are out-of-range taps.
        if (index < 0 || index >= option.Length || index == 1)
            return;

        SoundManager.PlayButtonClick();

        if (index == 0)
        {
            option[0] = !option[0];
        }
        else
        {
            // Entries 2 and up act as one radio group: only the tapped entry stays on. Tapping 3
            // gives false, true, false, false for 2 to 5. Entry 0 is independent of them.
            for (int i = 2; i < option.Length; i++)
            {
                option[i] = (i == index);
            }
        }

        UpdateCheck();
    }

    public void OnClick_Confirm()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
