/*
 * Cycles through five tips in the bottom label, one every ten seconds once Init has run, and opens
 * the detail box for the tip on screen when tapped. Titles and details are parallel arrays indexed
 * by the same tip number. Each text goes through Locale.Text and falls back to the source text
 * when the translation comes back empty.
 */
using UnityEngine;

// 화면 하단에 게임 팁을 차례로 보여주고, 누르면 자세한 설명창(TipDetailInfo)을 연다.
public class TipMassageManager : SingletonMono_Destroyable<TipMassageManager>, iMessageBox
{
    public UILabel tipLabel;

    private const float TIP_CHANGE_TIME = 10f;

    private static readonly string[] tipTitle =
    {
        "환생",
        "유물",
        "던전",
        "PvP",
        "버프 물약",
    };

    /// <summary>
    /// Must keep the same length and order as tipTitle, since GetTipDetail uses the title's index.
    /// </summary>
    private static readonly string[] tipDetail =
    {
        "30 스테이지 이상 클리어하면 환생할 수 있습니다.\r\n환생하면 스테이지가 처음부터 시작되지만 환생 포인트를 얻습니다.",
        "유물 상점에서 유물을 구입하고 유물 슬롯에 배치하면 유물의 능력이 적용됩니다.",
        "던전 입장권으로 던전에 입장할 수 있습니다.\r\n던전을 클리어하면 보상이 우편함으로 발송됩니다.",
        "PvP에서 승리하면 명예 포인트를 얻을 수 있습니다.\r\n시즌 종료 후 보상은 우편함으로 자동 발송됩니다.",
        "월드맵 던전에 입장할 때 왕국 창고의 버프 물약을 선택해 가져갈 수 있습니다.",
    };

    private int currentIndex;
    private float sumTime;
    private bool inited = false;

    public void Init()
    {
        currentIndex = 0;
        sumTime = 0f;
        inited = true;

        ShowTip(currentIndex);
    }

    void Update()
    {
        if (!inited)
            return;

        sumTime += Time.deltaTime;
        if (sumTime >= TIP_CHANGE_TIME)
        {
            // Resets to 0 instead of subtracting, so extra time from a long frame is dropped.
            sumTime = 0f;
            // Wraps with modulo: from index 4 of 5 tips, (4 + 1) % 5 goes back to 0.
            ShowTip((currentIndex + 1) % GetTipCount());
        }
    }

    private void ShowTip(int index)
    {
        currentIndex = index;
        tipLabel.text = string.Format("TIP. {0}", GetTipTitle(index));
    }

    public int GetTipCount()
    {
        return tipTitle.Length;
    }

    public string GetTipTitle(int index)
    {
        return GetText(tipTitle[index]);
    }

    public string GetTipDetail(int index)
    {
        return GetText(tipDetail[index]);
    }

    // 번역이 없으면 원문을 그대로 쓴다.
    private string GetText(string text)
    {
        string localeText = Locale.Text(text);
        if (localeText == string.Empty)
        {
            localeText = text;
        }
        return localeText;
    }

    // button click
    public void OnClick_Tip()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.TipDetailInfo, currentIndex);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
