// Stand-in for 2D Toolkit's tk2dSprite: holds the sprite's colour, horizontal flip and sorting order (nothing is drawn).
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public bool FlipX = false;
    public int SortingOrder = 0;
}
