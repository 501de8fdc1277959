/// <summary>
/// Contract with one method taking the OptionButton to select.
/// </summary>
public interface iOptionButton
{
    void SetSelect(OptionButton button);
}
