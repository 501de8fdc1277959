/*
 * Edits one game option through either a row of OptionButtons or a slider, depending on which Init
 * method ran last. InitButton labels the buttons and selects the one at the saved option value.
 * SetSelect clears every button and then selects the clicked one. Apply writes the selected index
 * or the slider value back to GameOption.
 */
using Server20;
using UnityEngine;

public class OptionItem : MonoBehaviour, iOptionButton
{
    public OptionButton[] optionButton;
    public UISlider slider;
    public UILabel title;

    private eOptionType optionType;
    private eOptionControl optionControl;

    public void InitButton(eOptionType optionType, string title, string[] optionTitle)
    {
        this.title.text = title;
        this.optionType = optionType;
        this.optionControl = eOptionControl.Button;

        // Only the first optionTitle.Length buttons get labels and a parent, so the array needs at
        // least that many entries.
        for (int i = 0; i < optionTitle.Length; i++)
        {
            optionButton[i].Init(this, optionTitle[i]);
        }

        // The saved value is used directly as an array index, so it must be below the number of
        // buttons.
        optionButton[GameOption.GetOptionValue(optionType)].SetSelect(true);
    }

    public void InitSlider(eOptionType optionType, string title)
    {
        this.title.text = title;
        this.optionType = optionType;
        this.optionControl = eOptionControl.Slider;

        slider.value = GameOption.GetOptionSliderValue(optionType);
    }

    public void SetSelect(OptionButton button)
    {
        for (int i = 0; i < optionButton.Length; i++)
        {
            optionButton[i].SetSelect(false);
        }

        button.SetSelect(true);
    }

    public void Apply()
    {
        switch (optionControl)
        {
            case eOptionControl.Button:
                // Falls back to index 0 when no button is selected.
                int index = 0;
                for (int i = 0; i < optionButton.Length; i++)
                {
                    if (optionButton[i].IsSelected())
                    {
                        index = i;
                        break;
                    }
                }

                GameOption.SetOptionValue(optionType, index);
                break;

            case eOptionControl.Slider:
                // The slider value is written as is, in the slider's own 0 to 1 range.
                GameOption.SetOptionValue(optionType, slider.value);
                break;
        }
    }
}
