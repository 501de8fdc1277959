// Stand-in for NGUI's TypewriterEffect: counts through its label's text at charsPerSecond after ResetToBeginning, until the
// text is all out or Finish is called (the label keeps its whole text, as nothing is drawn).
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    private float mShown = 0f;

    public bool isActive { get; private set; }

    public void ResetToBeginning()
    {
        mShown = 0f;
        isActive = true;
    }

    public void Finish()
    {
        isActive = false;
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        UILabel label = GetComponent<UILabel>();
        mShown += charsPerSecond * Time.deltaTime;
        if (label == null || mShown >= label.text.Length)
        {
            isActive = false;
        }
    }
}
