// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip. Art is absent, so a clip is made from its name alone: FRAME_COUNT
// frames at DEFAULT_FPS. The name is read by its capitalised words ("RunesmithAttackSE": Runesmith, Attack, S, E): an Idle,
// Walk, Run or Move clip loops, others play once; an Attack clip carries the "attack" event on its middle frame, where the
// hit lands.
using System.Text.RegularExpressions;

public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        Once,
    }

    private const int FRAME_COUNT = 8;
    private const float DEFAULT_FPS = 12f;

    public float fps = DEFAULT_FPS;
    public WrapMode wrapMode = WrapMode.Once;
    public tk2dSpriteAnimationFrame[] frames;

    public tk2dSpriteAnimationClip(string name)
    {
        bool attack = false;
        foreach (Match word in Regex.Matches(name, "[A-Z][a-z]*|[a-z]+|[0-9]+"))
        {
            switch (word.Value)
            {
                case "Idle":
                case "Walk":
                case "Run":
                case "Move":
                    wrapMode = WrapMode.Loop;
                    break;
                case "Attack":
                    attack = true;
                    break;
            }
        }

        frames = new tk2dSpriteAnimationFrame[FRAME_COUNT];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = new tk2dSpriteAnimationFrame();
        }
        if (attack)
        {
            tk2dSpriteAnimationFrame hit = frames[FRAME_COUNT / 2];
            hit.triggerEvent = true;
            hit.eventInfo = "attack";
        }
    }

    public tk2dSpriteAnimationFrame GetFrame(int frame)
    {
        return frames[frame];
    }
}
