/*
 * One mail row: shows the title, the remaining time and up to itemList.Length attached assets, and
 * on claim moves them into the player's data. OnClick_Get grants item assets first, in order,
 * checking space before each one. Non-item assets are added only once every item asset went in;
 * then the mail is deleted, the row hidden and the owning MailBox refreshed. If space runs out
 * partway, RemoveGrantedItems drops the items already handed out from the mail and redraws the
 * row, so a later claim gives only what is left.
 */
using UnityEngine;
using Server20;

public class MailBoxItem : MonoBehaviour
{
    public UILabel title;
    public UILabel remainTime;
    public MailBoxAssetItem[] itemList;
    public UILabel button;

    MailInfo mail;
    MailBox mailBoxUI;
    public void  Init(MailBox mailBoxUI, MailInfo mail)
    {
        this.mailBoxUI = mailBoxUI;
        this.mail = mail;
        
        MailInfo info = mail;
        // The title narrows as more asset icons share the row: 0 or 1 asset gives 365, 2 give 293,
        // 3 give 221. More than 3 keeps the current width.
        if (info.assetList.Count <= 1)
        {
            title.width = 365;
        }
        else if (info.assetList.Count == 2)
        {
            title.width = 293; 
        }
        else if (info.assetList.Count == 3)
        {
            title.width = 221;
        }
        string titleText = Locale.Text(info.title);
        // An empty translation means the title has no locale entry, so the raw title is shown.
        if (titleText == string.Empty)
        {
            titleText = info.title;
        }
        title.text = titleText;
        remainTime.text = string.Format("{0}: {1}", Locale.Text("남은 시간"), info.GetRemainTime());

        button.text = Locale.Text("받기");

        for (int i = 0; i < itemList.Length; ++i)
        {
            itemList[i].SetActive(false);
        }

        // Each asset takes the slot with its own index, so the mail may carry at most
        // itemList.Length assets.
        for (int i = 0; i < mail.assetList.Count; ++i)
        {
            AssetInfoClass assetInfo = mail.assetList[i];

            itemList[i].SetActive(true);
            itemList[i].Init(assetInfo);
        }
    }

    public void OnClick_Get()
    {
        if (mail.assetList == null)
            return;

        SoundManager.PlayButtonClick();

        for (int i = 0; i < mail.assetList.Count; ++i)
        {
            AssetInfoClass assetInfo = mail.assetList[i];

            if (assetInfo.assetType == eAssetType.Item)
            {
                ItemInfo item = Singleton<ItemData>.Instance.GetItem(assetInfo.itemID);
                // Potions are stored through StorageManager and everything else through
                // InventoryManager, so each kind is checked against its own space.
                if (item.itemType == eItemType.Consumeable && item.consumeType == eConsumeType.Portion)
                {
                    if (SingletonMono_Destroyable<StorageManager>.Instance.IsFullInventory())
                    {
                        SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullStorage);
                        // i is the failing asset's index, so only the item assets before it, which
                        // were already added, are removed.
                        RemoveGrantedItems(i);
                        return;
                    }
                }
                else
                {
                    if (SingletonMono_Destroyable<InventoryManager>.Instance.IsFullInventory())
                    {
                        SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
                        RemoveGrantedItems(i);
                        return;
                    }
                }

                //장비가 아닌 것은 겹쳐짐 처리
                if (item.canStack)
                {
                    if (item.itemType == eItemType.Consumeable && item.consumeType == eConsumeType.Portion)
                    {
                        for (int j = 0; j < assetInfo.amount; ++j)
                        {
                            // Stackable assets are added one at a time, amount times. Potions
                            // ignore the asset's quality, while other stackables are fetched at
                            // that quality.
                            SingletonMono_Destroyable<StorageManager>.Instance.AddItem(Singleton<ItemData>.Instance.GetItem(assetInfo.itemID));
                        }
                    }
                    else
                    {
                        for (int j = 0; j < assetInfo.amount; ++j)
                        {
                            SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(Singleton<ItemData>.Instance.GetItem(assetInfo.itemID, assetInfo.itemQuility));
                        }
                    }
                }
                else if (assetInfo.amount == 1)
                {
                    // A single non-stackable item keeps the quality and reinforce level from the
                    // mail. SetData is called after both are set.
                    item.itemQuality = assetInfo.itemQuility;
                    item.reinforceLevel = assetInfo.reinforce;
                    item.SetData();

                    SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(item);
                }
                else //장비라서 겹쳐질 수 없는 것은 하나씩 추가
                {
                    // Each non-stackable copy needs its own free slot, so all of them must fit
                    // before any is added. These copies take the mail's quality unless it is
                    // Nothing, and they do not get its reinforce level.
                    if (SingletonMono_Destroyable<InventoryManager>.Instance.GetEmptySlotCount() < assetInfo.amount)
                    {
                        //여유공간이 충분하지 않음.
                        SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
                        RemoveGrantedItems(i);
                        return;
                    }

                    for (int j = 0; j < assetInfo.amount; ++j)
                    {
                        if (assetInfo.itemQuility != eItemQuality.Nothing)
                        {
                            item = Singleton<ItemData>.Instance.GetItem(assetInfo.itemID, assetInfo.itemQuility);
                        }
                        else
                        {
                            item = Singleton<ItemData>.Instance.GetItem(assetInfo.itemID);
                        }

                        SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(item);
                    }
                }
            }
        }
            
        // Non-item assets are granted only here, after every item asset was added. A stop on a
        // full inventory therefore leaves them in the mail.
        for (int i = 0; i < mail.assetList.Count; ++i)
        {
            AssetInfoClass assetInfo = mail.assetList[i];
            if (assetInfo.assetType != eAssetType.Item)
            {
                Singleton<DataManager>.Instance.UpdateAsset(assetInfo.assetType, assetInfo.amount);
            }
        }
        Singleton<DataManager>.Instance.userData.DeleteMail(mail);

        // Hiding the row also stops MailBox's claim-all from picking it again. UpdateInfo then
        // repositions the grid and counts the remaining mail.
        gameObject.SetActive(false);
        mailBoxUI.UpdateInfo();
    }

    private void RemoveGrantedItems(int count)
    {
        // Walks backwards so RemoveAt does not shift indexes still to be checked. With count 2 and
        // assets [item, non-item, item], k=1 is kept and only index 0 is removed.
        for (int k = count - 1; k >= 0; --k)
        {
            if (mail.assetList[k].assetType == eAssetType.Item)
                mail.assetList.RemoveAt(k);
        }
        // Redraws the slots and title width for the shortened asset list.
        Init(mailBoxUI, mail);
    }
}
