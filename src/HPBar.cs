/*
 * Health bar bound to one unit. Init binds it to its pool entry and unit, then resets it to full
 * with the gauge hidden and no name. BattleUpdate moves it to the unit's bar position converted to
 * UI space, UpdateHPBar copies the unit's HP ratio into the gauge, and Remove unbinds the unit and
 * returns the bar to the pool.
 */
using UnityEngine;

// 유닛 머리 위 체력바 (풀링되는 UI 프리팹 "HPBar")
public class HPBar : MonoBehaviour
{
    #region [Variable]
    public UISprite hpGauge;
    public UILabel nickName;

    private PoolingObjectInfo poi = null;
    private Unit unit = null;
    #endregion

    #region [Init]
    public void Init(PoolingObjectInfo poi, Unit unit)
    {
        this.poi = poi;
        this.unit = unit;

        nickName.text = string.Empty;
        nickName.gameObject.SetActive(false);

        // 새로 나온 유닛은 체력이 가득 차 있다.
        hpGauge.fillAmount = 1f;
        SetScale(1f);
        ShowHPBar(false);
    }

    public void Remove()
    {
        // BattleUpdate and UpdateHPBar read unit, so they must not run after this.
        unit = null;
        SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);
    }
    #endregion

    #region [Update]
    public void BattleUpdate()
    {
        transform.position = unit.GetHpBarPosWorldPos().ToUIPosFromWorldPos();
    }

    public void UpdateHPBar()
    {
        hpGauge.fillAmount = unit.GetHPRatio();
    }
    #endregion

    #region [Show]
    // 유닛이 보일 때만 체력바도 보인다.
    public void SetSow(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            // Moves the bar to the unit at once, so it does not show at a stale position.
            BattleUpdate();
        }
    }

    // 데미지나 회복을 받으면 게이지를 보여준다.
    public void ShowHPBar(bool show)
    {
        hpGauge.gameObject.SetActive(show);
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, 1f);
    }

    public void SetUserNickName(string nickname)
    {
        nickName.text = nickname;
        nickName.gameObject.SetActive(!string.IsNullOrEmpty(nickname));
    }
    #endregion
}
