using UnityEngine;

/// <summary>
/// View of the arena top ranking list; ArenaRank fills it.
/// </summary>
class ArenaRankNGUI : MonoBehaviour
{
    public GameObject RankItemObj;
    public UIGrid RankItemContainerGrid;
    public UIEventListener BtnBackListener;
}
