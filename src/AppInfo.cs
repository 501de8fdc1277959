/// <summary>
/// Compile-time constant, so every use is fixed at build time; changing it needs a rebuild.
/// </summary>
public class AppInfo
{
    // 유료 구매 버전 여부: 이 빌드에서는 켜는 곳이 없다.
    public const bool PURCHASED_VERSION = false;
}
