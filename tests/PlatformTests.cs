/*
 * Drives the platform layer through GameFixture: each test starts the game, triggers an SDK answer
 * or a platform method, ticks frames, then checks three things. These are the requests the test
 * server received, the SDK calls recorded on UnityPlayerActivity, and the resulting state, frames
 * and prefs. The server is created once per run, so its request log can hold earlier tests'
 * requests, and tests compare counts taken before an action.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Platform login (DL and UC), pay, account switch and account settings, with their error
/// paths.
/// </summary>
public class PlatformTests
{
    /// <summary>
    /// Matching the method name plus a space keeps a name from also counting longer method names
    /// that begin with it.
    /// </summary>
    private static int Count(string method)
    {
        return GameFixture.Server.Requests().Count(r => r.StartsWith(method + " "));
    }

    /// <summary>
    /// Args of the most recent SDK call with that method name; Last throws when none was recorded,
    /// which fails the test.
    /// </summary>
    private static object[] SdkCall(string method)
    {
        return UnityPlayerActivity.Calls.Last(c => c.Method == method).Args;
    }

    /// <summary>
    /// GetActivedFrame returns null for an inactive frame, so this throws unless the message frame
    /// is open.
    /// </summary>
    private static string MsgText()
    {
        return App.UI.GetActivedFrame(FrameID.MSG_FRAME).FrameObj.GetComponent<MsgFrameNGUI>().MsgLabel.text;
    }

    [Fact]
    public void DlLoginSendsSdkUidAuthenticatesSavesAccountAndOpensHall()
    {
        GameFixture.Start();

        // The SDK reports uid 10001; it goes out in loginDjoy, then as the account in playerAuth,
        // before the hall opens.
        Assert.NotNull(GameFixture.WaitRequest("loginDjoy {\"uid\":\"10001\""));
        Assert.NotNull(GameFixture.WaitRequest("playerAuth {\"account\":\"10001\""));
        Assert.Equal("Player10001", PlayerPrefs.GetString("account"));
        Assert.IsType<HallState>(App.State.Current);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.HALL_FRAME));
    }

    [Fact]
    public void UcLoginReportsRoleShowsToolBarAndBackKeyQuits()
    {
        // The "UC" start swaps in the UC platform prefab, so login goes through loginUc instead of
        // loginDjoy.
        GameFixture.Start("UC");

        Assert.NotNull(GameFixture.WaitRequest("loginUc {\"uid\":\"10001\""));
        Assert.True(GameFixture.RunUntil(() => UnityPlayerActivity.Calls.Any(c => c.Method == "RoleLogin")));
        // The last two values match the ServerID 1 and Name Test that the fixture stored in the
        // serverInfo pref.
        Assert.Equal(new object[] { "10001", "Player10001", "1", 1, "Test" }, SdkCall("RoleLogin"));
        Assert.Equal(new object[] { true }, SdkCall("ShowToolBar"));

        // On the UC build, Escape makes the game call the SDK's Quit and set the engine's quit
        // flag.
        Input.SimulateKeyDown(KeyCode.Escape);
        GameFixture.Tick(2);

        Assert.Contains(UnityPlayerActivity.Calls, c => c.Method == "Quit");
        Assert.True(EngineLoop.QuitRequested);
        // EngineLoop is static, so the flag is cleared here before later tests run.
        EngineLoop.QuitRequested = false;
    }

    [Fact]
    public void PayFailureShowsFailedTextAndClosesLoading()
    {
        GameFixture.Start();
        App.UI.Active(FrameID.SLOADING_FRAME);

        // SetPay stores the item, and Pay sends the order ID with the item name and the third
        // SetPay value as a float.
        App.Plat.platFuc.SetPay(5, 1, 6, "Gems", "60 gems");
        App.Plat.platFuc.Pay("12");
        // After Start's Reset no PayAnswer is set, and the answer shows text 702 and closes the
        // loading frame opened above.
        GameFixture.Tick();

        Assert.Equal(new object[] { "12", "Gems", 6f }, SdkCall("Pay"));
        Assert.Equal(TextConfig.dic[702].value, MsgText());
        Assert.Null(App.UI.GetActivedFrame(FrameID.SLOADING_FRAME));
    }

    [Fact]
    public void PayCancelShowsCancelledText()
    {
        GameFixture.Start();
        // "cancel" leads to text 703 instead of the failure text 702.
        UnityPlayerActivity.PayAnswer = "cancel";
        App.UI.Active(FrameID.SLOADING_FRAME);

        App.Plat.platFuc.Pay("12");
        GameFixture.Tick();

        Assert.Equal(TextConfig.dic[703].value, MsgText());
        Assert.Null(App.UI.GetActivedFrame(FrameID.SLOADING_FRAME));
    }

    [Fact]
    public void SwitchAccountLogsOutClearsPropsAndLogsInAgain()
    {
        GameFixture.Start();
        // A hero added here must be gone after the switch, which shows that props are cleared.
        App.Prop.Heros.Add(new HeroProp());
        // Baseline of SDK Login calls, so exactly one new call can be checked after the switch.
        int sdkLogins = UnityPlayerActivity.Calls.Count(c => c.Method == "Login");

        ((DLManager)App.Plat.platFuc).ShowAccountManager();
        GameFixture.Tick();

        Assert.Empty(App.Prop.Heros);
        Assert.IsType<LoginState>(App.State.Current);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.LOGIN_FRAME));
        Assert.Null(App.UI.GetActivedFrame(FrameID.HALL_FRAME));
        Assert.Equal(sdkLogins + 1, UnityPlayerActivity.Calls.Count(c => c.Method == "Login"));
        Assert.NotNull(GameFixture.WaitRequest("playerLogout"));
    }

    [Fact]
    public void AccountSettingsDefaultApplySaveAndReload()
    {
        // PlayerPrefs.FilePath is static, so the test uses its own fresh file and restores the old
        // path at the end.
        string previous = PlayerPrefs.FilePath;
        string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        PlayerPrefs.FilePath = file;
        AccountProp account = new AccountProp();
        // The new file does not exist yet, so loading gives defaults: sound on, BGM 0.4, SE 1 and
        // no server.
        account.LoadSetting();

        Assert.True(account.SoundOpen);
        Assert.Equal(0.4f, AudioMgr.BGMVolume);
        Assert.Equal(1f, AudioMgr.SEVolume);
        Assert.False(AudioMgr.BGMDisabled);
        Assert.Null(account.ServerInfo);

        account.Name = "hero";
        account.AttachName = "dl";
        account.Password = "secret-pw";
        account.ServerInfo = new ServerConf.ServerInfo { ServerID = 7, Name = "East", Host = "127.0.0.1", Port = 8123 };
        account.BGMVolume = 0.7f;
        account.SEVolume = 0.2f;
        account.SoundOpen = false;
        // Turning SoundOpen off disables both BGM and SE together.
        Assert.True(AudioMgr.BGMDisabled && AudioMgr.SEDisabled);
        account.SaveSetting();
        // AudioMgr is set to other values first, so the asserts after reloading can only pass if
        // LoadSetting applies the saved ones.
        AudioMgr.DisableBGM(false);
        AudioMgr.DisableSE(false);
        AudioMgr.SetBMGVolume(1f);
        PlayerPrefs.FilePath = file;
        AccountProp loaded = new AccountProp();
        loaded.LoadSetting();

        // The password is not persisted: it reloads as empty and its text never appears in the
        // file.
        Assert.Equal(new[] { "hero", "dl", "" }, new[] { loaded.Name, loaded.AttachName, loaded.Password });
        Assert.DoesNotContain("secret-pw", File.ReadAllText(file));
        // ServerInfo round-trips through its ID|Name|Host|Port text form.
        Assert.Equal("7|East|127.0.0.1|8123", loaded.ServerInfo.ToString());
        Assert.Equal(8123, loaded.ServerInfo.Port);
        Assert.Equal(0.7f, AudioMgr.BGMVolume);
        Assert.Equal(0.2f, loaded.SEVolume);
        Assert.True(AudioMgr.BGMDisabled && AudioMgr.SEDisabled);
        // Sound is turned back on so AudioMgr's static disabled flags do not carry into other
        // tests.
        loaded.SoundOpen = true;
        PlayerPrefs.FilePath = previous;
    }

    [Fact]
    public void FailedServerReplyAndEmptySdkLoginStopTheLogin()
    {
        GameFixture.Start();
        // Baselines, so the retry below can be shown to add exactly one request of each kind.
        int auths = Count("playerAuth");
        int logins = Count("loginDjoy");

        // A "-1" reply and then an empty SDK login are fed in; neither may send loginDjoy or
        // playerAuth or leave the login state.
        App.Plat.platFuc.PlatLoginResp("-1");
        UnityPlayerActivity.UserId = "";
        App.State.SetActive(StateID.LOGIN_STATE);
        GameFixture.Tick(3);
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured only around the call and restored in finally, even if the
        // call throws.
        Console.SetOut(log);
        try
        {
            ((DLManager)App.Plat.platFuc).LoginCallBack("");
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("LoginCallBack() Fail", log.ToString());
        Assert.IsType<LoginState>(App.State.Current);

        // The retry with uid 20002 reaches the hall, and the counts rise by exactly one each.
        UnityPlayerActivity.UserId = "20002";
        App.Plat.platFuc.LoginPlat();
        Assert.True(GameFixture.RunUntil(() => App.State.Current is HallState));
        GameFixture.Tick(5);

        Assert.Equal(logins + 1, Count("loginDjoy"));
        Assert.Equal(auths + 1, Count("playerAuth"));
        Assert.NotNull(GameFixture.WaitRequest("playerAuth {\"account\":\"20002\""));
    }
}
