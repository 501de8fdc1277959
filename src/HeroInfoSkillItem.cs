/*
 * Shows one hero skill with its icon, name and level, short description, gold cost for one level
 * and a level-up button. Update refreshes the row every 30th frame, so the button follows changes
 * in gold elsewhere. OnClick_LevelUp spends the gold, raises the level by one and may complete the
 * skill level-up mission. Without enough gold it opens a not-enough-asset box instead. Closing the
 * skill info box also refreshes the row.
 */
using UnityEngine;
using Server20;

public class HeroInfoSkillItem : MonoBehaviour, iMessageBox {

	public UISprite icon;
	public UILabel skillName;
	public UILabel skillDesc;

	public UISprite assetIcon;
	public UILabel assetAmount;

	public UILabel levelUpLabel;
	public UIButton levelUpButton;
	public BoxCollider buttonCollider;
	
	private SkillData skill;

	/// <summary>
	/// Update does nothing until Init has given the row a skill.
	/// </summary>
	private bool inited;

	public void Init( SkillData skill ) {
		this.skill = skill;
		
		icon.atlas = skill.GetAtlas();
		icon.spriteName = skill.GetIcon();

		levelUpLabel.text = string.Format( "+1 {0}", Locale.Text( "레벨업" ) );
		
		inited = true;
		
		UpdateInfo();
	}

	private void Update() {
		if ( !inited )
			return;
		
		if ( !gameObject.activeSelf )
			return;
		
		// Refreshes once every 30 frames instead of every frame.
		if ( Time.frameCount % 30 != 0 )
			return;
		
		UpdateInfo();
	}
	
	public void ShowQuestArrow() {
		if ( !gameObject.activeSelf )
			return;
		
		if ( MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroSkillLevelUp ) {
			SelectArrow.Instance.DoShow( levelUpButton.gameObject, 300 );
		}
	}
	
	private void UpdateInfo() {
		skillName.text = string.Format( "{0} Lv.{1}", skill.GetSkillName(), skill.level );

		skillDesc.text = skill.GetShortSkillDescription();
		assetAmount.text = skill.GetLevelUpCost( 1 ).ToAbbFormat();
		
		// The button is enabled only when the skill can level up and the gold cost is affordable.
		levelUpButton.isEnabled = skill.CanLevelUp( 1 );
		
		if ( levelUpButton.isEnabled )
			levelUpButton.isEnabled = DataManager.Instance.IsEnoughAsset( eAssetType.Gold, skill.GetLevelUpCost( 1 ) );
		
		buttonCollider.enabled = !levelUpButton.isEnabled;
	}

	public void OnClick_Item() {
		SoundManager.PlayButtonClick();
		MessageBoxManager.Instance.Show( this, eMessageBoxType.SkillInfo, skill );
	}

	public void OnClick_LevelUp() {
		SoundManager.PlayButtonClick();
		
		// Gold is checked again here because the button state can be up to 30 frames old.
		if ( DataManager.Instance.IsEnoughAsset( eAssetType.Gold, skill.GetLevelUpCost( 1 ) ) ) {
			NGUIEffectManager.Instance.ShowEffect( eEffectType.LevelUpEffect, icon, 0.5f );
			
			// The cost is read and charged before DoIncreaseLevel, so the player pays the price of
			// the current level.
			DataManager.Instance.UpdateAsset( eAssetType.Gold, -skill.GetLevelUpCost( 1 ) );
			skill.DoIncreaseLevel( 1 );
			UpdateInfo();
			
			if ( MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroSkillLevelUp ) {
				SelectArrow.Instance.DoHide();
				MissionManager.Instance.SetCompleteCurrentMission( true );
			}
		}
		else {
			MessageBoxManager.Instance.Show( this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.Gold, skill.GetLevelUpCost( 1 ), true );
		}
	}

	public void OnResult( eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go ) {
		// The skill info box may have changed the skill, so the row is refreshed when it closes.
		if ( messageBoxType == eMessageBoxType.SkillInfo )
			UpdateInfo();
		else if ( messageBoxType == eMessageBoxType.NotEnoughAssetConfirm ) {
			
		}
	}
}
