/*
 * Builds an item-conversion popup with one row per quality. Each row turns a set amount of one
 * quality plus gold into a single item one quality higher. ItemConvert.Show creates a ConvertItem
 * for each quality. Any shop purchase made from a row makes the parent refresh every row, because
 * one row's upper item can be the next row's base item. A row converts on a click, or again and
 * again while its button is held; before each conversion it checks materials, inventory space and
 * gold, then animates an icon from the base slot to the upper slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConvertItem : MonoBehaviour, iMessageBox 
{
	public Item baseItem;
	public Item upperItem;
	public UILabel itemAmount;
	public UILabel amount;
	public UILabel buttonLabel;
    public UISprite moveIcon;
    public AnimationCurve curve;
    public GameObject selectFrame;
    public BoxCollider bottonBox;

    private const float DEFAULT_DELAY = 1f;

    private ItemConvert parent;
    private ItemInfo item;
    private float sumTimeForTouch = 0;
    /// <summary>
    /// Time held since the last conversion; it is reset only in DoConvert.
    /// </summary>
    private float sumTimeForConvert;
    private bool beginTouch;

    public void Init(ItemInfo item, UIScrollView scrollView, ItemConvert parent, bool selected) 
	{
		this.item = item;
        this.parent = parent;

		baseItem.SetItem(item, false, false, false, false, true);
		baseItem.SetDragScrollView(scrollView);		

        moveIcon.gameObject.SetActive(false);

        // The upper slot shows a ShallowCopy with quality raised by one, the same kind of item
        // that DoConvert adds.
        var tempItemInfo = item.ShallowCopy(false);
        tempItemInfo.itemQuality = tempItemInfo.itemQuality + 1;        

        upperItem.SetItem(tempItemInfo, false, false, false, false, true);
        upperItem.SetDragScrollView(scrollView);

		amount.text = item.GetGoldAmountForConvert().ToString();

        buttonLabel.text = Locale.Text("변환");

        moveIcon.atlas = tempItemInfo.GetAtlas();
        moveIcon.spriteName = tempItemInfo.GetSprite();

        selectFrame.SetActive(selected);

		UpdateCount();
	}

    private void Update()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        if (Input.GetMouseButtonDown(0) == true)
        {
            if(beginTouch == false)
            {
                // The press is tested against the button collider in the message-box camera's
                // world space, so a hold begins only on the button.
                var pos = SingletonMono_Destroyable<UIManager>.Instance.messageBoxCamera.ScreenToWorldPoint(Input.mousePosition);

                if (bottonBox.bounds.Contains(pos))
                {
                    sumTimeForTouch = 0f;
                    beginTouch = true;

                    SoundManager.PlayButtonClick();

                }
            }            
        }

        if(Input.GetMouseButtonUp(0))
        {
            beginTouch = false;
        }


        if (beginTouch == true)
        {
            sumTimeForTouch += Time.deltaTime;
            sumTimeForConvert += Time.deltaTime;


            // Delay is 1 - t/2, clamped to 0.05..2. From zero, the first conversion comes at about
            // 0.67 s, where t = 2/3 gives a delay of 2/3. The next comes about 0.44 s later, and
            // after 1.9 s held conversions repeat every 0.05 s.
            var delay = Mathf.Clamp(DEFAULT_DELAY - (DEFAULT_DELAY * (sumTimeForTouch / 2f)), 0.05f, 2f);
            if (sumTimeForConvert >= delay)
            {
                // Each failed check ends the hold, so holding does not retry; here only the
                // inventory and gold failures show a toast.
                if (SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item) < ((ItemInfo)item).GetMaterialAmountForConvert())
                {
                    beginTouch = false;
                    return;
                }

                if (SingletonMono_Destroyable<InventoryManager>.Instance.IsFullInventory() == true)
                {
                    beginTouch = false;
                    SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
                    return;
                }

                if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Gold, item.GetGoldAmountForConvert()) == false)
                {
                    beginTouch = false;
                    SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("필요한 재화가 부족합니다."), string.Empty);
                    return;
                }

                DoConvert();
            }
        }
    }

    public void UpdateCount()
    {
        baseItem.SetItemCount(SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item));
        // Shows the material amount needed per conversion; the amount owned goes on the base
        // item's count.
        itemAmount.text = string.Format("x{0}", item.GetMaterialAmountForConvert());

        // The upper count is read for the upper slot's item, so a conversion changes both numbers.
        upperItem.SetItemCount(SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(upperItem.GetItem()));
    }

    public void OnClick_BaseItemPurchase()
    {
        SoundManager.PlayButtonClick();

        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ItemShop, baseItem.GetItem());

    }

    public void OnClick_UpperItemPurchase()
    {
        SoundManager.PlayButtonClick();

        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ItemShop, upperItem.GetItem());
    }

    public void OnClick_Convert()
	{
        SoundManager.PlayButtonClick();

        // Same three checks as the hold path in Update, but here the material failure shows a
        // toast too.
        if (SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item) < ((ItemInfo)item).GetMaterialAmountForConvert())
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("재료가 부족합니다."), string.Empty);
            return;
        }

        if (SingletonMono_Destroyable<InventoryManager>.Instance.IsFullInventory() == true)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
            return;
        }

        if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Gold, item.GetGoldAmountForConvert()) == false)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("필요한 재화가 부족합니다."), string.Empty);
            return;
        }

        DoConvert();
    }

    private void DoConvert()
    {
        // DoConvert itself checks nothing, so both of its callers run the material, space and gold
        // checks first.
        Singleton<DataManager>.Instance.UpdateAsset(Server20.eAssetType.Gold, -item.GetGoldAmountForConvert());
        sumTimeForConvert = 0f;

        SingletonMono_Destroyable<InventoryManager>.Instance.ConsumeItem(item, item.GetMaterialAmountForConvert());

        var tempItemInfo = item.ShallowCopy(false);
        tempItemInfo.itemQuality = tempItemInfo.itemQuality + 1;
        tempItemInfo.count = 1;

        SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(tempItemInfo, 1);

        // Stops a running icon animation, so rapid conversions restart it from the base slot.
        StopAllCoroutines();

        UpdateCount();

        moveIcon.gameObject.SetActive(false);

        moveIcon.transform.position = baseItem.transform.position;
        moveIcon.color = Color.white;
        StartCoroutine(coMoveAni());
    }

    IEnumerator coMoveAni()
    {
        float aniTime = 0.3f;

        float sumTime = 0f;

        float goalX = upperItem.transform.position.x - moveIcon.transform.position.x;
        Vector3 orgPos = moveIcon.transform.position;

        moveIcon.gameObject.SetActive(true);

        bool done = false;
        while (!done)
        {
            // sumTime is clamped to aniTime so that the exact equality check after the yield can
            // end the loop.
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, aniTime);

            Vector3 pos = orgPos;
            pos.x += (goalX * curve.Evaluate(sumTime / aniTime));
            moveIcon.transform.position = pos;

            // Alpha falls from 1.1 to 0.1; the icon is then hidden and moved back to its start.
            moveIcon.color = new Color(1, 1, 1, 1.1f - (sumTime / aniTime));

            yield return null;
						

			if(aniTime == sumTime)
			{
                moveIcon.gameObject.SetActive(false);
                moveIcon.transform.position = orgPos;
                done = true;
			}
        }

        
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result,GameObject go)
    {
		// Any shop result refreshes every row through the parent.
		parent.UpdateCount();
    }

}

// 아이템 변환 팝업: 같은 아이템의 등급마다 ConvertItem 을 보여주고, 변환 후 개수를 갱신한다.
public class ItemConvert : MonoBehaviour
{
    public UILabel title;
    public UIGrid grid;
    public UIScrollView scrollView;

    private List<ConvertItem> itemList = new List<ConvertItem>();

    public void Show(ItemInfo item)
    {
        title.text = Locale.Text("아이템 변환");

        // Old rows are destroyed and the list cleared, so repeated Show calls do not stack rows.
        Util.DestroyChild(grid.gameObject, true);
        itemList.Clear();

        // 선택한 아이템의 C 등급부터 S 아래 등급까지 한 줄씩
        for (Server20.eItemQuality quality = Server20.eItemQuality.C; quality < Server20.eItemQuality.S; quality++)
        {
            ItemInfo qualityItem = item.ShallowCopy(false);
            qualityItem.itemQuality = quality;

            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "ConvertItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            ConvertItem convertItem = go.GetComponent<ConvertItem>();
            // Only the row whose quality matches the chosen item shows its selection frame.
            convertItem.Init(qualityItem, scrollView, this, quality == item.itemQuality);
            itemList.Add(convertItem);
        }

        grid.Reposition();
    }

    public void UpdateCount()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].UpdateCount();
        }
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Close);
    }
}
