using UnityEngine;

// 안내 화살표: 가이드/미션에서 눌러야 할 UI 를 가리킨다.
public class SelectArrow : SingletonMono_Destroyable<SelectArrow>
{
    public GameObject arrow;
    public UIPanel panel;

    public GameObject target = null;

    #region Show
    // depth: 화살표 패널의 깊이 (일반 UI 300, 팝업 위 3000)
    public void DoShow(GameObject target, int depth = 300)
    {
        this.target = target;

        panel.depth = depth;
        arrow.SetActive(true);
        UpdatePosition();
    }

    public void DoHide()
    {
        target = null;
        arrow.SetActive(false);
    }
    #endregion

    void Update()
    {
        if (target == null)
            return;

        UpdatePosition();
    }

    void UpdatePosition()
    {
        arrow.transform.position = target.transform.position;
    }
}
