// Replaces NGUI's UIPanel, UIDraggablePanel, UIDragPanelContents and UIViewport classes for this project.
using UnityEngine;

/// <summary>A clipping area for the widgets below it.</summary>
public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}

/// <summary>A scrollable panel; only returning to its start position is modelled.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    private Vector3 m_startPosition;

    private void Awake()
    {
        m_startPosition = transform.localPosition;
    }

    public void ResetPosition()
    {
        transform.localPosition = m_startPosition;
    }
}

/// <summary>Marks an object whose drags scroll the given panel.</summary>
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}

/// <summary>Marks a camera viewport; it has no behaviour here.</summary>
public class UIViewport : MonoBehaviour
{
}
