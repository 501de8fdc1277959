/*
 * Shows a boss monster's class, portrait, name, weapon icon and four stats. Init creates a hidden
 * enemy unit at the world-map dungeon boss level and reads its attack, stamina, defence and magic
 * defence. It then removes the unit. The stat labels show abbreviated numbers, while the stat
 * buttons open tooltips with the full number and the stat name. The job button shows the job name.
 */
using UnityEngine;
using Server20;

public class DungeonMonsterInfoItem : MonoBehaviour {

	public UISprite classIcon;
	public UISprite portrait;
	public UILabel unitName;
	public UILabel[] stats;
	public UISprite weaponIcon;

	private eUnitID unitID;
	
	/// <summary>
	/// Order is attack, stamina, defence, magic defence. This matches the stats labels and
	/// OnClick_Stat1 to 4.
	/// </summary>
	private long[] realStats = new long[ 4 ];

	public void Init( eUnitID unitID ) {
		this.unitID = unitID;
		
		classIcon.spriteName = Util.GetJobIcon( Util.GetUnitJob( unitID ) );
		portrait.spriteName = unitID.ToString().ToLower();
		unitName.text = UnitManager.GetUnitName( unitID );
		weaponIcon.spriteName = Util.GetAbilityWeaponIcon( Util.GetUnitJob( unitID ) );
		// The button's normal sprite is set to the weapon icon so the button shows that icon in
		// its normal state.
		weaponIcon.GetComponent< UIButton >().normalSprite = weaponIcon.spriteName;
		
		// The unit exists only to compute its stats. It is hidden at once and removed at the end
		// of Init.
		Unit unit = UnitManager.Instance.CreateUnit( eUnitTeam.Enemy, unitID, eUnitPosition.A, null, eUnitLevelType.WorldMapDungeonBoss );
		unit.SetShow( false );
		
		realStats[ 0 ] = unit.GetStatLongValue( eStatType.Attack );
		realStats[ 1 ] = unit.GetStatLongValue( eStatType.Stamina );
		realStats[ 2 ] = unit.GetStatLongValue( eStatType.Defence );
		realStats[ 3 ] = unit.GetStatLongValue( eStatType.MagicDefence );

		stats[ 0 ].text = realStats[ 0 ].ToAbbFormat();
		stats[ 1 ].text = realStats[ 1 ].ToAbbFormat();
		stats[ 2 ].text = realStats[ 2 ].ToAbbFormat();
		stats[ 3 ].text  = realStats[ 3 ].ToAbbFormat();
		
		unit.Remove();
	}
	
	public void OnClick_Stat1() {
		SoundManager.PlayButtonClick();
		ToolTip.Instance.Show( stats[ 0 ].gameObject, string.Format( "{0}\r\n{1}", Util.GetStatName( eStatType.Attack, true ), realStats[ 0 ].ToNumberFormat() ) );
	}
	
	public void OnClick_Stat2() {
		SoundManager.PlayButtonClick();
		ToolTip.Instance.Show( stats[ 1 ].gameObject, string.Format( "{0}\r\n{1}", Util.GetStatName( eStatType.Stamina, true ), realStats[ 1 ].ToNumberFormat() ) );
	}
	
	public void OnClick_Stat3() {
		SoundManager.PlayButtonClick();
		ToolTip.Instance.Show( stats[ 2 ].gameObject, string.Format( "{0}\r\n{1}", Util.GetStatName( eStatType.Defence, true ), realStats[ 2 ].ToNumberFormat() ) );
	}
	
	public void OnClick_Stat4() {
		SoundManager.PlayButtonClick();
		ToolTip.Instance.Show( stats[ 3 ].gameObject, string.Format( "{0}\r\n{1}", Util.GetStatName( eStatType.MagicDefence, true ), realStats[ 3 ].ToNumberFormat() ) );
	}
	
	public void OnClick_JobInfo() {
		SoundManager.PlayButtonClick();
		ToolTip.Instance.Show( classIcon.gameObject, Util.GetJobName( Util.GetUnitJob( unitID ) ) );
	}
}
