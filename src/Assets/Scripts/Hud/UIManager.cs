/*
 * Coordinates the HUD as a scene singleton: Init positions the top-right menu and the prologue
 * elements, initializes the other UI singletons and applies the default camera layout.
 * BattleUpdate forwards per-frame battle updates to four panels. Popup scale animations and the
 * slide of the top-right menu each run in one tracked coroutine, and a new one replaces any that
 * is running. It also keeps the UI camera's event mask, a one-step history of the active popup
 * type and the pause flag. The toolbar click handlers open message boxes with this object as the
 * listener.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Implements iMessageBox so the click handlers can pass this to MessageBoxManager.Show; the
/// OnResult callback at the end does nothing.
/// </summary>
public class UIManager : SingletonMono_Destroyable<UIManager>, iMessageBox
{
	//////////////////////////////////
	#region 변수
	public Camera mainCamera;
	public Camera uiCamera;
	public UICamera uiCamera2;
	public Camera uiEffectCamera;
	public Camera messageBoxCamera;
	
	public UIAtlas uiIcon;
	public UIAtlas spellIcon1;
	public UIAtlas spellIcon2;
	public UIAtlas spellIcon3;
	public UIAtlas itemIcon;
	public UIAtlas shopIcon;
	
	public GameObject battleUI_UnitContainer;
	
	public GameObject uiEffectContainer;
	
	public AnimationCurve animationOpenCurve;
	public AnimationCurve animationCloseCurve;
	
	public Font arialFont;
	public Font defaultFont;
	public Font defaultBoldFont;
	public Font combatTextFont;
	public Font trajanTextFont;
	
	public PvPInfoUI pvpInfoUI;
	
	public DungeonInfoUI dungeonInfoUI;
	
	public UISprite showMoreIcon;
	public GameObject rightMenu;
	public AnimationCurve showMoreCurve;
	/// <summary>
	/// Local Y positions of rightMenu when hidden and when shown; Init starts it at the hidden one,
	/// matching showMore being false.
	/// </summary>
	float rightMenuHideYPos = -2.7f;
	float rightMenuShowYPos = -67.18f;
	
	
	/// <summary>
	/// Set by SetScreenOffsetSize; both stay at their previous value on screens as wide as 9:16 or
	/// wider. Init reads only the Y value.
	/// </summary>
	public int screenXOffsetSize;
	public int screenYOffsetSize;

	/// <summary>
	/// Non-null exactly while a popup animation runs, which is what IsPopupAnimating reports.
	/// </summary>
	IEnumerator iePopupAnimation;

	eLayerType currentLayerType;
	/// <summary>
	/// One-level history: each non-None popup type pushes the current value here.
	/// </summary>
	eActivePopupType prevActivePopupType;
	eActivePopupType currentActivePopupType;
	
	bool pause = false;
	
	bool showMore = false;
	IEnumerator ieShowMore;
	
	public GameObject topBlack;
	public GameObject missionDialog;
	
	public GameObject leftBlack;
	public GameObject rightBlack;
	#endregion
	//////////////////////////////
	
	public void SetScreenOffsetSize()
	{
		// Worked example: a 1080x2340 screen has ratio 0.4615, so sub is 0.1010, giving X =
		// ceil(72.7) = 73 and Y = ceil(129.2) = 130. A 4:3 screen gives a negative sub and changes
		// nothing.
		float standardRatio = (float)(9f/16f);
		
		float screenRatio = (float)(Screen.width)/(float)(Screen.height);
		float sub = standardRatio - screenRatio;
		
		if(sub > 0)
		{
			screenXOffsetSize = Mathf.CeilToInt(720 * sub);
			screenYOffsetSize = Mathf.CeilToInt(1280 * sub);
		}
		
	}

	public void Init()
	{
		rightMenu.transform.localPosition = new Vector3(rightMenu.transform.localPosition.x, rightMenuHideYPos, 0);
		
		// For Prologue Quest check
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
		{
			// Moves topBlack up and missionDialog down by the Y offset while the prologue is
			// unfinished. The shift is zero unless SetScreenOffsetSize ran before Init.
			Vector3 pos = topBlack.transform.localPosition;
			pos.y += screenYOffsetSize;
			topBlack.transform.localPosition = pos;
			
			pos = missionDialog.transform.localPosition;
			pos.y -= screenYOffsetSize;
			missionDialog.transform.localPosition = pos;
		}
		
		SingletonMono_Destroyable<MainMenu>.Instance.Init();
		SingletonMono_Destroyable<HeroUI>.Instance.Init();
		SingletonMono_Destroyable<AssetUI>.Instance.Init();
		SingletonMono_Destroyable<InventoryUI>.Instance.Init();
		SingletonMono_Destroyable<QuestUI>.Instance.Init();
		SingletonMono_Destroyable<ArtifactUI>.Instance.Init();
		SingletonMono_Destroyable<PvPUI>.Instance.Init();
		SingletonMono_Destroyable<TipMassageManager>.Instance.Init();
		SingletonMono_Destroyable<StoreUI>.Instance.Init();
		
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
		{
			// During the prologue the DPS panel must open on the Stage tab, so this runs after
			// HeroUI.Init.
			SingletonMono_Destroyable<HeroUI>.Instance.dpsUI.ShowTab(eGameType.Stage);
		}
		
		// Applies the default camera and background layout, the same one
		// SetEnvironmentToWorldMapDungeon replaces.
		ResetEnvironment();
	}
	
	public void BattleUpdate()
	{
		// The panels get no update while the game is paused.
		if(SingletonMono_Destroyable<GameManager>.Instance.IsPause())
		{
			return;
		}
		
		SingletonMono_Destroyable<HeroUI>.Instance.BattleUpdate();
		SingletonMono_Destroyable<InventoryUI>.Instance.BattleUpdate();
		SingletonMono_Destroyable<PvPUI>.Instance.BattleUpdate();
		SingletonMono_Destroyable<QuestUI>.Instance.BattleUpdate();
	}
	
	public bool IsPopupAnimating()
	{
		if(iePopupAnimation == null)
			return false;
		
		return true;
	}
	
	public void PopupAnimation(GameObject go, GameObject child, PopupAnimationType pat)
	{
		// Starting a new animation stops the running one, so only one coroutine drives
		// iePopupAnimation. A stopped coroutine skips its closing steps, so the object it was
		// closing is not deactivated.
		if(iePopupAnimation != null)
		{
			StopCoroutine(iePopupAnimation);
			iePopupAnimation = null;
		}
		
		iePopupAnimation = coPopupAnimation(go, child, pat);
		StartCoroutine(iePopupAnimation);
	}
	
	IEnumerator coPopupAnimation(GameObject go, GameObject child, PopupAnimationType pat)
	{
		// The animation lasts 0.3 seconds. Clamping makes sumTime land exactly on aniTime, so the
		// equality check below can end the loop.
		float aniTime = 0.3f;
		float sumTime = 0;
		if(pat == PopupAnimationType.Open)
		{
			go.SetActive(true);
		}
		
		while(true)
		{
			sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, aniTime);
			
			float t = 0;
			if(pat == PopupAnimationType.Open)
			{
				t = animationOpenCurve.Evaluate(sumTime / aniTime);
			}
			else
			{
				// Close plays the open curve in reverse by sampling it at 1 minus progress, which
				// scales the child from full size down to the curve's start value.
				t = animationOpenCurve.Evaluate(1 - (sumTime / aniTime));
			}
			
			child.transform.localScale = new Vector3(t, t, 1);
			yield return null;
			
			// The test comes after the yield, so the final scale is shown for one frame before the
			// loop ends.
			if(sumTime == aniTime)
				break;
		}
		
		//Show, Hide
		if(pat == PopupAnimationType.Close)
		{
			go.SetActive(false);
			
			// After a close, input goes back to the UI layer. If a message box is still open,
			// input stays on the MessageBox layer and the closed object is moved onto that layer.
			if(!SingletonMono_Destroyable<MessageBoxManager>.Instance.IsActiveMessageBox())
			{
				SetUICameraEventMask(eLayerType.UI);
			}
			else
			{
				SetUICameraEventMask(eLayerType.MessageBox);
				Util.SetLayer(go.transform, eLayerType.MessageBox);
			}
		}
		
		iePopupAnimation = null;
	}
	
	public void SetUICameraEventMask(eLayerType layerType)
	{
		currentLayerType = layerType;
		// Exactly one layer receives events. For example, layer 5 gives the mask 1 << 5 = 32.
		uiCamera2.eventReceiverMask = 1 << (int)layerType;
	}
	
	public void SetCurrentActivePopupType(eActivePopupType popupType)
	{
		// Clearing to None restores the previous type if it was MessageBox or Popup and a message
		// box is still open. Otherwise it really clears. The history is one level deep.
		if(popupType == eActivePopupType.None)
		{
			if(prevActivePopupType == eActivePopupType.MessageBox && SingletonMono_Destroyable<MessageBoxManager>.Instance.IsActiveMessageBox())
			{
				currentActivePopupType = prevActivePopupType;
				return;
			}
			else if(prevActivePopupType == eActivePopupType.Popup && SingletonMono_Destroyable<MessageBoxManager>.Instance.IsActiveMessageBox())
			{
				currentActivePopupType = prevActivePopupType;
				return;
			}
			
			currentActivePopupType = popupType;
		}
		else
		{
			prevActivePopupType = currentActivePopupType;
			currentActivePopupType = popupType;
		}
	}
	
	public eActivePopupType GetCurrentActivePopupType()
	{
		return currentActivePopupType;
	}
	
	public void HideAllInfoMessage()	// UI End Drag를 위해서 PointerDown을 할 경우에 호출합니다.
	{
		// ToolTip is not touched before GameManager finishes initializing.
		if(!GameManager.inited)
			return;
		
		SingletonMono_Destroyable<ToolTip>.Instance.Hide();
	}
	
	public void ShowExitGame()
	{
	}
	
	public void OnClick_Setting()
	{
		// Each toolbar handler is blocked until the prologue is finished and while the character
		// inventory is shown. It then plays the click sound and opens its message box.
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;
		
		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.Setting);
	}
	
	public void OnClick_Mail()
	{
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;

		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.MailBox);
	}
	
	public void OnClick_Archivement()
	{
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;

		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.Archivement);
	}
	
	public void OnClick_UserInfo()
	{
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;

		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		// The user info box also receives the user data object as an extra argument.
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ShowUserInfo, Singleton<DataManager>.Instance.userData);
	}
	
	public void OnClick_ShowRanking()
	{
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;

		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.Ranking);
	}
	
	public void OnClick_ShowAllHero()
	{
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;

		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.AllHeroList);
	}

	public void SetPause(bool pause)
	{
		// The flag is stored even before GameManager is initialized, but it is forwarded only once
		// GameManager exists.
		this.pause = pause;
		
		if(GameManager.inited)
			SingletonMono_Destroyable<GameManager>.Instance.SetPause(pause, false);
	}
	
	public bool IsPause()
	{
		return pause;
	}
	
	public UIAtlas GetAtlas(eAtlasType atlas)
	{
		// Only UIIcon and ShopIcon are mapped; every other atlas type returns null.
		switch(atlas)
		{
		case eAtlasType.UIIcon :
			return uiIcon;
		case eAtlasType.ShopIcon :
			return shopIcon;
		}
		return null;
	}
	
	public void OnClick_MoreInfo()
	{
		if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
			return;

		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;
		
		SoundManager.PlayButtonClick();
		
		// The flag is flipped before the coroutine restarts, so a second click during a slide
		// reverses the direction at once.
		showMore = !showMore;
		
		if(ieShowMore != null)
		{
			StopCoroutine(ieShowMore);
		}
		
		ieShowMore = coShowHideMoreInfo();
		StartCoroutine(ieShowMore);
	}
	
	public void ShowTopRightMenu(bool show)
	{
		rightMenu.SetActive(show);
	}
	
	IEnumerator coShowHideMoreInfo()
	{
		// Current pose is read when the coroutine starts, so a restarted slide sees where the menu
		// is now.
		float currentRotation = showMoreIcon.transform.localRotation.eulerAngles.z;
		float destRotation = 0;
		
		float currentYPos = rightMenu.transform.localPosition.y;
		float destYPos = 0;
		
		if(showMore)
		{
			destRotation = 180;
			destYPos = rightMenuShowYPos;
		}
		else
		{
			destRotation = 0;
			destYPos = rightMenuHideYPos;
		}
		
		float diffRotation = destRotation - currentRotation;
		float diffYPos = destYPos - currentYPos;
		
		float aniTime = 0.5f;
		float sumTime = 0;
		
		Vector3 orgPos = rightMenu.transform.localPosition;
		
		while(true)
		{
			sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, aniTime);
			float t = showMoreCurve.Evaluate(sumTime / aniTime);
			
			if(showMore)
			{
				// Showing scales the target directly: y = -67.18 * t, giving about -33.59 at t =
				// 0.5. Showing therefore starts from y 0 rather than from the current y.
				rightMenu.transform.localPosition = new Vector3(orgPos.x, destYPos * t, 0);
			}
			else
			{
				// Hiding interpolates from the starting y toward -2.7. From the fully shown -67.18
				// that is -67.18 + 64.48 * t.
				rightMenu.transform.localPosition = new Vector3(orgPos.x, orgPos.y + (diffYPos * t), 0);
			}
			
			if(showMore)
			{
				showMoreIcon.transform.localRotation = Quaternion.Euler(0, 0, (destRotation * t));
			}
			else
			{
				// The icon turns from 0 to 180 degrees while showing and from 180 back to 0 while
				// hiding, whatever angle it had.
				showMoreIcon.transform.localRotation = Quaternion.Euler(0, 0,  (180 - (180 * t)));
			}
			
			// The final pose is applied before this check, so the loop exits without another
			// yield. The extra yield below keeps ieShowMore set for one more frame.
			if(sumTime == aniTime)
				break;
			
			yield return null;
		}
		yield return null;
		
		ieShowMore = null;
	}
	
	public void SetEnvironmentToWorldMapDungeon()
	{
		// Zoomed-out world map dungeon layout: a larger orthographic size, a moved camera, a 1.64x
		// background and a bigger stage label. The black side bars move out to ±12.18.
		// ResetEnvironment restores every value set here.
		mainCamera.orthographicSize = 11;
		mainCamera.transform.localPosition = new Vector3(0, -2.44f, 0);
		SingletonMono_Destroyable<GameManager>.Instance.bgCurrent.transform.localScale = new Vector3(1.64f, 1.64f, 1f);
		SingletonMono_Destroyable<GameManager>.Instance.stage.transform.localPosition = new Vector3(0, 4.17f, -9.47f);
		SingletonMono_Destroyable<GameManager>.Instance.stage.transform.GetComponent<tk2dTextMesh>().scale = new Vector3(4.8f, 4.8f, 1);
		leftBlack.transform.localPosition = new Vector3(-12.18f, 0, 0);
		rightBlack.transform.localPosition = new Vector3(12.18f, 0, 0);
		
		// Runs after the layout changes, so the FX camera's stored position matches the battle
		// camera's current local position.
		SingletonMono_Destroyable<GameManager>.Instance.fxCamera.positionTemp = SingletonMono_Destroyable<GameManager>.Instance.battleCamera.transform.localPosition;
	}
	
	public void ResetEnvironment()
	{
		mainCamera.orthographicSize = 6.7f;
		mainCamera.transform.localPosition = Vector3.zero;
		SingletonMono_Destroyable<GameManager>.Instance.bgCurrent.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMono_Destroyable<GameManager>.Instance.stage.transform.localPosition = new Vector3(0, 2.57f, -9.47f);
		SingletonMono_Destroyable<GameManager>.Instance.stage.transform.GetComponent<tk2dTextMesh>().scale = new Vector3(2.8f, 2.8f, 1);
		leftBlack.transform.localPosition = new Vector3(-9.77f, 0, 0);
		rightBlack.transform.localPosition = new Vector3(9.77f, 0, 0);
		
		SingletonMono_Destroyable<GameManager>.Instance.fxCamera.positionTemp = SingletonMono_Destroyable<GameManager>.Instance.battleCamera.transform.localPosition;
	}
	
	/// <summary>
	/// Results from the setting, mail, achievement, user info, ranking and hero list boxes opened
	/// here all come back to this empty callback.
	/// </summary>
	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
		
	}
}
