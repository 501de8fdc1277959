// Stand-in for NGUI's UIScrollView: the game only hands it around (items keep it to drag with), so it holds nothing.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
