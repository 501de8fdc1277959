using System;
using UnityEngine;

// 기기 관련: 앱 서명 해시, 화면 스와이프 감지, 성능 옵션에 따른 프레임 제한.
public class DeviceManager : SingletonMono_Destroyable<DeviceManager>
{
    // 앱 서명 해시 (서버가 변조 여부를 확인하는 값). 서명이 없는 플랫폼에서는 0.
    public static int signaturesHash = 0;

    // 좌우 스와이프
    public static event Action<eSwipeDirection> wipeEvent;

    // 화면 폭에 대한 비율: 이만큼 옆으로 밀면 스와이프로 본다.
    const float SWIPE_MIN_RATIO = 0.15f;

    bool touching = false;
    Vector3 touchStartPos;

    public void Init()
    {
        touching = false;
        SetFrameRate();
    }

    // 게임 성능 옵션: 0 = 낮음(30), 1 = 보통(45), 2 = 높음(60)
    public void SetFrameRate()
    {
        switch (GameOption.GetOptionValue(eOptionType.GamePerformance))
        {
            case 0:
                Application.targetFrameRate = 30;
                break;
            case 1:
                Application.targetFrameRate = 45;
                break;
            default:
                Application.targetFrameRate = 60;
                break;
        }
    }

    #region Swipe
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touching = true;
            touchStartPos = Input.mousePosition;
        }

        if (touching && Input.GetMouseButtonUp(0))
        {
            touching = false;

            Vector3 diff = Input.mousePosition - touchStartPos;
            if (Mathf.Abs(diff.x) < Screen.width * SWIPE_MIN_RATIO || Mathf.Abs(diff.x) < Mathf.Abs(diff.y))
                return;

            if (wipeEvent != null)
                wipeEvent(diff.x < 0 ? eSwipeDirection.Left : eSwipeDirection.Right);
        }
    }
    #endregion
}
