/// <summary>
/// Popup for an arena rank improvement, showing the old rank, the new rank, their difference and a
/// bonus count. RefreshData stores the values and marks them pending. TryActive opens the frame
/// only when data is pending and clears the mark first, so each RefreshData leads to at most one
/// popup. Opening and closing scale the panel that holds the rank-change label.
/// </summary>
internal class ArenaTopup : BaseFrame
{
    /// <summary>
    /// True from RefreshData until the next TryActive that finds the frame.
    /// </summary>
    private bool _isRefreshed = false;

    private int _oldRank;
    private int _newRank;
    private int _bonus;

    public ArenaTopup()
        : base(FrameID.ARENA_TOPUP, "ArenaTopup")
    {
    }

    private ArenaTopupNGUI Script
    {
        get 
        {
            return FrameObj ? FrameObj.GetComponent<ArenaTopupNGUI>() : null;
        }
    }

    public override void Init()
    {
        base.Init();
        if (Script)
        {
            Script.BtnCloseListener.onClick = delegate
            {
                App.UI.DeActive(ID);
            };
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.BonusCountLabel.text = _bonus.ToString();
            Script.RankOldLabel.text = _oldRank.ToString();
            Script.RankNowLabel.text = _newRank.ToString();
            // The difference is old minus new, so moving from rank 20 to rank 8 shows 12.
            Script.TopUpLabel.text = "（     " + (_oldRank - _newRank) + "）";            
        }
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.TopUpLabel.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        // The base deactivation waits for the shrink animation to finish.
        ScaleObj(Script ? Script.TopUpLabel.transform.parent.gameObject : null, false, delegate
        {
            base.DeActive();            
        });
    }

    #region 静态方法
    public static void RefreshData(int oldRank, int newRank, int bonus)
    {
        ArenaTopup topupFrame = App.UI.GetFrame(FrameID.ARENA_TOPUP) as ArenaTopup;
        if (topupFrame != null)
        {
            //先设置好数据
            topupFrame._bonus = bonus;
            topupFrame._newRank = newRank;
            topupFrame._oldRank = oldRank;
            topupFrame._isRefreshed = true;
        }
    }

    public static void TryActive()
    {
        ArenaTopup topupFrame = App.UI.GetFrame(FrameID.ARENA_TOPUP) as ArenaTopup;
        if (topupFrame != null)
        {
            if (!topupFrame._isRefreshed)
            {
                return;
            }
            topupFrame._isRefreshed = false;            
            App.UI.Active(FrameID.ARENA_TOPUP);
        }
    }
    #endregion
}
