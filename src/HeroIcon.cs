/*
 * Shows a hero's portrait sprite, set by Init.
 */
using UnityEngine;
using Server20;

public class HeroIcon : MonoBehaviour {

	public UISprite icon;

	public void Init( UserCharacterInfo hero ) {
		icon.spriteName = hero.GetPortrait();
	}
}
