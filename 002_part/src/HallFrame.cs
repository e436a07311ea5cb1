using System.Collections.Generic;

/// <summary>
/// The hall: opens the sub frames over itself, with a back stack, and shows the activity hint.
/// </summary>
class HallFrame : BaseFrame
{
    private UIData _curData;
    private Stack<UIData> _backStack = new Stack<UIData>();

    public HallFrame() : base(FrameID.HALL_FRAME, "HallFrame")
    {
    }

    private HallFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<HallFrameNGUI>() : null; }
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshHintActivityEnable();
    }

    /// <summary>
    /// Shows the activity hint while an activity hint is queued.
    /// </summary>
    public void RefreshHintActivityEnable()
    {
        if (Script)
        {
            NGUITools.SetActive(Script.HintActivityObj, App.HintManager.ContainsThisTypeHint(HintType.Activity));
        }
    }

    /// <summary>
    /// Opens the frame the data names in place of the open sub frame; unless going back, the
    /// open one is kept for ClickBack.
    /// </summary>
    public static void ActiveFrame(UIData data, bool isBack)
    {
        HallFrame hall = (HallFrame)App.UI.GetFrame(FrameID.HALL_FRAME);
        if (data == null)
        {
            return;
        }
        if (hall._curData != null)
        {
            App.UI.DeActive(hall._curData.ID);
            if (!isBack)
            {
                hall._backStack.Push(hall._curData);
            }
        }
        hall._curData = data;
        App.UI.Active(data.ID, data);
    }

    /// <summary>
    /// Closes the open sub frame and reopens the one before it, if any.
    /// </summary>
    public static void ClickBack()
    {
        HallFrame hall = (HallFrame)App.UI.GetFrame(FrameID.HALL_FRAME);
        if (hall._curData != null)
        {
            App.UI.DeActive(hall._curData.ID);
            hall._curData = null;
        }
        if (hall._backStack.Count > 0)
        {
            ActiveFrame(hall._backStack.Pop(), true);
        }
    }

    /// <summary>
    /// Closes the open sub frame and forgets the back stack, as when leaving the hall.
    /// </summary>
    public static void CloseSubFrame()
    {
        ((HallFrame)App.UI.GetFrame(FrameID.HALL_FRAME))._backStack.Clear();
        ClickBack();
    }
}
