/*
 * One row of the achievement list: Init sets the icon, reward and button text, and UpdateInfo
 * refreshes the title, progress, count and whether the reward button is enabled. Claiming a reward
 * grants it, levels the achievement up and refreshes the row.
 */
using UnityEngine;

public class ArchivementItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel title;
	public UILabel count;
	public UISprite progress;
	public UISprite rewardIcon;
	public UILabel rewardLabel;
	public UILabel buttonLabel;
	public UIButton buttonGet;
	
	private ArchivementInfo archivement;
	/// <summary>
	/// Reward kept as an asset record so the tooltip in OnClick_RewardInfo can show it; UpdateInfo
	/// keeps its amount current.
	/// </summary>
	private Server20.AssetInfoClass asset = new Server20.AssetInfoClass();

	public void Init(ArchivementInfo archivement)
	{
		this.archivement = archivement;

		icon.atlas = archivement.GetAtlas();
		icon.spriteName = archivement.GetIcon();
		title.text = archivement.GetTitle();

		rewardIcon.atlas = Util.GetAssetAtlas(archivement.GetRewardAsset());
		rewardIcon.spriteName = Util.GetAssetSprite(archivement.GetRewardAsset());
		rewardLabel.text = archivement.GetRewardAmount().ToNumberFormat();
		
		this.buttonLabel.text = Locale.Text("받기");

		this.asset.assetType = archivement.GetRewardAsset();
		this.asset.amount = archivement.GetRewardAmount();

		UpdateInfo();
	}

	public void UpdateInfo()
	{
		this.title.text = archivement.GetTitle();

		this.asset.amount = archivement.GetRewardAmount();
		this.rewardLabel.text = archivement.GetRewardAmount().ToNumberFormat();
		this.count.text = string.Format("{0}/{1}", archivement.GetCurrentCount(), archivement.GetMaxCount());
		this.progress.fillAmount = archivement.GetProgress();
		this.buttonGet.isEnabled = archivement.CanReward();
	}

	public void OnClick_GetReward()
	{
		SoundManager.PlayButtonClick();
		// The reward is granted before DoLevelUp, so the amount given is the current level's, and
		// UpdateInfo then shows the next level's values.
		Singleton<DataManager>.Instance.UpdateAsset(this.archivement.GetRewardAsset(), this.archivement.GetRewardAmount());
		SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("업적 보상을 받았습니다."), string.Empty);
		this.archivement.DoLevelUp();
		UpdateInfo();
	}
	
	public void OnClick_RewardInfo()
	{
		SoundManager.PlayButtonClick();
		SingletonMono_Destroyable<ToolTip>.Instance.Show(this.asset, this.rewardIcon, ePosDirection.Auto);
	}
}
