/*
 * Lists the player's mail in a scroll grid and offers a claim-all button. Show puts up the
 * empty-mail state, clears the grid and schedules AddItem, which builds one MailBoxItem per mail
 * and resets the scroll. UpdateInfo uses the current mail count to switch between the empty
 * message and an enabled claim-all button. Each MailBoxItem calls it after a claim.
 */
using UnityEngine;
using Server20;
using System.Collections.Generic;

public class MailBox : MonoBehaviour, iWWWResult
{
    public UIPanel panel;
    public UIGrid grid;
    public UILabel title;
    public UIButton buttonGetAll;
    public UILabel buttonGetAllLabel;
    public UILabel info;

    SpringPanel springPanel = null;
    public void Show()
    {
        panel.depth = GetComponent<UIPanel>().depth + 1;

        // Stays disabled until the UpdateInfo call in AddItem finds mail.
        buttonGetAll.isEnabled = false;

        info.gameObject.SetActive(true);
        info.text = Locale.Text("받은 메일이 없습니다.");
        Util.SetTitleFont(title);
        title.text = Locale.Text("메일 박스");
        Util.DestroyChild(grid.gameObject, true);
        // Rows are built 0.1 seconds later, not during this call.
        Invoke("AddItem", 0.1f);
    }

    public void AddItem()
    {
        UpdateInfo();

        List<MailInfo> mailList = Singleton<DataManager>.Instance.userData.GetMailList();

        for (int i = 0; i < mailList.Count; ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "MailBoxItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            MailBoxItem mailItem = go.GetComponent<MailBoxItem>();
            mailItem.Init(this, mailList[i]);
        }

        ResetView(); 
    }

    public void UpdateInfo()
    {
        grid.Reposition();
        if (Singleton<DataManager>.Instance.userData.GetMailList().Count > 0)
        {
            info.gameObject.SetActive(false);
            buttonGetAll.isEnabled = true;
        }
        else
        {
            info.gameObject.SetActive(true);
            buttonGetAll.isEnabled = false;
        }
    }

    void ResetView()
    {
        grid.Reposition();

        // The fixed start position and zero clip offset put the list back at its top. The spring
        // panel is then stopped and aimed at the same point.
        panel.transform.localPosition = new Vector3(0.0f, -456.0f + 282.5f, 0.0f);
        panel.clipOffset = new Vector2(0.0f, 0.0f);

        if (springPanel == null)
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    public void OnClick_GetAll()
    {
        SoundManager.PlayButtonClick();
        // GetComponentsInChildren skips inactive objects by default, so rows already claimed and
        // hidden are not claimed again. Each row claims on its own and can stop when the inventory
        // is full.
        foreach (MailBoxItem mailItem in grid.GetComponentsInChildren<MailBoxItem>())
            mailItem.OnClick_Get();
        UpdateInfo();
    }

    public void OnResult( eServerAPIType apiType, eServerResult result, object data )
    {
    }
}
