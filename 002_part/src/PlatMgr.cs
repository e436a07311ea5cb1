/*
 * Loads the platform prefab, wires its callbacks to the handlers here, and exposes the prefab's
 * IPlatFuncs component as platFuc. After a platform login, the handler asks the platform class to
 * log in to the server. Pay results show a message and close the loading frame. An account switch
 * logs out, clears state and returns to the login state, and quit closes the application. If the
 * prefab is missing, Init leaves platFuc null.
 */
using UnityEngine;
using System;

/// <summary>
/// 平台管理静态类，负责平台的初始化，以及调用接口的转发。平台功能的实现类一
/// 开始是挂在脚本上的。在游戏调用平台相关功能前，一定要确保PlatConfig.PLAT_OBJ_NAME
/// 不为 null.
/// </summary>
class PlatMgr
{
    public IPlatFuncs platFuc { get; private set; }

    /// <summary>
    /// 初始化平台，加载平台预置体，在预置体上找到GetPlatFunc脚本，从这个脚本
    /// 获得与平台实现交互的接口。
    /// </summary>
    public void Init()
    {
        // Resources.Load returns null when nothing exists at the path, and then no platform is set
        // up.
        UnityEngine.Object platPrefab = Resources.Load(PlatConfig.PLAT_OBJ_NAME, typeof(UnityEngine.Object));
        if (platPrefab != null)
        {
            GameObject platObj = (GameObject)UnityEngine.Object.Instantiate(platPrefab);
            // Instantiate adds a "(Clone)" suffix to the copy's name. Restoring the prefab name
            // fixes the name that the platform classes later hand to the Java side in their Init.
            platObj.name = platPrefab.name;

            // The callbacks are set here, before the component's Start runs. UCManager overrides
            // SetLoginCallBack, so in that case the login handler lands in its own field.
            BasePlatFunc basePlatFuncs = platObj.GetComponent<BasePlatFunc>();
            basePlatFuncs.SetLoginCallBack(OnPlatLoginCallBack);
            basePlatFuncs.SetPayCallBack(OnPlatPayCallBack);
            basePlatFuncs.SetSwitchCallBack(OnPlatSwitchCallBack);
            basePlatFuncs.SetResumeCallBack(OnPlatResumeCallBack);
            basePlatFuncs.SetQuitCallBack(OnPlatQuitCallBack);

            // GetPlatFunc must be on the same object, or this line throws.
            platFuc = platObj.GetComponent<GetPlatFunc>().Get();
        }
    }

//平台登录成功回调
    private void OnPlatLoginCallBack(string uid)
    {
        // The uid argument is unused here; the platform classes store uid themselves before
        // invoking this handler.
        platFuc.LoginServer();
    }

//平台支付回调
    private void OnPlatPayCallBack(PlatConfig.PayResult payResult)
    {
        Debug.Log("OnPlatPayCallBack(" + payResult + ")");
        switch (payResult)
        {
            // Success does nothing here; the platform classes' PayCallBack closes the loading
            // frame afterwards.
            case PlatConfig.PayResult.success:
                break;
            case PlatConfig.PayResult.fail:
                MsgFrame.ActiveOK(TextConfig.dic[702].value, null);
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
            case PlatConfig.PayResult.cancel:
                MsgFrame.ActiveOK(TextConfig.dic[703].value, null);
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
            case PlatConfig.PayResult.none:
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
        }
    }

//平台切换账号回调
    private void OnPlatSwitchCallBack(string msg)
    {
        // The order matters: notify the server, drop the local player and tutorial data, leave any
        // battle, then enter the login state.
        App.RPC.Remote.playerLogout();
        App.Prop.Clear();
        tutorial.Singleton<tutorial.TutorialManager>.Get().Clear();
        HallState.LeaveBattleToHall();
        App.State.SetActive(StateID.LOGIN_STATE);
    }

//平台Resume回调
    private void OnPlatResumeCallBack()
    {
    }

//平台Quit回调
    private void OnPlatQuitCallBack()
    {
        Application.Quit();
    }
}
