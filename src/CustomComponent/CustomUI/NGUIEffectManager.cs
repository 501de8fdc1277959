/*
 * Plays pooled effects over NGUI icons for a set time, then returns them to PoolingManager when
 * time runs out or when cleared. Showing an effect first clears older entries of the same type, so
 * at most one entry per type is active.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

public class NGUIEffectManager : SingletonMono<NGUIEffectManager> {
    public GameObject container = null;
    List<NGUIEffectInfo> effectList = new List<NGUIEffectInfo>();

    #region Init
    public void Init() { }
    #endregion
    #region Update
    void Update() {
        // Walks backwards so RemoveAt does not skip entries. Clamping sumTime makes the equality
        // test exact. With playTime 1.5 and 0.02-second frames, the effect is returned on the 75th
        // frame; a playTime of 0 returns it on the next Update.
        for (int i = effectList.Count - 1; i >= 0; --i) {
            NGUIEffectInfo info = effectList[i];

            info.sumTime = Mathf.Clamp(info.sumTime + Time.deltaTime, 0, info.playTime);
            if (info.sumTime == info.playTime) {
                PoolingManager.Instance.ReturnInPooling(info.poi);
                effectList.RemoveAt(i);
            }
        }
    }
    #endregion

    public void ShowEffect(eEffectType effectType, UISprite icon, float playTime) {
        NGUIEffectInfo info = new NGUIEffectInfo();
        info.poi = PoolingManager.Instance.GetPoolingObject(eGamePrefabType.Effect, effectType.ToString());
        info.playTime = playTime;
        info.effectType = effectType;

        // Runs after the new instance is taken, so only older entries of this type are returned.
        ClearAll(effectType);

        Util.SetLayer(info.poi.go.transform, eLayerType.NGUIEffect);
        info.poi.go.transform.SetParent(container.transform);
        info.poi.go.transform.localScale = Vector3.one;
        info.poi.go.transform.localRotation = Quaternion.identity;

        // Converts the icon position from the UI camera to screen space, then to a world point for
        // the effect camera, with depth fixed at 10.
        Vector3 uiPos = UIManager.Instance.uiCamera.WorldToScreenPoint(icon.transform.position);
        Vector3 worldPos = UIManager.Instance.uiEffectCamera.ScreenToWorldPoint(uiPos);
        worldPos.z = 10.0f;

        info.poi.go.transform.position = worldPos;

        effectList.Add(info);
    }

    public void ClearAll(eEffectType effectType) {
        for (int i = effectList.Count - 1; i >= 0; --i) {
            NGUIEffectInfo info = effectList[i];
            if (info.effectType == effectType) {
                PoolingManager.Instance.ReturnInPooling(info.poi);
                effectList.RemoveAt(i);
            }
        }
    }

    public void ClearAll() {
        for (int i = effectList.Count - 1; i >= 0; --i) {
            NGUIEffectInfo info = effectList[i];
            PoolingManager.Instance.ReturnInPooling(info.poi);
            effectList.RemoveAt(i);
        }
    }
}
