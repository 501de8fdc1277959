/*
 * Polls the server for shared player events every 10 seconds and shows them one at a time as toast
 * messages every 5 seconds. Update drives both timers only after GameManager is initialized and
 * while no system popup is shown; otherwise both pause. The server reply comes back through
 * OnResult, which appends unseen events to a pending queue and to a history used to reject
 * repeats. ShowUserEvent takes the front of the queue, formats a message for its event type and
 * removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager : SingletonMono_Destroyable<EventManager>, iWWWResult
{
    const float DELAY_CHECK_EVENT_TIME = 10f;
    const float SHOW_EVENT_TIME = 5f;

    float sumTime = 0f;
    float sumTimeForShowEventTime = 0f;

    /// <summary>
    /// History of every event accepted so far, checked by eventNo so that an event returned again
    /// by later polls is not queued twice.
    /// </summary>
    List<Server20.EventInfoClass> receivedUserEventList = new List<Server20.EventInfoClass>();
    /// <summary>
    /// Pending display queue, consumed from index 0.
    /// </summary>
    List<Server20.EventInfoClass> userEventList = new List<Server20.EventInfoClass>();

    public void Update()
    {
        if (GameManager.inited == false)
            return;

        if (SystemPopupManager.isShow == true)
            return;

        if (sumTime < DELAY_CHECK_EVENT_TIME)
        {
            sumTime += Time.deltaTime;
        }
        else
        {
            sumTime = 0f;

            // The request is asynchronous, and its result arrives in OnResult through the
            // iWWWResult interface.
            WWWManager.Instance.CallServerAPI(this, eServerAPIType.GetEventList);
        }


        // The show timer advances only while something is queued, so after an empty stretch the
        // next event waits a full 5 seconds.
        if (userEventList.Count == 0)
            return;

        if (sumTimeForShowEventTime < SHOW_EVENT_TIME)
        {
            sumTimeForShowEventTime += Time.deltaTime;
        }
        else
        {
            sumTimeForShowEventTime = 0f;
            ShowUserEvent();
        }
    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.GetEventList)
        {
            // Failed responses are ignored and leave both lists unchanged.
            if (result == eServerResult.Success)
            {
                Server20.EventDataClass eventData = (Server20.EventDataClass)data;

                for (int i = 0; i < eventData.eventInfoList.Length; ++i)
                {
                    Server20.EventInfoClass eventInfo = eventData.eventInfoList[i];

                    bool canAdd = true;

                    for (int j = 0; j < receivedUserEventList.Count; ++j)
                    {
                        Server20.EventInfoClass userEvent = receivedUserEventList[j];

                        // The own-user check runs inside this loop, so it applies only when the
                        // history has entries; own events that pass are dropped later in
                        // ShowUserEvent. Duplicates within one response are caught because
                        // accepted events enter the history immediately.
                        if (eventInfo.eventNo == userEvent.eventNo || eventInfo.userID == Singleton<DataManager>.Instance.GetUserID())
                        {
                            canAdd = false;
                            break;
                        }
                    }

                    if (canAdd)
                    {
                        userEventList.Add(eventInfo);
                        receivedUserEventList.Add(eventInfo);
                    }
                }
            }
        }
    }

    private void ShowUserEvent()
    {
        if (userEventList.Count == 0)
            return;

        Server20.EventInfoClass eventInfo = userEventList[0];

        if (eventInfo == null)
            return;

        // Events from the current user are removed without a toast.
        if (eventInfo.userID == Singleton<DataManager>.Instance.GetUserID())
        {
            userEventList.RemoveAt(0);
            return;
        }

        switch (eventInfo.eventType)
        {
            case Server20.eEventType.Reinforce:
                ItemInfo eventShowItem = Singleton<ItemData>.Instance.GetItem(eventInfo.itemID);

                // An unknown item ID drops the event instead of showing it.
                if (eventShowItem == null)
                {
                    userEventList.RemoveAt(0);
                    return;
                }

                // The looked-up item is given the event's quality, and SetData is called before
                // its name is formatted.
                eventShowItem.itemQuality = eventInfo.itemQuality;
                eventShowItem.SetData();

                // eEventResult.ReinforceFail 강화 실패
                string resultText = Locale.Text("성공");

                if (eventInfo.eventResult == Server20.eEventResult.ReinforceFail)
                    resultText = Locale.Text("실패");

                string itemText = string.Empty;

                // Runes also show their stat string in parentheses after the name.
                if (eventShowItem.itemType == eItemType.Rune)
                {
                    itemText = string.Format("{0}({1})", eventShowItem.GetItemNameBBCode(), eventShowItem.GetRuneStatString());
                }
                else
                {
                    itemText = string.Format("{0}", eventShowItem.GetItemNameBBCode());
                }

                // The displayed level is eventValue plus one, so an eventValue of 4 shows as 5.
                // The user ID is passed along with the text.
                Toast.Instance.Show(eToastType.EventMessage, string.Format(Locale.Text("[u]{0}[/u]님이 {1} {2} 강화에 {3} 했습니다"), eventInfo.userNickName, itemText, eventInfo.eventValue + 1, resultText), eventInfo.userID);

                break;

            case Server20.eEventType.StageClear:
                Toast.Instance.Show(eToastType.EventMessage, string.Format(Locale.Text("[u]{0}[/u]님이 {1} 스테이지를 클리어 했습니다."), eventInfo.userNickName, eventInfo.eventValue.ToNumberFormat()), eventInfo.userID);
                break;

            case Server20.eEventType.ItemGet:
                ItemInfo showItem = Singleton<ItemData>.Instance.GetItem(eventInfo.itemID);

                if (showItem == null)
                {
                    userEventList.RemoveAt(0);
                    return;
                }

                showItem.itemQuality = eventInfo.itemQuality;
                showItem.SetData();

                Toast.Instance.Show(eToastType.EventMessage, string.Format(Locale.Text("[u]{0}[/u]님이 {1}를 획득했습니다."), eventInfo.userNickName, showItem.GetItemNameBBCode()), eventInfo.userID);
                break;

            case Server20.eEventType.Rebirth:
                Toast.Instance.Show(eToastType.EventMessage, string.Format(Locale.Text("[u]{0}[/u]님이 {1} 스테이지에서 환생했습니다."), eventInfo.userNickName, eventInfo.eventValue.ToNumberFormat()), eventInfo.userID);
                break;

            case Server20.eEventType.Dungeon:
                // The dungeon name comes from casting slotIndex to eDungeonType.
                Toast.Instance.Show(eToastType.EventMessage, string.Format(Locale.Text("[u]{0}[/u]님이 {1}({2}) {3}레벨을 클리어 했습니다."), eventInfo.userNickName, Locale.Text("던전"), DungeonInfo.GetDungeonName((eDungeonType)eventInfo.slotIndex), eventInfo.eventValue.ToNumberFormat()), eventInfo.userID);
                break;

            case Server20.eEventType.WorldMapDungeon:
                // The unit name is looked up by eventValue in the current user's own world map
                // dungeon data, and addData is printed after the member label.
                Toast.Instance.Show(eToastType.EventMessage, string.Format(Locale.Text("[u]{0}[/u]님이 {1} {2}레벨({3})을 클리어 했습니다. ({4}:{5})"), eventInfo.userNickName, Locale.Text("월드맵 던전"), eventInfo.eventValue.ToNumberFormat(), Singleton<DataManager>.Instance.userData.worldMapDungeonData.GetRepresentationUnitName(eventInfo.eventValue), Locale.Text("멤버"), eventInfo.addData), eventInfo.userID);
                break;
        }

        // Reached for every shown type and for unrecognized types, which are removed without a
        // toast.
        userEventList.RemoveAt(0);
    }
}
