/*
 * Shows one unallocated artifact as a row with its icon, name with level, description and a place
 * button, and records whether the player chose it. Init fills the row and keeps the artifact.
 * OnClick_Allocate marks the row selected and closes the surrounding message box with Confirm, so
 * the owner can then find the choice through IsSelected and GetArtifact.
 */
using Server20;
using UnityEngine;

public class MyArtifactItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel title;
    public UILabel content;
    public UILabel button;
    public GameObject buttonFrame;

    private UserArtifactInfo artifact;
    /// <summary>
    /// Set only by OnClick_Allocate and never cleared here; MyArtifactList returns the first row
    /// with this flag set.
    /// </summary>
    private bool selected;

    public void Init(UserArtifactInfo artifact)
    {
        this.artifact = artifact;
        icon.atlas = artifact.GetAtlas();
        icon.spriteName = artifact.GetIcon();
        title.text = string.Format("{0} Lv.{1}", artifact.GetName(), artifact.level);
        content.text = artifact.GetDescript();
        button.text = Locale.Text("배치하기");
    }

    public void ShowQuestArrow()
    {
        // The guide arrow is pointed at the button only while the current mission is artifact
        // allocation; 3000 is passed to the arrow unchanged.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ArtifactAllocate)
        {
            SelectArrow.Instance.DoShow(buttonFrame, 3000);
        }
    }

    public void OnClick_Allocate()
    {
        SoundManager.PlayButtonClick();

        // When the artifact UI is in its list mode and has no free slot, the click ends here with
        // a toast, and selected stays false.
        if (ArtifactUI.Instance.IsShowMyArtifactList() && !ArtifactUI.Instance.CanAllocateArtifact())
        {
            Toast.Instance.Show(eToastType.CenterMessage, Locale.Text("선택한 유물을 배치할 빈 슬롯이 없습니다."), string.Empty);
            return;
        }

        selected = true;

        // During the allocation mission, the arrow is hidden and the mission is completed in place
        // of the usual success toast.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ArtifactAllocate)
        {
            SelectArrow.Instance.DoHide();
            MissionManager.Instance.SetCompleteCurrentMission(true);
        }
        else
        {
            Toast.Instance.Show(eToastType.CenterMessage, Locale.Text("유물 아이템을 배치했습니다."), string.Empty);
        }

        // The box closes with Confirm only after selected is already true and any toast is shown.
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }

    public bool IsSelected()
    {
        return selected;
    }

    public UserArtifactInfo GetArtifact()
    {
        return artifact;
    }
}
