/*
 * Keeps reusable GameObjects in stacks keyed by a resource path, so prefabs are instantiated ahead
 * of time and recycled instead of destroyed. A coroutine prewarms the pools over many frames and
 * publishes a progress value. After that, callers take an instance with GetPoolingObject, which
 * resets and activates it. They hand it back with ReturnInPooling, which reparents it, deactivates
 * it and pushes it onto the stack for its stored path. SetUIPoolingContainer must run before any
 * UI-path object is returned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server20;

/// <summary>
/// Pairs a pooled instance with the key it is pushed back under when returned.
/// </summary>
public class PoolingObjectInfo {
    public string path;
    public GameObject go;

    public void SetData(string path, GameObject go) {
        this.path = path;
        this.go = go;

        // New instances stay inactive until DoReset turns them on.
        go.SetActive(false);
    }

    /// <summary>
    /// Puts the instance at a neutral local pose under its current parent and turns it on. It then
    /// restarts every particle system in its active hierarchy so effects replay from the start. A
    /// destroyed instance is left alone.
    /// </summary>
    public void DoReset() {
        if (go == null)
            return;

        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(true);

        ParticleSystem[] particleSystems = go.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; ++i) {
            ParticleSystem particle = particleSystems[i].GetComponent<ParticleSystem>();
            if (particle != null) {
                // Stop followed by Play makes an already running system start over rather than
                // continue.
                particle.Stop();
                particle.Play();
            }
        }
    }

    /// <summary>
    /// SetParent keeps the world pose by default, so the local scale, position and rotation are
    /// overwritten right after. This places the object exactly at the new parent's origin.
    /// </summary>
    public void SetParent(Transform parent) {
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(false);

        go.SetActive(true); // 애니메이션 리셋 안돼서 넣음.
    }
}

public class PoolingManager : SingletonMono<PoolingManager> {
    public GameObject poolingContainer = null;
    public GameObject uiPoolingContainer = null;
    private Dictionary<string, Stack<PoolingObjectInfo>> poolingDict = new Dictionary<string, Stack<PoolingObjectInfo>>();

    /// <summary>
    /// Static, so the container is created once even if Init runs again; DontDestroyOnLoad keeps it
    /// across scene loads.
    /// </summary>
    private static bool isInited = false;

    #region Init
    public float progress = 0.0f;
    public bool loadingDone = false;
    public bool finishedLoading = false;
    /// <summary>
    /// Clears the completion flag and starts the prewarm coroutine; callers then poll
    /// finishedLoading or GetProgress.
    /// </summary>
    public void Init() {
        finishedLoading = false;
        loadingDone = false;

        if (!isInited) {
            poolingContainer = new GameObject();
            poolingContainer.name = "PoolingContainer";

            DontDestroyOnLoad(poolingContainer);
            isInited = true;
        }

        StartCoroutine(coInit());
    }

    /// <summary>
    /// When set, the coroutine creates nothing and only reports completion after one frame.
    /// </summary>
    public static bool passPooling = false;

    /// <summary>
    /// Creates the initial instances group by group. It yields a frame whenever the loop index is a
    /// multiple of five, so loading spreads over frames. Progress is curCount divided by totalCount
    /// minus one; totalCount sums to 675, so the first object gives 0 and curCount 337 gives
    /// 337/674 = 0.5.
    /// </summary>
    IEnumerator coInit() {
        if (!passPooling) {
            string path = string.Empty;

            int mod = 5;
            int balloonCount = 20;
            int combatTextCount = 30;
            int bulletCount = 30;
            int effectCount = 110;
            int hpBarCount = 20;
            int unitCount = 425;
            int skillReadyItemCount = 10;
            int skillHaveItemCount = 10;
            int UIAllHeroItem = 20;

            int totalCount = hpBarCount + balloonCount + combatTextCount + bulletCount + effectCount + unitCount + skillReadyItemCount + skillHaveItemCount + UIAllHeroItem;
            int curCount = 0;

            for (int i = 0; i < UIAllHeroItem; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.UI, "AllHeroItem");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < balloonCount; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.UI, "Balloon");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < skillReadyItemCount; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.UI, "HeroSkillReadyItem");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < skillHaveItemCount; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.UI, "HeroSkillItem");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < combatTextCount; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.UI, "CombatText");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < bulletCount; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.Bullet, "Bullet");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            // Effect enum values 2 through 109 are pooled, three instances each, keyed by the enum
            // name.
            for (int i = 2; i < effectCount; ++i, ++curCount) {
                eEffectType effect = (eEffectType)i;

                string assetName = effect.ToString();
                path = Util.GetPrefabPath(eGamePrefabType.Effect, assetName);
                CreatePoolingObject(path, 3);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < hpBarCount; ++i, ++curCount) {
                path = Util.GetPrefabPath(eGamePrefabType.UI, "HPBar");
                CreatePoolingObject(path, 1);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }

            for (int i = 0; i < unitCount; ++i, ++curCount) {
                // Every unit ID uses the one Unit prefab, stored twice under a key built from the
                // ID name. Names containing Start or End are skipped. The continue still runs the
                // loop increments, so skipped IDs advance curCount but never reach the yield.
                string unitID = ((Server20.eUnitID)i).ToString();

                if (unitID.Contains("Start") || unitID.Contains("End"))
                    continue;
                path = Util.GetPrefabPath(eGamePrefabType.Unit, "Unit");
                CreatePoolingObject(path, 2, unitID);

                progress = curCount / (totalCount - 1.0f);
                if (i % mod == 0)
                    yield return null;
            }
        }
        yield return null;

        // Set even when passPooling skipped creation, so waiting code always finishes.
        finishedLoading = true;
    }
    #endregion

    public void SetUIPoolingContainer() {
        // Must run before ReturnInPooling receives a UI path, because those objects are parented
        // under this container.
        uiPoolingContainer = GameObject.Find("/UI Root/PoolingContainer");
    }

    #region CreatePoolingObject
    /// <summary>
    /// Loads the prefab on each pass and stops at the first failure, so a missing resource adds
    /// nothing. For a path containing /Unit the key becomes Prefabs/Unit/ plus extName. With
    /// extName Archer, for example, the copies of the generic unit prefab are stacked under
    /// Prefabs/Unit/Archer.
    /// </summary>
    public void CreatePoolingObject(string path, int poolingCount = 5, string extName = "") {
        string realPath = path;

        for (int i = 0; i < poolingCount; ++i) {
            Object prefab = Resources.Load(path);
            if (prefab == null) {
                Debug.Log("not found path:" + path);
                return;
            }

            GameObject createObject = Instantiate(prefab) as GameObject;
            createObject.transform.SetParent(poolingContainer.transform);

            if (realPath.Contains("/Unit"))
                realPath = string.Format("Prefabs/Unit/{0}", extName);

            PoolingObjectInfo poi = new PoolingObjectInfo();
            poi.SetData(realPath, createObject);

            // The same key is stored in the info, so ReturnInPooling puts the object back on this
            // stack.
            Stack<PoolingObjectInfo> stack = GetPoolingStack(realPath);
            stack.Push(poi);
        }
    }
    #endregion

    #region GetPoolingObject
    /// <summary>
    /// Builds the key with Util.GetPrefabPath, so it matches pools created from the same prefab
    /// type and name.
    /// </summary>
    public PoolingObjectInfo GetPoolingObject(eGamePrefabType prefabType, string prefabName = "") {
        string path = Util.GetPrefabPath(prefabType, prefabName);
        PoolingObjectInfo poi = GetPoolingObject(path);

        return poi;
    }
    #endregion

    #region ReturnInPooling
    /// <summary>
    /// Drops null infos and instances whose GameObject was destroyed, for example by ClearAll.
    /// Objects made on demand by an empty pool are pushed here too, so each pool grows to the peak
    /// number in use at once.
    /// </summary>
    public void ReturnInPooling(PoolingObjectInfo poi) {
        if (poi == null) {
            Debug.Log("poi is null");
            return;
        }

        if (poi.go == null) {
            Debug.Log(poi.path + " game object is deleted");
            return;
        }
        // Paths containing /UI go under the UI container, everything else under the persistent
        // container.
        if (poi.path.Contains("/UI")) {
            poi.go.transform.SetParent(uiPoolingContainer.transform);
        }
        else {
            poi.go.transform.SetParent(poolingContainer.transform);
        }

        poi.go.SetActive(false);

        Stack<PoolingObjectInfo> stack = GetPoolingStack(poi.path);
        stack.Push(poi);
    }
    #endregion

    #region GetPoolingStack
    /// <summary>
    /// Creates and registers an empty stack the first time a key is seen, so callers never get
    /// null.
    /// </summary>
    Stack<PoolingObjectInfo> GetPoolingStack(string path) {
        Stack < PoolingObjectInfo > stack = null;
        poolingDict.TryGetValue(path, out stack);
        if (stack == null) {
            stack = new Stack<PoolingObjectInfo>();
            poolingDict.Add(path, stack);
        }

        return stack;
    }
    #endregion
    #region GetPoolingObject
    /// <summary>
    /// With an empty stack, a fresh instance is made on demand. Unit keys carry a unit ID rather
    /// than a loadable path, so they load the generic Prefabs/Unit/Unit prefab; other keys load the
    /// key itself. The new info keeps the requested key, so returning it feeds this stack.
    /// </summary>
    PoolingObjectInfo GetPoolingObject(string path) {
        Stack<PoolingObjectInfo> stack = GetPoolingStack(path);

        // 스택이 비었을 경우 생성.
        if (stack.Count == 0) {
            GameObject go = null;

            if (path.Contains("/Unit")) {
                go = Instantiate(Resources.Load("Prefabs/Unit/Unit")) as GameObject;
            }
            else {
                go = Instantiate(Resources.Load(path)) as GameObject;
            }

            PoolingObjectInfo poi = new PoolingObjectInfo();
            poi.SetData(path, go);
            poi.DoReset();

            return poi;
        }
        // ReturnInPooling시에는 오브젝트 설정정보 초기화 하지 않고 스택에만 넣어 놓았다가
        // GetPoolingObject시에는 오브젝트 정보를 초기화하여 사용.
        PoolingObjectInfo pObj = stack.Pop();
        pObj.DoReset();

        if (pObj.go == null)
            Debug.Log("go null");

        return pObj;
    }
    #endregion
    #region ClearAll
    /// <summary>
    /// Empties every stack and destroys all children of both containers. Infos still held by
    /// callers keep a destroyed GameObject, which ReturnInPooling then ignores.
    /// </summary>
    public void ClearAll() {
        poolingDict.Clear();

        Util.DestroyChild(poolingContainer, true);
        Util.DestroyChild(uiPoolingContainer, true);
    }
    #endregion
    #region Getter
    /// <summary>
    /// Scaled into 0 to 0.8.
    /// </summary>
    public float GetProgress() {
        return progress * 0.8f;
    }
    #endregion
}
