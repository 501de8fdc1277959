/// <summary>
/// Two option control kinds: Button is 0 and Slider is 1.
/// </summary>
public enum eOptionControl
{
    Button = 0,
    Slider,
}
