/*
 * Combines a nickname prompt with the user icon picker. Show clears the nickname and, like
 * SettingUserIcon, builds a 52-item icon grid through a delayed AddItem and then resets the scroll
 * position. OnClick_Ok validates the nickname, then sets settingNickname to true, stores the name
 * and the selected portrait index, forces a save, hides any toast and closes with Confirm. If no
 * icon is selected, portrait 1 is stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingUserInfo : MonoBehaviour
{
    public UILabel title;
    public UILabel info;
    public UILabel nicknameLabel;
    public UILabel nickname;
    public UIInput nicknameInput;
    public UIButton button;
    public UILabel buttonLabel;

    public UILabel userIcon;
    public UIPanel panel;
    public UIGrid grid;
    private SpringPanel springPanel;

    private List<UserIconItem> iconList = new List<UserIconItem>();

    public void Show()
    {
        // The scroll panel's depth is one above this object's own UIPanel, which keeps the icon
        // list visible over it.
        panel.depth = GetComponent<UIPanel>().depth + 1;

        title.text = Locale.Text("유저 정보 설정");
        info.text = Locale.Text("먼저 닉네임과 대표 아이콘을 설정해주세요.");
        nicknameLabel.text = Locale.Text("닉네임");
        buttonLabel.text = Locale.Text("유저 정보 설정");

        userIcon.text = Locale.Text("유저 아이콘");
        nickname.text = string.Empty;

        Util.DestroyChild(grid.gameObject, true);
        // AddItem is called by name after 0.1 seconds, so the grid stays empty until then.
        Invoke("AddItem", 0.1f);
    }

    void AddItem()
    {
        iconList.Clear();

        for (int i = 1; i <= 52; i++)
        {
            GameObject obj = Util.CreateGameObject(eGamePrefabType.UI, "UserIconItem");
            obj.transform.SetParent(grid.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = Vector3.zero;

            UserIconItem item = obj.GetComponent<UserIconItem>();
            // Each item receives this object and its 1-based icon number.
            item.Init(this, i);

            iconList.Add(item);
        }

        ResetView();
    }

    void ResetView()
    {
        grid.Reposition();

        // The scroll view returns to its fixed start with no clip offset, and any SpringPanel on
        // it is stopped and retargeted so the view stays put.
        panel.transform.localPosition = new Vector3(69.06f, -97.46f, 0f);
        panel.clipOffset = new Vector2(0f, 0f);

        if (springPanel == null)
        {
            springPanel = panel.transform.gameObject.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    /// <summary>
    /// Only one item stays selected, because every item is cleared before the passed one is set.
    /// </summary>
    public void SetSelectIcon(UserIconItem item)
    {
        for (int i = 0; i < iconList.Count; i++)
        {
            iconList[i].SetSelect(false);
        }

        item.SetSelect(true);
    }

    int GetSelectedIndex()
    {
        for (int i = 0; i < iconList.Count; i++)
        {
            var item = iconList[i];
            if (item.IsSelected() == true)
                return item.GetIndex();
        }

        return 1;
    }

    public void OnClick_Ok()
    {
        SoundManager.PlayButtonClick();

        int index;

        // Only the first line is kept, cut first at the platform newline and then at \n; for
        // "Abc\nxy" the name becomes "Abc".
        index = nickname.text.IndexOf(System.Environment.NewLine);
        if (index != -1)
        {
            nickname.text = nickname.text.Substring(0, index);
        }

        index = nickname.text.IndexOf('\n');
        if (index != -1)
        {
            nickname.text = nickname.text.Substring(0, index);
        }

        nicknameInput.value = nickname.text;

        // Spaces are stripped and shown back in the field, but nothing is saved on this press.
        if (nickname.text.IndexOf(' ') != -1)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("공백은 포함될 수 없습니다."), string.Empty);
            nickname.text = nickname.text.Replace(" ", string.Empty);
            nicknameInput.value = nickname.text;  
            return;
        }

        if (Util.CheckingSpecialText(nickname.text) == true)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("특수 문자는 입력할 수 없습니다."), string.Empty);
            return;
        }

        // The rendered width must lie between 29 and 114 inclusive; character count is not
        // checked.
        if (nickname.printedSize.x < 29f )
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("닉네임이 너무 짧습니다."), string.Empty);
            return;
        }

        if (nickname.printedSize.x > 114f)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("닉네임이 너무 깁니다."), string.Empty);
            return;
        }

        // settingNickname is set to true only here, and it is set together with the name and
        // portrait before one ForceSaveData call, so all three are saved together.
        Singleton<DataManager>.Instance.userData.userSaveData.settingNickname = true;
        Singleton<DataManager>.Instance.userData.userSaveData.nickName = nickname.text;
        Singleton<DataManager>.Instance.userData.userSaveData.portraitIndex = GetSelectedIndex();

        Singleton<DataManager>.Instance.ForceSaveData();

        SingletonMono_Destroyable<Toast>.Instance.Hide(false);
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
