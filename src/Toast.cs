/*
 * Shows short on-screen notices of three timed kinds, plus a scrolling ticker of user event
 * messages. For a timed notice, Show activates one panel, sets its text and starts a short
 * scale-in animation, and Update hides it through Hide about 2.3 seconds later. Show only queues
 * event messages. Update takes them one at a time and slides each label leftward until its whole
 * width has passed. OnClick_EventMessage opens a user info box for the sender of the message now
 * on screen.
 */
using System.Collections;
using System.Collections.Generic;
using Server20;
using LitJson;
using UnityEngine;

public class Toast : SingletonMono_Destroyable<Toast>, iMessageBox
{
	public GameObject normalMessage;
    public GameObject centerMessage;
    public GameObject worldMapMessage;
    public GameObject eventMessage;
	public UILabel normalLabel;
    public UILabel centerLabel;
    public UILabel worldLabel;
    public UILabel eventLabel;
    public AnimationCurve curve;
	float sumTime;
    float sumTimeForShowMessage;
    EventMessage currentMessage;
    bool startedAnimatingUserMessage = false;
    string userID;
    Queue<EventMessage> userMessageQueue = new Queue<EventMessage>();
    float initPosX = 285f;
    /// <summary>
    /// Panel of the latest timed notice, null until the first one. While null, Update stops before
    /// the timer and Hide skips StopAllCoroutines.
    /// </summary>
    GameObject messageObject;
    eToastType toastType;

    public void Show(eToastType toastType, eToastMessage toastMessage) {
        // Nothing is shown until the prologue has been seen, and event messages are dropped while
        // the hero list is open.
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue()) {
			return;
		}

		if (toastType == eToastType.EventMessage && SingletonMono_Destroyable<AllHeroList>.Instance.IsShow()) {
			return;
		}

        Hide ();
		Show (toastType, GetMessage (toastMessage), string.Empty);
	}

	public void Show(eToastType toastType, string text, string userID = "") {
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue()) {
			return;
		}

		if (toastType == eToastType.EventMessage && SingletonMono_Destroyable<AllHeroList>.Instance.IsShow()) {
			return;
		}

        // Event messages leave the timed panels alone, so a ticker line and a timed notice can be
        // on screen together.
        if (toastType != eToastType.EventMessage) {
            Hide();
        }

        Util.SetLayer(transform, eLayerType.MessageBox);

        this.toastType = toastType;
		sumTime = 0f;
		this.userID = userID;

		// Stops a scale-in still running from an earlier notice before the new one starts.
		StopAllCoroutines ();

		if (toastType == eToastType.NormalMessage) {
			normalMessage.SetActive (true);
			normalLabel.text = text;
            messageObject = normalMessage;
            StartCoroutine(coAniText(normalLabel));
		} 
        else if (toastType == eToastType.CenterMessage) {
            centerMessage.SetActive(true);
            centerLabel.text = text;
            messageObject = centerMessage;
            StartCoroutine(coAniText(centerLabel));
        }
		else if (toastType == eToastType.WorldMapMessage) {
            worldMapMessage.SetActive(true);
            worldLabel.text = text;
            messageObject = worldMapMessage;
            StartCoroutine(coAniText(worldLabel));
        }
        else if (toastType == eToastType.EventMessage) {
            // Only queued here; Update shows it once any earlier message has scrolled off.
            userMessageQueue.Enqueue(new EventMessage{
                userID = userID,
                message = text
            });
        }
	}

    /// <summary>
    /// Grows the label from zero size along curve over 0.1 seconds. The clamp makes sumTime land
    /// exactly on playTime, so the equality test ends the loop. With 0.016 s frames, the seventh
    /// frame's 0.112 is clamped to 0.1, the curve is evaluated at 1, and the loop stops after that
    /// frame.
    /// </summary>
    IEnumerator coAniText(UILabel label) {
        label.transform.localScale = Vector3.zero;
        float playTime = 0.1f;
        float sumTime = 0f;
        while (true) {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, playTime);
            float val = curve.Evaluate(sumTime / playTime);
            label.transform.localScale = new Vector3(val, val, val);

            yield return null;

            if (sumTime == playTime) {
                break;
            }
        }
    }

	void Update() {
        // Starts the next queued message only when none is scrolling, placing it at initPosX.
        if (userMessageQueue.Count > 0 && !startedAnimatingUserMessage) {
            eventMessage.SetActive(true);
            startedAnimatingUserMessage = true;
            currentMessage = userMessageQueue.Dequeue();
            eventLabel.text = currentMessage.message;
            eventLabel.transform.localPosition = new Vector3(initPosX, 0f, 0f);
        }

        if (startedAnimatingUserMessage) {
            eventMessage.SetActive(true);
            // The end point lies past the left edge by the label width. With initPosX 285 and a
            // 200-wide text it is -(285 + 200 - 30) = -455, so the label travels 740 units at 100
            // per second, about 7.4 seconds.
            float resetXVal = -(initPosX + Util.GetTextSize(eventLabel).x - 30f);
            if (eventLabel.transform.localPosition.x < resetXVal) {
                // The ticker stays active while more messages wait, so the next frame starts the
                // next one in it at once.
                if (userMessageQueue.Count == 0) {
                    eventMessage.SetActive(false);
                }
                startedAnimatingUserMessage = false;
            } else {
                Vector3 tempPos = eventLabel.transform.localPosition;
                tempPos.x -= Time.deltaTime * 100f;
                eventLabel.transform.localPosition = tempPos;
            }
        }

		if (messageObject == null) {
			return;
		}

		// The timer only runs while the timed panel is visible; Show and Hide reset it.
		if (messageObject.activeSelf) {
			if (sumTime < 2.3f) {
				sumTime += Time.deltaTime;
			} else {
				Hide ();
			}
		}        
	}

    public void HideEvent()
    {
        eventMessage.SetActive(false);
        startedAnimatingUserMessage = false;
        if (messageObject == null)
        {
            return;
        }
    }

    public void Hide(bool hideAll = false) {
		sumTime = 0f;
		normalMessage.SetActive (false);
        centerMessage.SetActive(false);
        worldMapMessage.SetActive(false);

        // hideAll also stops the ticker, but queued messages stay, so Update starts the next one
        // on the following frame.
        if (hideAll) {
            eventMessage.SetActive(false);
            startedAnimatingUserMessage = false;
        }

		if (messageObject == null) {
			return;
		}

		StopAllCoroutines ();
	}

	/// <summary>
	/// Unlisted values give an empty string.
	/// </summary>
	string GetMessage(eToastMessage toastMessage) {
		switch (toastMessage) {
		case eToastMessage.FullInventory:
			return Locale.Text ("인벤토리가 가득 찼습니다. 인벤토리 정리 후 다시 시도해주세요.");

		case eToastMessage.FullStorage:
			return Locale.Text ("창고가 가득 찼습니다. 창고 정리 후 다시 시도해주세요.");
			
		default:
			return string.Empty;
		}
	}

    #region Event Handler
	public void OnClick_Message()  { 
		SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("Button Click");
		Hide ();
	}

    public void OnClick_EventMessage()
    {
        SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("Button Click");

        // Does nothing before any event message has been dequeued, or while a user info box is
        // already open.
        if (currentMessage != null) {
            if (MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.ShowUserInfo)) {
                return;
            }

            MessageBoxManager.Instance.Show(this, eMessageBoxType.ShowUserInfo, currentMessage.userID);
        }
    }
    #endregion

    #region iMessageBox implementation
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go) { }
    #endregion
}
