/*
 * Finds a path across NodeManager's node grid by repeatedly expanding the open node with the
 * lowest F from a min-heap. The F formula and the heuristic are fixed at construction. Search
 * state (G, H, F, parent, opened and closed flags) is written onto the grid's shared Node objects.
 * Each node that gets written to is recorded so that it can be reset once the search ends, whether
 * or not a path was found. Straight steps cost 10 and diagonal steps cost 14. The result runs from
 * start to goal, or is empty when either end is null or nothing reaches the goal.
 */
using UnityEngine;
using System.Collections.Generic;

// 월드맵 노드(NodeManager) 위의 길 찾기.
// 걸을 수 없는 노드는 피하고, 8방향으로 움직이되 막힌 모서리는 가로지르지 않는다.
// 결과는 시작 노드부터 목표 노드까지의 목록. 길이 없으면 빈 목록.
public class AStar
{
    #region [Enum]
    public enum eAStarType
    {
        AStar,              // F = G + H
        BestFirstSearch,    // F = H (목표에 가까워 보이는 쪽부터)
        Dijkstra,           // F = G
    }

    public enum eHeuristicType
    {
        Manhatan,
        Euclidean,
        Diagonal,
    }
    #endregion

    #region [Const]
    private const int STRAIGHT_COST = 10;
    /// <summary>
    /// 14 is close to 10 × √2, so diagonal moves are priced fairly while all costs stay integers.
    /// </summary>
    private const int DIAGONAL_COST = 14;

    // 앞의 4개는 상하좌우, 뒤의 4개는 대각선
    private static readonly int[] dirX = { -1, 1, 0, 0, -1, -1, 1, 1 };
    /// <summary>
    /// An index d below 4 is a straight step and 4 or above is a diagonal; FindPath relies on this
    /// split when choosing the cost and the corner check.
    /// </summary>
    private static readonly int[] dirY = { 0, 0, -1, 1, -1, 1, -1, 1 };
    #endregion

    #region [Variable]
    private eAStarType aStarType;
    private eHeuristicType heuristicType;

    /// <summary>
    /// Only these nodes are reset afterwards, not the whole grid.
    /// </summary>
    private List<Node> touchedList = new List<Node>();
    private OpenList openList = new OpenList();
    #endregion

    public AStar(eAStarType aStarType, eHeuristicType heuristicType)
    {
        this.aStarType = aStarType;
        this.heuristicType = heuristicType;
    }

    #region [FindPath]
    public List<Node> FindPath(Node start, Node goal)
    {
        List<Node> path = new List<Node>();

        // The cast to object forces a plain reference null check, skipping any == overload Node
        // may have.
        if ((object)start == null || (object)goal == null)
        {
            return path;
        }

        Node[,] nodes = SingletonMono<NodeManager>.Instance.GetNodes();
        int rowCount = nodes.GetLength(0);
        int colCount = nodes.GetLength(1);

        // The arguments are replaced with the grid's own instances at the same coordinates.
        // Neighbours come from the grid, so the cur == goal reference test can only match that
        // instance.
        start = nodes[start.nodeX, start.nodeY];
        goal = nodes[goal.nodeX, goal.nodeY];

        touchedList.Clear();
        openList.Clear();

        start.G = 0;
        start.H = GetHeuristic(start, goal);
        start.F = GetF(start);
        start.isOpened = true;
        touchedList.Add(start);
        openList.Push(start);

        Node found = null;

        while (openList.Count > 0)
        {
            Node cur = openList.Pop();
            // A node can sit in the heap several times after its G improves. The cheapest copy
            // pops first and closes it, and later copies are skipped here.
            if (cur.isClosed)
            {
                continue;
            }
            cur.isClosed = true;

            // The goal is tested when it is popped, not when it is first reached, so a cheaper
            // route found in between can still replace its parent.
            if (cur == goal)
            {
                found = cur;
                break;
            }

            for (int d = 0; d < dirX.Length; d++)
            {
                int x = cur.nodeX + dirX[d];
                int y = cur.nodeY + dirY[d];

                // The grid is indexed [nodeX, nodeY], so dimension 0 bounds x and dimension 1
                // bounds y.
                if (x < 0 || x >= rowCount || y < 0 || y >= colCount)
                {
                    continue;
                }

                Node next = nodes[x, y];
                if (next == null || !next.isWalkable || next.isClosed)
                {
                    continue;
                }

                int cost = STRAIGHT_COST;
                if (d >= 4)
                {
                    // 대각선은 양옆이 모두 열려 있을 때만
                    if (nodes[x, cur.nodeY] == null || !nodes[x, cur.nodeY].isWalkable || nodes[cur.nodeX, y] == null || !nodes[cur.nodeX, y].isWalkable)
                    {
                        continue;
                    }
                    cost = DIAGONAL_COST;
                }

                int g = cur.G + cost;

                // On first touch the heuristic is computed once and the node is recorded for
                // reset. A later, cheaper route only updates G, F and parent.
                if (!next.isOpened)
                {
                    next.isOpened = true;
                    next.H = GetHeuristic(next, goal);
                    touchedList.Add(next);
                }
                else if (g >= next.G)
                {
                    // Equal cost keeps the parent found earlier.
                    continue;
                }

                next.parent = cur;
                next.G = g;
                next.F = GetF(next);
                // The node is pushed again rather than updated in place; its older, worse entry is
                // dropped when popped because the node is already closed.
                openList.Push(next);
            }
        }

        if (found != null)
        {
            // Follows parent links from the goal and then reverses them, so the list starts at
            // start and ends at goal.
            for (Node node = found; node != null; node = node.parent)
            {
                path.Add(node);
            }
            path.Reverse();
        }

        // 다음 길 찾기를 위해 건드린 노드만 되돌린다.
        for (int i = 0; i < touchedList.Count; i++)
        {
            touchedList[i].Reset();
        }
        touchedList.Clear();
        openList.Clear();

        return path;
    }
    #endregion

