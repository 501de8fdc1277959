/// <summary>
/// Util.SetLayer casts each value to int and uses it as the Unity layer index.
/// </summary>
public enum eLayerType
{
    UI = 0,
    NGUIEffect,
    MessageBox,
    MessageBoxBack,
    WorldMapUI,
}
