// Replaces NGUI's UIGrid class for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Lays its children out in cells, row by row or column by column.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    /// <summary>
    /// Only repositionNow triggers a layout in this stub, whereas NGUI's UIGrid also lays its
    /// children out once in Start.
    /// </summary>
    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                items.Add(child);
            }
        }
        if (sorted)
        {
            items = items.OrderBy(t => t.gameObject.name, StringComparer.Ordinal).ToList();
        }
        for (int i = 0; i < items.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            float z = items[i].localPosition.z;
            items[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(along * cellWidth, -across * cellHeight, z)
                : new Vector3(across * cellWidth, -along * cellHeight, z);
        }
    }
}
