/*
 * Builds the scrolling dungeon list. Init clears the grid, then 0.1 s later AddDungeonList creates
 * one DungeonItem per dungeon in the user's data. ResetView then scrolls the panel back to the top
 * and stops any spring motion. ShowQuestArrow points at the first entry's enter frame while the
 * dungeon-clear mission is current.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonMenu : MonoBehaviour {

	public UIPanel panel;
	public UIGrid grid;
	
	private SpringPanel springPanel;
	
	private List<DungeonItem> dungeonList = new List<DungeonItem>();
	
	public void Init() {
		Util.DestroyChild( grid.gameObject, true );
		
		// Invoke finds the method by its name string, so renaming AddDungeonList breaks this call
		// silently.
		Invoke( "AddDungeonList", 0.1f );
	}

	private void AddDungeonList() {
		dungeonList.Clear();
		
		List<DungeonInfo> list = DataManager.Instance.userData.dungeonData.GetDungeonList();
		
		for ( int i = 0; i < list.Count; i++ ) {
			GameObject go = Util.CreateGameObject( eGamePrefabType.UI, "DungeonItem" );
			go.transform.SetParent( grid.transform );
			go.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			go.transform.localPosition = Vector3.zero;
			
			DungeonItem item = go.GetComponent< DungeonItem >();
			item.Init( list[i] );
			dungeonList.Add( item );
		}

		grid.Reposition();

		ResetView();
	}

	private void ResetView() {
		grid.Reposition();
		panel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		panel.clipOffset = new Vector2( 0.0f, -200.7f );
		Util.SetPanelSize( panel );
		
		// The SpringPanel is looked up once and cached. Stopping its coroutines and setting its
		// target to the reset position keeps it from pulling the panel back to an old scroll spot.
		if ( springPanel == null )
			springPanel = panel.transform.GetComponent< SpringPanel >();
		
		if ( springPanel != null ) {
			springPanel.StopAllCoroutines();
			springPanel.target = panel.transform.localPosition;
		}
	}

	public void ShowQuestArrow() {
		if ( !gameObject.activeInHierarchy )
			return;
		
		if ( MissionManager.Instance.GetCurrentMissionID() == eMissionID.DungeonClear ) {
			// This assumes the list has at least one dungeon and that AddDungeonList has already
			// run.
			SelectArrow.Instance.DoShow( dungeonList[0].enterFrame, 300 );
		}
	}
}
