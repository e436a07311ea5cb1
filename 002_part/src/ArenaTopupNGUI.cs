using UnityEngine;

/// <summary>
/// View of the arena rank-gain popup; ArenaTopup fills it.
/// </summary>
class ArenaTopupNGUI : MonoBehaviour
{
    public UIEventListener BtnCloseListener;
    public UILabel BonusCountLabel;
    public UILabel RankOldLabel;
    public UILabel RankNowLabel;
    public UILabel TopUpLabel;
}
