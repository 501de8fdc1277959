// 영웅 한 명의 누적 데미지 (DPSManager가 쌓고 DPSUI/DPSItem이 보여준다)
public class DPSInfo
{
    public long physicsDamage = 0;
    public long magicDamage = 0;
    public long totalDamage = 0;

    public float physicsDamageRatio = 0f;
    public float magicDamageRatio = 0f;

    public void Clear()
    {
        physicsDamage = 0;
        magicDamage = 0;
        totalDamage = 0;

        physicsDamageRatio = 0f;
        magicDamageRatio = 0f;
    }
}
