using Server20;

public class Global
{
    // 앱 패키지 이름 (서버가 앱을 구분하는 값)
    public const string PACKAGE = "com.heroeshero.idlerpg";

    // 클라이언트 버전: build.major.minor
    public static Version CLIENT_VERSION = new Version(1, 0, 0);
}
