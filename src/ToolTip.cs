/*
 * Shows a timed tooltip near a UI object, either as a one-line label panel or as a titled window.
 * The Show overloads turn an asset or item into formatted text and all end in the pivot-based
 * Show. That Show sets the text, restarts the timer and starts coSetPos to place the panel;
 * ShowWindowToolTip does the same for the window. coSetPos moves the pivot into screen space to
 * shift the panel up or down, then converts back to world space. Update hides both panels once
 * sumTime passes sustainTime, which is 5 seconds for labels and 15 for windows.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Server20;
using UnityEngine;

public class ToolTip : SingletonMono_Destroyable<ToolTip> {
	public GameObject tooltipObject;
	public UILabel text;
	public UISprite frame;
	public GameObject windowObject;
	public UILabel windowTitle;
	public UILabel windowText;
    bool isShow = false;
	float sumTime;	
	float sustainTime = 5f;

	public void Show(AssetInfoClass asset, UISprite sprite, ePosDirection posDirection = ePosDirection.Auto) {
		isShow = true;
		// An item is read from the item table, given this asset's quality and recomputed by
		// SetData before the item tooltip is built. Any other asset shows its name, formatted
		// amount and unit.
		if (asset.assetType == eAssetType.Item) {
            ItemInfo item = Singleton<ItemData>.Instance.GetItem(asset.itemID);
            item.itemQuality = asset.itemQuility;
            item.SetData();
			Show(item, sprite.gameObject, posDirection);
		} else {
			Show (sprite.gameObject, string.Format("{0} {1}{2}", Util.GetAssetString(asset.assetType), asset.amount.ToNumberFormat(), Util.GetAssetAmountString(asset.assetType)), posDirection);
		}	
	}

	public void Show(ItemInfo item, GameObject pivotObject, ePosDirection posDirection = ePosDirection.Center) {
		string text = string.Empty;

        // A single equipment item lists its stats, any other single item only its name, and a
        // stack its name with its count.
        if (item.count == 1) {
            if (item.IsEquipmentItem() == true) {
                string getStatText = string.Empty;
                bool first = true;
                // Scans stat types 0 to 13 with both calc types, adding a line break before every
                // entry but the first.
                for (int i = 0; i < 14; ++i) {
                    eStatType statType = (eStatType)i;
                    for (int j = 0; j < 2; ++j) {
                        eStatValueCalcType calcType = (eStatValueCalcType)j;
                        if (item.IsExistStat(statType, calcType) == true) {
                            if (first == false) {
                                getStatText += string.Format("\r\n");
                            } else {
                                first = false;
                            }
                            if (calcType == eStatValueCalcType.Value) {
                                getStatText += string.Format("{0}: [00FF00]{1}[-]", Util.GetStatName(statType, item.itemID), Singleton<StatData>.Instance.GetStatString(statType, item, calcType));
                            } else {
                                // Percentage rows also show the bonus that percentage adds to the
                                // flat value: flat 200 with 15 percent gives +15%(+30).
                                getStatText += string.Format("{0}: [00FF00]+{1}%(+{2})[-]", Util.GetStatName(statType, item.itemID), item.GetStatLongValue(statType, calcType), Util.ToLong(item.GetStatLongValue(statType, eStatValueCalcType.Value) * (item.GetStatLongValue(statType, eStatValueCalcType.Percentage) / 100f)).ToNumberFormat());
                            }
                        }
                    }
                }

                text = string.Format("{0}\r\n{1}", item.GetItemNameBBCode(), getStatText);
            } else {
                text = string.Format("{0}", item.GetItemNameBBCode());
            }
        } else {
            text = string.Format("{0} {1}개", item.GetItemNameBBCode(), item.count);
        }

        // Adds a subtitle line: the item's short tooltip when it has one, or a world map dungeon
        // source note.
        if (item.lootWhere == eLootWhere.Etc) {
            if (item.shortTooltip != string.Empty) {
                text = string.Format("{0}\r\n[sub]{1}[/sub]", text, item.shortTooltip);
            }
        } else if (item.lootWhere == eLootWhere.WorldMapDungeon) {
            text = string.Format("{0}\r\n[sub]{1}[/sub]", text, Locale.Text("* 월드맵 던전 클리어 보상"));
        }

        Show(pivotObject, text, posDirection);
	}

    public void Show(GameObject pivotObject, string text, ePosDirection posDirection = ePosDirection.Auto, bool setWorldMapLayer = false) {
        if (setWorldMapLayer == true) {
            Util.SetLayer(transform, eLayerType.WorldMapUI);
        } else {
            Util.SetLayer(gameObject.transform, eLayerType.MessageBox);
        }

        isShow = true;
		sumTime = 0f;
		// Each call restarts a 5 second window, replacing the 15 seconds a window tooltip may have
		// set.
		sustainTime = 5f;
		this.text.text = text;
		StartCoroutine (coSetPos(tooltipObject, pivotObject, posDirection));
	}

	public void ShowWindowToolTip(GameObject pivotObject, string title, string text, ePosDirection posDirection = ePosDirection.Auto, float offsetX = 0f, float offsetY = 0f) {
        isShow = true;
		Util.SetLayer(gameObject.transform, eLayerType.MessageBox);
		sumTime = 0f;
		sustainTime = 15f;
		windowTitle.text = title;
		windowText.text = text;
		windowTitle.width = windowText.width;
		StartCoroutine (coSetPos(windowObject, pivotObject, posDirection, offsetX, offsetY));
	}

    IEnumerator coSetPos(GameObject tooltipObject, GameObject pivotObject, ePosDirection posDirection = ePosDirection.Auto, float offsetX = 0f, float offsetY = 0f) {
		// Waits one frame before placing the panel, and keeps it hidden while it moves.
		yield return null;
		if (posDirection == ePosDirection.Auto) {
			posDirection = ePosDirection.Center;
		}

		tooltipObject.gameObject.SetActive (false);

        Vector3 pos = pivotObject.transform.position;

        Vector3 scrPos = SingletonMono_Destroyable<UIManager>.Instance.uiCamera.WorldToScreenPoint(pos);
        // Share of screen height at the pivot. A pivot at y 150 on a 1080 screen gives 0.14, below
        // 0.2, so the panel goes 54 pixels up; higher pivots in Center mode go 54 pixels down.
        float heightRatio = scrPos.y / Screen.height;

        if (posDirection == ePosDirection.Center) {
            if (heightRatio < 0.2f) {
                scrPos.y += Screen.height * 0.05f;
            } else {
                scrPos.y -= Screen.height * 0.05f;
            }

            Vector3 worldPos1 = SingletonMono_Destroyable<UIManager>.Instance.uiCamera.ScreenToWorldPoint(scrPos);
            // Offsets here are added in world units, while the side branch adds them in local
            // units.
            worldPos1.x += offsetX;
            worldPos1.y += offsetY;
            tooltipObject.transform.position = worldPos1;
        } else {
            if (heightRatio < 0.2f) {
                scrPos.y += Screen.height * 0.05f;
            }

            Vector3 worldPos = SingletonMono_Destroyable<UIManager>.Instance.uiCamera.ScreenToWorldPoint(scrPos);
            tooltipObject.transform.position = worldPos;

            // Waits another frame after the move, then reads localPosition and shifts it sideways
            // by frame.width / 1.5, which is 200 for a 300-wide frame.
            yield return null;
            Vector3 localPos = tooltipObject.transform.localPosition;

            if (posDirection == ePosDirection.Left) {
                localPos.x -= (frame.width / 1.5f);
            } else {
                localPos.x += (frame.width / 1.5f);
            }

            localPos.x += offsetX;
            localPos.y += offsetY;

            tooltipObject.transform.localPosition = localPos;
        }
        
        if (LoadSceneManager.Instance.sceneToLoad == Server20.eSCENE.Game) {
        }

        tooltipObject.gameObject.SetActive (true);
        yield return null;
	}

	void Update() {
        if (isShow == false) {
            return;
        }

        if (sumTime < sustainTime) {
			sumTime += Time.deltaTime;
		} else {
			Hide ();
		}
	}

	public void Hide() {
        isShow = false;
        tooltipObject.gameObject.SetActive(false);
        windowObject.gameObject.SetActive(false);
	}
    #region Event Handler
	public void OnClick_Hide() {
		Hide ();
	}
    #endregion
}
