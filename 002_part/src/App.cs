/*
 * Builds the game's managers once, in an order where each finds what it reads already made, and
 * passes the per-frame update to the UI manager alone. The resource system and config tables come
 * first, since the objects made after them read those.
 */
using UnityEngine;
using UnityFramework.Resource;

/// <summary>
/// Holds the game's managers; Init creates them, Update drives them every frame.
/// </summary>
static class App
{
    public static UIManager UI { get; private set; }
    public static RPCManager RPC { get; private set; }
    public static PropManager Prop { get; private set; }
    public static StateManager State { get; private set; }
    public static GameClock Clock { get; private set; }
    public static GameHintManager HintManager { get; private set; }
    public static PlatMgr Plat { get; private set; }
    public static AccountProp Account { get; private set; }

    public static void Init(MonoBehaviour script)
    {
        UFResource.Init(string.Empty);
        ConfigLoader.LoadAll();
        Account = new AccountProp();
        Account.LoadSetting();
        Clock = new GameClock();
        HintManager = new GameHintManager();
        HintManager.Init();
        Prop = new PropManager();
        RPC = new RPCManager(script);
        UI = new UIManager();
        UI.Init();
        Plat = new PlatMgr();
        Plat.Init();
        State = new StateManager();
        // Must stay last: LoginState.Enter activates the login frame through App.UI and starts
        // LoginPlat through App.Plat, both made above.
        State.SetActive(StateID.LOGIN_STATE);
    }

    public static void Update()
    {
        UI.Update();
    }
}
