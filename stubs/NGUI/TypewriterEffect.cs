// Stand-in for NGUI's TypewriterEffect: holds charsPerSecond; as nothing is drawn, the label keeps its whole text, so
// ResetToBeginning and Finish have nothing to type out.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    public void ResetToBeginning()
    {
    }

    public void Finish()
    {
    }
}
