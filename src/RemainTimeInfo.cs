using UnityEngine;

/// <summary>
/// Day, hour, minute and second parts of a remaining duration, filled by Util.
/// </summary>
public class RemainTimeInfo {
	public int day;
	public int hour;
	public int min;
	public int sec;

	public RemainTimeInfo() {
	
	}

	public void Reset() {
		day = 0;
		hour = 0;
		min = 0;
		sec = 0;
	}
}
