// Stand-in for NGUI's UIGrid: Reposition lays its active children out in one row of cells, in name order when sorted.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool sorted = false;

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t && NGUITools.GetActive(t.gameObject)) list.Add(t);
        }
        if (sorted) list.Sort(SortByName);

        int x = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * x++, 0f, depth);
        }
    }
}
