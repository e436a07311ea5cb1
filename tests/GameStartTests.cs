/*
 * Boots the game for a single frame and checks the loaded config tables, the login state and
 * frame, and the DL platform object named PlatObj that is handed to the SDK's Init call.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game starts from its start script.
/// </summary>
public class GameStartTests
{
    [Fact]
    public void StartScriptCreatesAppLoadsConfigAndOpensLogin()
    {
        GameFixture.Start(toHall: false);

        Assert.Equal("Payment failed.", TextConfig.dic[702].value);
        Assert.True(HeroConfig.dic.Count > 0);
        Assert.IsType<LoginState>(App.State.Current);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.LOGIN_FRAME));
        Assert.Equal("PlatObj", Assert.IsType<DLManager>(App.Plat.platFuc).name);
        Assert.Contains(UnityPlayerActivity.Calls, call => call.Method == "Init" && (string)call.Args[0] == "PlatObj");
    }
}
