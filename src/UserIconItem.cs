/*
 * Shows one selectable portrait in a picker, marks it selected when its index matches the saved
 * portrait, and passes clicks to whichever owner set it up.
 */
using UnityEngine;

public class UserIconItem : MonoBehaviour {
	public UISprite icon;
	public GameObject selectFrame;

	SettingUserInfo settingUserInfo;
    SettingUserIcon settingUserIcon;
    int index;

	public void Init(SettingUserInfo settingUserInfo, int index) {
		this.settingUserInfo = settingUserInfo;
		this.index = index;
        icon.spriteName = Util.GetPortrait(index);
		if ((int)Singleton<DataManager>.Instance.userData.userSaveData.portraitIndex == index) {
			SetSelect (true);
		} else {
			SetSelect (false);
		}
	}

    public void Init(SettingUserIcon settingUserIcon, int index)
    {
        this.settingUserIcon = settingUserIcon;
        this.index = index;
        icon.spriteName = Util.GetPortrait(index);
        if ((int)Singleton<DataManager>.Instance.userData.userSaveData.portraitIndex == index)
        {
            SetSelect(true);
        }
        else
        {
            SetSelect(false);
        }
    }

    public void SetSelect(bool select) {
		selectFrame.SetActive (select);
	}

	public int GetIndex() {
		return index;
	}

	public bool IsSelected() {
		// Selection is read back from the frame's active state, so SetSelect is the only record of
		// it.
		return selectFrame.activeSelf;
	}

	public void OnClick_Select() {
		SoundManager.PlayButtonClick ();
        // The SettingUserInfo owner is used when one was set; otherwise the SettingUserIcon owner
        // must have been given through Init.
        if (settingUserInfo)
        {
            settingUserInfo.SetSelectIcon(this);
        }
        else
        {
            settingUserIcon.SetSelectIcon(this);
        }
	}
}
