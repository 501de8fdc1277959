// Stand-in for NGUI's UIToggle: holds whether it is checked; a tap flips it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value = false;

    void OnClick()
    {
        value = !value;
    }
}
