using UnityEngine;

// 월드맵 길 위에 찍히는 스테이지 지점 (UI 프리팹 "StageSpotItem")
public class StageSpotItem : MonoBehaviour
{
    public UILabel stage;

    public void Init(int stage)
    {
        this.stage.text = stage.ToString();
    }
}
