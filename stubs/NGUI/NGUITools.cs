// Replaces NGUI's NGUITools class for this project.
using UnityEngine;

/// <summary>Null-safe helpers for activating and destroying objects.</summary>
public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        UnityEngine.Object.Destroy(obj);
    }
}
