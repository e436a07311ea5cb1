/// <summary>
/// Shows the login frame and starts the platform login.
/// </summary>
class LoginState : BaseState
{
    public LoginState() : base(StateID.LOGIN_STATE)
    {
    }

    public override void Enter()
    {
        App.UI.Active(FrameID.LOGIN_FRAME);
        App.Plat.platFuc.LoginPlat();
    }

    public override void Exit()
    {
        App.UI.DeActive(FrameID.LOGIN_FRAME);
    }
}
