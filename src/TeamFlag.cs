using UnityEngine;

// 월드맵 던전에서 같이 싸우는 친구 팀 위에 뜨는 깃발 (UI 프리팹 "TeamFlag")
public class TeamFlag : MonoBehaviour
{
    #region [Variable]
    public UISprite flag;
    public UILabel nickName;
    #endregion

    #region [Init]
    // index: 친구 팀 순서. 깃발 색은 그 팀 유닛의 바닥 선택링 색과 같다.
    public void Init(UserData user, int index)
    {
        // index must be 0, 1 or 2. Any other value throws IndexOutOfRangeException on the lookup
        // below.
        Color[] teamColorList = new Color[3];
        teamColorList[0] = Util.ToColor(0, 23, 255);
        teamColorList[1] = Util.ToColor(255, 0, 0);
        teamColorList[2] = Util.ToColor(146, 0, 255);

        flag.color = teamColorList[index];
        nickName.text = user.GetNickName();
    }
    #endregion
}
