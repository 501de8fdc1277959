using System;
using UnityEngine;

// 서버 시간을 받아 기기 시간과의 차이를 기억한다. Util.Now() 가 이 차이를 더해 서버 기준 시간을 만든다.
public class TimeManager : SingletonMono<TimeManager>, iWWWResult
{
    // 서버 시간 - 기기 시간 (초)
    public static double serverTimeOffsetSec = 0;

    public eRequestResult result = eRequestResult.None;

    #region Ping
    public void DoPing()
    {
        result = eRequestResult.None;
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetServerTime);
    }

    public void OnResult(eServerAPIType apiType, eServerResult serverResult, object data)
    {
        if (apiType != eServerAPIType.GetServerTime)
            return;

        if (serverResult == eServerResult.OK && data is string)
        {
            DateTime serverTime = ((string)data).ToDateTime();
            // 서버 시간은 초 단위까지이므로 기기 시간도 초 단위로 맞춰 비교한다.
            DateTime localTime = DateTime.Now;
            localTime = localTime.AddTicks(-(localTime.Ticks % TimeSpan.TicksPerSecond));
            serverTimeOffsetSec = (serverTime - localTime).TotalSeconds;
            result = eRequestResult.Success;
        }
        else
        {
            // 서버 시간을 못 받으면 기기 시간을 쓴다.
            serverTimeOffsetSec = 0;
            result = eRequestResult.Fail;
        }
    }
    #endregion
}
