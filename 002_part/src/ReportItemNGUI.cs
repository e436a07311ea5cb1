using UnityEngine;

/// <summary>
/// View of one row in the arena battle report list.
/// </summary>
class ReportItemNGUI : MonoBehaviour
{
    public UILabel LabLvLabel;
    public UILabel LabNameLabel;
    public UILabel LabTimeLabel;
    public UISprite WinSprite;
    public UISprite LoseSprite;
    public UISprite UpSprite;
    public UISprite DwonSprite;
    public UILabel RankCounLabel;
    public UITexture PlayerIconTexture;
    public UIEventListener BtnPlayListener;
}
