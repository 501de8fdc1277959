/*
 * One hero icon in the character list strip. Init must be called before Update does anything.
 * Selecting clears every entry through CharacterInventoryList.SetUnselect so only this one shows
 * its frame, then optionally opens the hero in CharacterInventoryUI.
 */
using UnityEngine;

public class CharacterInventoryItem : MonoBehaviour {

    public GameObject selectFrame;
    public UISprite icon;
    public UserCharacterInfo hero;
	public UISprite newIcon;

    bool selected = false;

	bool inited = false;

    public void Init(UserCharacterInfo hero) {
        this.hero = hero;

        icon.spriteName = hero.unitID.ToString().ToLower();

        selectFrame.SetActive(false);

		inited = true;
    }

	void Update () {

		if (!inited)
			return;

		if (this.gameObject.activeSelf == false)
			return;
	
		if (Time.frameCount % 30 == 0)
			return;

		// The badge marks heroes for whom the inventory holds an auto-equip candidate.
		newIcon.gameObject.SetActive( SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsExistAutoEquipItem(hero));

	}

    public void SetSelect(bool updateInventory = true) {

        SingletonMono_Destroyable<CharacterInventoryList>.Instance.SetUnselect();

        selectFrame.SetActive(true);
        selected = true;

        if (updateInventory)
            SingletonMono_Destroyable<CharacterInventoryUI>.Instance.SetCharacterInventory(hero);
    }

    public void SetUnselect() {
        selectFrame.SetActive(false);
        selected = false;
    }

    public bool IsSelected() {
        return selected;
    }

    public void OnClick_Item() {
        SoundManager.PlayButtonClick();

        this.SetSelect();
    }
}
