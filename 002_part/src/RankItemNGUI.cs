using UnityEngine;

/// <summary>
/// View of one row in the arena ranking list.
/// </summary>
class RankItemNGUI : MonoBehaviour
{
    public UILabel LabRank;
    public UISprite RankBG;
    public UILabel LabLvLabel;
    public UILabel LabNameLabel;
    public UISprite BG0;
    public UISprite BG1;
    public UIEventListener itemListener;
}
