/*
 * One choice button in an option row. It is drawn bright when selected and dim otherwise, and it
 * passes its click to the owning iOptionButton, which decides the selection.
 */
using Server20;
using UnityEngine;

public class OptionButton : MonoBehaviour
{
    public UILabel label;
    public UISprite frame;

    private bool selected;

    private iOptionButton parent;

    public void Init(iOptionButton parent, string title)
    {
        this.parent = parent;
        label.text = title;

        SetSelect(false);
    }

    public void SetSelect(bool select)
    {
        selected = select;

        if (select)
        {
            // Selected: label at full opacity and a white frame. Unselected: label alpha 120 and a
            // grey frame.
            label.color = Util.ToColor(255, 235, 171);
            frame.color = Color.white;
        }
        else
        {
            label.color = Util.ToColor(255, 235, 171, 120);
            frame.color = Util.ToColor(163, 163, 163);
        }

        // The frame color is copied into the button's default color so hover and press effects do
        // not bring back the old tint.
        frame.GetComponent<UIButton>().defaultColor = frame.color;
    }

    public bool IsSelected()
    {
        return selected;
    }

    public void OnClick_Item()
    {
        parent.SetSelect(this);
    }
}
