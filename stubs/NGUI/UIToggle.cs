// Stand-in for NGUI's UIToggle: holds whether it is checked.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value = false;
}
