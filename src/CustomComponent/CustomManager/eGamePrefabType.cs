/// <summary>
/// Prefab categories numbered from zero: UI 0, Unit 1, Effect 2, Bullet 3.
/// </summary>
public enum eGamePrefabType
{
    UI = 0,
    Unit,
    Effect,
    Bullet,
}
