// 이벤트 토스트 메시지 (흐르는 메시지와 그 메시지를 만든 유저)
public class EventMessage
{
    /// <summary>
    /// Both fields stay null until assigned.
    /// </summary>
    public string userID;
    public string message;
}
