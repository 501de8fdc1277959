/*
 * Fetches PvP ranking rewards from the server when created and, on success, replaces the inherited
 * rankingList; a failure shows the retry-connection popup.
 */
using Server20;

public class PvPRewardInfo : Server20.PvPRewardInfoClass, iWWWResult
{
	private bool request;

	public PvPRewardInfo()
	{
		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetPvPRewardInfo);
	}

	public Server20.PvPRewardRanking GetRankingList(Server20.ePvPType pvpType)
	{
		// Ranking lists are stored per PvP type without a None slot, so the type's value minus one
		// is the index.
		return this.rankingList[(int)(pvpType - 1)];
	}

	public void OnResult(eServerAPIType apiType, eServerResult result, object data)
	{
		if (apiType == eServerAPIType.GetPvPRewardInfo)
		{
			if (result == eServerResult.Success)
			{
				Server20.PvPRewardInfoClass pvPRewardInfoClass = (Server20.PvPRewardInfoClass)data;
				this.rankingList = pvPRewardInfoClass.rankingList;
			}
			else
			{
				SingletonMono_Destroyable<SystemPopupManager>.Instance.Show(eSystemPopupType.RetryConnectToServer, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			this.request = false;
		}
	}
}
