using UnityEngine;

/// <summary>
/// View of one item icon; ItemProp fills it.
/// </summary>
class ItemIconScript : MonoBehaviour
{
    public UISprite IconSprite;
    public UILabel NameLabel;
}
