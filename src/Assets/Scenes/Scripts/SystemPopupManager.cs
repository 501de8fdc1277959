/*
 * Runs the startup server check and shows the single system popup. Init resets state and sends
 * CheckConnect. OnResult then shows a retry popup or an update popup, or marks the check finished,
 * possibly showing a server notice and queueing mail and respect count until user data has loaded.
 * The popupType saved by Show decides what OK does: quit, fetch the new app URL, or send the check
 * again.
 */
using System.Collections;
using Server20;
using UnityEngine;

// 시스템 팝업: 서버 연결 확인(CheckConnect)과 연결 오류, 재로그인, 게임 종료 확인 팝업.
public class SystemPopupManager : SingletonMono_Destroyable<SystemPopupManager>, iWWWResult
{
    /// <summary>
    /// Static so other code can test for an open system popup without the instance; Show sets it
    /// and Close clears it.
    /// </summary>
    public static bool isShow = false;

    public GameObject popup;
    public UILabel title;
    public UILabel content;
    public UILabel okLabel;
    public UILabel cancelLabel;
    public GameObject cancelButton;

    eSystemPopupType popupType;
    /// <summary>
    /// Counts every CheckConnect sent, including retries from the OK button; Init resets it to 0.
    /// </summary>
    int checkConnectCount = 0;
    /// <summary>
    /// Set only by a CheckConnect reply that is OK and needs no update; it stays false after a
    /// retry popup, so OK sends the check again.
    /// </summary>
    bool finishCheck = false;

    #region Init
    // 서버 연결을 확인한다. 확인이 끝나면 IsFinishCheck() 가 true.
    public void Init()
    {
        finishCheck = false;
        checkConnectCount = 0;
        isShow = false;
        popup.SetActive(false);

        DoCheckConnect();
    }

