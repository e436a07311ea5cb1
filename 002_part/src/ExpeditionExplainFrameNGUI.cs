using UnityEngine;

/// <summary>
/// View of the expedition explanation popup; ExpeditionExplainFrame fills it.
/// </summary>
class ExpeditionExplainFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;
    public UILabel ContentLabel;
}
