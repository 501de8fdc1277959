/*
 * Plays a one-second progress bar for a reinforcement attempt, then rolls the outcome against the
 * given success percentage. On success it raises the item's reinforce level and refreshes its data
 * and slot. In every case it shows the result, reveals the OK button and calls
 * ItemReinforce.SetReinforceResult.
 */
using System.Collections;
using UnityEngine;

// 강화 진행 팝업: 진행 막대가 찬 뒤 성공 확률로 결과를 정하고, 성공하면 강화 레벨을 올린다.
public class ReinforceProgress : MonoBehaviour
{
    public UIProgressBar progress;
    public Item item;
    public UILabel resultLabel;
    public UILabel buttonLabel;
    public GameObject button;

    private ItemInfo itemInfo;
    private int successPercentage;
    private ItemReinforce itemReinforce;

    public void Show(ItemInfo itemInfo, int successPercentage, ItemReinforce itemReinforce)
    {
        this.itemInfo = itemInfo;
        this.successPercentage = successPercentage;
        this.itemReinforce = itemReinforce;

        item.SetItem(itemInfo);
        buttonLabel.text = Locale.Text("확인");
        resultLabel.text = Locale.Text("강화 중...");

        progress.value = 0f;
        progress.gameObject.SetActive(true);
        button.SetActive(false);

        StartCoroutine(coUpdateProgress());
    }

    IEnumerator coUpdateProgress()
    {
        var aniTime = 1f;
        var sumTime = 0f;

        while (true)
        {
            // Clamping to aniTime lets the equality check below end the loop; with frame times of
            // 0.4 s the values run 0.4, 0.8, 1.0.
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, aniTime);

            progress.value = sumTime / aniTime;

            yield return null;

            if (aniTime == sumTime)
            {
                break;
            }
        }

        // Random.Range with ints excludes 100, so the roll is 0 to 99; at 70 percent, rolls 0 to
        // 69 succeed, at 100 every roll does, and at 0 none do.
        bool success = Random.Range(0, 100) < successPercentage;

        if (success)
        {
            itemInfo.reinforceLevel = itemInfo.reinforceLevel + 1;
            itemInfo.SetData();

            if (itemInfo.itemSlot != null)
                itemInfo.itemSlot.UpdateInfo();

            resultLabel.text = string.Format(Locale.Text("강화 성공! +{0}"), itemInfo.reinforceLevel);
        }
        else
        {
            resultLabel.text = Locale.Text("강화 실패");
        }

        item.SetItem(itemInfo);
        progress.gameObject.SetActive(false);
        button.SetActive(true);

        itemReinforce.SetReinforceResult(success);
    }

    public void OnClick_OK()
    {
        // Clicks are ignored until the button appears after the roll.
        if (!button.activeSelf)
            return;

        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }
}
