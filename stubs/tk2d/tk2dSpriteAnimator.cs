// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays clips (made on demand from their names, see tk2dSpriteAnimationClip)
// as time passes; entering a frame that carries an event calls AnimationEventTriggered, and the end of a clip that plays
// once calls AnimationCompleted.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    private static Dictionary<string, tk2dSpriteAnimationClip> clips = new Dictionary<string, tk2dSpriteAnimationClip>();

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    private tk2dSpriteAnimationClip currentClip;
    private float clipFps;
    private float clipTime;
    private int currentFrame;
    private bool playing;
    private bool paused;

    // Frames per second of the clip being played; Play sets it back to the clip's own fps.
    public float ClipFps
    {
        get { return clipFps; }
        set
        {
            if (currentClip != null)
            {
                clipFps = value > 0f ? value : currentClip.fps;
            }
        }
    }

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip;
        if (!clips.TryGetValue(name, out clip))
        {
            clip = new tk2dSpriteAnimationClip(name);
            clips.Add(name, clip);
        }
        if (clip == currentClip && playing)
        {
            return;
        }
        currentClip = clip;
        clipFps = clip.fps;
        clipTime = 0f;
        currentFrame = 0;
        playing = true;
        paused = false;
        TriggerEvent(0);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    private void TriggerEvent(int frame)
    {
        if (currentClip.GetFrame(frame).triggerEvent && AnimationEventTriggered != null)
        {
            AnimationEventTriggered(this, currentClip, frame);
        }
    }

    private void Update()
    {
        if (!playing || paused)
        {
            return;
        }

        tk2dSpriteAnimationClip clip = currentClip;
        clipTime += Time.deltaTime * clipFps;
        while (playing && clip == currentClip && (int)clipTime > currentFrame)
        {
            if (currentFrame + 1 < clip.frames.Length)
            {
                currentFrame++;
                TriggerEvent(currentFrame);
            }
            else if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
            {
                clipTime -= clip.frames.Length;
                currentFrame = 0;
                TriggerEvent(0);
            }
            else
            {
                playing = false;
                if (AnimationCompleted != null)
                {
                    AnimationCompleted(this, clip);
                }
            }
        }
    }
}
