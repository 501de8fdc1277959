/*
 * Spawns one world-map object per entry in the node manager's position list and ticks each of them
 * every frame once both the game and this manager are initialised. Every 60 frames it queues
 * objects whose stack is full and not yet requested for collection. When the game reports an idle
 * worker NPC, it tells the object at the head of that queue to move. Init must run first; it
 * clears the container and schedules spawning 0.1 seconds later.
 */
using Server20;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class WorldMapObjectManaer : SingletonMono_Destroyable<WorldMapObjectManaer>
{
    public GameObject objectContainer;

    private List<WorldMapObjectItem> worldMapObjectItem = new List<WorldMapObjectItem>();

    private bool inited;
    /// <summary>
    /// Holds full objects in first-in, first-out order. An object flagged as requested is not
    /// enqueued again while that flag stays set.
    /// </summary>
    private Queue<WorldMapObjectItem> moveStack = new Queue<WorldMapObjectItem>();

    public void Init()
    {
        inited = true;
        Util.DestroyChild(objectContainer, true);
        // AddItem is invoked by its name as a string, so renaming the method stops objects from
        // spawning.
        Invoke("AddItem", 0.1f);
    }

    private void Update()
    {
        if (!GameManager.inited)
        {
            return;
        }
        if (!inited)
        {
            return;
        }
        for (int i = 0; i < worldMapObjectItem.Count; i++)
        {
            WorldMapObjectItem worldMapObject = worldMapObjectItem[i];
            worldMapObject.BattleUpdate();
        }
        CheckStackFull();
        RequestMove();
    }

    void RequestMove()
    {
        if (Time.frameCount % 60 != 0)
        {
            return;
        }
        if(moveStack.Count == 0)
        {
            return;
        }

        // Peek rather than Dequeue keeps the head waiting in place until a worker is idle, so
        // queue order is preserved.
        WorldMapObjectItem worldMapObject = moveStack.Peek();
        Npc npc = SingletonMono_Destroyable<WorldMap>.Instance.GetIdleNpc(eNPCID.Worker);
        if (npc != null)
        {
            moveStack.Dequeue();
            worldMapObject.RequestMove();
        }
    }

    void CheckStackFull()
    {
        if (Time.frameCount % 60 != 0)
        {
            return;
        }
        for(int i=0; i<worldMapObjectItem.Count; i++)
        {
            WorldMapObjectItem worldMapObject = worldMapObjectItem[i];
            if (worldMapObject.IsMaxStack() && !worldMapObject.IsRequestedCollecting())
            {
                worldMapObject.SetRequestCollecting(true);
                moveStack.Enqueue(worldMapObject);
            }
        }
    }

    void AddItem()
    {
        List<WorldMapObjectPosInfo> objectPosList = SingletonMono<NodeManager>.Instance.objectPosList;
        for (int i=0; i< objectPosList.Count; i++)
        {
            GameObject ob = Util.CreateGameObject(eGamePrefabType.UI, "WorldMapObjectItem");
            ob.transform.SetParent(objectContainer.transform);
            ob.transform.localScale = new Vector3(1, 1, 1);
            ob.transform.localPosition = Vector3.zero;
            ob.transform.position = objectPosList[i].pos;
            WorldMapObjectItem worldMapObject = ob.GetComponent<WorldMapObjectItem>();
            // The loop index becomes the object type, so list order decides types: entry 0 gets
            // the type whose value is 0.
            worldMapObject.Init((eWorldMapObjectType)i, objectPosList[i].mapIndex, objectPosList[i].level);
            worldMapObjectItem.Add(worldMapObject);
        }
    }

    public WorldMapObjectItem GetObjectItem(eWorldMapObjectType objectType, int mapIndex)
    {
        for (int i = 0; i < worldMapObjectItem.Count; i++)
        {
            WorldMapObjectItem worldMapObject = worldMapObjectItem[i];
            if(worldMapObject.GetObjectType() != objectType)
            {
                continue;
            }
            if(worldMapObject.GetMapIndex() != mapIndex)
            {
                continue;
            }
            // The first match wins, so a later item with the same type and map index is never
            // returned.
            return worldMapObject;
        }
        return null;
    }

    public Vector3 GetPos(eWorldMapObjectType objectType, int mapIndex)
    {
        // GetObjectItem returns null for an unknown pair, so this call and SetEmpty then throw a
        // NullReferenceException.
        return GetObjectItem(objectType, mapIndex).GetPos();
    }

    public void SetEmpty(eWorldMapObjectType objectType, int mapIndex)
    {
        GetObjectItem(objectType, mapIndex).SetEmpty();
    }
}
