/// <summary>
/// Implementers here check apiType first and ignore replies to other requests.
/// </summary>
public interface iWWWResult
{
    void OnResult(eServerAPIType apiType, eServerResult result, object data);
}
