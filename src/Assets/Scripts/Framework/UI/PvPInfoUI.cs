/*
 * Opponent panel for a PvP match, with its result popup. Show resets the countdown and reward
 * list, hides the result and fills the opponent's portrait and nickname from
 * DataManager.otherUserData. ShowResult moves UI camera input to the MessageBox layer and starts
 * coShowResult. That coroutine picks the win, normal-win or lose view, sets language-specific
 * title sprites and a sound, then scales the popup in over 0.5 s. While the result is visible,
 * Update counts down 5 s. The timeout and the confirm button both end in DoExit, which restores
 * the UI input layer and tells GameManager the match is over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvPInfoUI : MonoBehaviour, iMessageBox
{
	public UISprite portrait;
	public UILabel nickname;
	public UILabel[] button;
	public GameObject result;
	public GameObject resultUI;
	public GameObject win;
	public GameObject normalWin;
	public GameObject lose;
	public starFxController star;
	public AnimationCurve curve;
	public UIGrid grid;
	public MailBoxAssetItem[] rewardItem;
	public UISprite[] pvpWinTitle;
	public UISprite pvpLoseTitle;

	private float sumTime = 0f;

	private List<Server20.AssetInfoClass> rewardItemlist = new List<Server20.AssetInfoClass>();

	public void Show()
	{
		this.sumTime = 0;

		this.rewardItemlist.Clear();

		this.button[0].text = Locale.Text("확인");
		this.button[1].text = Locale.Text("확인");
		this.button[2].text = Locale.Text("확인");
		this.result.SetActive(false);
		this.gameObject.SetActive(true);
		this.portrait.spriteName = Singleton<DataManager>.Instance.otherUserData.GetPortrait();
		this.nickname.text = Singleton<DataManager>.Instance.otherUserData.GetNickName();
	}

	void Update()
    {
		// The countdown runs only while the result popup is active; Show turns it off and
		// ShowResult turns it on.
		if(this.result.activeSelf == false)
		{
			return;
		}

		if(this.sumTime < 5f)
        {
            this.sumTime += Time.deltaTime;
        }
        else
        {
            this.sumTime = 0;
			DoExit();
        }

		// Remaining seconds are rounded up: sumTime 4.2 gives ceil(0.8) = 1, and the label shows 5
		// right after a reset.
		int leftTime = Mathf.CeilToInt(5f- this.sumTime);
		button[0].text = string.Format("{0}({1})", Locale.Text("확인"), leftTime);
		button[1].text = string.Format("{0}({1})", Locale.Text("확인"), leftTime);
		button[2].text = string.Format("{0}({1})", Locale.Text("확인"), leftTime);
	}

	public void Hide()
	{
		SingletonMono_Destroyable<UIManager>.Instance.SetUICameraEventMask(eLayerType.UI);
		this.gameObject.SetActive(false);
	}

	
	public void OnClick_UserInfo()
	{
		SoundManager.PlayButtonClick();
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ShowUserInfo, Singleton<DataManager>.Instance.otherUserData);
	}

	public void ShowResult(Server20.ePvPType pvpType, Server20.eBattleResult battleResult)
	{
		// Hide later sets the mask back to eLayerType.UI.
		SingletonMono_Destroyable<UIManager>.Instance.SetUICameraEventMask(eLayerType.MessageBox);
		Util.SetLayer(this.result.transform, eLayerType.MessageBox);
		this.result.SetActive(true);
		this.normalWin.SetActive(false);
		this.win.SetActive(false);
		this.lose.SetActive(false);
		this.star.gameObject.SetActive(false);

		StartCoroutine(coShowResult(pvpType, battleResult));
	}

	IEnumerator coShowResult(Server20.ePvPType pvpType, Server20.eBattleResult battleResult)
	{
		this.resultUI.SetActive(true);

		if(battleResult == Server20.eBattleResult.Win)
		{
			// PVP 보상을 보여준다.
			if(pvpType == Server20.ePvPType.Normal)
			{
				// PvP 승리 보상
				// 골드 50개 고정.
				this.rewardItemlist.Add(new Server20.AssetInfoClass{assetType = Server20.eAssetType.Gold, amount = (long)50});
				// Every reward slot is hidden first, then one slot is shown per list entry, so the
				// list must not hold more entries than rewardItem has slots. With the single 50
				// gold entry, only slot 0 is shown.
				for(int i = 0; i < this.rewardItem.Length; i ++)
				{
					this.rewardItem[i].SetActive(false);
				}
				for(int i = 0; i < rewardItemlist.Count; i ++)
				{
					Server20.AssetInfoClass asset = this.rewardItemlist[i];
					this.rewardItem[i].SetActive(true);
					this.rewardItem[i].Init(asset);
				}
				this.grid.Reposition();

				this.normalWin.SetActive(true);
			}
			else
			{
				this.win.SetActive(true);
			}
			// Any language not listed here keeps whatever title sprite was set before.
			switch(Singleton<Locale>.Instance.GetCurrentSupportLanguage()) {
				case Server20.eSupportLanguage.English:
					this.pvpWinTitle[0].spriteName = "pvp_winen";
					this.pvpWinTitle[1].spriteName = "pvp_winen";
					break;
				
				case Server20.eSupportLanguage.Korean:
					this.pvpWinTitle[0].spriteName = "pvp_winkr";
					this.pvpWinTitle[1].spriteName = "pvp_winkr";
					break;
				
				case Server20.eSupportLanguage.Japanese:
					this.pvpWinTitle[0].spriteName = "pvp_winjp";
					this.pvpWinTitle[1].spriteName = "pvp_winjp";
					break;

				case Server20.eSupportLanguage.ChineseSimplified:
					this.pvpWinTitle[0].spriteName = "pvp_wincn";
					this.pvpWinTitle[1].spriteName = "pvp_wincn";
					break;
			}
			
			
			// The star effect stays hidden while the popup scales in, and starts after the
			// animation on a win.
			this.star.gameObject.SetActive(false);
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("MUSIC_EFFECT_Orchestral_Battle_Neutral_stereo");
		}
		else
		{
			this.lose.SetActive(true);
			switch(Singleton<Locale>.Instance.GetCurrentSupportLanguage()) {
				case Server20.eSupportLanguage.English:
					this.pvpLoseTitle.spriteName = "pvp_loseen";
					break;
				
				case Server20.eSupportLanguage.Korean:
					this.pvpLoseTitle.spriteName = "pvp_losekr";
					break;
				
				case Server20.eSupportLanguage.Japanese:
					this.pvpLoseTitle.spriteName = "pvp_losejp";
					break;

				case Server20.eSupportLanguage.ChineseSimplified:
					this.pvpLoseTitle.spriteName = "pvp_losecn";
					break;
			}
			
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("MUSIC_EFFECT_Orchestral_Battle_Negative_stereo");
		}

		float aniTime = 0.5f;
		float sumTime = 0f;
		while(true)
		{
			// Clamping makes sumTime land exactly on aniTime, so the equality check ends the loop;
			// the last frame evaluates the curve at 1.
			sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, aniTime);
			float v 			= this.curve.Evaluate(sumTime / aniTime);
			resultUI.transform.localScale = new Vector3(v, v, 1f);

			if(sumTime == aniTime)
			{
				break;
			}

			yield return null;
		}
		            
		if(battleResult == Server20.eBattleResult.Win)
		{
			this.star.gameObject.SetActive(true);
			this.star.StartShow();
		}
	}

	public void OnClick_Confirm()
	{
		DoExit();
	}

	/// <summary>
	/// Shared by the confirm button and the 5 s timeout.
	/// </summary>
	void DoExit()
	{
		Hide();
		SingletonMono_Destroyable<GameManager>.Instance.DoFinishPvP();
	}

	/// <summary>
	/// Results from the user-info box opened by OnClick_UserInfo are ignored.
	/// </summary>
	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
	}
}
