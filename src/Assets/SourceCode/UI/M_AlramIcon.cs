/*
 * A clickable notification icon: clicking clears its new-badge and opens the achievement or mail
 * message box chosen by alramType, while other types only clear the badge.
 */
using UnityEngine;

public class AlramIcon : MonoBehaviour, iMessageBox
{
	public eAlramType alramType;
	public GameObject newObject;

	public void SetNewShow(bool show)
	{
		newObject.SetActive(show);
	}

	public void OnClick_Icon()
	{
		// Clicks are ignored while the character inventory is open.
		if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
			return;

		SoundManager.PlayButtonClick();
		SetNewShow(false);
		
		switch(alramType)
		{
			case eAlramType.Archivement:
				SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.Archivement);
				break;
			case eAlramType.Mail:
				SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.MailBox);
				break;
		}
	}

	public eAlramType GetAlramType()
	{
		return alramType;
	}

	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
	}
}
