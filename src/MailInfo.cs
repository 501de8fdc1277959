/*
 * Formats a mail's remaining lifetime as a short label showing its two largest nonzero units, or a
 * dash once expired.
 */
using Server20;

public class MailInfo : Server20.MailInfoClass
{
	public string GetRemainTime()
	{
		long diffSec = Util.GetDiffSec(this.remainTime, Util.Now());
		if (diffSec < 0L)
		{
			return "-";
		}
		RemainTimeInfo remainTimeInfo = Util.GetRemainTimeInfo(diffSec);
		// Example: 2 days 0 hours gives "2d", and 0 days 3 hours 15 minutes gives "3h 15m"; under
		// a minute, only seconds are shown.
		if (remainTimeInfo.day > 0)
		{
			if (remainTimeInfo.hour > 0)
			{
				return string.Format("{0}d {1}h", remainTimeInfo.day, remainTimeInfo.hour);
			}
			return string.Format("{0}d", remainTimeInfo.day);
		}
		else if (remainTimeInfo.hour > 0)
		{
			if (remainTimeInfo.min > 0)
			{
				return string.Format("{0}h {1}m", remainTimeInfo.hour, remainTimeInfo.min);
			}
			return string.Format("{0}h", remainTimeInfo.hour);
		}
		else
		{
			if (remainTimeInfo.min > 0)
			{
				return string.Format("{0}m", remainTimeInfo.min);
			}
			return string.Format("{0}s", remainTimeInfo.sec);
		}
	}
}
