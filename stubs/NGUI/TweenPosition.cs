// Stand-in for NGUI's TweenPosition: moves its object's localPosition from `from` to `to` over `duration` seconds
// (following animationCurve when one is set), then disables itself.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    public AnimationCurve animationCurve;

    private float mFactor = 0f;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenPosition>();
        }
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.mFactor = 0f;
        tween.enabled = true;
        return tween;
    }

    private void Sample(float factor)
    {
        float value = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
        transform.localPosition = from + (to - from) * value;
    }

    private void Update()
    {
        mFactor = Mathf.Clamp01(mFactor + Time.unscaledDeltaTime / duration);
        Sample(mFactor);
        if (mFactor >= 1f)
        {
            enabled = false;
        }
    }
}
