using UnityEngine;

/// <summary>
/// View of the task list with its item and reward templates; TaskFrame fills it.
/// </summary>
class TaskFrameNGUI : MonoBehaviour
{
    public GameObject MainObj;
    public UIEventListener BackBtnListener;
    public UILabel LabTitleLabel;
    public UIDraggablePanel DragabelPanel;
    public UIGrid GridGrid;
    public UIEventListener TaskComListener;
    public GameObject ExpObj;
    public GameObject CoinObj;
    public GameObject ItemObj;
}
