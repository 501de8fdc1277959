/// <summary>
/// Contract for a menu that is shown, optionally reloading, and hidden.
/// </summary>
public interface iMenu
{
    void Show(bool reload = false);
    void Hide();
}
