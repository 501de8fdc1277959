/*
 * Drives one buff toggle button for pause, game speed or auto level-up, chosen by buffMenuType. A
 * click flips enableBuff through SetEnable, which applies the buff's effect through the UI or game
 * manager and shows a toast. UpdateTimeInfo refreshes the remaining-time label from saved user
 * data on every 20th frame. When a buff's saved time runs out, the item hides itself through
 * SetActive(false), which also switches the buff off, and asks BuffManager to reposition the other
 * buttons. For speed, is3xSpeed picks between the 2x and 3x variants and their icons.
 */
using UnityEngine;
using UnityEngine.UI;


public class BuffItem : MonoBehaviour {

    public UISprite icon;
    public GameObject effect;
    /// <summary>
    /// Selects which buff this button controls. With None, no timer is shown and UpdateTimeInfo
    /// does nothing.
    /// </summary>
    public eBuffMenuType buffMenuType = eBuffMenuType.None;
    public GameObject remainTimeObject;
    public UILabel remainTime;

    /// <summary>
    /// Current on/off state. Clicks toggle it, and UpdateTimeInfo clears it directly when the
    /// buff's time runs out.
    /// </summary>
    bool enableBuff = false;

    /// <summary>
    /// Picks the 3x speed variant over 2x. It is set only through Set3XSpeed and is read for the
    /// speed value, the toasts and the icon.
    /// </summary>
    bool is3xSpeed = false;

    public void OnClick_Item() {


        // Clicks are ignored while the character inventory popup is open.
        if (SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow()) {
            return;
        }

        SoundManager.PlayButtonClick();

        // The click toggles the buff. The timer object is shown for every buff type except None.
        SetEnable(!enableBuff);

        if (buffMenuType == eBuffMenuType.None)
            remainTimeObject.SetActive(false);
        else
            remainTimeObject.SetActive(true);

        UpdateTimeInfo();
    }

