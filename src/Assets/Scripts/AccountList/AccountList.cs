/*
 * Device change window. Show sets the title, lifts the scroll panel above the window, clears the
 * grid and requests the account list using the package, user ID, GPGSManager ID and OS. When the
 * server reports success, OnResult casts the data to AccountListClass and creates one AccountItem
 * per account, then resets the scroll view.
 */
using UnityEngine;
using Server20;

public class AccountList : MonoBehaviour, iWWWResult
{
	public UIPanel panel;
	public UIGrid grid;
	public UILabel title;

    private SpringPanel springPanel;

	public void Show()
	{
        title.text = Locale.Text("디바이스 변경");
		panel.depth = GetComponent<UIPanel>().depth + 1;
        Util.DestroyChild(grid.gameObject);

        RequestAccountListClass request = new RequestAccountListClass();
        request.package = Global.PACKAGE;
        request.userID = Singleton<DataManager>.Instance.GetUserID();
        request.userGID = Singleton<GPGSManager>.Instance.GetID();
        request.clientOS = Util.GetOS();
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetAccountList, request.ToJson());
	}

    /// <summary>
    /// A null or empty account list returns before ResetView, leaving the grid empty and the scroll
    /// position unchanged.
    /// </summary>
    private void AddItem(AccountListClass list)
    {
        if (list.accountList == null)
        {
            return;
        }

        if (list.accountList.Length == 0)
        {
            return;
        }

        for (int i = 0; i < list.accountList.Length; i++)
        {
            AccountInfoClass itemData = list.accountList[i];
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "AccountItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            AccountItem item = go.GetComponent<AccountItem>();
            item.Init(itemData);
        }
        ResetView();
    }

    /// <summary>
    /// Re-lays the grid and puts the panel at a fixed position with a matching clip offset. Any
    /// SpringPanel motion is stopped and its target set to that position so the panel stays there.
    /// </summary>
    private void ResetView()
    {
        grid.Reposition();
        panel.transform.localPosition = new Vector3(0f, 51.04f, 0f);
        panel.clipOffset = new Vector2(0f, -171.3f);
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

    /// <summary>
    /// Only a successful GetAccountList reply fills the list. Any other result leaves the grid that
    /// Show cleared empty.
    /// </summary>
    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.GetAccountList && result == eServerResult.Success)
        {
            AddItem((AccountListClass)data);
        }
    }
}
