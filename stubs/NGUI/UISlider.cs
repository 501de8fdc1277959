// Stand-in for NGUI's UISlider: a progress bar the player drags; holds its value within 0..1.
public class UISlider : UIProgressBar
{
}
