using UnityEngine;

/// <summary>
/// View of one hero icon: the template under the UI root and every copy of it. UnitProp fills it.
/// </summary>
class HeroIconScript : MonoBehaviour
{
    public UIEventListener Listener;
    /// <summary>
    /// Background texture whose material carries the mask texture the player icons reuse.
    /// </summary>
    public UITexture BGEx;
    public UISprite IconSprite;
    public UISprite GradeSprite;
    public UILabel LevelLabel;
    public UILabel StarLabel;
    public UILabel HpLabel;
    public GameObject SelectObj;
}