    public void SetEnable(bool enable, bool showMessage = true) {
        enableBuff = enable;
        effect.SetActive(enable);
        if (enable) {
            switch (buffMenuType) {
                case eBuffMenuType.Pause:
                    SingletonMono_Destroyable<UIManager>.Instance.SetPause(true);
                    SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임이 일시 정지 되었습니다."));
					break;
				case eBuffMenuType.Speed:
				{
                    // Base speed is 2.5 for the 2x variant and 4 for 3x, raised by the artifact
                    // ability value clamped to 0..0.3. Example: 2.5 with ability 0.5 clamps to
                    // 0.3, giving 2.5 + 0.75 = 3.25; 4 with 0.3 gives 5.2.
                    float speed = 2.5f;
                    if (is3xSpeed)
                        speed = 4f;

                    var abilityValue = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(Server20.eArtifactAbilityType.GameSpeedUpDurationIncrease);
                    SingletonMono_Destroyable<GameManager>.Instance.SetGameSpeed(speed + (speed * Mathf.Clamp(abilityValue, 0f, 0.3f)));
                    if (showMessage) {
                        if (is3xSpeed)
                            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임 속도 3배속이 활성화 되었습니다."));
                        else
                            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임 속도 2배속이 활성화 되었습니다."));
                    }
					break;
				}
				case eBuffMenuType.AutoLevelUp: {
                    if (showMessage) {
                        SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("자동 레벨업이 활성화 되었습니다."));
                    }
					break;
				}
            }
        }
        else {
            switch (buffMenuType) {
                case eBuffMenuType.Pause:
                    SingletonMono_Destroyable<UIManager>.Instance.SetPause(false);
                    SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임 일시 정지가 해제 되었습니다."));
					break;
				case eBuffMenuType.Speed:
                    // Turning speed off sets the game speed to 1.5 for both the 2x and 3x
                    // variants.
                    SingletonMono_Destroyable<GameManager>.Instance.SetGameSpeed(1.5f);
                    if (showMessage) {
                        if (is3xSpeed)
                            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임 속도 3배속이 비활성화 되었습니다."));
                        else
                            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임 속도 2배속이 비활성화 되었습니다."));
                    }
                    break;
				case eBuffMenuType.AutoLevelUp: {
                    if (showMessage) {
                        SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("자동 레벨업이 일시정지 되었습니다."));
                    }
					break;
				}
            }
        }

        // The icon and the button's normalSprite are reset after every change, so NGUI's UIButton
        // restores the right variant when its state changes.
        if (buffMenuType == eBuffMenuType.Speed) {
            if (is3xSpeed)
                icon.spriteName = "icon_x3";
            else
                icon.spriteName = "icon_x2";
            icon.GetComponent<UIButton>().normalSprite = icon.spriteName;
        }
    }

    void Update() {

        if (!GameManager.IsInited())
            return;

        // Timer text is refreshed on every 20th frame instead of every frame.
        if (Time.frameCount % 20 != 0)
            return;

        UpdateTimeInfo();
    }

    void UpdateTimeInfo() {

        if (buffMenuType == eBuffMenuType.None)
            return;

        if (buffMenuType == eBuffMenuType.Speed) {

            if (is3xSpeed) {
                // In the 3x variant, expiry is checked against the 3x timer. When it ends, the
                // button hides only if no 2x time remains either. It then falls back to the 2x
                // variant and, if the buff is still on, silently reapplies 2x speed.
                bool isRemainTime = Singleton<DataManager>.Instance.userData.userSaveData.IsRemain3xSpeedTime();

                remainTimeObject.SetActive(isRemainTime);

                if (isRemainTime == false) {
                    if (Singleton<DataManager>.Instance.userData.userSaveData.IsRemain3xSpeedTime() == false && Singleton<DataManager>.Instance.userData.userSaveData.IsRemainSpeedTime() == false) {
                        enableBuff = false;
                        this.SetActive(false);
                        SingletonMono_Destroyable<BuffManager>.Instance.Reposition();
                    }
                    Set3XSpeed(false);
                    if (enableBuff)
                        SetEnable(true, false);

                    return;
                }

                remainTime.text = Singleton<DataManager>.Instance.userData.userSaveData.GetRemainTimeFor3xSpeed();
            }
            else {
                // In the 2x variant, expiry hides the button, turns the buff off and makes
                // BuffManager close the gap.
                bool isRemainTime = Singleton<DataManager>.Instance.userData.userSaveData.IsRemainSpeedTime();

                remainTimeObject.SetActive(isRemainTime);

                if (isRemainTime == false) {
                    enableBuff = false;
                    this.SetActive(false);
                    SingletonMono_Destroyable<BuffManager>.Instance.Reposition();
                    return;
                }

                remainTime.text = Singleton<DataManager>.Instance.userData.userSaveData.GetRemainTimeForSpeed();
            }
        }
        else if (buffMenuType == eBuffMenuType.AutoLevelUp) {
            // Auto level-up follows the same expiry rule as 2x speed, using its own saved timer.
            bool isRemainTime = Singleton<DataManager>.Instance.userData.userSaveData.IsRemainAutoLevelUpTime();

            remainTimeObject.SetActive(isRemainTime);

            if (isRemainTime == false) {
                enableBuff = false;
                this.SetActive(false);
                SingletonMono_Destroyable<BuffManager>.Instance.Reposition();
                return;
            }

            remainTime.text = Singleton<DataManager>.Instance.userData.userSaveData.GetRemainTimeForAutoLevelUp();
        }
    }

    /// <summary>
    /// Shows or hides the whole button and sets the buff to the same state without toasts. Hiding
    /// therefore also switches the effect off, for example speed back to 1.5.
    /// </summary>
    public void SetActive(bool active) {
        this.gameObject.SetActive(active);
        SetEnable(active, false);
    }

    public bool IsEnable() {
        return enableBuff;
    }

    public void Set3XSpeed(bool is3xSpeed) {
        this.is3xSpeed = is3xSpeed;

        if (is3xSpeed)
            icon.spriteName = "icon_x3";
        else
            icon.spriteName = "icon_x2";

        icon.GetComponent<UIButton>().normalSprite = icon.spriteName;
    }

    public bool Is3xSpeed() {
        return is3xSpeed;
    }
}
