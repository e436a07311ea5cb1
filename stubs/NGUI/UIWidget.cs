// Replaces NGUI's UIWidget, UILabel, UISprite and UITexture classes for this project.
using UnityEngine;

/// <summary>Base of the drawn UI elements; holds their tint.</summary>
public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

/// <summary>A text element.</summary>
public class UILabel : UIWidget
{
    public string text = "";
}

/// <summary>An image element picked from an atlas by name.</summary>
public class UISprite : UIWidget
{
    public string spriteName;

    /// <summary>Snaps the local x/y position to whole units (there is no atlas to size from).</summary>
    public void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
    }
}

/// <summary>An image element drawn with its own material.</summary>
public class UITexture : UIWidget
{
    public Material material;
}
