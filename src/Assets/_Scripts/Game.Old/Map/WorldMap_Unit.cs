/*
 * Places NPC and dungeon markers on a scrolling world map and runs a set of UI singleton managers.
 * WorldMapNPC and WorldMapUnit are drawn by a unit camera but follow a map drawn by a UI camera.
 * At Init they record the map's screen position, and in LateUpdate they shift by the screen offset
 * the map has moved since then. Both treat a press and release inside their box collider as a tap,
 * and a map move cancels a pending tap. A worker NPC walks an A* path to a map object, waits,
 * walks back to its worker base, then adds a random item to storage. The remaining classes track
 * pooled effects and balloons, alarm icons, loading progress and buff icons.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapNPC : MonoBehaviour , iMessageBox
{
	public GameObject model;
	public BoxCollider boxCollider;
	public tk2dSprite unitSprite;
	public tk2dSpriteAnimator animator;
	
	/// <summary>
	/// Idle or Move; this picks the worker animation and is checked by IsIDLE.
	/// </summary>
	eNPCState npcState = eNPCState.Idle;

	/// <summary>
	/// World position that matches orgMapScrPos; while walking, DoMove resets both every step, so
	/// map-follow starts again from the current spot.
	/// </summary>
	Vector3 initPos;
	Vector3 orgMapScrPos;
	/// <summary>
	/// Unit-camera world point of the screen origin, subtracted so that converting a screen offset
	/// gives a world-space delta rather than an absolute point.
	/// </summary>
	Vector3 zeroPos;
	Vector3 scrPos;

	bool inited = false;

	WorldMapNPCInfo npcInfo = null;
	/// <summary>
	/// SetReached takes the outbound branch only while this is None, which sets Working; the return
	/// leg ends with SetFinishedMove setting Empty.
	/// </summary>
	eWorkerState workerState = eWorkerState.None;

	eGetMoveDirection moveDirection = eGetMoveDirection.None;

	/// <summary>
	/// Set when a press starts inside the collider and cleared on release or on a map move, so a
	/// drag that scrolls the map does not also tap the NPC.
	/// </summary>
	bool down = false;

	bool hide = false;

	Node startNode = null;
	Node goalNode = null;
	/// <summary>
	/// Path returned by AStar.FindPath; moveIndex points at the node currently being walked to.
	/// </summary>
	List<Node> nodeList = null;

	/// <summary>
	/// Distance per second in unit-camera world space, scaled by Time.deltaTime in DoMove.
	/// </summary>
	float velocity = 0.1f;
	bool startedMove = false;
	int moveIndex = 0;
	int mapIndex = 0;
	List<Vector3> movePosList = new List<Vector3>();

	/// <summary>
	/// Once StartMove sets this, LateUpdate stops moving the NPC and BattleLateUpdate takes over
	/// map-follow and walking.
	/// </summary>
	bool moved = false;

	eWorldMapObjectType gettingObjectType = eWorldMapObjectType.None;

	bool mapMoved = false;

	Vector3 goalPos = Vector3.zero;

	/// <summary>
	/// The transform position at call time becomes the anchor, so place the object before calling;
	/// WorldMap.Instance cameras and mapObject must already exist.
	/// </summary>
	public void Init( WorldMapNPCInfo npcInfo )
	{
		this.npcInfo = npcInfo;

		this.gameObject.name = this.npcInfo.spotIndex.ToString();

		this.transform.localScale = Vector3.one;

		// An empty spot starts with its model hidden.
		this.SetHide( npcInfo.IsEmpty() );

		if( this.npcInfo.direction == ePosDirection.Left )
		{
			this.SetFlip( true );
		}
		else
		{
			this.SetFlip( false );
		}
		
		this.initPos = this.transform.position;
		
		this.orgMapScrPos = WorldMap.Instance.uiCamera.WorldToScreenPoint( WorldMap.Instance.mapObject.transform.position );
		this.zeroPos = WorldMap.Instance.unitCamera.ScreenToWorldPoint(Vector3.zero);

		// The event is static, so Remove must run to unsubscribe before the object goes away.
		WorldMap.mapMoveEvent += OnMapMoveEvent;
		
		this.inited = true;

		this.npcState = eNPCState.Idle;

		// Workers stay hidden even when the spot has info; StartMove shows them once they are sent
		// walking.
		if( GetNPCID() == Server20.eNPCID.Worker )
		{
			this.SetHide( true );
		}
	}

	void SetFlip( bool flip )
	{
		this.unitSprite.FlipX = flip;
	}
	
	public void Remove()
	{
		WorldMap.mapMoveEvent -= OnMapMoveEvent;
		
		GameObject.Destroy( this.gameObject );
	}
	
	void OnMapMoveEvent ()
	{
		// Cancels a half-finished tap whenever the map scrolls.
		this.down = false;

		if( this.startedMove )
		{
			this.mapMoved = true;
		}
	}
	
	void Update()
	{
		if( GameManager.inited == false )
		{
			return;
		}
		
		if( inited == false )
		{
			return;
		}
		
		// Inactive models, whether hidden or culled by UpdateVisible, cannot be tapped, and no tap
		// is taken while any message box is open.
		if( this.model.activeSelf == false )
		{
			return;
		}

		if( MessageBoxManager.Instance.IsActiveMessageBox() )
		{
			return;
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 mouse = WorldMap.Instance.unitCamera.ScreenToWorldPoint(Input.mousePosition);
			// Depth is dropped so the collider bounds are compared only on the sprite plane.
			mouse.z = 0;
			if (boxCollider.bounds.Contains(mouse))
			{
				this.down = true;
			}
		}
		
		// DoTouch needs both the press and the release inside the collider.
		if (down && Input.GetMouseButtonUp(0))
		{
			Vector3 mouse = WorldMap.Instance.unitCamera.ScreenToWorldPoint(Input.mousePosition);
			mouse.z = 0;
			if (boxCollider.bounds.Contains(mouse))
			{
				this.DoTouch();
			}
			
			down = false;
		}
	}

	void LateUpdate()
	{
		if( inited == false )
		{
			return;
		}

		// Walking NPCs are moved by BattleLateUpdate instead.
		if( this.moved )
		{
			return;
		}

		// Example: the map sat at screen (500,300) and is now at (450,300), so scrPos is (50,0).
		// The world size of 50 pixels is subtracted from initPos, moving the NPC left with the
		// map.
		this.scrPos = this.orgMapScrPos - WorldMap.Instance.uiCamera.WorldToScreenPoint( WorldMap.Instance.mapObject.transform.position );

		this.transform.position = this.initPos - ( WorldMap.Instance.unitCamera.ScreenToWorldPoint(this.scrPos) - this.zeroPos );

		this.UpdateVisible();
	}

	public void BattleUpdate()
	{

	}

	/// <summary>
	/// Driven externally; it acts only on NPCs that have started moving, first following the map
	/// and then taking a walking step.
	/// </summary>
	public void BattleLateUpdate()
	{
		if( this.moved == false )
		{
			return;
		}

		this.scrPos = this.orgMapScrPos - WorldMap.Instance.uiCamera.WorldToScreenPoint( WorldMap.Instance.mapObject.transform.position );

		this.transform.position = this.initPos - ( WorldMap.Instance.unitCamera.ScreenToWorldPoint(this.scrPos) - this.zeroPos );

		this.DoMove();

		this.UpdateVisible();
	}

	/// <summary>
	/// Steps toward the current path node and advances moveIndex when the node is reached or
	/// passed.
	/// </summary>
	void DoMove()
	{
		if( startedMove == false )
		{
			return;
		}

		goalPos = GetCurrentGoalPos();
		Vector3 tempPos = this.transform.position;

		if( goalPos != tempPos )
		{
			Vector3 nor = ( goalPos - tempPos ).normalized;
			
			Vector3 movePos = tempPos + ( nor * this.velocity * Time.deltaTime );
			
			Vector3 movePosNor = ( goalPos - movePos ).normalized;
			
			// If the direction to the goal flips after the step, the step overshot the node.
			// Example: at x 0 with the goal at 0.001 and a step of 0.0016, movePos is 0.0016, the
			// new direction is -1 and dot is -1, so it snaps to the goal.
			float dot = Vector3.Dot( nor, movePosNor );
			
			if( dot < -0.9f )
			{
				this.transform.position = goalPos;
				
				moveIndex++;

				// Reaching Count means the last node is done; GetCurrentGoalPos indexes nodeList,
				// so an empty path would fail there.
				if( moveIndex == this.nodeList.Count )
				{
					SetReached();
				}
			}
			else
			{
				this.transform.position = movePos;

				// Facing left when moving left matches Init, where a Left direction sets the flip.
				if (goalPos.x < tempPos.x )
				{
					SetFlip(true);
				}
				else
				{
					SetFlip(false);
				}

				// Re-anchoring to the new position keeps the next frame's map-follow offset from
				// pulling the NPC back.
				this.orgMapScrPos = WorldMap.Instance.uiCamera.WorldToScreenPoint( WorldMap.Instance.mapObject.transform.position );
				this.initPos = this.transform.position;
			}
		}
		else
		{
			moveIndex++;
			
			if( moveIndex == this.nodeList.Count )
			{
				SetReached();
			}
		}
	}

	/// <summary>
	/// The first arrival, at the map object, empties it and schedules the walk back after one
	/// second. A later arrival collects the item, hides the worker and sets Empty one second later.
	/// </summary>
	void SetReached()
	{
		this.moveIndex = 0;
		this.startedMove = false;

		if( this.workerState == eWorkerState.None )
		{
			this.workerState = eWorkerState.Working;

			// Invoke uses the method name as a string, so renaming DoReturn silently stops the
			// return trip.
			this.Invoke( "DoReturn", 1.0f );

			SingletonMono_Destroyable<WorldMapObjectManaer>.Instance.SetEmpty( this.gettingObjectType, this.mapIndex );

			this.npcState = eNPCState.Idle;

			this.PlayAni();
		}else{

			this.GettingMaterial();

			this.SetHide(true);

			this.npcState = eNPCState.Idle;
			
			this.PlayAni();

			this.Invoke( "SetFinishedMove", 1.0f );
		}
	}

	/// <summary>
	/// Only LumberBox and FlowerBox choose an item; for any other type, item is still null when
	/// AddItem is called.
	/// </summary>
	void GettingMaterial()
	{
		ItemInfo item = null;

		switch( this.gettingObjectType )
		{
		case eWorldMapObjectType.LumberBox:
			item = Singleton<ItemData>.Instance.GetRandomLumber();
			break;
			
		case eWorldMapObjectType.FlowerBox:
			item = Singleton<ItemData>.Instance.GetRandomFlower();
			break;


		}
		
		SingletonMono_Destroyable<StorageManager>.Instance.AddItem( item, 1 );

		// Refreshes the map object the worker just collected from.
		SingletonMono_Destroyable<WorldMapObjectManaer>.Instance.GetObjectItem( this.gettingObjectType, mapIndex ).UpdateFull();

		// The pickup effect appears only while the map is shown, at the worker base with the same
		// mapIndex, inside the map's effect container.
		if( WorldMap.Instance.IsShow() )
		{
			SingletonMono_Destroyable<AssetUpdateEffectManager>.Instance.Show( SingletonMono_Destroyable<WorldMapObjectManaer>.Instance.GetPos( eWorldMapObjectType.WorkerBase, mapIndex ), item, 1, 0.0f, WorldMap.Instance.effectContainer.transform );
		}
	}
	
	void SetFinishedMove()
	{
		this.workerState = eWorkerState.Empty;

		this.npcState = eNPCState.Idle;

		this.PlayAni();
	}

	/// <summary>
	/// Converts the unit-camera position into UI-camera world space and shows the model only inside
	/// the map boundary; hidden NPCs are skipped so culling cannot reveal them.
	/// </summary>
	void UpdateVisible()
	{
		if( hide )
		{
			return;
		}

		this.scrPos = WorldMap.Instance.unitCamera.WorldToScreenPoint(this.transform.position);

		Vector3 pos = WorldMap.Instance.uiCamera.ScreenToWorldPoint( this.scrPos);
		pos.z = 0;

		this.model.SetActive( WorldMap.Instance.boundary.bounds.Contains( pos ) );
	}

	void SetHide( bool hide )
	{
		this.hide = hide;

		this.model.SetActive( !hide );

		if( hide == false )
		{
			this.PlayAni();
		}
	}

	/// <summary>
	/// Forest and None spots play the AttackSE clip. Worker bases build a name from the unit name,
	/// the integer value of workerState and Idle or Move, with the moveDirection enum name added
	/// when not idle.
	/// </summary>
	void PlayAni()
	{
		string aniName = string.Format( "{0}Idle", npcInfo.GetUnitAniName() );

		if( this.npcInfo.spotID == eNPCSpotID.Forest || this.npcInfo.spotID == eNPCSpotID.None )
		{
			aniName = string.Format( "{0}AttackSE", npcInfo.GetUnitAniName() ); 
		}
		else if( this.npcInfo.spotID == eNPCSpotID.WorkerBase )
		{
			if( this.npcState == eNPCState.Idle )
			{
				aniName = string.Format( "{0}{1}{2}", npcInfo.GetUnitAniName(), (int)GetWorkerState(), this.GetWorkerStateAni() );
			}
			else
			{
				aniName = string.Format( "{0}{1}{2}{3}", npcInfo.GetUnitAniName(), (int)GetWorkerState(), this.GetWorkerStateAni(), moveDirection );
			}
		}

		animator.Play( aniName );
	}

	eWorkerState GetWorkerState()
	{
		return this.workerState;
	}

	string GetWorkerStateAni()
	{
		switch( this.npcState )
		{
		case eNPCState.Idle:
			return "Idle";
		
		case eNPCState.Move:
			return "Move";
		}

		// Any npcState besides Idle and Move falls back to the idle clip.
		return "Idle";
	}

	void DoTouch()
	{
		SoundManager.PlayButtonClick();

		// Only the Alchemist opens a message box, and OnResult ignores its answer.
		switch( this.npcInfo.allocatedNPC )
		{
		case Server20.eNPCID.Alchemist:
			MessageBoxManager.Instance.Show( this, eMessageBoxType.AlchemistCamp );
			break;
			
		default:
			break;
		}
	}

	public Server20.eNPCID GetNPCID()
	{
		return npcInfo.allocatedNPC;
	}

	/// <summary>
	/// Plans the way back from the nearest node to the current position to the worker base with the
	/// same mapIndex.
	/// </summary>
	void DoReturn()
	{
		this.npcState = eNPCState.Move;

		// Path nodes live in UI-camera space, so the unit position goes screen-side and back out
		// through the UI camera.
		Vector3 pos = WorldMap.Instance.unitCamera.WorldToScreenPoint( this.transform.position );
		Vector3 uiWorldPos = WorldMap.Instance.uiCamera.ScreenToWorldPoint( pos );
		uiWorldPos.z = 0;

		this.startNode = NodeManager.Instance.GetNearestNode( uiWorldPos );

		Vector3 goalUiPos = SingletonMono_Destroyable<WorldMapObjectManaer>.Instance.GetPos( eWorldMapObjectType.WorkerBase, mapIndex );
		
		this.goalNode = NodeManager.Instance.GetNearestNode( goalUiPos );

		// Best-first search with a Manhattan heuristic.
		AStar astar = new AStar( AStar.eAStarType.BestFirstSearch, AStar.eHeuristicType.Manhatan );
		
		this.nodeList = astar.FindPath( startNode, goalNode );

		StartMove();
	}

	/// <summary>
	/// Public entry that sends a worker to a map object; the type and mapIndex are kept for
	/// SetReached, GettingMaterial and DoReturn.
	/// </summary>
	public void DoMove( eWorldMapObjectType objectType, int mapIndex )
	{
		this.gettingObjectType = objectType;
		this.mapIndex = mapIndex;
		this.npcState = eNPCState.Move;
		
		Vector3 pos = WorldMap.Instance.unitCamera.WorldToScreenPoint( this.transform.position );
		Vector3 uiWorldPos = WorldMap.Instance.uiCamera.ScreenToWorldPoint( pos );
		uiWorldPos.z = 0;
		
		this.startNode = NodeManager.Instance.GetNearestNode( uiWorldPos );

			
		Vector3 goalUiPos = SingletonMono_Destroyable<WorldMapObjectManaer>.Instance.GetPos( objectType, mapIndex );

		this.goalNode = NodeManager.Instance.GetNearestNode( goalUiPos );
		
		AStar astar = new AStar( AStar.eAStarType.BestFirstSearch, AStar.eHeuristicType.Manhatan );
		
		this.nodeList = astar.FindPath( startNode, goalNode );

		StartMove();
	}

	void StartMove()
	{
		this.startedMove = true;
		this.moveIndex = 0;

		// Setting moved hands the NPC over to BattleLateUpdate for good.
		this.moved = true;

		this.PlayAni();

		this.SetHide( false );
	}

	Vector3 GetCurrentGoalPos()
	{
		return GetUIPosToUnitPos(  nodeList[ moveIndex ].GetWorldPos() );
	}

	/// <summary>
	/// Reverse of the conversion in DoMove: UI-camera world point to screen, then into unit-camera
	/// world space on the z 0 plane.
	/// </summary>
	Vector3 GetUIPosToUnitPos( Vector3 uiWorldPos )
	{
		Vector3 viewPos = WorldMap.Instance.uiCamera.WorldToScreenPoint( uiWorldPos );
		Vector3 vPos = WorldMap.Instance.unitCamera.ScreenToWorldPoint( viewPos );
		vPos.z = 0;
		return vPos;
	}

	/// <summary>
	/// True only after SetFinishedMove, so a worker that has never made a trip is not idle here.
	/// </summary>
	public bool IsIDLE()
	{
		return this.npcState == eNPCState.Idle && this.workerState == eWorkerState.Empty;
	}

	public eNPCState GetNPCState()
	{
		return this.npcState;
	}

	#region iMessageBox

	public void OnResult( eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go )
	{
	}

	#endregion
}

/// <summary>
/// A dungeon marker on the world map. It follows the map the same way as WorldMapNPC and opens a
/// dungeon prompt when tapped.
/// </summary>
public class WorldMapUnit : MonoBehaviour , iMessageBox
{
	public GameObject model;
	public BoxCollider boxCollider;
	public tk2dSprite unitSprite;
	public tk2dSpriteAnimator animator;

	public GameObject questObject;

	Vector3 initPos;
	Vector3 orgMapScrPos;
	Vector3 zeroPos;
	Vector3 scrPos;

	bool inited = false;

	public Server20.WorldMapBattleFriendListClass worldMapBattleFriend;

	WorldMapDungeonInfo dungeonInfo = null;

	bool down = false;

	public List< Server20.ArmyUserInfoClass > startBattleFriendList = new List< Server20.ArmyUserInfoClass >();

	public List< UserData > startBattleFriendUserDataList = new List< UserData >();

	public void Init( WorldMapDungeonInfo dungeonInfo )
	{
		this.dungeonInfo = dungeonInfo;

		this.gameObject.name = this.dungeonInfo.level.ToString();

		this.transform.localScale = new Vector3( 1.2f, 1.2f, 1.0f );

		string aniName = string.Format( "{0}Idle", this.dungeonInfo.representationUnit );
		this.animator.Play( aniName );

		// Markers to the right of local x 7 are mirrored to face left.
		if( this.transform.localPosition.x > 7.0f )
		{
			this.unitSprite.FlipX = true;
		}
		
		this.initPos = this.transform.position;
		
		this.orgMapScrPos = WorldMap.Instance.uiCamera.WorldToScreenPoint( WorldMap.Instance.mapObject.transform.position );
		this.zeroPos = WorldMap.Instance.unitCamera.ScreenToWorldPoint(Vector3.zero);

		WorldMap.mapMoveEvent += OnMapMoveEvent;

		// Sets the quest marker at once, before Update's 60-frame polling starts.
		this.UpdateQuest();
		
		this.inited = true;
	}
	
	void OnMapMoveEvent ()
	{
		this.down = false;
	}
	
	void Update()
	{
		if( GameManager.inited == false )
		{
			return;
		}
		
		if( inited == false )
		{
			return;
		}
		
		if( this.model.activeSelf == false )
		{
			return;
		}
		
		if( MessageBoxManager.Instance.IsActiveMessageBox() )
		{
			return;
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 mouse = WorldMap.Instance.unitCamera.ScreenToWorldPoint(Input.mousePosition);
			mouse.z = 0;
			if (boxCollider.bounds.Contains(mouse))
			{
				this.down = true;
			}
		}
		
		if (down && Input.GetMouseButtonUp(0))
		{
			Vector3 mouse = WorldMap.Instance.unitCamera.ScreenToWorldPoint(Input.mousePosition);
			mouse.z = 0;
			if (boxCollider.bounds.Contains(mouse))
			{
				this.DoTouch();
			}
			
			down = false;
		}

		// CanEnter is polled only every 60th frame, which is about once a second at 60 fps.
		if( UnityEngine.Time.frameCount % 60 == 0 )
		{
			this.questObject.SetActive( this.dungeonInfo.CanEnter() );
		}
	}

	public void UpdateQuest()
	{
		this.questObject.SetActive( this.dungeonInfo.CanEnter() );
	}

	void LateUpdate()
	{
		if( inited == false )
		{
			return;
		}

		this.scrPos = this.orgMapScrPos - WorldMap.Instance.uiCamera.WorldToScreenPoint( WorldMap.Instance.mapObject.transform.position );

		this.transform.position = this.initPos - ( WorldMap.Instance.unitCamera.ScreenToWorldPoint(this.scrPos) - this.zeroPos );

		this.UpdateVisible();
	}

	/// <summary>
	/// Unlike the NPC, this has no hide flag, so the boundary alone decides visibility.
	/// </summary>
	void UpdateVisible()
	{
		this.scrPos = WorldMap.Instance.unitCamera.WorldToScreenPoint(this.transform.position);
		
		Vector3 pos = WorldMap.Instance.uiCamera.ScreenToWorldPoint( this.scrPos);
		pos.z = 0;
		
		this.model.SetActive( WorldMap.Instance.boundary.bounds.Contains( pos ) );
	}

	void DoTouch()
	{
		SoundManager.PlayButtonClick();

		// Passes itself to the message box; a Yes answer in OnResult starts the dungeon with this
		// unit.
		MessageBoxManager.Instance.Show( this, eMessageBoxType.WorldMapDungeon, this );
	}

	public WorldMapDungeonInfo GetDungeonInfo()
	{
		return this.dungeonInfo;
	}

	public List< UserData > GetFriendUserDataList()
	{
		return this.startBattleFriendUserDataList;
	}

	/// <summary>
	/// Joins nicknames with commas and no trailing comma: A, B, C gives "A,B,C", and an empty list
	/// gives an empty string.
	/// </summary>
	public string GetTeamMemberNickname()
	{
		string nicknames = string.Empty;

		for( int i = 0; i < this.startBattleFriendUserDataList.Count; i++ )
		{
			nicknames += this.startBattleFriendUserDataList[i].GetNickName();

			if( i < this.startBattleFriendUserDataList.Count - 1 )
			{
				nicknames += ",";
			}
		}

		return nicknames;
	}

	#region iMessageBox

	public void OnResult( eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go )
	{
		if( messageBoxType == eMessageBoxType.WorldMapDungeon )
		{
			if( result == eMessageBoxResult.Yes )
			{
				GameManager.Instance.StartWorldMapDungeon( this );
			}
		}
	}

	#endregion

}

public class AlramManager : SingletonMono_Destroyable< AlramManager >
{
	public AlramIcon[] alramList;

	/// <summary>
	/// Only the first icon of the matching type is marked.
	/// </summary>
	public void SetShowNew( eAlramType alramType )
	{
		for( int i = 0; i < alramList.Length; i++ )
		{
			AlramIcon icon = this.alramList[ i ];

			if( icon.GetAlramType() == alramType )
			{
				icon.SetNewShow( true );
				break;
			}
		}
	}
}

/// <summary>
/// Keeps every pooled asset effect it shows, so Clear can stop them all at once.
/// </summary>
public class AssetUpdateEffectManager : SingletonMono_Destroyable< AssetUpdateEffectManager >
{
	List< AssetUpdateEffect > effectList = new List< AssetUpdateEffect >();

	public void Show( Vector3 pivotPos, Server20.eAssetType assetType, long amount, float delayToShow = 0.0f )
	{
		PoolingObjectInfo poolingObject = PoolingManager.Instance.GetPoolingObject( eGamePrefabType.UI, "AssetUpdateEffect" );

		poolingObject.go.transform.SetParent( SingletonMono_Destroyable<UIManager>.Instance.uiEffectContainer.transform );

		poolingObject.go.transform.localPosition = Vector3.zero;
		poolingObject.go.transform.localScale = Vector3.one;

		AssetUpdateEffect effect = poolingObject.go.GetComponent< AssetUpdateEffect >();

		effect.Show( poolingObject, pivotPos, assetType, amount, delayToShow );

		this.effectList.Add( effect );
	}

	public void Show( Vector3 pivotPos, ItemInfo item, long amount, float delayToShow = 0.0f, Transform container = null )
	{
		PoolingObjectInfo poolingObject = PoolingManager.Instance.GetPoolingObject( eGamePrefabType.UI, "AssetUpdateEffect" );

		// Without a container the effect goes to the shared UI effect container. A given container
		// also moves the effect to the WorldMapUI layer.
		if( container == null )
		{
			poolingObject.go.transform.SetParent( SingletonMono_Destroyable<UIManager>.Instance.uiEffectContainer.transform );
		}
		else
		{
			poolingObject.go.transform.SetParent( container );
			Util.SetLayer( poolingObject.go.transform, eLayerType.WorldMapUI );
		}
		
		poolingObject.go.transform.localPosition = Vector3.zero;
		poolingObject.go.transform.localScale = Vector3.one;
		
		AssetUpdateEffect effect = poolingObject.go.GetComponent< AssetUpdateEffect >();
		
		effect.Show( poolingObject, pivotPos, item, amount, delayToShow );
		
		this.effectList.Add( effect );
	}

	/// <summary>
	/// Removes the first match only; the loop breaks right after Remove, so the index shift does no
	/// harm.
	/// </summary>
	public void DoDestroy( AssetUpdateEffect effect )
	{
		for( int i = 0; i < this.effectList.Count; i++ )
		{
			if( this.effectList[ i ] == effect )
			{
				this.effectList.Remove( effect );
				break;
			}
		}
	}

	/// <summary>
	/// Stops and deactivates every effect directly, then empties the list in one step instead of
	/// removing entries one at a time.
	/// </summary>
	public void Clear()
	{
		for( int i = 0; i < this.effectList.Count; i++ )
		{
			AssetUpdateEffect effectInfo = this.effectList[ i ];

			effectInfo.DoStop();
			effectInfo.gameObject.SetActive( false );
		}
		
		this.effectList.Clear();
	}
}

//Balloon
public class BalloonInfo
{
	public Balloon balloon;
	public Unit unit;
}

/// <summary>
/// Holds at most one balloon per unit; Show reuses it instead of pooling a second one.
/// </summary>
public class BalloonManager : SingletonMono_Destroyable< BalloonManager >
{
	List< BalloonInfo > balloonList = new List< BalloonInfo >();

	float sumTime = 0.0f;
	float sumTimeForGag = 0.0f;

	float tooltipAppearTime = 10.0f;
	float gagAppearTime = 13.0f;

	List< string > toolTipList = new List< string >();
	List< string > gagList = new List< string >();

	public void Show( string text, Unit unit, eEmoticonType emoticonType = eEmoticonType.Smile1, float duration = 5.0f )
	{
		if( unit == null )
		{
			return;
		}
		
		Balloon balloon = null;
		
		for( int i = 0; i < this.balloonList.Count; i++ )
		{
			if( this.balloonList[ i ].unit == unit )
			{
				balloon = this.balloonList[ i ].balloon;
				break;
			}
		}
		
		if( balloon == null )
		{
			PoolingObjectInfo balloonObject = PoolingManager.Instance.GetPoolingObject( eGamePrefabType.UI, "Balloon" );

			// When the pool returns no object, nothing is shown or tracked.
			if( balloonObject.go == null )
			{
				return;
			}

			balloonObject.go.transform.SetParent( SingletonMono_Destroyable<UIManager>.Instance.uiEffectContainer.transform );
			
			balloonObject.go.transform.localPosition = Vector3.zero;
			balloonObject.go.transform.localScale = Vector3.one;
			
			Balloon balloonSc = balloonObject.go.GetComponent< Balloon >();
			
			balloonSc.Init( balloonObject, text, unit, duration );
			
			this.balloonList.Add( new BalloonInfo { balloon = balloonSc, unit = unit } );
		}
		else
		{
			// An existing balloon just gets the new text and duration.
			balloon.Show( text, duration );
		}
	}

	public void DoDestroy( Balloon ballon )
	{
		for( int i = 0; i < this.balloonList.Count; i++ )
		{
			if( this.balloonList[ i ].balloon == ballon )
			{
				this.balloonList.Remove( balloonList[ i ] );
				break;
			}
		}
	}

	/// <summary>
	/// Only hides the unit's balloon; its entry stays in the list.
	/// </summary>
	public void DoDestroy( Unit unit )
	{
		for( int i = 0; i < this.balloonList.Count; i++ )
		{
			if( this.balloonList[ i ].unit == unit )
			{
				this.balloonList[ i ].balloon.DoHide();
				break;
			}
		}
	}

	/// <summary>
	/// Hides every balloon, then empties the list all at once.
	/// </summary>
	public void Clear()
	{
		for( int i = this.balloonList.Count - 1; i >= 0; i-- )
		{
			BalloonInfo info = this.balloonList[ i ];
			info.balloon.DoHide();
		}
		
		this.balloonList.Clear();
	}
}

public class BridgeSceneManager : SingletonMono_Destroyable< BridgeSceneManager > , iFadeInOut
{
	public UISprite progress;
	public UILabel progressPercentage;
	public UnityEngine.UI.RawImage screen;
	
	/// <summary>
	/// Starts the bar at 0 percent, then asks LoadSceneManager to load the scene.
	/// </summary>
	void Start()
	{
		this.UpdateProgress( 0.0f );

		SingletonMono<LoadSceneManager>.Instance.LoadScene();
	}

	/// <summary>
	/// Takes a fraction from 0 to 1; the label rounds up, so 0.421 shows 43%.
	/// </summary>
	public void UpdateProgress( float progress )
	{
		this.progress.fillAmount = progress;

		this.progressPercentage.text = string.Format( "{0}%", Mathf.CeilToInt( progress * 100 ) );
	}

	public void OnComplete( eFadeType fadeType, eFadeEffectType fadeEffectType )
	{
	}
}

public class BuffManager : SingletonMono_Destroyable< BuffManager >
{
	public UIGrid grid;
	public BuffItem[] buffItem;

	/// <summary>
	/// Shows 3x speed over normal speed when both timers remain, then shows auto level-up and lays
	/// the grid out again.
	/// </summary>
	public void Init()
	{
		BuffItem buffItem = this.GetBuffItem( eBuffMenuType.Speed );

		if( Singleton<DataManager>.Instance.userData.userSaveData.IsRemain3xSpeedTime() )
		{
			buffItem.Set3XSpeed( true );
			buffItem.SetActive( Singleton<DataManager>.Instance.userData.userSaveData.IsRemain3xSpeedTime() );
		}
		else
		{
			buffItem.Set3XSpeed( false );
			buffItem.SetActive( Singleton<DataManager>.Instance.userData.userSaveData.IsRemainSpeedTime() );
		}

		buffItem = this.GetBuffItem( eBuffMenuType.AutoLevelUp );
		buffItem.SetActive( Singleton<DataManager>.Instance.userData.userSaveData.IsRemainAutoLevelUpTime() );

		this.grid.Reposition();
	}

	public void AddBuff( eBuffMenuType buff, int durationSec, bool is3xSpeed = false )
	{
		if( buff == eBuffMenuType.Speed )
		{
			BuffItem buffItem = this.GetBuffItem( buff );

			buffItem.SetActive( true );

			// Does not switch a running 3x speed icon back to normal when a normal speed buff is
			// added.
			if( Singleton<DataManager>.Instance.userData.userSaveData.IsRemain3xSpeedTime() == false )
			{
				buffItem.Set3XSpeed( is3xSpeed );
			}

			if( is3xSpeed )
			{
				Singleton<DataManager>.Instance.userData.userSaveData.Add3xSpeedTime( durationSec );
			}
			else
			{
				Singleton<DataManager>.Instance.userData.userSaveData.AddSpeedTime( durationSec );
			}

			this.grid.Reposition();
		}
		else if( buff == eBuffMenuType.AutoLevelUp )
		{
			Singleton<DataManager>.Instance.userData.userSaveData.AddAutoLevelUpTime( durationSec );

			BuffItem buffItem = this.GetBuffItem( buff );

			buffItem.SetActive( true );
			buffItem.SetEnable( true, false );

			this.grid.Reposition();
		}
	}

	/// <summary>
	/// Returns null when no item has that type; Init and AddBuff use the result without checking.
	/// </summary>
	public BuffItem GetBuffItem( eBuffMenuType buff )
	{
		for( int i = 0; i < this.buffItem.Length; i++ )
		{
			if( this.buffItem[ i ].buffMenuType == buff )
			{
				return this.buffItem[ i ];
			}
		}

		return null;
	}

	public void Reposition()
	{
		this.grid.Reposition();
	}
}
