/*
 * Moves a single alpha value between 0 and 1 over time and tells the caller when it arrives.
 * DoFadeIn and DoFadeOut both go through DoFade, which cancels any running fade and then either
 * sets alpha at once or starts coFade. ieFade holds the running coroutine so that Stop can cancel
 * it, and a fade cancelled this way never calls OnComplete.
 */
using System.Collections;
using UnityEngine;

// 화면 페이드: alpha 0 = 투명, 1 = 가림.
// FadeOut 은 화면을 가리고(0→1), FadeIn 은 다시 보여준다(1→0). 끝나면 호출한 쪽의 OnComplete 를 부른다.
public class FadeInOut : SingletonMono_Destroyable<FadeInOut>
{
    public float alpha = 0f;
    public eFadeType fadeType = eFadeType.FadeIn;
    public eFadeEffectType fadeEffectType = eFadeEffectType.Mesh;

    IEnumerator ieFade = null;

    #region Init
    public void InitFade(eFadeType fadeType, eFadeEffectType fadeEffectType)
    {
        Stop();

        this.fadeType = fadeType;
        this.fadeEffectType = fadeEffectType;
        // 페이드 시작 상태
        alpha = (fadeType == eFadeType.FadeOut) ? 0f : 1f;
    }
    #endregion

    #region Fade
    public void DoFadeIn(iFadeInOut caller, bool immediately, float duration)
    {
        DoFade(caller, eFadeType.FadeIn, immediately, duration);
    }

    public void DoFadeOut(iFadeInOut caller, bool immediately, float duration)
    {
        DoFade(caller, eFadeType.FadeOut, immediately, duration);
    }

    void DoFade(iFadeInOut caller, eFadeType fadeType, bool immediately, float duration)
    {
        Stop();

        this.fadeType = fadeType;
        float target = (fadeType == eFadeType.FadeOut) ? 1f : 0f;

        // A duration of zero or less counts as immediate, which also keeps coFade from dividing by
        // zero.
        if (immediately || duration <= 0f)
        {
            alpha = target;
            if (caller != null)
                caller.OnComplete(fadeType, fadeEffectType);
            return;
        }

        ieFade = coFade(caller, target, duration);
        StartCoroutine(ieFade);
    }

    IEnumerator coFade(iFadeInOut caller, float target, float duration)
    {
        // Starts from the current alpha rather than 0 or 1, so a fade that was cut off resumes
        // from where it stopped; for example, alpha 0.4 fading out over 2s reaches 0.7 after 1s.
        float from = alpha;
        float sumTime = 0f;
        while (sumTime < duration)
        {
            sumTime += Time.deltaTime;
            alpha = from + (target - from) * Mathf.Clamp(sumTime / duration, 0f, 1f);
            yield return null;
        }

        alpha = target;
        // Cleared before OnComplete; otherwise a new fade started from the callback would have its
        // Stop call end this finishing coroutine.
        ieFade = null;

        if (caller != null)
            caller.OnComplete(fadeType, fadeEffectType);
    }

    public void Stop()
    {
        if (ieFade != null)
        {
            StopCoroutine(ieFade);
            ieFade = null;
        }
    }
    #endregion
}
