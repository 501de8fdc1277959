// Stand-in for 2D Toolkit's tk2dTextMesh: holds the text and its scale (nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    private string mText = string.Empty;

    public Vector3 scale = Vector3.one;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}
