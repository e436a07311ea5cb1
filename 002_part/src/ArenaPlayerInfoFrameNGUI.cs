using UnityEngine;

/// <summary>
/// View of the arena opponent info popup; ArenaPlayerInfoFrame fills it.
/// </summary>
class ArenaPlayerInfoFrameNGUI : MonoBehaviour
{
    public UIEventListener ClickPanListener;
    public UILabel LabNameLabel;
    public UILabel LabLvLabel;
    public UILabel RankNumLabel;
    public UILabel WinCountLabel;
    public UIGrid HeroGridGrid;
    public UILabel ComBatCountLabel;
    public UITexture PlayerIconTexture;
}
