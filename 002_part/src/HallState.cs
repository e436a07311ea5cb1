/// <summary>
/// The main menu: the hall frame.
/// </summary>
class HallState : BaseState
{
    public HallState() : base(StateID.HALL_STATE)
    {
    }

    public override void Enter()
    {
        App.UI.Active(FrameID.HALL_FRAME);
    }

    public override void Exit()
    {
        HallFrame.CloseSubFrame();
        App.UI.DeActive(FrameID.HALL_FRAME);
    }

    /// <summary>
    /// Ends a running battle and goes back to the hall; does nothing outside a battle.
    /// </summary>
    public static void LeaveBattleToHall()
    {
        if (App.State.Current != null && App.State.Current.ID == StateID.BATTLE_STATE)
        {
            App.State.SetActive(StateID.HALL_STATE);
        }
    }
}
