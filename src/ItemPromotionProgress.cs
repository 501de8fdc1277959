/*
 * Promotion progress popup. Show displays the item and its next-quality version, then a coroutine
 * fills the bar over 1.5 seconds. DoUpgrade then rewrites the item in place and reveals the result
 * and the OK button. ItemPromotion also uses GetUpperItem to preview the next item.
 */
using System.Collections;
using UnityEngine;
using Server20;

// 승급/합성 진행 팝업: 진행 막대가 찬 뒤 아이템을 다음 품질 등급으로 올린다(강화 레벨은 0부터).
public class ItemPromotionProgress : MonoBehaviour
{
    public UIProgressBar progress;
    public Item[] item;
    public GameObject result;
    public GameObject button;
    public UILabel resultLabel;
    public UILabel buttonLabel;

    private ItemInfo itemInfo;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;

        buttonLabel.text = Locale.Text("확인");

        progress.value = 0f;
        progress.gameObject.SetActive(true);
        result.SetActive(false);
        button.SetActive(false);

        item[0].SetItem(itemInfo);
        item[1].SetItem(GetUpperItem(itemInfo));

        StartCoroutine(coUpdateProgress());
    }

    // 다음 등급 아이템: 룬은 upperItemID 의 아이템, 나머지는 같은 아이템. 둘 다 한 단계 위 품질.
    public static ItemInfo GetUpperItem(ItemInfo itemInfo)
    {
        ItemInfo upper;

        if (itemInfo.IsRune())
        {
            // Runes become the item named by upperItemID; other items keep their ID through a
            // shallow copy.
            upper = Singleton<ItemData>.Instance.GetItem(itemInfo.upperItemID);
        }
        else
        {
            upper = itemInfo.ShallowCopy(false);
        }

        // Quality rises by one enum step, reinforcement resets to 0 and count to 1.
        upper.itemQuality = itemInfo.itemQuality + 1;

        upper.reinforceLevel = 0;
        upper.count = 1;
        upper.SetData();

        return upper;
    }

    IEnumerator coUpdateProgress()
    {
        var aniTime = 1.5f;
        var sumTime = 0f;

        while (true)
        {
            // Clamping lets sumTime land exactly on aniTime, so the equality check ends the loop
            // after a frame with the bar at 1.
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, aniTime);

            progress.value = sumTime / aniTime;

            yield return null;

            if (aniTime == sumTime)
            {
                break;
            }
        }

        DoUpgrade();

        progress.gameObject.SetActive(false);
        result.SetActive(true);
        button.SetActive(true);
    }

    void DoUpgrade()
    {
        // Only ID, quality and reinforcement are copied onto the existing ItemInfo, so every
        // holder of that object sees the promotion.
        ItemInfo upper = GetUpperItem(itemInfo);

        itemInfo.itemID = upper.itemID;
        itemInfo.itemQuality = upper.itemQuality;
        itemInfo.reinforceLevel = 0;
        itemInfo.SetData();

        // The slot widget linked through Item.SetItemSlot redraws itself.
        if (itemInfo.itemSlot != null)
            itemInfo.itemSlot.UpdateInfo();

        item[1].SetItem(itemInfo);
        resultLabel.text = string.Format(Locale.Text("{0} 획득!"), itemInfo.GetItemNameBBCode());

        if (CharacterInventoryUI.Instance.IsShow())
            CharacterInventoryUI.Instance.characterInfoItem.UpdateInfo();
    }

    public void OnClick_OK()
    {
        // Clicks before the result appears are ignored.
        if (!button.activeSelf)
            return;

        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
