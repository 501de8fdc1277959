/*
 * Requests the list of users who respected the player on Show and renders it as one line per
 * entry, with the date followed by a localized message naming the user. The info label shows
 * loading, failure or an empty result, and is hidden once at least one entry arrives.
 */
using System.Text;
using UnityEngine;
using Server20;

// 나를 존경한 유저 목록
public class RespectLog : MonoBehaviour, iWWWResult
{
    public UILabel title;
    public UILabel info;
    public UILabel logList;

    private int logCount;

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("존경 로그");

        logCount = 0;
        logList.text = string.Empty;
        info.gameObject.SetActive(true);
        info.text = Locale.Text("존경 로그를 불러오는 중입니다.");

        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetRespectLog);
    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType != eServerAPIType.GetRespectLog)
            return;

        if (result != eServerResult.Success)
        {
            info.text = Locale.Text("존경 로그를 불러오지 못했습니다.");
            return;
        }

        RespectLogClass respectLog = (RespectLogClass)data;

        logCount = 0;
        StringBuilder sb = new StringBuilder();

        if (respectLog.logList != null)
        {
            for (int i = 0; i < respectLog.logList.Length; i++)
            {
                RespectLogInfoClass log = respectLog.logList[i];
                // logCount ends up equal to the number of entries, so a null or empty log list
                // leaves it at 0.
                logCount++;

                if (i > 0)
                    sb.Append("\r\n");
                sb.AppendFormat("{0}  {1}", log.date, string.Format(Locale.Text("{0}님이 존경합니다."), log.userNickName));
            }
        }

        logList.text = sb.ToString();

        if (logCount == 0)
        {
            info.text = Locale.Text("존경 로그가 없습니다.");
        }
        else
        {
            info.gameObject.SetActive(false);
        }
    }
}
