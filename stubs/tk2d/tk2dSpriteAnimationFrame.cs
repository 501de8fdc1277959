// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip and the event it carries, if any.
public class tk2dSpriteAnimationFrame
{
    public bool triggerEvent = false;
    public string eventInfo = string.Empty;
}
