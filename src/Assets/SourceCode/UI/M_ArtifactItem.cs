/*
 * Handles one artifact slot: when empty it shows a plus button, and clicking the icon opens the
 * owned artifact list. Once filled it shows the artifact's icon, level, description, upgrade
 * materials and a level-up button. Filling and emptying the slot set the artifact's allocated
 * flag. Level-up consumes materials only after every one has been checked.
 */
using UnityEngine;

public class ArtifactItem : MonoBehaviour, iMessageBox
{
	public UISprite icon;
	public UILabel title;
	public UILabel content;
	public UILabel amount;
	public UILabel levelUpLabel;
	public UISprite[] itemForUpgrade;
	public GameObject plusObject;
	public GameObject minusObject;
	public GameObject contentObject;
	public GameObject buttonObject;
	public UILabel info;
	public UIButton levelUpButton;
	public UIGrid grid;
	public UIWidget gridWidget;
	public GameObject[] items;
	
	private UserArtifactInfo artifact;
	
	public void Init()
	{
		info.text = Locale.Text("유물 아이템을 배치해주세요.");
		SetEmpty();
	}
	
	public void SetItem(UserArtifactInfo artifact)
	{
		// Releases the artifact previously in this slot before allocating the new one.
		if(this.artifact != null)
			this.artifact.SetAllocated(false);

		this.artifact  = artifact;
		artifact.SetAllocated(true);
		
		plusObject.SetActive(false);
		minusObject.SetActive(true);
		contentObject.SetActive(true);
		buttonObject.SetActive(true);
		
		icon.atlas = artifact.GetAtlas();
		icon.spriteName = artifact.GetIcon();
		
		// All three material icons are hidden first, then one is shown per material, so items and
		// itemForUpgrade need as many entries as the artifact has materials.
		for(int i = 0; i < 3; ++i)
			this.items[i].SetActive(false);

		for(int i = 0; i < artifact.GetItemForUpgrade().Length; ++i)
		{
			this.items[i].SetActive(true);
			itemForUpgrade[i].atlas = artifact.GetItemAtlasForUpgrade(i);
			itemForUpgrade[i].spriteName = artifact.GetItemIconForUpgrade(i);
		}

		// The material grid's width follows the count: 28 for one, 37 for two, 49 otherwise.
		if(artifact.GetItemForUpgrade().Length == 1)
			gridWidget.width = 28;
		else if(artifact.GetItemForUpgrade().Length == 2)
			gridWidget.width = 37;
		else
			gridWidget.width = 49;
		
		grid.Reposition();
		UpdateInfo();
	}
	
	public void SetEmpty()
	{
		artifact = null;
		
		plusObject.SetActive(true);
		minusObject.SetActive(false);
		contentObject.SetActive(false);
		buttonObject.SetActive(false);
	}
	
	public bool IsEmpty()
	{
		return artifact == null;
	}
	
	private void UpdateInfo()
	{
		title.text = string.Format("{0} Lv.{1}", artifact.GetName(), artifact.level);
		content.text = artifact.GetDescript();
		amount.text = string.Format("x{0}", artifact.GetAmountForLevelUp().ToAbbFormat(true));
		levelUpLabel.text = string.Format("+1 {0}", Locale.Text("레벨업"));
		levelUpButton.isEnabled = artifact.CanLevelUp();
	}
	
	public void OnClick_Button()
	{
		SoundManager.PlayButtonClick();

		// Every material is checked before any is consumed, so a shortage opens a not-enough-item
		// box and leaves the inventory unchanged. Each material needs the same amount: with two
		// materials and a cost of 10, ten of each must be held.
		for(int i = 0; i < artifact.GetItemForUpgrade().Length; ++i)
		{
			if(!SingletonMono_Destroyable<InventoryManager>.Instance.IsEnoughItem(artifact.GetItemForUpgrade()[i], artifact.GetAmountForLevelUp()))
			{
				SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, artifact.GetItemForUpgrade()[i], artifact.GetAmountForLevelUp());
				return;
			}
		}

		for(int i = 0; i < artifact.GetItemForUpgrade().Length; ++i)
			SingletonMono_Destroyable<InventoryManager>.Instance.ConsumeItem(artifact.GetItemForUpgrade()[i], artifact.GetAmountForLevelUp());

		artifact.IncreaseLevel();
		UpdateInfo();
	}
	
	public void OnClick_Info()
	{
		if(IsEmpty())
			return;
		
		SoundManager.PlayButtonClick();
	}

	public void OnClick_Icon()
	{
		SoundManager.PlayButtonClick();
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.MyArtifactList);
	}
		
	public void OnClick_Empty()
	{
		SoundManager.PlayButtonClick();
		// Releases the artifact before clearing the slot.
		artifact.SetAllocated(false);
		SetEmpty();
	}

	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
		if(messageBoxType == eMessageBoxType.MyArtifactList)
		{
			if(result == eMessageBoxResult.OK)
			{
				// The message box object carries the artifact list, and its selected artifact
				// fills this slot.
				UserArtifactInfo artifactItem = go.GetComponent<MyArtifactList>().GetSelectedArtifactItem();
				SetItem(artifactItem);
			}
		}
	}
}
