using System.Collections.Generic;

/// <summary>
/// The hall: opens the sub frames over itself, with a back stack, and shows the activity hint.
/// </summary>
class HallFrame : BaseFrame
{
    private static UIData s_curData;
    private static Stack<UIData> s_backStack = new Stack<UIData>();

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
        if (data == null)
        {
            return;
        }
        if (s_curData != null)
        {
            App.UI.DeActive(s_curData.ID);
            if (!isBack)
            {
                s_backStack.Push(s_curData);
            }
        }
        s_curData = data;
        App.UI.Active(data.ID, data);
    }

    /// <summary>
    /// Closes the open sub frame and reopens the one before it, if any.
    /// </summary>
    public static void ClickBack()
    {
        if (s_curData != null)
        {
            App.UI.DeActive(s_curData.ID);
            s_curData = null;
        }
        if (s_backStack.Count > 0)
        {
            ActiveFrame(s_backStack.Pop(), true);
        }
    }

    /// <summary>
    /// Closes the open sub frame and forgets the back stack, as when leaving the hall.
    /// </summary>
    public static void CloseSubFrame()
    {
        s_backStack.Clear();
        ClickBack();
    }
}
