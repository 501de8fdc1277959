using Server20;

// 모든 유저가 공유하는 서버 데이터 (PvP 시즌, PvP 보상)
public class CommonData
{
	public PvPInfo pvpInfo;
	public PvPRewardInfo pvpRewardInfo;

	public CommonData()
	{
		pvpInfo = new PvPInfo();
		pvpRewardInfo = new PvPRewardInfo();
	}
}