    void DoCheckConnect()
    {
        checkConnectCount++;

        RequestCheckConnectClass request = new RequestCheckConnectClass();
        request.package = Global.PACKAGE;
        request.userID = Singleton<DataManager>.Instance.GetUserID();
        request.clientOS = Util.GetOS();
        request.lang = Singleton<Locale>.Instance.GetCurrentSupportLanguage();
        request.requestMailList = true;

        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.CheckConnect, request.ToJson());
    }

    public bool IsFinishCheck()
    {
        return finishCheck;
    }

    public int GetCheckConnectCount()
    {
        return checkConnectCount;
    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        // 새 버전 설치 주소를 열고 종료한다.
        if (apiType == eServerAPIType.GetNewAppURL)
        {
            // The URL opens only on OK, but the app quits either way, so a failed lookup still
            // ends the game.
            if (result == eServerResult.OK)
                Application.OpenURL((string)data);
            Application.Quit();
            return;
        }

        if (apiType != eServerAPIType.CheckConnect)
            return;

        // Any non-OK reply leaves finishCheck false, and the retry popup's OK calls DoCheckConnect
        // again, so retries go on until one succeeds.
        if (result != eServerResult.OK)
        {
            Show(eSystemPopupType.RetryConnectToServer);
            return;
        }

        CheckConnectClass checkConnect = data as CheckConnectClass;
        // 서버 버전보다 낮으면 업데이트해야 한다: 확인을 끝내지 않는다.
        if (checkConnect != null && checkConnect.serverVersion != null)
        {
            eVersionCompareResultType compare = Global.CLIENT_VERSION.CompareVersion(checkConnect.serverVersion);
            // Only HaveToDownload and Change block here; other comparison results go on to the
            // notice and finish the check.
            if (compare == eVersionCompareResultType.HaveToDownload || compare == eVersionCompareResultType.Change)
            {
                Show(eSystemPopupType.NeedToUpdate);
                return;
            }
        }

        // 서버가 보낸 공지 팝업
        if (checkConnect != null && checkConnect.systemPopupID != 0)
        {
            // Passing string.Empty for cancel gives the default cancel text; the cancel button
            // appears only for GameQuit anyway.
            Show(checkConnect.systemPopup, checkConnect.systemMessageTitle, checkConnect.systemMessageContent, checkConnect.systemMessageButton, string.Empty);
        }

        // 서버가 보낸 우편과 존경 수는 유저 데이터를 불러온 뒤 넣는다.
        if (checkConnect != null)
            StartCoroutine(coSetServerUserData(checkConnect));

        finishCheck = true;
    }

    IEnumerator coSetServerUserData(CheckConnectClass checkConnect)
    {
        // Checks each frame until user data exists and its first load is Done, because
        // respectCount and mail are written into it.
        while (Singleton<DataManager>.Instance.userData == null || Singleton<DataManager>.Instance.userData.initLoadUserDataResult != eLoadingDataResult.Done)
            yield return null;

        UserData userData = Singleton<DataManager>.Instance.userData;
        userData.userSaveData.respectCount = checkConnect.respectCount;

        // 받은 우편은 우편함에 넣고 서버에서 지운다.
        if (checkConnect.mailList != null && checkConnect.mailList.Length > 0)
        {
            // The mail array is serialized back to JSON because mailData.SetData takes a string.
            userData.mailData.SetData(JsonFx.Json.JsonWriter.Serialize(checkConnect.mailList));
            SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.DeleteMail);
        }
    }
    #endregion

    #region Show
    public void Show(eSystemPopupType popupType, string title = "", string content = "", string ok = "", string cancel = "")
    {
        this.popupType = popupType;

        // Each empty argument falls back to a per-type default; for example,
        // Show(eSystemPopupType.GameQuit) with no text gets the quit title and question and
        // localized OK and cancel labels.
        if (title == string.Empty)
            title = GetDefaultTitle(popupType);
        if (content == string.Empty)
            content = GetDefaultContent(popupType);
        if (ok == string.Empty)
            ok = Locale.Text("확인");
        if (cancel == string.Empty)
            cancel = Locale.Text("취소");

        this.title.text = title;
        this.content.text = content;
        this.okLabel.text = ok;
        this.cancelLabel.text = cancel;
        // 게임 종료 확인만 취소할 수 있다.
        cancelButton.SetActive(popupType == eSystemPopupType.GameQuit);

        popup.SetActive(true);
        isShow = true;
    }

    string GetDefaultTitle(eSystemPopupType popupType)
    {
        switch (popupType)
        {
            case eSystemPopupType.GameQuit:
                return Locale.Text("게임 종료");
            default:
                return Locale.Text("알림");
        }
    }

    string GetDefaultContent(eSystemPopupType popupType)
    {
        switch (popupType)
        {
            case eSystemPopupType.GameQuit:
                return Locale.Text("게임을 종료하시겠습니까?");
            case eSystemPopupType.RetryConnectToServer:
                return Locale.Text("서버와 연결이 원활하지 않습니다.\r\n다시 시도합니다.");
            case eSystemPopupType.ErrorConnectToServer:
                return Locale.Text("서버에 연결할 수 없습니다.\r\n게임을 종료합니다.");
            case eSystemPopupType.NeedToReLogin:
                return Locale.Text("계정이 변경되었습니다.\r\n게임을 다시 실행해 주세요.");
            case eSystemPopupType.NeedToUpdate:
                return Locale.Text("새 버전이 나왔습니다.\r\n업데이트 후 이용해 주세요.");
            default:
                // Types with no case here, such as a notice type sent by the server, get empty
                // content unless content is passed in.
                return string.Empty;
        }
    }

    public void Close()
    {
        popup.SetActive(false);
        isShow = false;
    }
    #endregion

    #region OnClick
    public void OnClick_OK()
    {
        SoundManager.PlayButtonClick();
        Close();

        // Close does not change popupType, so the action below matches the popup that was just
        // closed.
        switch (popupType)
        {
            case eSystemPopupType.GameQuit:
            case eSystemPopupType.ErrorConnectToServer:
            case eSystemPopupType.NeedToReLogin:
                Application.Quit();
                break;

            case eSystemPopupType.NeedToUpdate:
                SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetNewAppURL);
                break;

            case eSystemPopupType.RetryConnectToServer:
                // 연결 확인 중이었으면 다시 확인한다.
                if (!finishCheck)
                    DoCheckConnect();
                break;
        }
    }

    public void OnClick_Cancel()
    {
        SoundManager.PlayButtonClick();
        Close();
    }
    #endregion
}
