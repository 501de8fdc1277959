/*
 * Creates, places, updates and queries the units of a Unity battle scene. Each unit comes from a
 * pooled prefab and gets a Melee, Mage or Range component from its unit class. CreateUnit adds
 * every unit to unitList and to exactly one of allyList or enemyList, and RemoveUnit and
 * DestroyAll take units out again. Units sit either on a fixed 3×3 grid mirrored for allies or,
 * when given a group number, on world-map anchor transforms. BattleUpdate waits until every unit
 * reports ready, then ticks them and ends the battle once one side has no living units. The
 * remaining methods answer targeting queries, mostly by choosing the list opposite the searcher's
 * team.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

public class UnitManager : SingletonMono_Destroyable<UnitManager>
{
	public GameObject allyContainer;
	public GameObject enemyContainer;
	public AnimationCurve curveForScale;
	public AnimationCurve curveForMove;
	public GameObject worldMapPositionAlly;
	public GameObject worldMapPositionEnemy;
	public GameObject flagContainer;

	/// <summary>
	/// Filled only by Init while the prologue is unfinished; list 1 is the nine-unit wave for
	/// prologue step 1, and list 2 holds the single prologue boss read at index 0 by
	/// CreateUnit(team).
	/// </summary>
	private List<eUnitID> prolougeEnemyList1 = new List<eUnitID>();
	private List<eUnitID> prolougeEnemyList2 = new List<eUnitID>();
	/// <summary>
	/// Master list in creation order; allyList and enemyList partition the same Unit objects by
	/// team, so membership must be changed in all of them together.
	/// </summary>
	private List<Unit> unitList = new List<Unit>();
	private List<Unit> allyList = new List<Unit>();
	private List<Unit> enemyList = new List<Unit>();

	/// <summary>
	/// Starts at the 0.2 s threshold so the first PickUnit call is accepted at once; BattleUpdate
	/// adds frame time and PickUnit resets it to zero.
	/// </summary>
	private float sumTimeForPicking = 0.2f;

	public void Init()
	{
		if( Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false )
		{
			prolougeEnemyList1.Add( eUnitID.Slitherblade );
			prolougeEnemyList1.Add( eUnitID.Decimator );
			prolougeEnemyList1.Add( eUnitID.Efraim );
			prolougeEnemyList1.Add( eUnitID.Eternallich );
			prolougeEnemyList1.Add( eUnitID.Cobrastrikerbow );
			prolougeEnemyList1.Add( eUnitID.Deathmaster );
			prolougeEnemyList1.Add( eUnitID.Soulshooter );
			prolougeEnemyList1.Add( eUnitID.Warlockx );
			prolougeEnemyList1.Add( eUnitID.Witchdoctor );

			// Called inside the same unfinished-prologue branch, so GetProlougeBoss returns
			// Ancientdragon here.
			prolougeEnemyList2.Add( GetProlougeBoss() );
		}

		// Removes any child objects left in the containers before new units are parented to them.
		Util.DestroyChild( allyContainer );
		Util.DestroyChild( enemyContainer );
	}

	public void BattleUpdate()
	{
		// An empty unitList counts as ready, because IsAllReadyToBattle returns true when no unit
		// says otherwise.
		if( IsAllReadyToBattle() == false )
			return;

		// The picking cooldown only advances on frames where the battle is actually running.
		sumTimeForPicking += Time.deltaTime;

		for( int i = 0; i < unitList.Count; ++i )
		{
			Unit unit = unitList[ i ];

			unit.BattleUpdate();
		}

		// The result is decided once; the ally check runs first, so if both sides reach zero
		// living units in the same frame the outcome is Lose. The count uses IsCompletedDead
		// rather than IsDead.
		if( SingletonMono_Destroyable<GameManager>.Instance.IsFinishedBattle() == false )
		{
			if( GetAliveUnitCount( eUnitTeam.Ally ) == 0 )
				SingletonMono_Destroyable<GameManager>.Instance.FinishBattle( eBattleResult.Lose );
			else if( GetAliveUnitCount( eUnitTeam.Enemy ) == 0 )
				SingletonMono_Destroyable<GameManager>.Instance.FinishBattle( eBattleResult.Win );
		}
	}

	public void CreateAllUnit()
	{
		// Clears every list, the flags and the bullets first, so each call starts from an empty
		// field.
		DestroyAll();

		CreateUnit( eUnitTeam.Ally );
		CreateUnit( eUnitTeam.Enemy );
	}

	public void CreateUnit( eUnitTeam team, bool destroy = false )
	{
		// With destroy set, the team's current units are killed through ProcessDieImmediately
		// before replacements are added.
		if( destroy == true )
			DestroyTeam( team );
		

		
		if( team == eUnitTeam.Ally )
		{
			CreateHero( eUnitTeam.Ally );
		}
		else
		{
			if( Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false )
			{
				// Step 1 spawns all nine prologue units, taking slots from the stage-based
				// GetEnemyPosition table, so indexes beyond that tier's last case share its final
				// slot.
				if( SingletonMono_Destroyable<GameManager>.Instance.GetProlougeStep() == 1 )
				{
					for( int i = 0; i < prolougeEnemyList1.Count; ++i )
					{
						eUnitID unitID = prolougeEnemyList1[ i ];
						CreateUnit( team, unitID, GetEnemyPosition( i ) );
					}
				}
				else
				{
					// Every other prologue step spawns only the boss, at the slot GetEnemyPosition
					// gives for index 4, with its effects drawn at double scale.
					eUnitID unitID   = prolougeEnemyList2[ 0 ];
					Unit    enemy    = CreateUnit( team, unitID, GetEnemyPosition( 4 ) );
					enemy.SetEffectScale( 2.0f );
				}
			}
			else if( SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() % 500 == 0 )
			{
				Unit enemy = CreateUnit( team, GetStageBoss(), eUnitPosition.E, null, eUnitLevelType.StageBoss );
				enemy.SetEffectScale( 2.0f );
			}
			else
			{
				// Rejection sampling: ids are drawn until GetEnemyCount distinct, non-special ones
				// are placed, and index only advances on success. For example, stage 25 needs 5
				// units, placed at B, D, E, F and H.
				int index = 0;
				while( index < GetEnemyCount() )
				{
					eUnitID enemyID = GetRandomEnemy();
					
					// 특수 보스 몬스터들은 탈락!
					if( IsSpecialEnemy( enemyID ) == true )
						continue;

					// 중복 몹은 등장 불가
					bool isDuplicate = false;
					// Duplicates are checked against enemyList, which at this point holds only the
					// units already placed in this wave.
					for( int i = 0; i < enemyList.Count; ++i )
					{
						if( enemyList[ i ].unitID == enemyID )
						{
							isDuplicate = true;
							break;
						}
					}
					if( isDuplicate == true )
						continue;

					eUnitLevelType levelType = eUnitLevelType.Normal;
					// Multiples of 50 that are not multiples of 500 reach this branch, so stages
					// 50, 100 and so on spawn Elite units.
					if( SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() % 50 == 0 )
						levelType = eUnitLevelType.Elite;

					CreateUnit( team, enemyID, GetEnemyPosition( index ), null, levelType );
					++index;
				}
			}
		}
	}

	/// <summary>
	/// Wave size by stage tier; for example, stage 45 falls in the under-70 tier and gets 6
	/// enemies. GetEnemyPosition uses the same tier boundaries.
	/// </summary>
	private int GetEnemyCount()
	{
		int currentStage = SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage();
		if( currentStage < 10 )
			return 3;
		else if( currentStage < 20 )
			return 4;
		else if( currentStage < 40 )
			return 5;
		else if( currentStage < 70 )
			return 6;
		else if( currentStage < 150 )
			return 7;
		else if( currentStage < 200 )
			return 8;
		else
			return 9;
	}

	/// <summary>
	/// Recreates each allocated hero that no longer has a Unit in allyList, matched by reference on
	/// characterInfo. Its HP becomes 10% plus the artifact fraction of the new unit's current HP,
	/// so 1000 HP with an ability value of 0.2 gives 100 + 200 = 300.
	/// </summary>
	public void ReviveHero()
	{
		float abilityValue = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue( eArtifactAbilityType.DeadHeroHPRecoveryWhenStageClear );

		List<UserCharacterInfo> allocatedCharacterList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList();
		for( int i = 0; i < allocatedCharacterList.Count; ++i )
		{
			UserCharacterInfo characterInfo = allocatedCharacterList[ i ];

			bool isRevive = true;
			for( int j = 0; j < allyList.Count; ++j )
			{
				if( allyList[ j ].characterInfo == characterInfo )
				{
					isRevive = false;
					break;
				}
			}

			if( isRevive == true )
			{
				Unit unit = CreateUnit( eUnitTeam.Ally, characterInfo.unitID, characterInfo.allPosition, characterInfo, eUnitLevelType.Hero );
				unit.SetHP( Util.ToLong( ( unit.GetCurHP() * 0.1f ) + ( unit.GetCurHP() * abilityValue ) ) );
			}
		}
	}
	
	/// <summary>
	/// The ally side reads the local user's allocated characters and any other team reads
	/// otherUserData. No group is passed, so these units use the battle grid.
	/// </summary>
	public void CreateHero( eUnitTeam unitTeam = eUnitTeam.Ally )
	{
		List<UserCharacterInfo> allocatedCharacterList = null;
		
		if( unitTeam == eUnitTeam.Ally )
			allocatedCharacterList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList();
		else
			allocatedCharacterList = Singleton<DataManager>.Instance.otherUserData.userCharacterData.GetAllocatedCharacterList();
			
		for( int i = 0; i < allocatedCharacterList.Count; ++i )
		{
			UserCharacterInfo characterInfo = allocatedCharacterList[ i ];
			CreateUnit( unitTeam, characterInfo.unitID, characterInfo.allPosition, characterInfo, eUnitLevelType.Hero );
		}
	}

	/// <summary>
	/// Each friend i becomes world-map group i, with ring colour i and a TeamFlag over that group.
	/// The local user's heroes then use group friendList.Count with a white ring, so
	/// worldMapPositionAlly needs one child per friend plus one more.
	/// </summary>
	public void CreateWorldMapHero( List<UserData> friendList )
	{
		List<UserCharacterInfo> allocatedCharacterList = null;
		
		// One ring colour per friend index, read as selectRingColorList[i] below.
		Color[] selectRingColorList = new Color[ 3 ];
		selectRingColorList[ 0 ] = Util.ToColor( 0, 23, 255 );
		selectRingColorList[ 1 ] = Util.ToColor( 255, 0, 0 );
		selectRingColorList[ 2 ] = Util.ToColor( 146, 0, 255 );

		// 같은 길드원 유닛들도 바닥 선택링으로 표시	
		for( int i = 0; i < friendList.Count; ++i )
		{

			allocatedCharacterList = friendList[ i ].userCharacterData.GetAllocatedCharacterList();

			for( int j = 0; j < allocatedCharacterList.Count; ++j )
			{
				UserCharacterInfo characterInfo = allocatedCharacterList[ j ];
				Unit unit = CreateUnit( eUnitTeam.Ally, characterInfo.unitID, characterInfo.allPosition, characterInfo, eUnitLevelType.Hero, i );
				unit.ShowSelected( true );
				unit.SetSelectRingColor( selectRingColorList[ i ] );
			}

			GameObject go = Util.CreateGameObject( eGamePrefabType.UI, "TeamFlag" );
			go.transform.SetParent( flagContainer.transform );	
			go.transform.localScale = new Vector3( 1.0f, 1.0f , 1.0f );
			go.transform.localPosition = Vector3.zero;

			// The flag is anchored above the group's last child transform, raised by 4.52 world
			// units.
			Transform parent 			= worldMapPositionAlly.transform.GetChild( i );
			Vector3 worldPosition 	= parent.GetChild( parent.childCount -1 ).position;
			worldPosition.y += 4.52f;

			// Projects the world point to the screen through the main camera, then back through
			// the UI camera with z zeroed, so the flag lands over the group in UI space.
			Vector3 uiPosition = SingletonMono_Destroyable<UIManager>.Instance.mainCamera.WorldToScreenPoint( worldPosition );
			uiPosition.z = 0;
			go.transform.position = SingletonMono_Destroyable<UIManager>.Instance.uiCamera.ScreenToWorldPoint( uiPosition );

			TeamFlag flag = go.GetComponent< TeamFlag >();
			flag.Init( friendList[ i ], i );
		}

		allocatedCharacterList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList();

		// 유저 유닛들은 바닥 선택링으로 표시
		for( int j = 0; j < allocatedCharacterList.Count; ++j )
		{
			UserCharacterInfo characterInfo = allocatedCharacterList[ j ];
			Unit unit = CreateUnit( eUnitTeam.Ally, characterInfo.unitID, characterInfo.allPosition, characterInfo, eUnitLevelType.Hero, friendList.Count );
			unit.ShowSelected( true );
			unit.SetSelectRingColor( Color.white );
		}
	}

	/// <summary>
	/// Places the current dungeon's boss alone at centre slot E with doubled effect scale.
	/// </summary>
	public void CreateBoss()
	{
		eUnitID bossID = SingletonMono_Destroyable<GameManager>.Instance.GetDungeon().GetBoss();
		Unit boss = CreateUnit( eUnitTeam.Enemy, bossID, eUnitPosition.E, null, eUnitLevelType.Boss );
		boss.SetEffectScale( 2.0f );
	}

	/// <summary>
	/// Unit i uses position value i + 1 and group i; an enemy with a group is placed at child 0 of
	/// worldMapPositionEnemy's child i. Siegeyeti is scaled by 2 and every other unit by 3.
	/// </summary>
	public void CreateWorldMapDungeonBoss()
	{
		List<eUnitID> unitList = SingletonMono_Destroyable<GameManager>.Instance.GetWorldMapDungeonUnit().GetDungeonInfo().unitList;
		for( int i = 0; i < unitList.Count; ++i )
		{
			Unit unit = CreateUnit( eUnitTeam.Enemy, unitList[ i ], ( eUnitPosition ) ( i + 1 ), null, eUnitLevelType.WorldMapDungeonBoss, i );
			if( unitList[ i ] == eUnitID.Siegeyeti )
				unit.SetOrgScale( 2.0f );
			else
				unit.SetOrgScale( 3.0f );
		}
	}
	
	public void DestroyTeam( eUnitTeam team )
	{
		List< Unit > tempList = null;
		if( team == eUnitTeam.Ally )
			tempList = allyList;
		else
			tempList = enemyList;

		// Iterates backwards, so the loop stays valid if ProcessDieImmediately removes the current
		// unit from this same list.
		for( int i = tempList.Count - 1; 0 <= i; --i )
		{
			Unit unit = tempList[ i ];
			unit.ProcessDieImmediately();
		}
	}

	public void DestroyAll()
	{
		DestroyTeam( eUnitTeam.Ally );
		DestroyTeam( eUnitTeam.Enemy );

		Util.DestroyChild( flagContainer );

		// The lists are cleared explicitly after the units are killed, so they end up empty
		// whatever the die handling does to them.
		unitList.Clear();
		allyList.Clear();
		enemyList.Clear();

		SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
	}

	/// <summary>
	/// Central factory that every spawn path goes through. The pooled object is named with the
	/// unitID plus the current unitList count, so the third unit created becomes, for example,
	/// "Golem2".
	/// </summary>
	public Unit CreateUnit( eUnitTeam team, eUnitID unitID, eUnitPosition unitPosition, UserCharacterInfo characterInfo = null, eUnitLevelType unitLevel = eUnitLevelType.Normal, int group = -1 )
	{
		Unit unit = null;
		PoolingObjectInfo poolingObjectInfo = PoolingManager.Instance.GetPoolingObject( eGamePrefabType.Unit, unitID.ToString() );
		poolingObjectInfo.go.name = string.Format( "{0}{1}", unitID.ToString(), unitList.Count );

		switch( Util.GetUnitClass( unitID ) )
		{
			case eUnitClass.Melee:
				unit = poolingObjectInfo.go.AddComponent< Melee >();
				break;
			case eUnitClass.Mage:
				unit = poolingObjectInfo.go.AddComponent< Mage >();
				break;
			case eUnitClass.Range:
				unit = poolingObjectInfo.go.AddComponent< Range >();
				break;
		}

		// unitLevelType is overwritten by unitLevel further down, so callers that pass
		// characterInfo also pass Hero as the level.
		if( characterInfo != null )
		{
			unit.unitLevelType = eUnitLevelType.Hero;
			unit.characterInfo = characterInfo;
		}

		if( team == eUnitTeam.Ally )
		{
			poolingObjectInfo.go.gameObject.transform.SetParent( allyContainer.transform );
			allyList.Add( unit );
		}
		else
		{
			poolingObjectInfo.go.gameObject.transform.SetParent( enemyContainer.transform );
			enemyList.Add( unit );
		}

		poolingObjectInfo.go.gameObject.transform.localPosition = Vector3.zero;
		poolingObjectInfo.go.gameObject.transform.localScale = Vector3.one;
		unit.poi = poolingObjectInfo;
		// Position and team must be set before GetInitPos, which reads both, and initPos must be
		// set before unit.Init runs.
		unit.unitLevelType = unitLevel;
		unit.unitPosition = unitPosition;
		unit.unitTeam = team;
		unit.unitID = unitID;
		unit.initPos = GetInitPos( unit, group );
		unit.Init();
		// Sorting depth is 3 plus the position's numeric value, so each slot gets its own depth.
		unit.SetDepth( 3 + ( int ) unitPosition );
		unitList.Add( unit );

		return unit;
	}

	/// <summary>
	/// With group -1 the slot maps to a 3×3 grid of columns x = 1.07, 2 and 2.87 and rows y = 0.81,
	/// 0 and -0.81; allies are mirrored to negative x. Example: an ally at D gives (2, 0.81), then
	/// (-2, 0.81), then (-2, 4.33) after the shift.
	/// </summary>
	public Vector2 GetInitPos( Unit unit, int group )
	{
		Vector2 initPos = Vector2.zero;
		if( group == -1 )
		{
			switch( unit.unitPosition )
			{
				case eUnitPosition.A:
					initPos = new Vector2( 1.07f, 0.81f );
					break;
				case eUnitPosition.B:
					initPos = new Vector2( 1.07f, 0.00f );
					break;
				case eUnitPosition.C:
					initPos = new Vector2( 1.07f, -0.81f );
					break;
				case eUnitPosition.D:
					initPos = new Vector2( 2, 0.81f );
					break;
				case eUnitPosition.E:
					initPos = new Vector2( 2, 0.00f );
					break;
				case eUnitPosition.F:
					initPos = new Vector2( 2, -0.81f );
					break;
				case eUnitPosition.G:
					initPos = new Vector2( 2.87f, 0.81f );
					break;
				case eUnitPosition.H:
					initPos = new Vector2( 2.87f, 0.00f );
					break;
				case eUnitPosition.I:
					initPos = new Vector2( 2.87f, -0.81f );
					break;
			}
		}
		else
		{
			if( unit.unitTeam == eUnitTeam.Ally )
			{
				Transform groupAlly = worldMapPositionAlly.transform.GetChild( group );
				// On the world map an ally at position value p uses child p - 1 of its group's
				// anchor.
				initPos =  groupAlly.GetChild( ( int ) unit.unitPosition -1 ).position;
			}
			else 
			{
				Transform groupEnemy = worldMapPositionEnemy.transform.GetChild( group );
				initPos =  groupEnemy.GetChild( 0 ).position;
			}
		}

		// Only grid positions are mirrored; world-map anchor positions are used as they are, apart
		// from the shared vertical offset below.
		if( group == -1 && unit.GetTeam() == eUnitTeam.Ally )
			initPos.x = -initPos.x;

		// Every result, grid or anchor, is raised by 3.52.
		initPos.y += 3.52f;

		return initPos;
	}

	/// <summary>
	/// Maps a wave index to a slot within the current stage tier. For example, stage 100 with index
	/// 6 gives H; in the stage-200-and-up tier, index i is cast straight to position value i + 1.
	/// </summary>
	private eUnitPosition GetEnemyPosition( int index )
	{
		int currentStage = SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage();

		if( currentStage < 10 )
		{
			if( index == 0 )
				return eUnitPosition.B;
			else if( index == 1 )
				return eUnitPosition.D;
			else
				return eUnitPosition.F;
		}
		else if( currentStage < 20 )
		{
			if( index == 0 )
				return eUnitPosition.B;
			else if( index == 1 )
				return eUnitPosition.D;
			else if( index == 2 )
				return eUnitPosition.E;
			else
				return eUnitPosition.F;
		}
		else if( currentStage < 40 )
		{
			if( index == 0 )
				return eUnitPosition.B;
			else if( index == 1 )
				return eUnitPosition.D;
			else if( index == 2 )
				return eUnitPosition.E;
			else if( index == 3 )
				return eUnitPosition.F;
			else
				return eUnitPosition.H;
		}
		else if( currentStage < 70 )
		{
			if( index == 0 )
				return eUnitPosition.A;
			else if( index == 1 )
				return eUnitPosition.B;
			else if( index == 2 )
				return eUnitPosition.C;
			else if( index == 3 )
				return eUnitPosition.D;
			else if( index == 4 )
				return eUnitPosition.E;
			else
				return eUnitPosition.F;
		}
		else if( currentStage < 150 )
		{
			if( index == 0 )
				return eUnitPosition.A;
			else if( index == 1 )
				return eUnitPosition.B;
			else if( index == 2 )
				return eUnitPosition.C;
			else if( index == 3 )
				return eUnitPosition.D;
			else if( index == 4 )
				return eUnitPosition.E;
			else if( index == 5 )
				return eUnitPosition.F;
			else 
				return eUnitPosition.H;
		}
		else if( currentStage < 200 )
		{
			if( index == 0 )
				return eUnitPosition.A;
			else if( index == 1 )
				return eUnitPosition.B;
			else if( index == 2 )
				return eUnitPosition.C;
			else if( index == 3 )
				return eUnitPosition.D;
			else if( index == 4 )
				return eUnitPosition.E;
			else if( index == 5 )
				return eUnitPosition.F;
			else if( index == 6 )
				return eUnitPosition.H;
			else
				return eUnitPosition.I;
		}
		else
			return ( eUnitPosition ) ( index + 1 );
	}

	/// <summary>
	/// Returns the first living opposing unit in list order, not the nearest one, or null when none
	/// is alive.
	/// </summary>
	public Unit GetEnemy( Unit searcher )
	{
		List< Unit > tempList = null;
		if( searcher.GetTeam() == eUnitTeam.Ally )
			tempList = enemyList;
		else
			tempList = allyList;

		for( int i = 0; i < tempList.Count; i++ )
		{
			Unit unit = tempList[ i ];
			if( unit.IsDead() == true )
				continue;

			return unit;
		}
		return null;
	}

	/// <summary>
	/// Only units closer than 999 can win, and ties keep the earlier unit in the list.
	/// </summary>
	public Unit GetNearestEnemy( Unit searcher )
	{
		List< Unit > tempList;
		if( searcher.IsAlly() == true )
			tempList = enemyList;
		else
			tempList = allyList;

		float nearestDistance = 999.0f;
		Unit nearestUnit = null;
		for( int i = 0; i < tempList.Count; i++ )
		{
			if( tempList[ i ].IsDead() == true )
				continue;

			float distance = Vector2.Distance( searcher.GetCurPos(), tempList[ i ].GetCurPos() );
			if( distance < nearestDistance )
			{
				nearestDistance = distance;
				nearestUnit = tempList[ i ];
			}
		}
		return nearestUnit;
	}

	/// <summary>
	/// Scans allyList whatever the searcher's team, skips excludeUnit, includes dead units, and
	/// keeps units at exactly range.
	/// </summary>
	public List< Unit > GetRangeInUnit( Unit searcher, float range, Unit excludeUnit )
	{
		List< Unit > inRangeList = new List<Unit>();

		for( int i = 0; i < allyList.Count; i++ )
		{
			Unit unit = allyList[ i ];
			if( unit == excludeUnit )
				continue;

			if( Vector2.Distance( searcher.GetCurPos(), unit.GetCurPos() ) > range )
				continue;

			inRangeList.Add( unit );
		}

		return inRangeList;
	}

	/// <summary>
	/// Dead units are included; the distance is measured to each unit's current position and the
	/// range is inclusive.
	/// </summary>
	public List< Unit > GetRangeInUnit( Vector2 pos, float range, eUnitTeam team )
	{
		List< Unit > inRangeList = new List<Unit>();

		List< Unit > tempList = null;
		if( team == eUnitTeam.Ally )
			tempList = allyList;
		else
			tempList = enemyList;

		for( int i = 0; i < tempList.Count; i++ )
		{
			Unit unit = tempList[ i ];
			if( Vector2.Distance( pos, unit.GetCurPos() ) > range )
				continue;

			inRangeList.Add( unit );
		}

		return inRangeList;
	}

	

	public void RemoveUnit( Unit unit )
	{
		unitList.Remove( unit );

		// List membership is chosen by GetTeam, while the stat refresh below is chosen by IsAlly.
		if( unit.GetTeam() == eUnitTeam.Ally )
			allyList.Remove( unit );
		else
			enemyList.Remove( unit );

		// When an ally leaves, every remaining enemy gets SetStat(true).
		if( unit.IsAlly() == true )
		{
			for( int i = 0; i < enemyList.Count; ++i )
			{
				Unit enemy = enemyList[ i ];
				enemy.SetStat( true );
			}
		}
	}

	/// <summary>
	/// A roll of 0–9 picks an id band: 0–3 (40%) use the first range, 4 (10%) splits three ways,
	/// and 5–9 get 10% each. The integer Random.Range excludes its maximum, hence each + 1; the
	/// bands depend on the declared order of eUnitID.
	/// </summary>
	public eUnitID GetRandomEnemy()
	{
		int enemyType = Random.Range( 0, 10 );
		if( enemyType <= 3 )
		{
			return ( eUnitID ) Random.Range( ( int ) eUnitID.Gargantuanclam, ( int ) eUnitID.Cleric + 1 );
		}
		else if( enemyType == 4 )
		{
			enemyType = Random.Range( 0, 3 );
			if( enemyType == 0 )
				return ( eUnitID ) Random.Range( ( int ) eUnitID.Goblinking, ( int ) eUnitID.Forestwardenbow + 1 );
			else if( enemyType == 1 )
				return ( eUnitID ) Random.Range( ( int ) eUnitID.Decimator, ( int ) eUnitID.Witchdoctor + 1 );
			else
				return ( eUnitID ) Random.Range( ( int ) eUnitID.Hummingbird, ( int ) eUnitID.Eternallich + 1 );
		}
		else if( enemyType == 5 )
		{
			return ( eUnitID ) Random.Range( ( int ) eUnitID.Deathmaster, ( int ) eUnitID.Captaincloakface + 1 );
		}
		else if( enemyType == 6 )
		{
			return ( eUnitID ) Random.Range( ( int ) eUnitID.Swarmcreatureneedleback, ( int ) eUnitID.Catasterwraith + 1 );
		}
		else if( enemyType == 7 )
		{
			return ( eUnitID ) Random.Range( ( int ) eUnitID.Pyrochara, ( int ) eUnitID.Emperorx + 1 );
		}
		else if( enemyType == 8 )
		{
			return ( eUnitID ) Random.Range( ( int ) eUnitID.Steelknighttabard, ( int ) eUnitID.Heavyprotectorx + 1 );
		}
		else
		{
			return ( eUnitID ) Random.Range( ( int ) eUnitID.Retardrider, ( int ) eUnitID.Prophetoflight + 1 );
		}
	}

	/// <summary>
	/// Counts units that are not completely dead, which differs from the IsDead checks used in
	/// targeting.
	/// </summary>
	public int GetAliveUnitCount()
	{
		int count = 0;
		for( int i = 0; i < unitList.Count; ++i )
		{
			Unit unit = unitList[ i ];
			if( unit.IsCompletedDead() == true )
				continue;

			++count;
		}

		return count;
	}

	public int GetAliveUnitCount( eUnitTeam team )
	{
		List< Unit > tempList = null;
		if( team == eUnitTeam.Ally )
			tempList = allyList;
		else
			tempList = enemyList;

		int count = 0;
		for( int i = 0; i < tempList.Count; ++i )
		{
			Unit unit = tempList[ i ];
			if( unit.IsCompletedDead() == true )
				continue;

			++count;
		}

		return count;
	}

	public void ResetAllUnitAttackSumTime()
	{
		for( int i = 0; i < unitList.Count; ++i )
		{
			Unit unit = unitList[ i ];
			unit.ResetAttackSumTime();
		}
	}

	/// <summary>
	/// Returns a new list of the opposing side's living units.
	/// </summary>
	public List< Unit > GetEnemies( Unit searcher )
	{
		List<Unit> enemiesList  = null;
		if( searcher.IsAlly() == true )
			enemiesList = enemyList;
		else
			enemiesList = allyList;

		List<Unit> tempUnitList = new List<Unit>();
		for( int i = 0; i < enemiesList.Count; ++i )
		{
			if( enemiesList[ i ].IsDead() == true )
				continue;

			tempUnitList.Add( enemiesList[ i ] );
		}
		
		return tempUnitList;
	}

	/// <summary>
	/// Measures to each unit's hit position with an inclusive range, unlike the same-team queries
	/// below, which use a strict less-than.
	/// </summary>
	public List< Unit> GetInRangeEnemyTeamUnit( Unit searcher, Vector2 pivotPos, float range )
	{
		List<Unit> tempUnitList = new List<Unit>();
		Unit unit = null;
		float distance = 0.0f;
		List< Unit > tempList = null;
		if( searcher.GetTeam() == eUnitTeam.Ally )
			tempList = enemyList;
		else
			tempList = allyList;
		for( int i = 0; i < tempList.Count; ++i )
		{
			unit = tempList[ i ];
			if( unit.IsDead() == true )
				continue;

			distance = Vector2.Distance( pivotPos, unit.GetHitPos() );
			if( distance <= range )
				tempUnitList.Add( unit );
		}

		return tempUnitList;
	}

	/// <summary>
	/// Filters the whole unitList by team and measures to current positions.
	/// </summary>
	public List<Unit> GetInRangeSameTeamUnit( eUnitTeam team, Vector2 pivotPos, float range )
	{
		List<Unit> tempUnitList = new List<Unit>();
		Unit unit = null;
		float distance = 0.0f;
		
		for( int i = 0; i < unitList.Count; ++i )
		{
			unit = unitList[ i ];
			if( unit.IsDead() == true )
				continue;
			if( unit.GetTeam() != team )
				continue;

			distance = Vector2.Distance( pivotPos, unit.GetCurPos() );
			if( distance < range )
				tempUnitList.Add( unit );
		}

		return tempUnitList;
	}

	/// <summary>
	/// Same as the overload above but centred on pivotUnit and excluding pivotUnit itself.
	/// </summary>
	public List<Unit> GetInRangeSameTeamUnit( Unit pivotUnit, float range )
	{
		List<Unit> tempUnitList = new List<Unit>();
		Unit unit = null;
		float distance = 0.0f;
		
		for( int i = 0; i < unitList.Count; ++i )
		{
			unit = unitList[ i ];
			if( unit.IsDead() == true )
				continue;
			if( unit.GetTeam() != pivotUnit.GetTeam() )
				continue;
			if( pivotUnit == unit )
				continue;

			distance = Vector2.Distance( pivotUnit.GetCurPos(), unit.GetCurPos() );
			if( distance < range )
				tempUnitList.Add( unit );
		}

		return tempUnitList;
	}

	/// <summary>
	/// pos is a Vector3 converted to Vector2 for the distance, so its z is ignored; distances go to
	/// hit positions.
	/// </summary>
	public List<Unit> GetInRangeSameTeamUnit( Unit pivotUnit, float range, Vector3 pos )
	{
		List<Unit> tempUnitList = new List<Unit>();
		Unit unit = null;
		float distance = 0.0f;
		
		for( int i = 0; i < unitList.Count; ++i )
		{
			unit = unitList[ i ];
			if( unit.IsDead() == true )
				continue;
			if( unit.GetTeam() != pivotUnit.GetTeam() )
				continue;
			if( pivotUnit == unit )
				continue;

			distance = Vector2.Distance( pos, unit.GetHitPos() );
			if( distance < range )
				tempUnitList.Add( unit );
		}

		return tempUnitList;
	}

	/// <summary>
	/// Two passes: first collect opposing units strictly inside searchDistance (dead ones
	/// included), then return the nearest of them, or null when none is inside.
	/// </summary>
	public Unit GetInDistanceEnemy( Unit attacker, Vector2 pivotPos, float searchDistance )
	{
		List<Unit> tempUnitList;
				
		if( attacker.GetTeam() == eUnitTeam.Ally )
			tempUnitList = enemyList;
		else
			tempUnitList = allyList;

		List<Unit> foundEnemyList = new List<Unit>();
		for( int i = 0; i < tempUnitList.Count; ++i )
		{
			float dist = Vector2.Distance( pivotPos, tempUnitList[ i ].GetCurPos() );
			if( searchDistance > dist )
				foundEnemyList.Add( tempUnitList[ i ] );
		}
		
		Unit unit = null;
		float distance = 9999999.0f;
		for( int i = 0; i < foundEnemyList.Count; ++i )
		{
			float dist = Vector2.Distance( pivotPos, foundEnemyList[ i ].GetCurPos() );
			if( distance > dist )
			{
				distance = dist;
				unit = foundEnemyList[ i ];
			}
		}

		return unit;
	}

	/// <summary>
	/// Runs cnt rounds, each adding the nearest living opposing unit not yet chosen, so the result
	/// is sorted by distance and can be shorter than cnt.
	/// </summary>
	public List< Unit > GetNearestEnemy( Unit searcher, int cnt )
	{
		List< Unit > tempList;
		if( searcher.IsAlly() == true )
			tempList = enemyList;
		else
			tempList = allyList;

		List< Unit > nearestUnitList = new List< Unit >();
		for( int j = 0; j < cnt; j++ )
		{
			float nearestDistance = 999.0f;
			Unit nearestUnit = null;
			for( int i = 0; i < tempList.Count; i++ )
			{
				if( tempList[ i ].IsDead() == true )
					continue;

				bool isFound = false;
				for( int k = 0; k < nearestUnitList.Count; k++ )
				{
					if( tempList[ i ] == nearestUnitList[ k ] )
					{
						isFound = true;
						break;
					}
				}

				if( isFound == true )
					continue;

		
				float distance = Vector2.Distance( searcher.GetCurPos(), tempList[ i ].GetCurPos() );
				if( distance < nearestDistance )
				{
					nearestDistance = distance;
					nearestUnit = tempList[ i ];
				}
			}

			if( nearestUnit != null )
				nearestUnitList.Add( nearestUnit );
		}

		return nearestUnitList;
	}

	/// <summary>
	/// Matches by reference on characterInfo; returns null when that hero has no unit in allyList.
	/// </summary>
	public Unit GetHero( UserCharacterInfo hero )
	{
		for( int i = 0; i < allyList.Count; i++ )
		{
			if( hero == allyList[ i ].characterInfo )
				return allyList[ i ];
		}

		return null;
	}

	/// <summary>
	/// Returns the internal list itself, so changes made by callers change the manager's state.
	/// </summary>
	public List<Unit> GetAllyList()
	{
		return allyList;
	}

	/// <summary>
	/// Returns all living units unsorted when there are fewer than searchCount. Otherwise it sorts
	/// them by HP ratio ascending; if every unit in the team list is at max HP and searchCount is
	/// 1, it returns one living unit at random, and in every other case the first searchCount.
	/// Example: ratios 0.9, 0.3 and 1.0 with a count of 2 give 0.3 then 0.9.
	/// </summary>
	public List< Unit > GetSortyMinHPSameTeamUnitList( eUnitTeam team, int searchCount )
	{
		Unit unit = null;
		List< Unit > tempUnitList = new List< Unit >();
		List<Unit> tempList;
		if( team == eUnitTeam.Ally )
			tempList = allyList;
		else
			tempList =  enemyList;

		int cnt = 0;
		for( int i = 0; i < tempList.Count; i++, cnt++ )
		{
			unit = tempList[ i ];
			if( unit.IsDead() == true )
				continue;

			tempUnitList.Add( unit );
		}

		if( tempUnitList.Count < searchCount )
			return tempUnitList;

		tempUnitList.Sort( ( Unit a, Unit b ) => { return a.GetHPRatio().CompareTo( b.GetHPRatio() ); } );

		bool isAllMaxHP = true;
		// This check walks the full team list, dead units included.
		for( int i = 0; i < tempList.Count; i++ )
		{
			if( tempList[ i ].IsMaxHp() == false )
			{
				isAllMaxHP = false;
				break;
			}
		}

		if( isAllMaxHP == false )
		{
			return tempUnitList.GetRange( 0, searchCount );
		}
		else
		{
			if( searchCount == 1 )
			{
				unit = tempUnitList[ Random.Range( 0, tempUnitList.Count ) ];
				tempUnitList.Clear();
				tempUnitList.Add( unit );

				return tempUnitList;
			}
			else
			{
				return tempUnitList.GetRange( 0, searchCount );
			}
		}
	}

	public List<Unit> GetRandomEnemy( Unit searcher, int count )
	{
		List<Unit> randomList = new List< Unit >();
		List<Unit> tempList;
		if( searcher.IsAlly() == true )
			tempList = enemyList;
		else
			tempList = allyList;

		List< Unit > aliveList  = new List< Unit >();
		for( int i = 0; i < tempList.Count; i++ )
		{
			if( tempList[ i ].IsDead() == true )
				continue;

			aliveList.Add( tempList[ i ] );
		}

		// With more living targets than requested, it draws at random until count distinct units
		// are collected; isSame turns false when the drawn unit is already in the list.
		if( aliveList.Count > count ) 
		{
			while( true )
			{
				bool isSame = true;
				Unit unit = aliveList[ Random.Range( 0, aliveList.Count ) ];
				for( int i = 0; i < randomList.Count; i++ )
				{
					if( randomList[ i ] == unit )
						isSame = false;
				}
				
				if( isSame == true )
					randomList.Add( unit );


				if( randomList.Count == count )
					return randomList;
			}
		}
		else
			return aliveList;
	}

	/// <summary>
	/// Picks one living opposing unit uniformly at random, or null if none is alive.
	/// </summary>
	public Unit GetRandomEnemy( Unit searcher )
	{
		List<Unit> tempList;
		if( searcher.IsAlly() == true )
			tempList = enemyList;
		else
			tempList = allyList;

		List< Unit > aliveList  = new List< Unit >();
		for( int i = 0; i < tempList.Count; i++ )
		{
			if( tempList[ i ].IsDead() == true )
				continue;

			aliveList.Add( tempList[ i ] );
		}

		if( aliveList.Count > 0 ) 
			return aliveList[ Random.Range( 0, aliveList.Count ) ];
		else
			return null;
	}

	public void PickUnit( Vector2 pos )
	{
		// Taps are ignored until 0.2 s of battle time has built up, and an accepted tap resets the
		// timer even if it hits nothing.
		if( sumTimeForPicking >= 0.2f )
			sumTimeForPicking = 0.0f;
		else
			return;

		float tDist = 9999.0f;
		Unit pickedUnit = null; 
		float range = 0.5f;

		for( int i = 0; i < unitList.Count; ++i )
		{
			Unit unit = unitList[ i ];
			range = 0.5f;
			float dist = Vector2.Distance( unit.GetHitPos(), pos );
			// Allies get a 1.0 hit radius and enemies 0.5; the closest hit position within its own
			// radius wins. Dead units are not skipped.
			if( unit.IsAlly() == true )
				range = 1.0f;

			if( dist < range && dist < tDist )
			{
				tDist = dist;
				pickedUnit = unit;
			}
		}

		if( pickedUnit != null )	
			pickedUnit.Picking();
	}

	public bool IsAllReadyToBattle()
	{
		for( int i = 0; i < unitList.Count; ++i )
		{
			Unit unit = unitList[ i ];
			if( unit.IsReadyToBattle() == false )
				return false;
		}

		return true;
	}

	/// <summary>
	/// Heals every unit in allyList by max HP times the artifact value, so 2000 max HP at 0.05
	/// gives 100. Nothing happens when the value is zero or below.
	/// </summary>
	public void DoHealAliveHero()
	{
		List<UserCharacterInfo> allocatedCharacterList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList();
		float abilityValue = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue( eArtifactAbilityType.HPRecoveryWhenStageClear );
		if( abilityValue > 0.0f )
		{
			for( int i = 0; i < allyList.Count; ++i )
			{
				Unit hero = allyList[ i ];
				hero.SetDamage( hero, eDamageType.Heal, Util.ToLong( hero.GetMaxHP() * abilityValue ), eSkillEffectType.None );
			}
		}
	}

	/// <summary>
	/// Always stops this manager's coroutines and pending Invoke calls; justStop skips calling
	/// StopProcess on each unit.
	/// </summary>
	public void StopProcess( bool justStop = false )
	{
		StopAllCoroutines();
		CancelInvoke();

		if( justStop == false )
		{
			for( int i = 0; i < unitList.Count; ++i )
			{
				Unit unit = unitList[ i ];
				unit.StopProcess();
			}
		}
	}

	public eUnitID GetProlougeBoss()
	{
		if( Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false )
			return eUnitID.Ancientdragon;
		else
			return eUnitID.HeroAssassinStart; 
	}

	/// <summary>
	/// A stage of 0 means the current stage. The area is stage / 500, with Golddragon for even
	/// areas and Ancientdragon for odd ones, so stage 500 gives Ancientdragon and stage 1000 gives
	/// Golddragon.
	/// </summary>
	public eUnitID GetStageBoss( int stage = 0 )
	{
		if( stage == 0 )
			stage = SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage();

		int areaNum = ( stage / 500 );
		if( areaNum % 2 == 0 )
			return eUnitID.Golddragon;
		else
			return eUnitID.Ancientdragon;
	}

	/// <summary>
	/// These six ids are rejected when random waves are built.
	/// </summary>
	public bool IsSpecialEnemy( eUnitID enemy )
	{
		if( enemy == eUnitID.Flameheart || enemy == eUnitID.DragonBoss || enemy == eUnitID.SeaserpentBoss || enemy == eUnitID.Ancientdragon || enemy == eUnitID.Youngdragon || enemy == eUnitID.Golddragon )
			return true;
		return false;
	}

	/// <summary>
	/// Passes a fixed key to Locale.Text for each listed id; any other id falls back to its enum
	/// name.
	/// </summary>
	public static string GetUnitName( eUnitID unitID )
	{
		switch( unitID )
		{
			case eUnitID.Gargantuanclam:	return Locale.Text( "거대 조개" );
			case eUnitID.Forager:	 		return Locale.Text( "킹크랩" );
			case eUnitID.Unicorn:	 		return Locale.Text( "유니콘" );
			case eUnitID.Warriortt:	 		return Locale.Text( "거북 전사" );
			case eUnitID.Eldercactosewose:	return Locale.Text( "선인장" );
			case eUnitID.Xxcrab:	 		return Locale.Text( "거대 가재" );
			case eUnitID.Golem:	 			return Locale.Text( "스톤 골렘" );
			case eUnitID.Hunternewx:	 	return Locale.Text( "나가 헌터" );
			case eUnitID.Sylphxx:	 		return Locale.Text( "실프" );
			case eUnitID.Greateogre:	 	return Locale.Text( "오거" );
			case eUnitID.Xoverlordbow:	 	return Locale.Text( "오크 정예 궁수" );
			case eUnitID.Tyrserker:	 		return Locale.Text( "버서커" );
			case eUnitID.Armouredtroll:	 	return Locale.Text( "트롤킹" );
			case eUnitID.Brazierimp:	 	return Locale.Text( "임프" );
			case eUnitID.Maiden:	 		return Locale.Text( "나가 마법사" );
			case eUnitID.Major:	 			return Locale.Text( "나가 족장" );
			case eUnitID.Marksmanewx:	 	return Locale.Text( "나가 궁수" );
			case eUnitID.White:	 			return Locale.Text( "나가 제사장" );
			case eUnitID.Bloodwarrior:	 	return Locale.Text( "광전사" );
			case eUnitID.Horsearcher:	 	return Locale.Text( "기마 궁수" );
			case eUnitID.Cleric:	 		return Locale.Text( "이교도 사제" );
			case eUnitID.Goblinking:	 	return Locale.Text( "고블린 킹" );
			case eUnitID.Prowler:	 		return Locale.Text( "여도적" );
			case eUnitID.Sorceressmn:	 	return Locale.Text( "나가 마술사" );
			case eUnitID.Siegeyeti:	 		return Locale.Text( "공성 설인" );
			case eUnitID.Forestwardenbow:	return Locale.Text( "이교도 궁수" );
			case eUnitID.Eldershaman:	 	return Locale.Text( "샤먼" );
			case eUnitID.Decimator:	 		return Locale.Text( "중갑 학살자" );
			case eUnitID.Boneshooter:	 	return Locale.Text( "본 슈터" );
			case eUnitID.Elderlichlord:	 	return Locale.Text( "엘더 리치" );
			case eUnitID.Slitherblade:	 	return Locale.Text( "슬리셔" );
			case eUnitID.Soulshooter:	 	return Locale.Text( "소울 슈터" );
			case eUnitID.Warlockx:	 		return Locale.Text( "워락" );
			case eUnitID.Emperor:	 		return Locale.Text( "엠페러" );
			case eUnitID.Prophetoflight:	return Locale.Text( "이교도 대사제" );
			case eUnitID.Heavyprotector:	return Locale.Text( "중갑병" );
			case eUnitID.Hummingbird:	 	return Locale.Text( "석궁병" );
			case eUnitID.Efraim:	 		return Locale.Text( "다크 어쌔신" );
			default:
				return unitID.ToString();
		}
	}
}
