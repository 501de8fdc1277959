using UnityEngine;

// 전투 카메라 흔들기 효과용: 흔들림이 끝나면 돌아갈 카메라 위치를 들고 있다. (GameManager, UIManager가 카메라를 옮길 때 갱신)
public class FX_Camera : MonoBehaviour
{
    public Vector3 positionTemp = Vector3.zero;
}
