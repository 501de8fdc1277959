/*
 * Shows one friend row in a dungeon friend picker. Init stores the user record and fills the
 * toggle, portrait, name and best cleared stage. GetArmyData later hands that same record back,
 * and tapping the row opens a user-info message box for its user ID.
 */
using UnityEngine;
using Server20;

public class DungeonFriendItem : MonoBehaviour, iMessageBox {

	public UIToggle toggle;
	public UISprite icon;
	public UILabel nickname;
	public UILabel stage;

	private ArmyUserInfoClass userData;

	public void Init( ArmyUserInfoClass userData, bool selected ) {
		this.userData = userData;
		
		toggle.value = selected;
		icon.spriteName = Util.GetPortrait( userData.portrait );
		nickname.text = userData.nickname;
		stage.text = string.Format( "{0}: {1}", Locale.Text( "최고 클리어 스테이지" ), userData.realMaxStage );
	}

	public void OnClick_UserInfo() {
		SoundManager.PlayButtonClick();
		MessageBoxManager.Instance.Show( this, eMessageBoxType.ShowUserInfo, userData.userID );
	}

	public ArmyUserInfoClass GetArmyData() {
		return userData;
	}

	/// <summary>
	/// Required by iMessageBox. Nothing is done when the user-info box closes.
	/// </summary>
	public void OnResult( eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go ) {
		
	}
}
