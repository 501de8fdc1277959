/*
 * Lays out a vertically stacked world map from background segments, builds one path per segment
 * between consecutive base camps, and places stage spots, dungeon units and NPCs on it. Update
 * runs timed server calls and vertical drag scrolling through a SpringPanel clamped between
 * minYPos and maxYPos. Server replies come back through OnResult, which stores the other-user data
 * and rebuilds or reorders the MapArmy markers of other users. Init must run before InitObject,
 * because Init allocates nodeList and sets up NodeManager, and InitStageSpot then fills nodeList,
 * which GetNodeList reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server20;

public class WorldMap : SingletonMono_Destroyable<WorldMap>, iWWWResult
{
	/// <summary>
	/// Pixel size of one background segment. The height is the spacing used both to stack segments
	/// and to compute scroll targets.
	/// </summary>
	private const int ORG_MAP_WIDTH = 700;
	private const int ORG_MAP_HEIGHT = 602;
	public const int MAP_DIVISION = 4;
	/// <summary>
	/// 700 / 4 = 175 node columns passed to NodeManager.
	/// </summary>
	public const int MAP_WIDTH = 175; // MAP_DIVISION
	/// <summary>
	/// 602 / 4 = 150.5 in real numbers, so the integer constant holds 150 node rows.
	/// </summary>
	public const int MAP_HEIGHT = 150; // MAP_DIVISION
	public GameObject main;
	public Camera uiCamera;
	public Camera unitCamera;
	public UIPanel[] uiPanel;
	public GameObject mapObject;
	public GameObject bgObject;
	public BoxCollider boundary;
	public GameObject enemyContainer;
	public GameObject npcContainer;
	public GameObject uiRoot;
	public GameObject baseCampContainer;
	public GameObject pivot;
	public AnimationCurve curve;
	public MapArmy myArmy;
	public GameObject stageOtherUserContainer;
	public UISprite worldMapShadow;
	public GameObject stageSpotContainer;
	public SpringPanel spring;
	public UILabel changeOtherUserListAmount;
	public UIButton chageOtherUserListButton;
	public UISprite changeOtherUserListProgress;
	public UILabel changeOtherUserListRemainTime;
	public GameObject menuContainer;
	public GameObject effectContainer;
	public WorldMapUI worldMapUI;

	private Vector3[] baseCampPos;

	private bool startDrag;
	private Vector3 startDragPos;
	private Vector3 startMapPos;

	/// <summary>
	/// Scroll limits for the map's local y. maxYPos 0 shows the first segment, and minYPos becomes
	/// negative in Init.
	/// </summary>
	private float maxYPos = 0;
	private float minYPos = 0;

	/// <summary>
	/// Inverse of the uiRoot scale. It turns world-space drag distances into the map's local units.
	/// </summary>
	private float scaleXFactor;
	private float scaleYFactor;

	/// <summary>
	/// World y of the map when Init ran. GetMapOffsetY measures from it.
	/// </summary>
	private float mapOrgPosY;

	private Vector3 dragPos;
	private Vector3 deltaDragPos;

	/// <summary>
	/// Handle of the running marker rebuild, so that a newer user list can stop it.
	/// </summary>
	private IEnumerator ieUpdateStageUser;

	private IEnumerator ieMoveMap;

	public static event MapMoveEventHandler mapMoveEvent;

	/// <summary>
	/// Markers for other users. coUpdateStageUser rebuilds this list and OnResult re-sorts it by
	/// stage.
	/// </summary>
	private List<MapArmy> stageOtherUserList = new List<MapArmy>();
	private List<WorldMapUnit> enemyList = new List<WorldMapUnit>();
	private List<WorldMapNPC> npcList = new List<WorldMapNPC>();
	/// <summary>
	/// Raw info of other users, sorted by stage, which GetBattleFriendList returns.
	/// </summary>
	private List<ArmyUserInfoClass> friendList = new List<ArmyUserInfoClass>();
	/// <summary>
	/// Last map position handled by MoveUnit, which lets it skip frames where the map did not move.
	/// </summary>
	private Vector3 prevMapPos;
	private IEnumerator ieMoveToMyArmy;
	private bool initedMyArmyPos = false;

	/// <summary>
	/// One path per map segment. Entry j runs from base camp j to base camp j + 1.
	/// </summary>
	private List<Node>[] nodeList;

	/// <summary>
	/// Stays null until the first successful other-user reply, and UpdateResetTimeInfo does nothing
	/// until then.
	/// </summary>
	private ArmyUserDataClass otherUserData = null;

	private float sumTimeForUpdate = 0;
	private const float UPDATE_DELAY = 10f;
	/// <summary>
	/// Enables the other-user timers in Update. A successful reply sets it, and ChangeOtherUserList
	/// clears it.
	/// </summary>
	private bool initOtherStageUserList = false;

	// 스테이지 카운트 갱신
	private float sumTimeForStageCountUpdate = 0;
	private const float STAGE_COUNT_UPDATE_DELAY = 20;

	// 스테이지 진행도 배틀 서버에 적립
	private float sumTimeForSendStageProgress = 0;

	public void Init()
	{
		int mapCount = GetMapCount();
		for (int i = 0; i < mapCount; i++)
		{
			// Stacks segment i at y = i * (602 - (mapCount - 1)). With 3 segments they sit at 0,
			// 600 and 1200, so neighbours overlap by mapCount - 1 pixels.
			bgObject.transform.GetChild(i).localPosition = new Vector3(0, i * (ORG_MAP_HEIGHT - (mapCount - 1)) + (i * 0), 0);
		}

		nodeList = new List<Node>[mapCount];

		// With 3 segments: -(2 * 602) + 6 = -1198, which is the lowest scroll position.
		minYPos = -(mapCount - 1) * ORG_MAP_HEIGHT + (mapCount*2);

		// Node 전체 생성
		SingletonMono<NodeManager>.Instance.Init(MAP_WIDTH, MAP_HEIGHT, GetMapCount(), GetPivot());

		// The screen offset is truncated to a whole number before it shifts the panels, the shadow
		// and the menu.
		float offset = (int)SingletonMono_Destroyable<UIManager>.Instance.screenYOffsetSize;
		Vector3 pos = Vector3.zero;
		// Each panel moves down by offset, its clip centre rises by half of it and its clip height
		// grows by all of it. The boundary collider is rewritten on each pass, so the last panel's
		// clip region sets its size, 50 narrower and 80 shorter.
		for (int i = 0; i < uiPanel.Length; i++)
		{
			pos = uiPanel[i].gameObject.transform.localPosition;
			pos.y -= offset;
			uiPanel[i].gameObject.transform.localPosition = pos;

			uiPanel[i].clipOffset = new Vector2(uiPanel[i].clipOffset.x, uiPanel[i].clipOffset.y + (offset * 0.5f));
			uiPanel[i].baseClipRegion = new Vector4(uiPanel[i].baseClipRegion.x, uiPanel[i].baseClipRegion.y, uiPanel[i].baseClipRegion.z, uiPanel[i].baseClipRegion.w + offset);
			boundary.size = new Vector3(uiPanel[i].baseClipRegion.z - 50, uiPanel[i].baseClipRegion.w - 80, 1);
			boundary.center = new Vector3(0, offset / 2, 0);
		}
		pos = worldMapShadow.transform.localPosition;
		pos.y += offset;
		worldMapShadow.transform.localPosition = pos;

		worldMapShadow.height += (int)offset;

		scaleXFactor = 1 / uiRoot.transform.localScale.x;
		scaleYFactor = 1 / uiRoot.transform.localScale.y;

		mapOrgPosY = mapObject.transform.position.y;
		prevMapPos = mapObject.transform.localPosition;

		pos = menuContainer.transform.localPosition;
		pos.y += offset;
		menuContainer.transform.localPosition = pos;

		Util.DestroyChild(stageSpotContainer, true);
		Util.DestroyChild(enemyContainer, true);
		Util.DestroyChild(npcContainer, true);

		// The refresh button stays disabled until OnResult handles the first other-user reply.
		chageOtherUserListButton.isEnabled = false;
		changeOtherUserListAmount.text = 200.ToString();
	}

	private void Update()
	{
		if (!GameManager.inited)
			return;

		if (!GameManager.allInited)
			return;

		if (SingletonMono_Destroyable<GameManager>.Instance.IsPause())
			return;

		// Both other-user timers run only after a list has loaded. Each resets to 0 once it passes
		// its delay, so the leftover time is dropped.
		if(initOtherStageUserList)
		{
			if (sumTimeForUpdate < UPDATE_DELAY)
				sumTimeForUpdate += Time.deltaTime;
			else
			{
				sumTimeForUpdate = 0;
				SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestOtherStageUserUpdate);
			}

			if (sumTimeForStageCountUpdate < STAGE_COUNT_UPDATE_DELAY)
				sumTimeForStageCountUpdate += Time.deltaTime;
			else
			{
				sumTimeForStageCountUpdate = 0;
				UpdateOtherUserStageClearCount();
			}
		}

		// The stage-progress upload sits before the visibility check, so it keeps running every 10
		// s while the map is hidden.
		if (sumTimeForSendStageProgress < UPDATE_DELAY)
			sumTimeForSendStageProgress += Time.deltaTime;
		else
		{
			sumTimeForSendStageProgress = 0;
			SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestStageProgress);
		}

		// Dragging, the timer labels and the NPC updates only run while the map is shown and no
		// message box is open.
		if (main.activeSelf == false)
			return;

		if (SingletonMono_Destroyable<MessageBoxManager>.Instance.IsActiveMessageBox())
			return;

		if (startDrag == false)
		{
			// A drag only starts when the press lands inside the boundary collider, tested in
			// uiCamera world space.
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 worldPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
				if (boundary.bounds.Contains(worldPos) == false)
					return;

				dragPos = Vector3.zero;

				SetStartDrag(Input.mousePosition);
			}
		}
		else
		{
			if (Input.GetMouseButtonUp(0))
			{
				SetFinishDrag();
			}
			else
			{
				// The offset is measured from the press point, not from the last frame, so the
				// target comes from startMapPos each frame.
				Vector3 dragOffset = Input.mousePosition - startDragPos;
				if (dragOffset.sqrMagnitude > 0)
				{
					if (ieMoveToMyArmy != null)
					{
						StopCoroutine(ieMoveToMyArmy);
						ieMoveToMyArmy = null;
					}

					// Projecting both the pixel delta and the origin, then subtracting, converts a
					// screen distance into a world distance.
					Vector3 offset = uiCamera.ScreenToWorldPoint(dragOffset) - uiCamera.ScreenToWorldPoint(Vector3.zero);
					offset.y *= scaleYFactor;

					float springOffset = 1.8f;
					// Only the y axis scrolls. A drag of 100 local units moves the target 180
					// units, clamped to [minYPos, maxYPos].
					spring.target = new Vector3(mapObject.transform.localPosition.x, Mathf.Clamp(startMapPos.y + (offset.y * springOffset), minYPos, maxYPos), mapObject.transform.localPosition.z);
					spring.enabled = true;

					// A squared distance over 500 is about 22.4 pixels. Past that, mapMoveEvent
					// fires on every frame of the drag.
					if (dragOffset.sqrMagnitude > 500)
					{
						if (mapMoveEvent != null)
							mapMoveEvent();
					}
				}
			}
		}

		UpdateResetTimeInfo();
		UpdateWorldMapNPC();
	}

	private void UpdateWorldMapNPC()
	{
		for (int i = 0; i < npcList.Count; ++i)
		{
			npcList[i].BattleUpdate();
		}
	}

	/// <summary>
	/// NPC late updates skip the init, pause and visibility checks that Update applies.
	/// </summary>
	private void LateUpdate()
	{
		for (int i = 0; i < npcList.Count; ++i)
		{
			npcList[i].BattleLateUpdate();
		}
	}

	private void UpdateResetTimeInfo()
	{
		// Runs on every 60th frame only, so direct calls on other frames do nothing.
		if (Time.frameCount % 60 != 0)
			return;

		if (otherUserData == null)
			return;

		if (chageOtherUserListButton.isEnabled == false)
			return;

		changeOtherUserListProgress.fillAmount = 1 - otherUserData.GetRemainProgress();
		changeOtherUserListRemainTime.text = otherUserData.GetRemainTime();

		// 시간 다되면 갱신
		if (otherUserData.CanUpdate())
		{
			otherUserData.loadedStageUserDataTime = Util.Now();

			ChangeOtherUserList();
		}
	}

	public void InitOtherStageUserList()
	{
		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestOtherStageUser);
	}

	public void InitObject()
	{
		InitStageSpot();
		InitStageUnit();
		InitStageNPC();
	}

	private void InitStageSpot()
	{
		// Spots are 50 stages apart. totalSum starts at -50, so the first spot is labelled 0, and
		// the labels go on across segments.
		int offset = 50;
		int count = MapArmy.STAGE_PER_MAP / offset;

		int totalSum = -offset;
		for (int j = 0; j < GetMapCount(); j++)
		{
			// Needs a base camp at index j + 1, so baseCampContainer must hold one more child than
			// there are segments.
			Node node0 = SingletonMono<NodeManager>.Instance.GetNearestNode(GetBaseCampPos(j));
			Node node1 = SingletonMono<NodeManager>.Instance.GetNearestNode(GetBaseCampPos(j + 1));

			AStar aStar = new AStar(AStar.eAStarType.BestFirstSearch, AStar.eHeuristicType.Manhatan);

			List<Node> nodeList = aStar.FindPath(node0, node1);
			this.nodeList[j] = nodeList;

			for (int i = 0; i < count; i++)
			{
				// i * 50 / STAGE_PER_MAP is the spot's fraction along the path. For example, a
				// 40-node path with p = 0.25 gives node 10.
				float p = Mathf.Clamp((((float)(i) * offset)) / MapArmy.STAGE_PER_MAP, 0, 1.0f);
				int nodeIndex = Mathf.CeilToInt(nodeList.Count * p);

				totalSum += offset;

				// Every label that is a positive multiple of 500, such as 500 or 1000, gets a boss
				// spot instead of a normal one.
				if (totalSum % 500 == 0 && totalSum > 0)
				{
					GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StageSpotBossItem");
					go.transform.SetParent(stageSpotContainer.transform);
					go.transform.localScale = new Vector3(1, 1, 1);
					go.transform.localPosition = Vector3.zero;
					go.transform.position = nodeList[nodeIndex].GetWorldPos();

					StageSpotBossItem item = go.GetComponent<StageSpotBossItem>();
					item.Init(totalSum);
				}
				else
				{
					GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StageSpotItem");
					go.transform.SetParent(stageSpotContainer.transform);
					go.transform.localScale = new Vector3(1, 1, 1);
					go.transform.localPosition = Vector3.zero;
					go.transform.position = nodeList[nodeIndex].GetWorldPos();

					StageSpotItem item = go.GetComponent<StageSpotItem>();
					item.Init(totalSum);
				}
			}
		}

	}

	private void InitStageUnit()
	{
		List<WorldMapDungeonInfo> dungoenList = Singleton<DataManager>.Instance.userData.worldMapDungeonData.dungeonList;

		for (int i = 0; i < dungoenList.Count; i++)
		{
			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "WorldMapUnit");
			go.transform.SetParent(enemyContainer.transform);
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.localPosition = Vector3.zero;
			// Dungeon positions are given in uiCamera world space. Passing them through screen
			// space into unitCamera lines the units up with the map, with z flattened to 0.
			Vector3 mainPos = uiCamera.WorldToScreenPoint(dungoenList[i].pos);
			mainPos.z = 0;
			Vector3 unitPos = unitCamera.ScreenToWorldPoint(mainPos);
			unitPos.z = 0;
			go.transform.position = unitPos;

			WorldMapUnit item = go.GetComponent<WorldMapUnit>();
			item.Init(dungoenList[i]);

			enemyList.Add(item);
		}
	}

	private void InitStageNPC()
	{
		// This local list shadows the field. The field is reached through this.npcList.
		List<WorldMapNPCInfo> npcList = Singleton<DataManager>.Instance.userData.worldMapNPCData.npcList;

		for (int i = 0; i < npcList.Count; i++)
		{
			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "WorldMapNPC");
			go.transform.SetParent(this.npcContainer.transform);
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.localPosition = Vector3.zero;
			Vector3 mainPos = uiCamera.WorldToScreenPoint(npcList[i].pos);
			mainPos.z = 0;
			Vector3 npcPos = unitCamera.ScreenToWorldPoint(mainPos);
			npcPos.z = 0;
			go.transform.position = npcPos;

			WorldMapNPC item = go.GetComponent<WorldMapNPC>();
			item.Init(npcList[i]);

			this.npcList.Add(item);
		}
	}

	public void RequestMoveNPCToObject(Server20.eNPCID npcID, eWorldMapObjectType objectType, int mapIndex)
	{
		// Only an idle NPC with the given ID moves. If none is idle, the request is dropped.
		WorldMapNPC npc = GetIdleNpc(npcID);
		if (npc != null)
		{
			npc.DoMove(objectType, mapIndex);
		}
	}

	public WorldMapNPC GetIdleNpc(Server20.eNPCID npcID)
	{
		for (int i = 0; i < npcList.Count; ++i)
		{
			WorldMapNPC npc = npcList[i];
			if (npc.GetNPCID() != npcID)
				continue;
			if (npc.IsIDLE() == false)
				continue;
			return npc;
		}
		return null;
	}

	public int GetMapCount()
	{
		// Init, NodeManager setup and InitStageSpot all take the segment count from the number of
		// background children.
		return bgObject.transform.childCount;
	}
	public GameObject GetPivot()
	{
		return pivot;
	}

	public void SetShow(bool show)
	{
		// Showing the map also switches UI input to the WorldMapUI layer, and hiding it switches
		// input back to the UI layer.
		main.SetActive(show);
		if (show)
		{
			SingletonMono_Destroyable<UIManager>.Instance.SetUICameraEventMask(eLayerType.WorldMapUI);
			UpdateUnitVisible();
		}
		else
		{
			SingletonMono_Destroyable<UIManager>.Instance.SetUICameraEventMask(eLayerType.UI);
		}
	}

	private void SetStartDrag(Vector3 pos)
	{
		startDrag = true; startDragPos = pos; deltaDragPos = pos;
		startMapPos = mapObject.transform.localPosition;
	}

	private void SetFinishDrag()
	{
		startDrag = false;
		dragPos = Vector3.zero;
	}

	/// <summary>
	/// Called by coUpdateMapPos and coMoveToMyArmy. It treats the map's local position as screen
	/// coordinates through unitCamera and moves only enemyContainer, and only on y.
	/// </summary>
	private void MoveUnit()
	{
		if (mapObject.transform.localPosition == prevMapPos)
			return;

		prevMapPos = mapObject.transform.localPosition;

		Vector3 newPos = unitCamera.ScreenToWorldPoint(mapObject.transform.localPosition) - unitCamera.ScreenToWorldPoint(Vector3.zero);
		enemyContainer.transform.localPosition = new Vector3(0, newPos.y, 0);

		UpdateUnitVisible();
	}

	private void UpdateUnitVisible()
	{
	}

	public void UpdateMapPos(int index)
	{
		StartCoroutine(coUpdateMapPos(index));
	}

	private IEnumerator coUpdateMapPos(int index)
	{
		// Target y = -index * 602, so index 2 scrolls to -1204. The loop eases there over about
		// 0.5 s and stops only when the position equals the target exactly.
		Vector3 toMoveY = new Vector3(mapObject.transform.localPosition.x, -index * ORG_MAP_HEIGHT, mapObject.transform.localPosition.z);
		Vector3 velocity = Vector3.zero;
		float smoothTime = 0.5f;
		while (true)
		{
			mapObject.transform.localPosition = Vector3.SmoothDamp(mapObject.transform.localPosition, toMoveY, ref velocity, smoothTime);
			MoveUnit();
			yield return null;

			if (mapObject.transform.localPosition == toMoveY)
				break;
		}

		yield return null;
	}

	/// <summary>
	/// Positive when the map has moved up in world space since Init.
	/// </summary>
	public float GetMapOffsetY()
	{
		return mapObject.transform.position.y - mapOrgPosY;
	}

	public float GetMapOrgPosY()
	{
		return mapOrgPosY;
	}

	public bool IsShow()
	{
		return main.activeSelf;
	}

	public Vector3 GetBaseCampPos(int index)
	{
		return baseCampContainer.transform.GetChild(index).position;
	}

	public void MyArmyInit()
	{
		myArmy.Init();
	}

	public void UpdateMyArmyPos()
	{
		// The first call snaps the map so that the army is in view, at y = -army y within the
		// scroll limits. Later calls pass true.
		myArmy.UpdatePos(0, Singleton<DataManager>.Instance.userData.GetCurrentStageLevel(), initedMyArmyPos);

		if (initedMyArmyPos == false)
		{
			initedMyArmyPos = true;
			mapObject.transform.localPosition = new Vector3(mapObject.transform.localPosition.x, Mathf.Clamp(-myArmy.transform.localPosition.y, minYPos, maxYPos), mapObject.transform.localPosition.z);
		}
	}

	public void UpdateStageUser(ArmyUserInfoClass[] armyUsers)
	{
		if (GameManager.inited == false)
			return;

		if (armyUsers == null)
			return;

		// A null or empty list leaves the current markers in place.
		if (armyUsers.Length == 0)
			return;

		if (ieUpdateStageUser != null)
		{
			StopCoroutine(ieUpdateStageUser);
		}
		ieUpdateStageUser = coUpdateStageUser(armyUsers);
		StartCoroutine(ieUpdateStageUser);
	}

	private IEnumerator coUpdateStageUser(ArmyUserInfoClass[] armyUsers)
	{
		if (armyUsers == null)
			yield break;

		// Destroys the old markers, then creates one per user in ascending stage order with rank i
		// + 1. Each marker waits across frames until its UpdatePos succeeds before the next is
		// created.
		Util.DestroyChild(stageOtherUserContainer, true);
		stageOtherUserList.Clear();
		friendList.Clear();
		friendList.AddRange(armyUsers);

		friendList.Sort((a, b) => a.stage.CompareTo(b.stage));

		for (int i=0; i < friendList.Count; i++)
		{
			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "MapArmy");
			go.transform.SetParent(stageOtherUserContainer.transform);
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.localPosition = Vector3.zero;
			MapArmy item = go.GetComponent<MapArmy>();
			stageOtherUserList.Add(item);

			item.Init(friendList[i], i + 1);
			while(item.UpdatePos(i+1, friendList[i].stage, true) == false)
			{
				yield return null;
			}
		}

		ieUpdateStageUser = null;
	}

	public void MoveToMyArmy()
	{
		spring.enabled = false;
		
		// Option value 0 snaps the map straight to the army. Other values animate it. The spring
		// is disabled first so that it does not pull against either move.
		if(GameOption.GetOptionValue(eOptionType.GamePerformance) == 0)// 성능모드
		{
			mapObject.transform.localPosition = new Vector3(mapObject.transform.localPosition.x, Mathf.Clamp(-myArmy.transform.localPosition.y, minYPos, maxYPos), mapObject.transform.localPosition.z);
		}
		else
		{
			if (ieMoveToMyArmy != null)
			{
				StopCoroutine(ieMoveToMyArmy);
			}
			ieMoveToMyArmy = coMoveToMyArmy();
			StartCoroutine(ieMoveToMyArmy);
		}
	}

	private IEnumerator coMoveToMyArmy()
	{
		Vector3 toMoveY = new Vector3(mapObject.transform.localPosition.x, Mathf.Clamp(-myArmy.transform.localPosition.y, minYPos, maxYPos), mapObject.transform.localPosition.z);
		Vector3 velocity = Vector3.zero;
		float smoothTime = 0.5f;
		while (true)
		{
			mapObject.transform.localPosition = Vector3.SmoothDamp(mapObject.transform.localPosition, toMoveY, ref velocity, smoothTime);
			MoveUnit();
			yield return null;

			if (mapObject.transform.localPosition == toMoveY)
				break;
		}
		// Clearing the handle keeps Update and MoveToMyArmy from stopping a finished coroutine.
		ieMoveToMyArmy = null;

		yield return null;
	}

	public List<Node> GetNodeList(int mapIndex)
	{
		return nodeList[mapIndex];
	}

	private List<MapArmy> GetUpdatedOtherUserList()
	{
		List<MapArmy> updatedUsers = new List<MapArmy>();
		for (int i = 0; i < stageOtherUserList.Count; i++)
		{
			MapArmy other = stageOtherUserList[i];
			if (other.GetNeedToUpdate() == false)
				continue;
			updatedUsers.Add(other);
		}

		return updatedUsers;
	}

	public void UpdateOtherUserStageClearCount()
	{
		// Restarting the timer here means a direct call also pushes back the next automatic 20 s
		// sync.
		sumTimeForStageCountUpdate = 0;

		List<MapArmy> updatedUser = GetUpdatedOtherUserList();

		if (updatedUser.Count == 0)
			return;

		RequestArmyUserClearedStageDataClass reqData = new RequestArmyUserClearedStageDataClass();
		reqData.userID = Singleton<DataManager>.Instance.GetUserID();
		reqData.otherUsers = new RequestArmyUserClearedStageInfoClass[updatedUser.Count];

		for (int i=0; i<updatedUser.Count; i++)
		{
			// Each flagged marker is unflagged as it joins the request, so a marker is sent once
			// per flag.
			updatedUser[i].SetNeedToUpdate(false);

			ArmyUserInfoClass userData = updatedUser[i].GetUserData();

			reqData.otherUsers[i] = new RequestArmyUserClearedStageInfoClass();
			reqData.otherUsers[i].userNo = userData.userNo;
			reqData.otherUsers[i].clearedStage = userData.clearedStageCount;
		}

		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestOtherStageUserClearStageUpdate, reqData.ToJson());
	}

	public void ChangeOtherUserList()
	{
		// Pauses both other-user timers until the reset reply sets initOtherStageUserList again.
		initOtherStageUserList = false;
		chageOtherUserListButton.isEnabled = false;
		sumTimeForUpdate = 0;
		sumTimeForStageCountUpdate = 0;
		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.RequestResetOtherStageUser);
	}

	/// <summary>
	/// The accumulator starts at time. With the default of 5, the next clear-count sync comes after
	/// 15 s instead of 20.
	/// </summary>
	public void SetSumTimeForStageCountUpdate(float time = 5)
	{
		sumTimeForStageCountUpdate = time;
	}

	public void SetTouchDelay(float delay = 5)
	{
		myArmy.SetTouchDelay(delay);
		for (int i=0; i < stageOtherUserList.Count; i++)
		{
			stageOtherUserList[i].SetTouchDelay(delay);
		}
	}

	public void OnResult(eServerAPIType apiType, eServerResult result, object data)
	{
		if (apiType == eServerAPIType.RequestOtherStageUser ||
			apiType == eServerAPIType.RequestResetOtherStageUser)
		{
			// The button is enabled again even when the request failed, but the data and markers
			// change only on success.
			chageOtherUserListButton.isEnabled = true;

			if (result == eServerResult.Success)
			{
				otherUserData = (ArmyUserDataClass)data;

				UpdateResetTimeInfo();
				UpdateStageUser(otherUserData.armyUserList);
				initOtherStageUserList = true;
			}
		}
		else if(apiType == eServerAPIType.RequestOtherStageUserUpdate)
		{
			if(result == eServerResult.Success)
			{
				ArmyUserUpdateDataClass updateData = (ArmyUserUpdateDataClass)data;

				for (int i=0; i<stageOtherUserList.Count; i++)
				{
					MapArmy update = stageOtherUserList[i];
					// Matches by userNo. Markers missing from the reply keep their stage, and all
					// markers are then re-sorted and given new ranks starting from 1.
					for (int j=0; j<updateData.armyUserList.Length; j++)
					{
						ArmyUserUpdateInfoClass updateInfo = updateData.armyUserList[j];
						if(update.GetUserNo() == updateInfo.userNo)
						{
							update.UpdateStage(updateInfo.stage);
							break;
						}
					}
				}

				stageOtherUserList.Sort((a, b) => a.GetUserData().stage.CompareTo(b.GetUserData().stage));

				for (int i=0; i<stageOtherUserList.Count; i++)
				{
					MapArmy update = stageOtherUserList[i];
					update.UpdatePos(i+1, update.GetUserData().stage, true);
				}
			}

			// Reset whatever the result, so a failed update is retried after another 10 s.
			sumTimeForUpdate = 0;
		}
	}

	public List<ArmyUserInfoClass> GetBattleFriendList()
	{
		return friendList;
	}

	public static int GetMapPerUnit(int mapIndex)
	{
		// Map index 1 returns 6, and every other index returns 4.
		if (mapIndex == 1)
			return 6;

		return 4;
	}
}
