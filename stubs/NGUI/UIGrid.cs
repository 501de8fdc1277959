// Stand-in for NGUI's UIGrid: Reposition places the active children in a row, cellWidth apart, in child order (cellHeight is held).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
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
            Vector3 pos = list[i].localPosition;
            pos.x = i * cellWidth;
            pos.y = 0f;
            list[i].localPosition = pos;
        }
    }
}
