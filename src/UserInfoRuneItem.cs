/*
 * Shows an item's icon and reinforcement level, leaving the level blank at zero, and opens the
 * item tooltip centered on the icon when clicked.
 */
using Server20;
using UnityEngine;
using I2.Loc;

public class UserInfoRuneItem : MonoBehaviour {
	public UISprite icon;   
    public UILabel reinforce;

	ItemInfo item;
	public void Init(ItemInfo item) {
		this.item = item;
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();
		if (item.reinforceLevel > 0) {
			reinforce.text = string.Format("+{0}", item.reinforceLevel);
		} else {
			reinforce.text = string.Empty;
		}
	}

	public void OnClick_Item() {
		SoundManager.PlayButtonClick ();
		ToolTip.Instance.Show (item, icon.gameObject, ePosDirection.Center);
	}
}
