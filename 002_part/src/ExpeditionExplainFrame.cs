/// <summary>
/// Shows configured explanatory text in a frame that closes through its back button and plays a
/// scale animation when opened and closed.
/// </summary>
internal class ExpeditionExplainFrame : BaseFrame {
    public ExpeditionExplainFrame() : base(FrameID.EXPEDITON_EXPLAIN_FRAME, "ExpeditionExplainFrame") {
    }
    private ExpeditionExplainFrameNGUI Script {
        get {
            return FrameObj ? FrameObj.GetComponent<ExpeditionExplainFrameNGUI>() : null;
        }
    }
    public override void Init() {
        if (Script) {
            Script.BtnBackListener.onClick = delegate {
                App.UI.DeActive(FrameID.EXPEDITON_EXPLAIN_FRAME);
            };
            // Escaped "\n" sequences in the configured text become real line breaks, and a missing
            // entry leaves the label empty.
            Script.ContentLabel.text = TextConfig.dic.ContainsKey(604) ? TextConfig.dic[604].value.Replace("\\n", "\n") : string.Empty;
        }
        base.Init();
    }
    public override void Active() {
        base.Active();
        ScaleObj(Script ? Script.gameObject : null, true, delegate {
            _disableViewports = true;
        });
    }
    public override void DeActive() {
        // base.DeActive runs only in the animation's completion callback, so the frame closes
        // after it scales out.
        ScaleObj(Script ? Script.gameObject : null, false, delegate {
            base.DeActive();
        });
    }
}
