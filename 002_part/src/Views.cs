using UnityEngine;

/// <summary>
/// View of the login frame.
/// </summary>
class LoginFrameNGUI : MonoBehaviour
{
    public UILabel ServerNameLabel;
}

/// <summary>
/// View of the hall frame.
/// </summary>
class HallFrameNGUI : MonoBehaviour
{
    public GameObject HintActivityObj;
}

/// <summary>
/// View of the message box.
/// </summary>
class MsgFrameNGUI : MonoBehaviour
{
    public UILabel MsgLabel;
    public UIEventListener BtnOKListener;
}
