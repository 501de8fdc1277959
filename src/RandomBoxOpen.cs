/*
 * Shows an item won from a box and saves user data a second later. On confirm it sends the item to
 * the user's mail and closes the box.
 */
using UnityEngine;

public class RandomBoxOpen : MonoBehaviour
{
    public Item item;
	public UILabel itemName;
	public UILabel ok;

    public void Show(ItemInfo item)
    {
        this.itemName.text = item.GetItemNameBBCode();
		this.item.SetItem(item, false, false, true, false, false);
		this.ok.text = Locale.Text("메일로 받기");
		
		// Save is invoked by name one second after the item is shown.
		Invoke("Save", 1f);
    }

	private void Save()
	{
		Singleton<DataManager>.Instance.ForceSaveData();
	}
	public void OnClick_Get()
    {
		SoundManager.PlayButtonClick();

		// The mail carries a single Item asset with the shown item's ID and quality, and its title
		// is the item's name.
		MailInfo mail = new MailInfo();
        mail.title = item.GetItem().GetItemName();
		mail.assetList = new System.Collections.Generic.List<Server20.AssetInfoClass>();
		mail.assetList.Add( new Server20.AssetInfoClass()
		                       {
			                       assetType = Server20.eAssetType.Item,
			                       itemID = item.GetItem().itemID,
			                       itemQuility = item.GetItem().itemQuality
		                       } );

		Singleton<DataManager>.Instance.userData.AddMail(mail, 7);
		SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
