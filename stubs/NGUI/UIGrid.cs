// Stand-in for NGUI's UIGrid: Reposition places the active children in cells of cellWidth x cellHeight, in child order.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public Transform GetChild(int index)
    {
        return transform.GetChild(index);
    }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int place = maxPerLine > 0 ? i % maxPerLine : i;
            Vector3 pos = list[i].localPosition;
            if (arrangement == Arrangement.Horizontal)
            {
                pos.x = place * cellWidth;
                pos.y = -line * cellHeight;
            }
            else
            {
                pos.x = line * cellWidth;
                pos.y = -place * cellHeight;
            }
            list[i].localPosition = pos;
        }
    }
}
