/// <summary>
/// IAPManager reports each finished purchase here, after closing its progress box.
/// </summary>
public interface iStoreResult
{
    void OnResult(Server20.eRealStoreItemID itemID, Server20.eStorePurchaseResult result);
}
