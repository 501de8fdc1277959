/// <summary>
/// Pairs an item with a selection flag that starts as true.
/// </summary>
public class SelectItemInfo
{
	public ItemInfo item;
	public bool selected = true;
}
