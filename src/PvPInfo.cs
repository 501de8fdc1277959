/*
 * Caches PvP season data from the server. The constructor requests it, OnResult copies the
 * per-type season counts and finish dates into the inherited arrays, and the getters read those
 * arrays by PvP type. The request flag keeps a second call from being sent while one is pending,
 * and it is cleared on success and failure alike so a retry can follow.
 */
using Server20;

public class PvPInfo : Server20.PvPInfoClass, iWWWResult
{
	private bool request;

	public PvPInfo()
	{
		this.UpdatePvPInfo();
	}

	public void UpdatePvPInfo()
	{
		if (this.request)
		{
			return;
		}
		this.request = true;
		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetPvPInfo);
	}

	public int GetCurrentSeasonCount(Server20.ePvPType pvpType)
	{
		if (pvpType == Server20.ePvPType.None)
		{
			return 0;
		}
		// The arrays hold no slot for None, so a type maps to its value minus one; None itself
		// returns 0.
		return this.seasonCount[(int)(pvpType - 1)];
	}

	public string GetCurrentSeasonFinishDate(Server20.ePvPType pvpType)
	{
		return this.seasonFinishDate[(int)(pvpType - 1)];
	}

	public string GetRemainTime(Server20.ePvPType pvpType)
	{
		// A past finish date returns the text for the key 종료. Otherwise the two largest nonzero
		// units are shown with localized unit words, e.g. 1 day 5 hours as a day part and an hour
		// part.
		long diffSec = Util.GetDiffSec(this.GetCurrentSeasonFinishDate(pvpType), Util.Now());
		if (diffSec < 0L)
		{
			return Locale.Text("종료");
		}
		RemainTimeInfo remainTimeInfo = Util.GetRemainTimeInfo(diffSec);
		if (remainTimeInfo.day > 0)
		{
			if (remainTimeInfo.hour > 0)
			{
				return string.Format("{0}{1} {2}{3}", new object[]
				{
					remainTimeInfo.day,
					Locale.Text("일"),
					remainTimeInfo.hour,
					Locale.Text("시")
				});
			}
			return string.Format("{0}{1}", remainTimeInfo.day, Locale.Text("일"));
		}
		else if (remainTimeInfo.hour > 0)
		{
			if (remainTimeInfo.min > 0)
			{
				return string.Format("{0}{1} {2}{3}", new object[]
				{
					remainTimeInfo.hour,
					Locale.Text("시"),
					remainTimeInfo.min,
					Locale.Text("분")
				});
			}
			return string.Format("{0}{1}", remainTimeInfo.hour, Locale.Text("시"));
		}
		else
		{
			if (remainTimeInfo.min > 0)
			{
				return string.Format("{0}{1}", remainTimeInfo.min, Locale.Text("분"));
			}
			return string.Format("{0}{1}", remainTimeInfo.sec, Locale.Text("초"));
		}
	}

	public void OnResult(eServerAPIType apiType, eServerResult result, object data)
	{
		if (apiType == eServerAPIType.GetPvPInfo)
		{
			if (result == eServerResult.Success)
			{
				Server20.PvPInfoClass pvPInfoClass = (Server20.PvPInfoClass)data;
				this.seasonCount = pvPInfoClass.seasonCount;
				this.seasonFinishDate = pvPInfoClass.seasonFinishDate;
			}
			else
			{
				// On failure the cached arrays keep their previous values and a retry popup is
				// shown.
				SingletonMono_Destroyable<SystemPopupManager>.Instance.Show(eSystemPopupType.RetryConnectToServer, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			this.request = false;
		}
	}
}