    #region [Cost]
    private float GetHeuristic(Node node, Node goal)
    {
        int dx = Mathf.Abs(node.nodeX - goal.nodeX);
        int dy = Mathf.Abs(node.nodeY - goal.nodeY);

        // With dx=3 and dy=1: Manhattan gives 40, Euclidean about 31.6, and Diagonal gives 10·4 +
        // (14−20)·1 = 34, the exact cost of one diagonal plus two straight steps.
        switch (heuristicType)
        {
            case eHeuristicType.Euclidean:
                return Mathf.Sqrt(dx * dx + dy * dy) * STRAIGHT_COST;

            case eHeuristicType.Diagonal:
                return STRAIGHT_COST * (dx + dy) + (DIAGONAL_COST - 2 * STRAIGHT_COST) * Mathf.Min(dx, dy);

            default:
                return STRAIGHT_COST * (dx + dy);
        }
    }

    /// <summary>
    /// H is rounded so that the heap compares integer F values; the float H is still used
    /// separately to break ties.
    /// </summary>
    private int GetF(Node node)
    {
        switch (aStarType)
        {
            case eAStarType.BestFirstSearch:
                return Mathf.RoundToInt(node.H);

            case eAStarType.Dijkstra:
                return node.G;

            default:
                return node.G + Mathf.RoundToInt(node.H);
        }
    }
    #endregion

    #region [OpenList]
    // F가 작은 노드부터 (같으면 H가 작은 것, 그것도 같으면 먼저 넣은 것) 꺼내는 힙.
    // 값이 좋아진 노드는 다시 넣고, 이미 닫힌 노드는 꺼낼 때 버린다.
    private class OpenList
    {
        /// <summary>
        /// F and H are copied at push time, so later changes to a node never reorder entries
        /// already in the heap.
        /// </summary>
        private struct Entry
        {
            public Node node;
            public int F;
            public float H;
            public int order;
        }

        private List<Entry> heap = new List<Entry>();
        private int order = 0;

        public int Count
        {
            get { return heap.Count; }
        }

        public void Clear()
        {
            heap.Clear();
            // Resetting the counter makes insertion order count from zero again for each search.
            order = 0;
        }

        public void Push(Node node)
        {
            heap.Add(new Entry() { node = node, F = node.F, H = node.H, order = order++ });

            int i = heap.Count - 1;
            while (i > 0)
            {
                // Sift up: the parent of index i is (i−1)/2, e.g. 5 → 2 → 0.
                int p = (i - 1) / 2;
                if (!Less(heap[i], heap[p]))
                {
                    break;
                }
                Swap(i, p);
                i = p;
            }
        }

        public Node Pop()
        {
            // The heap must not be empty here; FindPath calls Pop only after checking Count.
            Node top = heap[0].node;

            int last = heap.Count - 1;
            // The last entry moves to the root and sinks. With a single entry it is simply
            // removed, and the loop below exits at once.
            heap[0] = heap[last];
            heap.RemoveAt(last);

            int i = 0;
            while (true)
            {
                // The children of i are 2i+1 and 2i+2; the moved entry swaps with the smaller
                // child until neither child beats it.
                int l = i * 2 + 1;
                int r = l + 1;
                int m = i;
                if (l < heap.Count && Less(heap[l], heap[m]))
                {
                    m = l;
                }
                if (r < heap.Count && Less(heap[r], heap[m]))
                {
                    m = r;
                }
                if (m == i)
                {
                    break;
                }
                Swap(i, m);
                i = m;
            }

            return top;
        }

        private static bool Less(Entry a, Entry b)
        {
            if (a.F != b.F)
            {
                return a.F < b.F;
            }
            if (a.H != b.H)
            {
                return a.H < b.H;
            }
            return a.order < b.order;
        }

        private void Swap(int a, int b)
        {
            Entry temp = heap[a];
            heap[a] = heap[b];
            heap[b] = temp;
        }
    }
    #endregion
}
