/*
 * A PvP battle log window with attack and defence tabs. Each tab switch clears the list and
 * requests that tab's logs from the server. The OnResult callback stores the returned array, and
 * AddItem builds one BattleLogItem per entry, puts the win rate in the tab label and resets the
 * scroll view.
 */
using UnityEngine;
using Server20;

public class BattleLog : MonoBehaviour, iWWWResult {

	public UIPanel panel;
	public UIGrid grid;
	public UILabel info;
	public UILabel title;
	public UILabel[] tabLabel;
	public UISprite[] tabBorder;

	private BattleLogInfoClass[] list;
	private SpringPanel springPanel;
	private int currentTabIndex;
	
	public void Show() {
		// -1 makes the ShowTab(0) call below pass the same-tab check.
		currentTabIndex = -1;
		info.gameObject.SetActive(true);

		panel.depth = GetComponent<UIPanel>().depth + 1;

		tabLabel[0].text = Locale.Text("공격 로그");
		tabLabel[1].text = Locale.Text("방어 로그");

		Util.SetTitleFont(title);
		title.text = Locale.Text("PvP 로그");
		
		info.text = Locale.Text("PvP 전투 로그가 없습니다.");

		ShowTab(0);
	}

	void ShowTab(int tabIndex) {

		if (currentTabIndex == tabIndex)
			return;

		Util.DestroyChild(grid.gameObject, true);

		currentTabIndex = tabIndex;

		for (int i = 0; i < tabLabel.Length; i++) {
			if (tabIndex == i) {
				tabLabel[i].color = Util.ToColor(240, 175, 60);
				tabBorder[i].color = Util.ToColor(240, 175, 60);
			} else {
				tabLabel[i].color = Util.ToColor(255, 235, 171);
				tabBorder[i].color = Util.ToColor(255, 235, 171);
			}
		}

		Util.DestroyChild(grid.gameObject, true);

		CancelInvoke();
		
		RequestBattleLogClass req = new RequestBattleLogClass();
		req.userID = Singleton<DataManager>.Instance.GetUserID();
		// The tab index doubles as the eBattleLogType value: 0 for attack, 1 for defence.
		req.logType = (eBattleLogType)currentTabIndex;
		
		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.BattleLogList, req.ToJson());
	}

	void AddItem() {

		if (list.Length > 0) {
			info.gameObject.SetActive(false);
		} else {
			info.gameObject.SetActive(true);
		}

		int winCount = 0;

		for (int i = 0; i < list.Length; i++) {
			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "BattleLogItem");
			go.transform.SetParent(grid.transform);
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = Vector3.zero;

			BattleLogItem bli = go.GetComponent<BattleLogItem>();
			bli.Init(list[i], (eBattleLogType)currentTabIndex);

			if (list[i].result == eBattleResult.Win) {
				winCount++;
			}
		}

		// Truncated percentage: 3 wins out of 8 gives 37.5, shown as 37. An empty list gives 0.
		int winRate = list.Length > 0 ? (int)(winCount / (float)list.Length * 100f) : 0;
		string tabName = string.Empty;
		string tabName2 = string.Empty;

		if (currentTabIndex == 0) {
			tabName = Locale.Text("공격 로그");
			tabName2 = Locale.Text("공격 성공률");
		} else {
			tabName = Locale.Text("방어 로그");
			tabName2 = Locale.Text("방어 성공률");
		}

		tabLabel[currentTabIndex].text = string.Format("{0}({1}: {2}%)", tabName, tabName2, winRate);
		
		ResetView();
	}
	
	void ResetView() {
		grid.Reposition();

		// Puts the scroll panel back at its starting offset. Stopping the SpringPanel and setting
		// its target there keeps a running spring from pulling it elsewhere.
		panel.transform.localPosition = new Vector3(0f, -303.1f, 0f);
		panel.clipOffset = new Vector2(0f, -124.5f);
		if (springPanel == null) {
			springPanel = panel.transform.GetComponent<SpringPanel>();
		}
		
		if (springPanel != null) {
			springPanel.StopAllCoroutines();
			springPanel.target = panel.transform.localPosition;
		}
	}
	
	public void OnClick_Tab1() {
		SoundManager.PlayButtonClick();
		ShowTab(0);
	}
	
	public void OnClick_Tab2() {
		SoundManager.PlayButtonClick();
		ShowTab(1);
	}
	
	public void OnResult(eServerAPIType apiType, eServerResult result, object data) {
		
		if (apiType == eServerAPIType.BattleLogList) {
			// A failed request changes nothing, so the grid cleared by ShowTab stays empty.
			if (result == eServerResult.Success) {
				BattleLogDataClass battleLog = (BattleLogDataClass)data;

				list = battleLog.battleLogList;

				AddItem();
			}
		}
	}
}
