/*
 * Lets the player choose one of 52 user icons. Show raises the scroll panel above this panel,
 * empties the grid and has Invoke call AddItem 0.1 seconds later. AddItem builds items 1 to 52,
 * passing each one this object through Init, then ResetView lays out the grid and returns the
 * panel to a fixed position. SetSelectIcon keeps a single item selected, and OnClick_Ok stores the
 * selected index as the portrait, hides any toast and closes with Confirm.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingUserIcon : MonoBehaviour
{
    public UILabel title;
    public UILabel info;
    public UIButton button;
    public UILabel buttonLabel;

    public UILabel userIcon;
    public UIPanel panel;
    public UIGrid grid;
    private SpringPanel springPanel;

    private List<UserIconItem> iconList = new List<UserIconItem>();

    public void Show()
    {
        // The scroll panel gets a depth one above this object's own panel, so the list draws over
        // it.
        panel.depth = GetComponent<UIPanel>().depth + 1;

        title.text = Locale.Text("유저 아이콘 변경");
        info.text = Locale.Text("변경할 유저 아이콘을 선택해주세요.");
        buttonLabel.text = Locale.Text("유저 아이콘 설정");

        userIcon.text = Locale.Text("유저 아이콘");

        Util.DestroyChild(grid.gameObject, true);
        // Invoke finds the method by name, so renaming AddItem also requires changing this string.
        Invoke("AddItem", 0.1f);
    }

    void AddItem()
    {
        iconList.Clear();

        // Icon numbers start at 1, which matches the value GetSelectedIndex returns when nothing
        // is selected.
        for (int i = 1; i <= 52; i++)
        {
            GameObject obj = Util.CreateGameObject(eGamePrefabType.UI, "UserIconItem");
            obj.transform.SetParent(grid.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = Vector3.zero;

            UserIconItem item = obj.GetComponent<UserIconItem>();
            item.Init(this, i);

            iconList.Add(item);
        }

        ResetView();
    }

    void ResetView()
    {
        grid.Reposition();

        // Resets the scroll view: the panel returns to its fixed start with zero clip offset, and
        // any SpringPanel on it is stopped and retargeted there so a running spring cannot pull
        // the view away.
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

        // With no item selected, icon 1 is returned.
        return 1;
    }

    public void OnClick_Ok()
    {
        SoundManager.PlayButtonClick();

        Singleton<DataManager>.Instance.userData.userSaveData.portraitIndex = GetSelectedIndex();
        SingletonMono_Destroyable<Toast>.Instance.Hide(false);
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
