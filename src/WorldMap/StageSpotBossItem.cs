using UnityEngine;

// 월드맵 길 위의 보스 스테이지 지점 (500 스테이지마다, UI 프리팹 "StageSpotBossItem")
public class StageSpotBossItem : MonoBehaviour
{
    public UILabel stage;

    public void Init(int stage)
    {
        this.stage.text = stage.ToString();
    }
}
