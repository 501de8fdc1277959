/*
 * Pooled floating "+N"/"-N" marker for an asset or item change. Show records the pool handle and
 * activates the object with its icon and label hidden, then starts a coroutine. After an optional
 * delay, the coroutine places the marker at the pivot, sets its sprite and text, and over about
 * one second raises it 20 units along posCurve while fading its alpha through colorCurve. At the
 * end it deregisters from AssetUpdateEffectManager and returns itself to the pool; DoStop halts
 * the animation without doing either.
 */
using System.Collections;
using UnityEngine;

public class AssetUpdateEffect : MonoBehaviour
{
  public AnimationCurve posCurve;
  public AnimationCurve colorCurve;
  public UISprite icon;
  public UILabel amount;
  public UIPanel panel;

  /// <summary>
  /// Pool handle that is handed back to PoolingManager when the animation ends.
  /// </summary>
  PoolingObjectInfo poi;

  public void Show(PoolingObjectInfo poi, Vector3 pivotPos, Server20.eAssetType assetType, long amount, float delayToShow)
  {
    this.poi = poi;
    gameObject.SetActive(true);
    // The icon and label stay hidden until the delay has elapsed.
    icon.gameObject.SetActive(false);
    this.amount.gameObject.SetActive(false);

    StartCoroutine(coShow(pivotPos, assetType, amount, delayToShow));
  }

  public void Show(PoolingObjectInfo poi, Vector3 pivotPos, ItemInfo item, long amount, float delayToShow)
  {
    this.poi = poi;
    gameObject.SetActive(true);
    icon.gameObject.SetActive(false);
    this.amount.gameObject.SetActive(false);

    StartCoroutine(coShow(pivotPos, item, amount, delayToShow));
  }

  IEnumerator coShow(Vector3 pivotPos, Server20.eAssetType assetType, long amount, float delayToShow)
  {
    if (delayToShow > 0)
    {
      yield return new WaitForSeconds(delayToShow);
    }

    icon.gameObject.SetActive(true);
    this.amount.gameObject.SetActive(true);

    transform.position = pivotPos;
    // Depth 13 is the default; Exp raises it to 15.
    panel.depth = 13;
    icon.atlas = Util.GetAssetAtlas(assetType);
    icon.spriteName = Util.GetAssetSprite(assetType);
    if (assetType == Server20.eAssetType.Exp)
    {
      panel.depth = 15; // 경험치 아이콘이 보석 아이콘 위에 유지되도록
    }

    // Amounts of 0 or less take the grey branch and the "-" prefix.
    if (amount > 0)
    {
      this.amount.color = Util.ToColor(9, 255, 0);
      this.amount.text = string.Format("+{0}", amount.ToAbbFormat(true));
    }
    else
    {
      this.amount.color = Util.ToColor(210, 210, 210);
      this.amount.text = string.Format("-{0}", amount.ToAbbFormat(true));
    }

    var pos = transform.localPosition;
    // The start point is offset by -17, +20 from the pivot's local position.
    pos += new Vector3(-17, +20);
    float orgYPos = pos.y;
    float plusYPos = +20;
    float playTime = 1f;
    float sumTime = 0;

    Color color;
    while (true)
    {
      sumTime += Time.deltaTime;
      var factor = (float) sumTime / playTime;
      pos.y = orgYPos + plusYPos * posCurve.Evaluate(factor);
      color = icon.color;
      // Alpha is 1.5 minus the curve value, so a curve value of 0.5 gives an alpha of 1.0.
      color.a = 1.5f - colorCurve.Evaluate(factor);
      icon.color = color;

      color = this.amount.color;
      color.a = 1.5f - colorCurve.Evaluate(factor);
      this.amount.color = color;
      transform.localPosition = pos;

      yield return null;

      // The check runs after the yield, so the final pose stays up for a frame; the loop ends on
      // the first frame after one second has passed.
      if (sumTime > playTime)
      {
        break;
      }
    }

    SingletonMono_Destroyable<AssetUpdateEffectManager>.Instance.DoDestroy(this);
    SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);
    yield return null;
  }

  IEnumerator coShow(Vector3 pivotPos, ItemInfo item, long amount, float delayToShow)
  {
    if (delayToShow > 0)
    {
      yield return new WaitForSeconds(delayToShow);
    }

    icon.gameObject.SetActive(true);
    this.amount.gameObject.SetActive(true);

    transform.position = pivotPos;
    panel.depth = 13;
    icon.atlas = item.GetAtlas();
    icon.spriteName = item.GetSprite();

    // Unlike the asset-type version, this one leaves the label's color as it is.
    if (amount > 0)
    {
      this.amount.text = string.Format("+{0}", amount.ToAbbFormat(true));
    }
    else
    {
      this.amount.text = string.Format("-{0}", amount.ToAbbFormat(true));
    }


    var pos = transform.localPosition;
    pos += new Vector3(-17, +20);
    float orgYPos = pos.y;
    float plusYPos = +20;
    float playTime = 1f;
    float sumTime = 0;

    Color color;
    while (true)
    {
      sumTime += Time.deltaTime;
      var factor = (float) sumTime / playTime;
      pos.y = orgYPos + plusYPos * posCurve.Evaluate(factor);
      color = icon.color;
      color.a = 1.5f - colorCurve.Evaluate(factor);
      icon.color = color;

      color = this.amount.color;
      color.a = 1.5f - colorCurve.Evaluate(factor);
      this.amount.color = color;
      transform.localPosition = pos;

      yield return null;

      if (sumTime > playTime)
      {
        break;
      }
    }

    // Same teardown as the asset-type version: deregister first, then return to the pool.
    SingletonMono_Destroyable<AssetUpdateEffectManager>.Instance.DoDestroy(this);
    SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);
    yield return null;
  }


  public void DoStop()
  {
    StopAllCoroutines();
  }
}
