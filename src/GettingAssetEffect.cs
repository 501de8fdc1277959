/*
 * Plays a flying-coin effect for an asset reward. StartAni resets each child sprite to its layout
 * spot, sets the asset's sprite on it, records that spot and collapses the child to the origin.
 * coDoAni then bursts the coins out, flies them to the asset counter's icon, and credits the
 * amount. Last, it returns the effect to its pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server20;

public class GettingAssetEffect : MonoBehaviour {
	public AnimationCurve[] animationCurve;

	private PoolingObjectInfo poi;
	/// <summary>
	/// On the first StartAni each child's layout position is saved into initPos. Later runs restore
	/// children from initPos by index, so the child count must not change.
	/// </summary>
	private bool inited = false;
	private List<Vector3> initPos = new List<Vector3>();

	private List<GameObject> goldList = new List<GameObject>();
	private List<Vector3> goldStartPos = new List<Vector3>();

	public eAssetType assetType;

	public void StartAni(PoolingObjectInfo poi, eAssetType assetType, long amount) {
		this.poi = poi;
		
		goldList.Clear();
		goldStartPos.Clear();

		this.assetType = assetType;
		
		int index = 0;
		Vector3 startPos = Vector3.zero;

		foreach(Transform t in transform) {
			if(!inited) {
				initPos.Add(t.gameObject.transform.localPosition);
			} else {
				t.gameObject.transform.localPosition = initPos[index];
			}

			t.GetComponent<UISprite>().atlas = Util.GetAssetAtlas( assetType );
			t.GetComponent<UISprite>().spriteName = Util.GetAssetSprite( assetType );

			goldList.Add( t.gameObject );

			// The burst target is the layout position with z zeroed.
			startPos = t.gameObject.transform.localPosition;
			startPos.z = 0.0f;
			goldStartPos.Add( startPos );
			
			t.gameObject.transform.localPosition = Vector3.zero;
			t.gameObject.SetActive( false );
			
			index++;
		}

		inited = true;

		StartCoroutine(coDoAni(assetType, amount));
	}
	
	/// <summary>
	/// Only silver plays coin sounds.
	/// </summary>
	private void PlaySound( string sound ) {
		if ( assetType != eAssetType.Silver )
			return;
		
		SoundManager.Instance.PlaySound( sound );
	}
	
	private IEnumerator coDoAni(eAssetType assetType, long amount) {
		yield return null;

		string sound = "gold2";
		
		PlaySound( sound );
		yield return new WaitForSeconds( 0.1f );
		PlaySound( sound );
		
		int gold_kind_max = goldList.Count;
		// Silver animates every child. Any other asset animates only the first three, so the
		// effect needs at least three children.
		if ( assetType != eAssetType.Silver ) {
			gold_kind_max = 3;
		}
		
		for ( int i = 0; i < gold_kind_max; i++ ) {
			goldList[i].SetActive( true );

			TweenPosition tp = TweenPosition.Begin( goldList[i], 0.2f, goldStartPos[i] );
			tp.animationCurve =  animationCurve[ Random.Range( 0, animationCurve.Length ) ];
		}
		
		yield return new WaitForSeconds( 0.3f );

		for ( int i = 0; i < gold_kind_max; i++ ) {
			Vector3 gotoPos = goldList[ i ].transform.localPosition;
			gotoPos.z = 0.0f;
			goldList[ i ].transform.localPosition = gotoPos;
		}
		
		Vector3 destPos = Vector3.zero;
		AssetItem assetItem = AssetUI.Instance.GetAssetItem( assetType );
		
		if ( assetItem != null ) {
			// The counter icon's world position is turned into this effect's local space, the
			// space the tweens move in.
			destPos = transform.InverseTransformPoint( assetItem.GetIconPos() );

			for (int i = 0; i < gold_kind_max; i++) {
				TweenPosition tp = TweenPosition.Begin( goldList[ i ], 0.7f, destPos );
				tp.animationCurve =  animationCurve[ Random.Range( 0, animationCurve.Length ) ];
			}
			
			for ( int i = 0; i < 2; i++ ) {
				yield return new WaitForSeconds( 0.08f );
				
				PlaySound( sound );
			}
			
			yield return new WaitForSeconds( 0.7f );

			// The amount is credited only after the 0.16 s of sounds and the 0.7 s flight, so the
			// counter changes as the coins arrive. Without a counter icon it is credited at once.
			DataManager.Instance.UpdateAsset( assetType, amount );

			for ( int i = 0; i < gold_kind_max; i++ ) {
				goldList[i].SetActive( false );
			}
		} else {
			DataManager.Instance.UpdateAsset( assetType, amount );
		}
		
		// Both branches end here, so the effect goes back to the pool either way.
		PoolingManager.Instance.ReturnInPooling( poi );
	}
}
