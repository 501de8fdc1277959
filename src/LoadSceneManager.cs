/*
 * Loads scenes in two steps: LoadSceneByBridge records the previous and next scene and opens the
 * Bridge scene, and LoadScene then loads the stored scene asynchronously while reporting progress
 * to BridgeSceneManager.
 */
using UnityEngine;
using System;
using System.Collections;
using Server20;
using UnityEngine.SceneManagement;

public class LoadSceneManager : SingletonMono<LoadSceneManager> 
{
	[HideInInspector]
	public eSCENE sceneToLoad;
	[HideInInspector]
	public eSCENE prevLoadScene;

	public static void LoadSceneByBridge(eSCENE scene)
	{
		LoadSceneManager.Instance.prevLoadScene = LoadSceneManager.Instance.sceneToLoad;
		Resources.UnloadUnusedAssets();
		LoadSceneManager.Instance.sceneToLoad = scene;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Bridge", LoadSceneMode.Single);
	}

	public void LoadScene()
	{
		StartCoroutine(coLoadScene());
	}
	IEnumerator coLoadScene()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
		
		yield return null;
		
		// The scene is loaded by its enum name, so each eSCENE member must match a scene name.
		var async = SceneManager.LoadSceneAsync(sceneToLoad.ToString(), LoadSceneMode.Single);
		async.priority = 0;
		
		while (!async.isDone)
		{
			// Progress is scaled into 0 to 0.8, so 0.5 shows as 0.4.
			BridgeSceneManager.Instance.UpdateProgress(Mathf.Clamp(async.progress * 0.8f, 0f, 0.8f));

			yield return null;
		}
		
		Handheld.StopActivityIndicator();
	}
}
