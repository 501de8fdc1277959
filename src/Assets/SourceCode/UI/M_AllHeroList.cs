/*
 * Runs the hero catalogue screen: it fills a scrolling grid with one pooled item per hero, filters
 * that grid by job tab, and shows the selected hero's portrait, gear, skills and an animated stat
 * graph. Show must run first; its first call builds the list in a coroutine, while later calls
 * only refilter the items already built. Selecting an item goes through SetSelect to ShowHero,
 * which schedules AddSkill and ShowGraph with Invoke and cancels any still pending from an earlier
 * selection. Buying goes through OnClick_Purchase to a message box whose answer comes back in
 * OnResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Server20;

public class AllHeroList : SingletonMono_Destroyable<AllHeroList>, iMessageBox
{
	public GameObject statGraph;
	public UIPanel mainPanel;
    public UIPanel panel;
    public UIGrid grid;
	public UIGrid skillListGrid;
    public UILabel title;
	public UISprite icon;
	public UILabel heroName;
	public UILabel heroWeapon;
	public UISprite heroWeaponIcon;
	public UILabel heroArmor;
	public UIGrid heroArmorGrid;
	public UISprite[] heroArmorIcon;
	public GameObject purchaseObject;
	public UILabel purchaseLabel;
	public UILabel purchaseAmount;
	public UILabel statTitle;
	public UIPolygon statPolygon;
	public Text[] statType;
	public Text[] statValue;
	public UILabel skillTitle;
	public UILabel heroListTitle;
	public AnimationCurve curve;
	public GameObject purchaseFrame;
	public GameObject main;
	public UISprite jobIcon;

	/// <summary>
	/// Found on the first ResetView and reused afterwards; it stays null if the panel has no
	/// SpringPanel, and the scroll reset then skips it.
	/// </summary>
	private SpringPanel springPanel;
	/// <summary>
	/// Hero currently drawn in the detail area; ShowHero compares against it to skip redrawing the
	/// same hero, and Show clears it so the first selection after reopening always redraws.
	/// </summary>
	private UserCharacterInfo selectedHero;
	/// <summary>
	/// Built once by coAddHeroList and kept across Show calls; tab changes only toggle these items
	/// active rather than rebuilding them.
	/// </summary>
	private List<AllHeroItem> allHeroList = new List<AllHeroItem>();
	private List<PoolingObjectInfo> poolingList = new List<PoolingObjectInfo>();
	/// <summary>
	/// Handle of the running graph animation, so a new ShowGraph can stop it before starting
	/// another; coUpdateGraph sets it back to null when it finishes.
	/// </summary>
	private IEnumerator ieUpdateGraph;
	private bool inited = false;

	public UILabel[] tabLabel;
	public UISprite[] tabBorder;
	/// <summary>
	/// Tab 0 shows every hero; tabs 1 to 9 filter to job (index - 1), so tab 3 shows job 2.
	/// </summary>
	private int currentTabIndex = 0;

	public void Show()
	{
		selectedHero = null;
		// Draws the scrolling list panel just above the window's main panel.
		this.panel.depth = this.mainPanel.depth + 1;
		
        Util.SetTitleFont(this.title);

		this.title.text = Locale.Text("영웅 도감");
		this.purchaseLabel.text = Locale.Text("구입");
		this.statTitle.text = Locale.Text("- 기본 스텟");
		this.skillTitle.text = Locale.Text("- 보유 스킬");
		this.heroListTitle.text = Locale.Text("- 영웅 목록");
		// Label 0 is filled in ShowHero instead, because the attack stat's name depends on the
		// hero's job.
		this.statType[1].text = Util.GetStatName(eStatType.Stamina, true);
		this.statType[2].text = Util.GetStatName(eStatType.Defence, true);
		this.statType[3].text = Util.GetStatName(eStatType.MagicDefence, true);
		this.statType[4].text = Util.GetStatName(eStatType.Haste, true);
		this.statType[5].text = Util.GetStatName(eStatType.Cooltime, true);
		this.statType[6].text = Util.GetStatName(eStatType.Tough, true);
		this.statType[7].text = Util.GetStatName(eStatType.Critical, true);

		SingletonMono_Destroyable<Toast>.Instance.Hide(false);

		tabLabel[0].text = Locale.Text("전체");
		// Tabs 1 to 9 map to jobs 0 to 8, so tabLabel and tabBorder need at least ten entries.
		for (int i = 0; i < 9; ++i)
		{
			tabLabel[i+1].text = Util.GetJobName((eUnitJob)i);
			tabBorder[i+1].spriteName = Util.GetJobIcon((eUnitJob)i);
		}

		// The first Show only recolors tab 0 (justChange) and builds the list in coAddHeroList;
		// later Shows reuse the built items and refilter them through UpdateItem.
		if(!inited)
		{
			inited = true;
			ShowTab(0, true);
			StartCoroutine("coAddHeroList");
		}
		else
			ShowTab(0);
	}

	/// <summary>
	/// Highlights the chosen tab and dims the others; with justChange it stops after recoloring and
	/// leaves the items untouched.
	/// </summary>
	private void ShowTab(int tabIndex, bool justChange = false)
	{
		currentTabIndex = tabIndex;
		
		for(int i = 0; i < tabLabel.Length; ++i)
		{
			if(tabIndex == i)
			{
				tabLabel[i].color = Util.ToColor(240, 175, 60);
				tabBorder[i].color = Util.ToColor(240, 175, 60);
			}
			else
			{
				tabLabel[i].color = Util.ToColor(255, 235, 171);
				tabBorder[i].color = Util.ToColor(255, 235, 171);
			}
		}

		if(justChange)
			return;

		UpdateItem();
	}

	private IEnumerator coAddHeroList()
	{		
		this.allHeroList.Clear();
		Util.DestroyChild(this.grid.gameObject, true);
		// Waits one frame after clearing the grid, so the new items are added on a later frame
		// than the destroy call.
		yield return null;

		List<UserCharacterInfo> heroList = null;

		// The first call from Show always runs with tab 0; any other tab fetches only that job's
		// heroes.
		if(currentTabIndex == 0)
			heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllCharacterList();
		else
			heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllCharacterList((eUnitJob)(currentTabIndex - 1));

		for(int i = 0; i < heroList.Count; ++i)
		{
			var item = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.UI, "AllHeroItem");
			item.SetParent(this.grid.transform);
		
			AllHeroItem script = item.go.GetComponent<AllHeroItem>();

			script.Init(heroList[i]);

			// Selects the first hero as it is created, so the detail area is filled before the
			// grid is repositioned.
			if (i == 0)
				SetSelect(script);

			this.allHeroList.Add(script);
			this.poolingList.Add(item);
		}

		ResetView();
	}

	private void UpdateItem()
	{
		bool m_skip = false;

		// Each item is reactivated, then hidden if a job tab is active and its hero's job differs;
		// the first item left visible becomes the selection. If no hero matches, nothing is
		// selected and the previous hero stays on screen.
		for (int i = 0; i < this.allHeroList.Count; ++i)
		{
			AllHeroItem script = this.allHeroList[i];
			script.gameObject.SetActive(true);
			
			if(currentTabIndex > 0 && script.GetHero().GetJob() != (eUnitJob)(currentTabIndex - 1))
				script.gameObject.SetActive(false);
			else if(m_skip == false)
			{
				m_skip = true;
				SetSelect(script);
			}
		}

		ResetView();
	}

	/// <summary>
	/// Repositions the grid, snaps the scroll panel back to its fixed starting offset and stops any
	/// spring motion so the view stays there; ShowQuestArrow follows half a second later.
	/// </summary>
	private void ResetView()
	{
		this.grid.Reposition();
		this.panel.transform.localPosition = new Vector3(0, -90.6f, 0);
		this.panel.clipOffset = new Vector2(0, -0.5f);

		if (this.springPanel == null)
			this.springPanel = this.panel.transform.GetComponent<SpringPanel>();

		if (this.springPanel)
		{
			this.springPanel.StopAllCoroutines();
			this.springPanel.target = this.panel.transform.localPosition;
		}

		this.Invoke("ShowQuestArrow", 0.5f);
	}
	
	/// <summary>
	/// Points the quest arrow at the first unpurchased hero in list build order and stops; does
	/// nothing when every hero is bought.
	/// </summary>
	private void ShowQuestArrow()
	{
		for (int i = 0; i < allHeroList.Count; i++)
		{
			var item = allHeroList[i];

			if (!item.GetHero().purchased)
			{
				item.ShowQuestArrow();
				return;
			}
		}
	}

	private void ShowHero(UserCharacterInfo hero)
	{
		// Reselecting the hero already shown is ignored, so nothing is reset or rescheduled.
		if(selectedHero == hero)
			return;

		SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
		ResetGraph();
		
		// Cancels every pending Invoke on this component, including AddSkill, ShowGraph and
		// ShowQuestArrow from an earlier selection, so quick switching never draws another hero's
		// skills or graph.
		this.CancelInvoke();

		selectedHero = hero;
		this.statType[0].text = Util.GetStatName(eStatType.Attack, hero.GetJob());
		this.purchaseObject.SetActive(!hero.purchased);
		icon.spriteName = hero.GetPortrait();
		this.jobIcon.spriteName = Util.GetJobIcon(hero.GetJob());
		
		this.heroName.text = string.Format("{0} - {1}", hero.GetHeroName(), hero.GetJobName());
		this.heroWeapon.text = string.Format("{0}: {1}", Locale.Text("주무기"), Util.GetWeaponString(hero.GetJob()));
		this.heroArmor.text = string.Format("{0}: {1}", Locale.Text("방어구"), Util.GetArmorString(hero.GetJob()));

		this.heroWeaponIcon.spriteName = Util.GetWeaponIcon(hero.GetJob());
		heroWeaponIcon.GetComponent<UIButton>().normalSprite = heroWeaponIcon.spriteName;

		var armorType = Util.GetArmorType(hero.GetJob());

		// Shows armor icons 0 up to armorType - 1 as an integer: with armorType equal to 2, icons
		// 0 and 1 are shown and 2 and 3 hidden. heroArmorIcon needs four entries.
		for(int i = 1; i < 5; ++i)
		{
			if(i <= (int)armorType)
				this.heroArmorIcon[i - 1].gameObject.SetActive(true);
			else
				this.heroArmorIcon[i - 1].gameObject.SetActive(false);
		}

		this.heroArmorGrid.Reposition();
 		
 		this.purchaseAmount.text = hero.GetAmountForPurchase().ToString();

		// Old skill items are removed now; the new ones are added by AddSkill after 0.1 s and the
		// graph starts animating after 0.25 s.
		Util.DestroyChild(this.skillListGrid.gameObject, true);
		this.Invoke("AddSkill", 0.1f);
		this.Invoke("ShowGraph", 0.25f);

		// During the hero purchase mission the arrow points at the buy button for an unowned hero,
		// or at the next unowned hero in the list otherwise.
		if(SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.HeroPurchase)
		{
			if (!hero.purchased)
				SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(purchaseFrame, 3000);
			else
				ShowQuestArrow();
		}
	}

	private void AddSkill()
	{
		// Reads selectedHero when the Invoke fires; because ShowHero cancels earlier pending
		// calls, this is the hero currently shown.
		List<SkillDataClass> skillList = this.selectedHero.GetAllSkillList();

		for(int i = 0; i < skillList.Count; ++i)
		{
			// Each entry is cast to SkillData, so the list must hold only that type.
			SkillData skill = (SkillData)skillList[i];

			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "SkillItem");
			go.transform.SetParent(this.skillListGrid.transform);
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.localPosition = Vector3.zero;
			
			SkillItem script = go.GetComponent<SkillItem>();
			script.Init(skill);
		}

		this.skillListGrid.Reposition();
	}
	
	private void ShowGraph()
	{
		this.statGraph.SetActive(true);
		
		// Stops an animation still running for a previous hero, so two coroutines never write the
		// labels at once.
		if(ieUpdateGraph != null)
			StopCoroutine(ieUpdateGraph);

		ieUpdateGraph = coUpdateGraph();
		StartCoroutine(ieUpdateGraph);
	}
	
	private IEnumerator coUpdateGraph()
	{
		// Animates over 0.2 s: sumTime is clamped to aniTime, so the last pass draws at curve
		// input 1 and the loop ends after that frame. With deltaTime 0.05 the passes use inputs
		// 0.25, 0.5, 0.75 and 1.
		float aniTime = 0.2f;
		float sumTime = 0;

		while(true)
		{
			sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, aniTime);
			float aniPercent = this.curve.Evaluate(sumTime / aniTime);
			
			// Whole-number stats are floored after scaling, while the four percentage stats keep
			// their decimals.
			this.statValue[0].text = Mathf.FloorToInt(GetDefaultStatLongValue(eStatType.Attack) * aniPercent).ToString();
			this.statValue[1].text = Mathf.FloorToInt(GetDefaultStatLongValue(eStatType.Stamina) * aniPercent).ToString();
			this.statValue[2].text = Mathf.FloorToInt(GetDefaultStatLongValue(eStatType.Defence) * aniPercent).ToString();
			this.statValue[3].text = Mathf.FloorToInt(GetDefaultStatLongValue(eStatType.MagicDefence) * aniPercent).ToString();
			this.statValue[4].text = string.Format("{0}%", (this.selectedHero.GetDefaultStatFloatValuePercentage(eStatType.Haste) * aniPercent).ToDecimalPointFormat());
			this.statValue[5].text = string.Format("{0}%", (this.selectedHero.GetDefaultStatFloatValuePercentage(eStatType.Cooltime) * aniPercent).ToDecimalPointFormat());
			this.statValue[6].text = string.Format("{0}%", (this.selectedHero.GetDefaultStatFloatValuePercentage(eStatType.Tough) * aniPercent).ToDecimalPointFormat());
			this.statValue[7].text = string.Format("{0}%", (this.selectedHero.GetDefaultStatFloatValuePercentage(eStatType.Critical) * aniPercent).ToDecimalPointFormat());
			
			// Each vertex is a base stat grade divided by 5 and scaled by the curve, so a grade of
			// 3 ends at 0.6 and a grade of 5 at 1.0; each vertex reads a fixed grade index in the
			// order written here.
			this.statPolygon.VerticesDistances[0] = (this.selectedHero.baseStatGrade[3] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[1] = (this.selectedHero.baseStatGrade[8] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[2] = (this.selectedHero.baseStatGrade[6] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[3] = (this.selectedHero.baseStatGrade[11] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[4] = (this.selectedHero.baseStatGrade[7] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[5] = (this.selectedHero.baseStatGrade[2] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[6] = (this.selectedHero.baseStatGrade[0] / (float)5) * aniPercent;
			this.statPolygon.VerticesDistances[7] = (this.selectedHero.baseStatGrade[1] / (float)5) * aniPercent;
			this.statPolygon.UpdateGraph();

			yield return null;

			if(sumTime == aniTime)
				break;
		}

		ieUpdateGraph = null;
	}

	private int GetDefaultStatLongValue(eStatType stat)
	{
		// Truncates the stat to int for display.
		return (int)this.selectedHero.GetDefaultStatLongValue(stat);
	}

	private void ResetGraph()
	{
		// The first four labels hold whole numbers and the rest percentages, matching the formats
		// coUpdateGraph writes.
		for(int i = 0; i < this.statValue.Length; ++i)
		{
			if(i < 4)
				this.statValue[i].text = "0";
			else
				this.statValue[i].text = "0%";
		}

		for(int i = 0; i < this.statPolygon.VerticesDistances.Length; ++i)
			this.statPolygon.VerticesDistances[i] = 0;

		this.statPolygon.UpdateGraph();
	}

	public void Close()
	{
		SoundManager.PlayButtonClick();
		this.statGraph.SetActive(false);
		// Closes the window through the message box manager with a Cancel result.
		SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Cancel);
	}
	
	public void OnClick_Purchase()
	{
		SoundManager.PlayButtonClick();

		// This component receives the answer in OnResult; the price passed in is the selected
		// hero's jewel cost.
		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, 
			eMessageBoxType.NeedAssetQuestion,
			eAssetType.Jewel, selectedHero.GetAmountForPurchase(),
			Locale.Text("영웅 구입"),
			Locale.Text("해당 영웅을 구입할까요?"),
			Locale.Text("취소"),
			Locale.Text("구입"));
	}

	public void SetSelect(AllHeroItem selectItem)
	{
		// Clears the highlight on every built item, hidden ones included, before marking the
		// chosen one.
		for(int i = 0; i < this.allHeroList.Count; ++i)
		{
			AllHeroItem item = this.allHeroList[i];
			item.SetSelect(false);
		}
		
		selectItem.SetSelect(true);

		ShowHero(selectItem.GetHero());
	}


	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
		if(messageBoxType == eMessageBoxType.NeedAssetQuestion)
		{
			if(result == eMessageBoxResult.OK)
			{
				// On confirm the hero is marked owned, the achievement count rises, the buy button
				// hides, the matching list item's frame is refreshed and the data is saved.
				selectedHero.purchased = true;

				Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.TeamMember, 1);
				SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("영웅을 구매했습니다."), string.Empty);
				this.purchaseObject.SetActive(false);

				for(int i = 0; i < allHeroList.Count; ++i)
				{
					var item = allHeroList[i];

					if (item.GetHero() == selectedHero)
					{
						item.UpdatePurchaseFrame();
						break;
					}
				}

				// Buying during the hero purchase mission removes the arrow and completes the
				// mission.
				if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.HeroPurchase)
				{
					SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
					
					SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
				}
				
				Singleton<DataManager>.Instance.ForceSaveData();
			}
			else
			{
				// On cancel during the mission, the arrow returns to the buy button if the hero is
				// still unowned.
				if(selectedHero != null && !selectedHero.purchased)
					if(SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.HeroPurchase)
						SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(purchaseFrame, 3000);
			}
		}		
    }

	public void HideStatGraph()
	{
		// Returns quietly when no graph object is set.
		if(this.statGraph == null)
			return;

		this.statGraph.SetActive(false);
	}

	public void OnClick_Weapon()
	{
		SoundManager.PlayButtonClick();
		// Shows the weapon name for the selected hero's job beside the weapon icon.
		SingletonMono_Destroyable<ToolTip>.Instance.Show(this.heroWeaponIcon.gameObject, Util.GetWeaponString(this.selectedHero.GetJob()), ePosDirection.Auto, false);
	}

	public void OnClick_Armor1()
	{
		SoundManager.PlayButtonClick();
		// Each armor button shows a fixed armor type name, in the order Fabric, Leather, Chain,
		// Plate, matching icons 0 to 3.
		SingletonMono_Destroyable<ToolTip>.Instance.Show(this.heroArmorIcon[0].gameObject, Util.GetArmorTypeString(eArmorType.Fabric), ePosDirection.Auto, false);
	}
	
	public void OnClick_Armor2()
	{
		SoundManager.PlayButtonClick();
		SingletonMono_Destroyable<ToolTip>.Instance.Show(this.heroArmorIcon[1].gameObject, Util.GetArmorTypeString(eArmorType.Leather), ePosDirection.Auto, false);
	}
	
	public void OnClick_Armor3()
	{
		SoundManager.PlayButtonClick();
		SingletonMono_Destroyable<ToolTip>.Instance.Show(this.heroArmorIcon[2].gameObject, Util.GetArmorTypeString(eArmorType.Chain), ePosDirection.Auto, false);
	}
	
	public void OnClick_Armor4()
	{
		SoundManager.PlayButtonClick();
		SingletonMono_Destroyable<ToolTip>.Instance.Show(this.heroArmorIcon[3].gameObject, Util.GetArmorTypeString(eArmorType.Plate), ePosDirection.Auto, false);
	}

	public void OnClick_Tab1()
	{
		SoundManager.PlayButtonClick();
		// Tab buttons are numbered from 1 while ShowTab counts from 0, so OnClick_TabN shows tab
		// N-1.
		ShowTab(0);
	}

	public void OnClick_Tab2()
	{
		SoundManager.PlayButtonClick();
		ShowTab(1);
	}

	public void OnClick_Tab3()
	{
		SoundManager.PlayButtonClick();
		ShowTab(2);
	}

	public void OnClick_Tab4()
	{
		SoundManager.PlayButtonClick();
		ShowTab(3);
	}
	public void OnClick_Tab5()
	{
		SoundManager.PlayButtonClick();
		ShowTab(4);
	}
	public void OnClick_Tab6()
	{
		SoundManager.PlayButtonClick();
		ShowTab(5);
	}
	public void OnClick_Tab7()
	{
		SoundManager.PlayButtonClick();
		ShowTab(6);
	}
	public void OnClick_Tab8()
	{
		SoundManager.PlayButtonClick();
		ShowTab(7);
	}
	public void OnClick_Tab9()
	{
		SoundManager.PlayButtonClick();
		ShowTab(8);
	}
	public void OnClick_Tab10()
	{
		SoundManager.PlayButtonClick();
		ShowTab(9);
	}

	public bool IsShow()
	{
		// Reports whether the window's main object is active in the scene hierarchy.
		return main.activeInHierarchy;
	}
}
