/*
 * Shows the dungeon battle result popup. Show resets the countdown, moves input to the message-box
 * layer and fills the reward slots, then starts coShowResult. coShowResult scales the panel in and
 * plays the win or lose title, sound and stars. Meanwhile Update runs a 5-second auto-close
 * countdown on both confirm labels, which stops at the first tap. Either the countdown or
 * OnClick_Confirm reaches DoExit, which hides the popup and tells GameManager which kind of
 * dungeon finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server20;

public class DungeonInfoUI : MonoBehaviour {

	public UILabel[] button;

	// 결과 창
	public GameObject result;
	public GameObject resultUI;
	public GameObject win;
	public GameObject lose;
	public UISprite winTitle;
	public UISprite loseTitle;
	public starFxController star;
	public AnimationCurve curve;
	public UIGrid grid;
	public MailBoxAssetItem[] rewardItem;
	private List<AssetInfoClass> rewardItemlist;
	
	/// <summary>
	/// Seconds elapsed in the auto-close countdown. Show resets it and Update reads it.
	/// </summary>
	private float sumTime;
	/// <summary>
	/// Set by the first mouse press while the result is visible. Once set, Update no longer counts
	/// down or closes the popup.
	/// </summary>
	private bool stopAutoClose;
	
	public void Show( eBattleResult battleResult, List<AssetInfoClass> rewardItemlist ) {
		sumTime = 0.0f;
		stopAutoClose = false;
		
		// Input is limited to the message-box layer until Hide restores the UI layer.
		UIManager.Instance.SetUICameraEventMask( eLayerType.MessageBox );
		
		Util.SetLayer( result.transform, eLayerType.MessageBox );
		
		this.rewardItemlist = rewardItemlist;
		
		button[0].text = Locale.Text( "확인" );
		button[1].text = Locale.Text( "확인" );
		
		gameObject.SetActive( true );

		result.SetActive( true );
		win.SetActive( false );
		lose.SetActive( false );
		
		for ( int i = 0; i < rewardItem.Length; i++ ) {
			rewardItem[i].SetActive( false );
		}

		// rewardItemlist must not hold more entries than there are rewardItem slots. Slots past
		// the list's count stay hidden from the loop above.
		for ( int i = 0; i < rewardItemlist.Count; i++ ) {
			AssetInfoClass assetInfo = rewardItemlist[i];
			
			rewardItem[i].SetActive( true );
			rewardItem[i].Init( assetInfo );
		}
		
		StartCoroutine( coShowResult( battleResult ) );
	}
	
	private void Update() {
		if ( !result.activeSelf )
			return;
		
		if ( stopAutoClose )
			return;
		
		// The first tap stops the countdown and drops the seconds from both labels, so the player
		// must then confirm by hand.
		if ( Input.GetMouseButtonDown( 0 ) ) {
			stopAutoClose = true;
			
			button[0].text = Locale.Text( "확인" );
			button[1].text = Locale.Text( "확인" );
			
			return;
		}
		
		// Example: after 2.3 s, second = CeilToInt(2.7) = 3, so the labels read "(3)". When
		// sumTime passes 5, it is reset and DoExit runs.
		if ( sumTime < 5.0f ) {
			sumTime += Time.deltaTime;
		}
		else {
			sumTime = 0.0f;
			
			DoExit();
		}
		
		int second = Mathf.CeilToInt( 5.0f - sumTime );
		
		button[0].text = string.Format( "{0}({1})", Locale.Text( "확인" ), second );
		button[1].text = string.Format( "{0}({1})", Locale.Text( "확인" ), second );
	}
	
	public void Hide() {
		UIManager.Instance.SetUICameraEventMask( eLayerType.UI );
		
		gameObject.SetActive( false );
	}
	
	private IEnumerator coShowResult( eBattleResult battleResult ) {
		resultUI.SetActive( true );
		
		// Waits one frame so the newly activated reward items exist before the grid lays them out.
		// The win path waits one more frame and lays them out again.
		yield return null;
		
		grid.Reposition();
		
		if ( battleResult == eBattleResult.Win ) {
			yield return null;
			
			grid.Reposition();
			
			win.SetActive( true );
			
			// Stars stay hidden until the scale-in animation ends.
			star.gameObject.SetActive( false );
			
			SoundManager.Instance.PlaySound( "MUSIC_EFFECT_Orchestral_Battle_Neutral_stereo" );
			
			switch ( Locale.Instance.GetCurrentSupportLanguage() ) {
				case eSupportLanguage.English:
					winTitle.spriteName = "pvp_winen";
					
					break;
				
				case eSupportLanguage.Korean:
					winTitle.spriteName = "pvp_winkr";
					
					break;
				
				case eSupportLanguage.Japanese:
					winTitle.spriteName = "pvp_winjp";
					
					break;
				
				case eSupportLanguage.ChineseSimplified:
					winTitle.spriteName = "pvp_wincn";
					
					break;
			}
		}
		else {
			lose.SetActive( true );
			
			switch ( Locale.Instance.GetCurrentSupportLanguage() ) {
				case eSupportLanguage.English:
					loseTitle.spriteName = "pvp_loseen";
					
					break;
				
				case eSupportLanguage.Korean:
					loseTitle.spriteName = "pvp_losekr";
					
					break;
				
				case eSupportLanguage.Japanese:
					loseTitle.spriteName = "pvp_losejp";
					
					break;
				
				case eSupportLanguage.ChineseSimplified:
					loseTitle.spriteName = "pvp_losecn";
					
					break;
			}
			
			SoundManager.Instance.PlaySound( "MUSIC_EFFECT_Orchestral_Battle_Negative_stereo" );
		}
		
		float aniTime = 0.5f;
		// This local is separate from the countdown field, so the scale-in animation does not
		// disturb the auto-close timer.
		float sumTime = 0.0f;
		
		while ( true ) {
			// Clamping makes sumTime land exactly on aniTime. That lets the equality check below
			// end the loop after 0.5 s, with the curve evaluated at 1.
			sumTime = Mathf.Clamp( sumTime + Time.deltaTime, 0.0f, aniTime );
			
			float value = curve.Evaluate( sumTime / aniTime );
			
			resultUI.transform.localScale = new Vector3( value, value, 1.0f );
			
			if ( sumTime == aniTime )
				break;
			
			yield return null;
		}

		grid.Reposition();
		
		// The stars appear only on a win, after the panel has reached full scale.
		if ( battleResult == eBattleResult.Win ) {
			star.gameObject.SetActive( true );
			star.StartShow();
		}
	}
	
	public void OnClick_Confirm() {
		DoExit();
	}
	
	private void DoExit() {
		Hide();
		
		// A plain dungeon and a world-map dungeon each have their own finish call.
		if ( GameManager.Instance.GetCurrentGameType() == eGameType.Dungeon )
			GameManager.Instance.DoFinishDungeon();
		else
			GameManager.Instance.DoFinishWorldMapDungeon();
	}
}
