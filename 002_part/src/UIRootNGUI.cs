using UnityEngine;

/// <summary>
/// View of the UI root: holds the hero icon template the frames copy.
/// </summary>
class UIRootNGUI : MonoBehaviour
{
    public HeroIconScript HeroIconTmp;
}
