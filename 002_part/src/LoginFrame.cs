using UnityEngine;

/// <summary>
/// The login frame: shows the server the game logs in to.
/// </summary>
class LoginFrame : BaseFrame
{
    public LoginFrame() : base(FrameID.LOGIN_FRAME, "LoginFrame")
    {
    }

    private LoginFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<LoginFrameNGUI>() : null; }
    }

    /// <summary>
    /// The server saved in the account settings, or the first of the server list.
    /// </summary>
    public ServerConf.ServerInfo CurServerInfo
    {
        get
        {
            if (App.Account.ServerInfo == null && ServerConf.Servers.Length > 0)
            {
                App.Account.ServerInfo = ServerConf.Servers[0];
            }
            return App.Account.ServerInfo;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && CurServerInfo != null)
        {
            Script.ServerNameLabel.text = CurServerInfo.Name;
        }
    }
}
