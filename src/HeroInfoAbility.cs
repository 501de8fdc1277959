/*
 * Shows a scrolling table of a hero's stats. Show sets the column headers, sizes the frame and
 * clears the grid. After 0.1 s, AddStat creates one HeroInfoAbilityItem for each stat type from 0
 * to 14. ResetView then lays them out and scrolls back to the top.
 */
using UnityEngine;
using Server20;

public class HeroInfoAbility : MonoBehaviour {

	public UIPanel panel;
	public UIGrid grid;
	public UILabel abbLabel;
	public UILabel realLabel;
	public UILabel maxLabel;
	public UISprite frame;
	
	private SpringPanel springPanel;
	
	private UserCharacterInfo hero;
	
	public void Show( UserCharacterInfo hero ) {
		this.hero = hero;
		
		abbLabel.text = Locale.Text( "축약 수치" );
		realLabel.text = Locale.Text( "실제 수치" );
		maxLabel.text = Locale.Text( "최대 수치" );
		
		Util.SetFrameHeight( frame );

		Util.DestroyChild( grid.gameObject, true );
		
		// Invoke finds the method by its name string, so renaming AddStat breaks this call
		// silently.
		Invoke( "AddStat", 0.1f );
	}
	
	private void AddStat() {
		// The integers 0 to 14 are cast straight to eStatType, so the rows follow that enum's
		// numeric order.
		for ( int i = 0; i < 15; i++ ) {
			eStatType statType = (eStatType)i;
			
			GameObject go = Util.CreateGameObject( eGamePrefabType.UI, "HeroInfoAbilityItem" );
			go.transform.SetParent( grid.transform );
			go.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			go.transform.localPosition = Vector3.zero;
			
			HeroInfoAbilityItem item = go.GetComponent< HeroInfoAbilityItem >();
			item.Init( hero, statType );
		}
		
		ResetView();
	}
	
	private void ResetView() {
		grid.Reposition();
		panel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		panel.clipOffset = new Vector2( 0.0f, -148.7f );
		Util.SetPanelSize( panel );

		if ( springPanel == null )
			springPanel = panel.transform.GetComponent< SpringPanel >();
		
		if ( springPanel != null ) {
			// Stopping the spring and setting its target to the reset position keeps it from
			// dragging the panel to an old scroll spot.
			springPanel.StopAllCoroutines();
			springPanel.target = panel.transform.localPosition;
		}
	}
}
