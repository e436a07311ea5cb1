using UnityEngine;

/// <summary>
/// View of the arena battle report list; ArenaReport fills it.
/// </summary>
class ArenaReportNGUI : MonoBehaviour
{
    public GameObject RankItemObj;
    public UIGrid ReportItemContainerGrid;
    public UIEventListener BtnBackListener;
}
