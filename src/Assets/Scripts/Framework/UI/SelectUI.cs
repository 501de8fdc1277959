using System.Collections.Generic;
using UnityEngine;

// 목록에서 하나를 고르는 선택 메뉴 (PvP 보상 종류 선택 등)
public class SelectUI : MonoBehaviour
{
    public GameObject list;
    public UILabel itemList;

    private PvPReward parent;
    private bool inited = false;

    private List<int> valueList = new List<int>();
    private List<string> textList = new List<string>();

    public void Init(PvPReward parent, int menuWidth)
    {
        this.parent = parent;

        valueList.Clear();
        textList.Clear();

        itemList.width = menuWidth;
        itemList.text = string.Empty;

        list.SetActive(false);
        inited = true;
    }

    public bool IsInited()
    {
        return inited;
    }

    // value: 고르면 돌려줄 값, text: 메뉴에 보일 글, index: 메뉴 아이콘 번호
    public void AddItem(int value, string text, int index)
    {
        valueList.Add(value);
        textList.Add(text);

        itemList.text = string.Join("\r\n", textList.ToArray());
    }

    public void Show()
    {
        list.SetActive(!list.activeSelf);
    }

    public void Hide()
    {
        list.SetActive(false);
    }

    // button click: 목록의 index 번째 항목
    public void OnClick_Item(int index)
    {
        if (index < 0 || index >= valueList.Count)
            return;

        SoundManager.PlayButtonClick();

        Hide();
        parent.ShowPvPRewardData((Server20.ePvPType)valueList[index]);
    }
}
