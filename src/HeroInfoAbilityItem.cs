/*
 * Fills one row of the hero stat table with an abbreviated value, a real value and a maximum
 * value. eStatType.Max stands for total battle power. Stat values below 4 are shown as whole
 * numbers, and all others as percentages with one decimal place plus a cap. Tapping the row shows
 * the stat's description, if it has one, in an OK message box.
 */
using UnityEngine;
using Server20;

public class HeroInfoAbilityItem : MonoBehaviour, iMessageBox {
	
	public UILabel title;
	public UILabel abbValue;
	public UILabel realValue;
	public UILabel maxValue;
	
	private UserCharacterInfo hero;
	private eStatType stat;
	
	public void Init( UserCharacterInfo hero, eStatType stat ) {
		this.hero = hero;
		this.stat = stat;
		
		if ( stat == eStatType.Max ) {
			title.text = Locale.Text( "전투력" );
			long value = hero.GetTotalBattlePower();
			abbValue.text = value.ToAbbFormat();
			realValue.text = value.ToNumberFormat();
			maxValue.text = "-";
		}
		else {
			title.text = Util.GetStatName( stat, hero.GetJob() );
			
			// Stats with enum values 0 to 3 are long integers and have no cap, so the max column
			// shows "-".
			if ( (int)stat < 4 ) {
				long value = hero.GetTotalStatLongValue( stat, 0, 1.0f );
				abbValue.text = value.ToAbbFormat();
				realValue.text = value.ToNumberFormat();
				maxValue.text = "-";
			}
			else {
				string value = string.Empty;
				
				// Critical damage gets 200 added. For example, a value of 0.35 gives 35 + 200 =
				// "235.0%".
				if ( stat == eStatType.CriticalDamage )
					value = ( hero.GetTotalStatFloatValue( stat, 0, 1.0f ) * 100.0f + 200.0f ).ToDecimalPointFormat( 1 );
				else
					value = ( hero.GetTotalStatFloatValue( stat, 0, 1.0f ) * 100.0f ).ToDecimalPointFormat( 1 );
				
				abbValue.text = string.Format( "{0}%", value );
				realValue.text = abbValue.text;

				float limitValue = DataManager.Instance.GetLimitSkillValuePercent( stat );
				
				// A limit of 0 means no cap, so "-" is shown.
				if ( limitValue == 0.0f )
					maxValue.text = "-";
				else
					maxValue.text = string.Format( "{0}%", limitValue );
			}
		}
	}

	public void OnClick_Info() {
		// Stats with an empty description do nothing when tapped, and play no click sound.
		if ( Util.GetStatDescription( stat ) == string.Empty )
			return;
		
		SoundManager.PlayButtonClick();
		MessageBoxManager.Instance.Show( this, eMessageBoxType.SimpleOK, Util.GetStatDescription( stat ) );
	}

	public void OnResult( eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go ) {
		
	}
}
