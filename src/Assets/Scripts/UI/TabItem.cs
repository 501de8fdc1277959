/*
 * Tab button: Init sets the title and starts unselected, and SetSelect gives the title and border
 * the same color, one RGB value when selected and another when not.
 */
using UnityEngine;

// 탭 버튼: 제목과 선택 상태 색.
public class TabItem : MonoBehaviour
{
    public UILabel title;
    public UISprite border;

    public void Init(string title)
    {
        this.title.text = title;
        SetSelect(false);
    }

    public void SetSelect(bool select)
    {
        Color color = select ? Util.ToColor(240, 175, 60) : Util.ToColor(255, 235, 171);
        title.color = color;
        border.color = color;
    }
}
