/*
 * Shows the review button only while the PlayerPrefs value under REVIEW_KEY is not 1 and the
 * highest cleared stage is at least 50. The check runs again when the review message box returns,
 * so the button hides if the value was set in the meantime.
 */
using UnityEngine;

// 메인 화면의 리뷰 요청 버튼: 아직 리뷰하지 않은 유저가 어느 정도 진행하면 보인다.
public class ReviewUI : SingletonMono_Destroyable<ReviewUI>, iMessageBox
{
    public GameObject button;

    public const string REVIEW_KEY = "Review";
    private const int SHOW_STAGE_LEVEL = 50;

    public void Init()
    {
        button.SetActive(CanShow());
    }

    public bool CanShow()
    {
        if (PlayerPrefs.GetInt(REVIEW_KEY, 0) == 1)
            return false;

        return Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() >= SHOW_STAGE_LEVEL;
    }

    // button click
    public void OnClick_Review()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.Review);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.Review)
        {
            button.SetActive(CanShow());
        }
    }
}
