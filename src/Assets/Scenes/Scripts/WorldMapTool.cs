using UnityEngine;

// 월드맵 노드 파일(길, 던전, NPC, 오브젝트 자리: Resources/WorldMap…)을 만드는 개발용 도구.
// 게임 중에는 쓰지 않으므로 시작할 때 꺼 둔다.
public class WorldMapTool : SingletonMono<WorldMapTool>
{
    public void Init()
    {
        gameObject.SetActive(false);
    }
}
