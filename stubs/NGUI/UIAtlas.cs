// Stand-in for NGUI's UIAtlas: a blank placeholder known by its name (no art).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
