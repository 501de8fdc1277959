/*
 * Builds the world-map pathfinding grid from text resources and records where dungeons, NPCs and
 * objects stand. A coroutine reads each map's walkability, dungeon, NPC and object layouts and
 * creates a Node per cell with local and world positions. It then hands the dungeon and NPC
 * positions to the user data. Callers wait for FinishInit before querying nodes or finding the
 * nearest walkable node. World positions come from moving this manager's own transform, so it is
 * put back at its local origin afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class WorldMapObjectPosInfo {
    public int mapIndex = 0;
    public int level = 0;
    public Vector3 pos = Vector3.zero;
}

public class NodeManager : SingletonMono<NodeManager> {
    public Camera uiCamera = null;

    #region node
    /// <summary>
    /// Rows number height times mapCount and columns number width; each map fills its own block of
    /// height rows.
    /// </summary>
    private Node[,] nodes = null;
    private int width = 0;
    private int height = 0;

    private int mapCount = 0;
    #endregion

    List<Vector3> dungeonPosList = new List<Vector3>();
    List<Vector3> npcPosList = new List<Vector3>();
    public List<WorldMapObjectPosInfo> objectPosList = new List<WorldMapObjectPosInfo>();

    private GameObject pivotObject = null;

    #region Init
    public void Init(int width, int height, int mapCount, GameObject pivotObject) {
        this.width = width;
        this.height = height;
        this.mapCount = mapCount;
        this.pivotObject = pivotObject;

        StartCoroutine(coCreateNewNodes());
    }

    private bool inited = false;
    public bool FinishInit() {
        return inited;
    }

    private float progress = 0.0f;
    /// <summary>
    /// Files are read from the highest index down, and file i fills rows starting at
    /// (mapCount-1-i)*height. With mapCount 3 and height 10, file 2 fills rows 0 to 9 and file 0
    /// fills rows 20 to 29. Each text has one character per cell at y*width+x, and '1' marks the
    /// cell. Progress after each map is done/(mapCount+1), so three maps give 0.25, 0.5 and 0.75.
    /// </summary>
    IEnumerator coCreateNewNodes() {
        nodes = new Node[height * mapCount, width];

        int mapIndex = 0;

        for (int i = mapCount - 1; i >= 0; --i) {
            string mapFile = string.Format("WorldMap/map{0}", i);
            TextAsset testAsset = (TextAsset)Resources.Load(mapFile);
            string map = testAsset.text;

            string mapUnitFile = string.Format("WorldMapUnit/mapunit{0}", i);
            testAsset = (TextAsset)Resources.Load(mapUnitFile);
            string mapUnit = testAsset.text;

            string mapNPCFile = string.Format("WorldMapNPC/mapunit{0}", i);
            testAsset = (TextAsset)Resources.Load(mapNPCFile);
            string mapNPC = testAsset.text;

            string mapObjectFile = string.Format("WorldMapObject/mapobject{0}", i);
            testAsset = (TextAsset)Resources.Load(mapObjectFile);
            string mapObject = testAsset.text;


            int level = 0;

            for (int y = 0; y < height; ++y) {
                for (int x = 0; x < width; ++x) {
                    int findex1 = (mapCount - 1 - i) * height + y;
                    int findex2 = x;
                    nodes[findex1, findex2] = new Node();
                    // Both coordinate pairs hold the array row and column, not the layout's x and
                    // y.
                    nodes[findex1, findex2].nodeX = findex1;
                    nodes[findex1, findex2].nodeY = findex2;
                    nodes[findex1, findex2].x = findex1;
                    nodes[findex1, findex2].y = findex2;

                    Vector3 localPos = GetNodeLocalPos(i, x, y);
                    nodes[findex1, findex2].SetLocalPos(GetNodeLocalPos(i, x, y));
                    nodes[findex1, findex2].SetWorldPos(GetNodeWorldPos(i, x, y));

                    int index = y * width + x;

                    string isWalkable = map.Substring(index, 1);
                    if (isWalkable == "1")
                        nodes[findex1, findex2].isWalkable = true;

                    string isUnit = mapUnit.Substring(index, 1);
                    if (isUnit == "1") {
                        AddDungeonPos(GetNodeWorldPos(i, x, y));
                        ++level;
                    }

                    string isNPC = mapNPC.Substring(index, 1);
                    if (isNPC == "1") {
                        AddNPCPos(GetNodeWorldPos(i, x, y));
                        ++level;
                    }

                    string isObject = mapObject.Substring(index, 1);
                    if (isObject == "1") {
                        AddObjectPos(i, GetNodeWorldPos(i, x, y));
                        ++level;
                    }
                }
            }

            progress = (mapIndex + 1) / (mapCount + 1.0f);

            yield return null;

            ++mapIndex;
        }

        // GetNodeWorldPos moved this transform while computing positions, so it is reset here.
        transform.localPosition = Vector3.zero;
        UpdateUnit();
        inited = true;
    }

    void AddDungeonPos(Vector3 pos) {
        dungeonPosList.Add(pos);
    }

    void AddNPCPos(Vector3 pos) {
        npcPosList.Add(pos);
    }

    void AddObjectPos(int mapIndex, Vector3 pos) {
        // level is the count before adding, so objects are numbered 0, 1, 2 in discovery order,
        // starting from the highest file index.
        objectPosList.Add(new WorldMapObjectPosInfo() { mapIndex = mapIndex, level = objectPosList.Count, pos = pos });
    }
    #endregion

    #region UpdateUnit

    /// <summary>
    /// Positions were gathered from the highest file index down, so reversing puts the last one
    /// found first: finding A, B, C gives dungeon 0 position C. The dungeon list needs at least as
    /// many entries as positions found.
    /// </summary>
    void UpdateUnit() {
        dungeonPosList.Reverse();
        for (int i = 0; i < dungeonPosList.Count; ++i) {
            Vector3 pos = dungeonPosList[i];
            Singleton<DataManager>.Instance.userData.worldMapDungeonData.dungeonList[i].SetPos(pos);
        }
        npcPosList.Reverse();
        for (int i = 0; i < npcPosList.Count; ++i) {
            Vector3 pos = npcPosList[i];
            Singleton<DataManager>.Instance.userData.worldMapNPCData.SetPos(i, pos);
        }
    }
    #endregion

    public float GetProgress() {
        // Scaled into 0 to 0.1.
        return progress * 0.1f;
    }

    #region NodesReset
    public void NodesReset() {
        for (int i = 0; i < (mapCount); ++i) {
            for (int y = 0; y < height; ++y) {
                for (int x = 0; x < width; ++x) {
                    int index = (i) * height + y;

                    nodes[index, x].Reset();
                }
            }
        }
    }
    #endregion
    #region node getter
    public Node[,] GetNodes() {
        return nodes;
    }
    #endregion
    #region position utility
    public Vector3 GetBaseLocalPos() {
        return pivotObject.transform.localPosition;
    }

    /// <summary>
    /// Cells are 4 units apart, and each map spans height*4 units upward with row 0 at its top.
    /// With height 10, map 0 row 0 sits 40 above the base and row 9 sits 4 above. Map 1 row 0 sits
    /// at 80.
    /// </summary>
    public Vector3 GetNodeLocalPos(int mapIndex, int x, int y) {
        Vector3 result = Vector3.zero;
        result = new Vector3(GetBaseLocalPos().x + x * 4, GetBaseLocalPos().y + (height * 4 * (mapIndex + 1) - y * 4));
        return result;
    }

    /// <summary>
    /// Uses the same layout but moves this object to that local position and reads its world
    /// position. The result therefore depends on the parent's transform, and the manager is left
    /// displaced.
    /// </summary>
    public Vector3 GetNodeWorldPos(int mapIndex, int x, int y) {
        Vector3 result = Vector3.zero;
        result = new Vector3(GetBaseLocalPos().x + x * 4, GetBaseLocalPos().y + (height * 4 * (mapIndex + 1) - y * 4));
        transform.localPosition = result;

        return transform.position;
    }

    /// <summary>
    /// Linear scan over walkable nodes. Because the search starts at 9999, it returns null when no
    /// walkable node lies closer than that.
    /// </summary>
    public Node GetNearestNode(Vector3 worldPos) {
        float distance = 9999;
        Node curNode = null;

        for (int i = 0; i < mapCount; ++i) {
            for (int y = 0; y < height; ++y) {
                for (int x = 0; x < width; ++x) {
                    int findex1 = i * height + y;
                    int findex2 = x;
                    Node node = nodes[findex1, findex2];
                    if (!node.isWalkable)
                        continue;

                    float dist = Vector3.Distance(worldPos, node.GetWorldPos());
                    if (dist < distance) {
                        distance = dist;
                        curNode = node;
                    }
                }
            }
        }
        return curNode;
    }

    public Node GetNearestNodeInLocal(Vector3 localPos) {
        float distance = 9999;
        Node curNode = null;

        for (int i = 0; i < mapCount; ++i) {
            for (int y = 0; y < height; ++y) {
                for (int x = 0; x < width; ++x) {
                    int findex1 = i * height + y;
                    int findex2 = x;
                    Node node = nodes[findex1, findex2];
                    if (!node.isWalkable)
                        continue;

                    float dist = Vector3.Distance(localPos, node.GetLocalPos());
                    if (dist < distance) {
                        distance = dist;
                        curNode = node;
                    }
                }
            }
        }
        return curNode;
    }

    /// <summary>
    /// mapIndex selects a row block, which holds text file mapCount-1-mapIndex. Positions convert
    /// to Vector2, so depth is ignored in the distance.
    /// </summary>
    public Node GetNearestNode(int mapIndex, Vector3 worldPos) {
        float distance = 9999;
        Node curNode = null;

        for (int y = 0; y < height; ++y) {
            for (int x = 0; x < width; ++x) {
                int findex1 = mapIndex * height + y;
                int findex2 = x;
                Node node = nodes[findex1, findex2];
                if (!node.isWalkable)
                    continue;

                float dist = Vector2.Distance(worldPos, node.GetWorldPos());
                if (dist < distance) {
                    distance = dist;
                    curNode = node;
                }
            }
        }
        return curNode;
    }
    #endregion
}
