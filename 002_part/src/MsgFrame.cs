/*
 * Shows one message with an OK button. ActiveOK stores the text and callback on the frame
 * UIManager made, then activates it, and activation runs Refresh, which writes the text into the
 * label. Init, run at the end of Create, wires the button.
 */
using UnityEngine;

/// <summary>
/// Message box with an OK button.
/// </summary>
class MsgFrame : BaseFrame
{
    private string _msg = string.Empty;
    private UIEventListener.VoidDelegate _onOK;

    public MsgFrame() : base(FrameID.MSG_FRAME, "MsgFrame")
    {
    }

    private MsgFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<MsgFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnOKListener.onClick = delegate(GameObject go)
            {
                // Closing before the callback means a callback that opens another message through
                // ActiveOK does not have it closed straight after.
                App.UI.DeActive(ID);
                if (_onOK != null)
                {
                    _onOK(go);
                }
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.MsgLabel.text = _msg;
        }
    }

    /// <summary>
    /// Shows the text; OK closes the box and then calls back.
    /// </summary>
    public static void ActiveOK(string msg, UIEventListener.VoidDelegate onOK)
    {
        MsgFrame frame = (MsgFrame)App.UI.GetFrame(FrameID.MSG_FRAME);
        // Set before Active, because Active runs Refresh, which reads _msg.
        frame._msg = msg;
        frame._onOK = onOK;
        App.UI.Active(FrameID.MSG_FRAME);
        Debug.Log("Message: " + msg);
    }
}
