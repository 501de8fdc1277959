using UnityEngine;

// 푸시 알림 관리: 옵션(PushArlamOnOff)에 따라 알림 수신 여부를 정한다.
public class MsgManager : SingletonMono<MsgManager>
{
    public bool pushEnabled = false;

    public void Init()
    {
        // 푸시 알림 옵션: 0 = 켜기, 1 = 끄기
        pushEnabled = GameOption.GetOptionValue(eOptionType.PushArlamOnOff) == 0;
    }
}
