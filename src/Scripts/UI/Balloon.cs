/*
 * A speech balloon that follows a unit's head in UI space and hides itself after a set duration.
 * Init binds it to a pooled object and a unit, and Show reuses the bound unit with new text.
 * DoHide deactivates it, tells BalloonManager and returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class Balloon : MonoBehaviour {

	public UILabel content;
	public UISprite frame;
	public GameObject bottom;
	public UIPanel panel;
	public GameObject contentObject;

	private float showTime = 5f;
	private float sumTime;
	 
	private Vector3 mainScreenPos = Vector3.zero;
	private Vector3 uiWorldPos = Vector3.zero;

	public PoolingObjectInfo poi;
	Unit unit;

	public void Init(PoolingObjectInfo poi, string text, Unit unit, float duration) {
		
		// A null unit leaves the balloon unbound and does nothing else.
		if (unit == null) 
			return;

		this.poi = poi;
		this.unit = unit;

		contentObject.SetActive(true);

		showTime = duration;

		Init();
		StartCoroutine(coInit(text, unit));
	}

	void Init() {
		sumTime = 0;
		panel.depth = 0;
		UpdatePos();
	}

	public void Show(string text, float duration) {

		contentObject.SetActive(true);

		sumTime = 0;

		showTime = duration;

		UpdatePos();

		StartCoroutine(coInit(text, unit));
	}

	IEnumerator coInit(string text, Unit unit) {
		content.text = text;

		// Waits a frame so the label's size reflects the new text; the frame is then sized to it
		// with 30 and 23 of padding.
		yield return null;

		frame.width = content.width + 30;
		frame.height = content.height + 23;

		UpdatePos();
	}

	void Update() {

		if (!GameManager.IsInited()) {
			return;
		}

		// While the game is paused, the balloon neither moves nor counts down.
		if (SingletonMono_Destroyable<GameManager>.Instance.IsPause())
			return;

		UpdatePos();

		if (sumTime < showTime) {
			sumTime += Time.deltaTime;
		} else {
			sumTime = 0;
			DoHide();
		}
	}
	
	void UpdatePos() {
		this.transform.position = (Vector3)unit.GetHeadPos().ToUIPosFromWorldPos();
	}

	public void DoHide() {
		this.gameObject.SetActive(false);

		SingletonMono_Destroyable<BalloonManager>.Instance.DoDestroy(this);

		SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);
	}
}
