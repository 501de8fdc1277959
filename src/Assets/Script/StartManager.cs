/*
 * Runs the start screen: Start disables the touch collider, empties the progress bar and starts
 * coInit, which initializes the managers, then updates the bar each frame from the pooling
 * manager's progress. When loading finishes, the touch prompt is enabled so OnClick_Start can load
 * the game scene. Escape closes an open system popup or shows the quit popup.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using Server20;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class StartManager : MonoBehaviour
{
    public UILabel touch;
    public UISprite progress;
    public UILabel progressPercentage;

    public BoxCollider touchBox;


    // Use this for initialization
    public void Start()
    {

        // This blocks the start tap until pooling has loaded; coInit turns it back on.
        touchBox.enabled = false;
        progress.fillAmount = 0;

        PoolingManager.passPooling = false;

        StartCoroutine(coInit());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SoundManager.PlayButtonClick();

            if (SystemPopupManager.isShow)
            {
                SingletonMono_Destroyable<SystemPopupManager>.Instance.Close();
            }
            else
            {
                SingletonMono_Destroyable<SystemPopupManager>.Instance.Show(eSystemPopupType.GameQuit, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }
    }

    IEnumerator coInit()
    {
        SingletonMono_Destroyable<SoundManager>.Instance.Init();
        SingletonMono<MsgManager>.Instance.Init();
        Singleton<GPGSManager>.Instance.Init();

        DataManager.CheckPrefabVersion();
        Singleton<Locale>.Instance.Init();

        SingletonMono<PoolingManager>.Instance.Init();
        SingletonMono_Destroyable<SystemPopupManager>.Instance.Init();

        // This yields once per frame, so the touch prompt stays hidden until finishedLoading
        // becomes true.
        while (!SingletonMono<PoolingManager>.Instance.finishedLoading)
        {
            progress.fillAmount = SingletonMono<PoolingManager>.Instance.progress;
            // The value rounds up, so a progress of 0.421 shows as 43%.
            progressPercentage.text = string.Format("{0}%", Mathf.CeilToInt(SingletonMono<PoolingManager>.Instance.progress * 100));
            yield return null;
        }

        touch.gameObject.SetActive(true);
        touchBox.enabled = true;
    }

    public void OnClick_Start()
    {
        SoundManager.PlayButtonClick();
        LoadSceneManager.LoadSceneByBridge(eSCENE.Game);
    }
}
