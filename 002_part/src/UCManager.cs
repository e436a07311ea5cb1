/*
 * Platform bridge for the UC channel on Android, built like DLManager. It makes Java calls on the
 * current activity for init, login, pay, the tool bar, the role report and quit, and takes the
 * results through public methods as strings. Unlike DLManager, it keeps its own login callback
 * through an override of SetLoginCallBack and logs in to the server with the uid alone. It also
 * adds the server id and the player's name and level to pay and role calls, and asks Java to quit
 * when Escape is pressed. GetParameter reads back the values stored by SetParameter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class UCManager : BasePlatFunc, IPlatCallBack, IPlatFuncs
{
    private Dictionary<string, object> parameters;

    /// <summary>
    /// Set through the SetLoginCallBack override and invoked by LoginCallBack.
    /// </summary>
    private Action<string> loginCallBack;

    private void Start()
    {
        // Keeps the object across scene loads. parameters exists only after Start.
        DontDestroyOnLoad(this);
        parameters = new Dictionary<string, object>();
        Init();
    }

    private void Init()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Init", new object[] { gameObject.name });
    }

    public void SetParameter(string label, object obj)
    {
        if (parameters.ContainsKey(label))
        {
            parameters.Remove(label);
        }
        parameters.Add(label, obj);
    }

    /// <summary>
    /// Returns null both for an unknown label and for a label stored with null.
    /// </summary>
    public object GetParameter(string label)
    {
        if (parameters.ContainsKey(label))
        {
            return parameters[label];
        }
        return null;
    }

    public void ClearParams()
    {
        parameters.Clear();
    }

    public void ShowToolBar(bool isShow)
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowToolBar", new object[] { isShow });
    }

    public override void SetLoginCallBack(Action<string> loginCallBack)
    {
        // Keeps its own field instead of the base class delegate; overriding makes PlatMgr's call
        // through BasePlatFunc land here too.
        this.loginCallBack = loginCallBack;
    }

    public void LoginCallBack(string userID)
    {
        Debug.Log("UCManager::LoginCallBack(" + userID + ")");
        // Only the empty string is treated as a failure; a null userID passes this check and is
        // stored as uid.
        if (userID == string.Empty)
        {
            Debug.LogError("Login fail");
            return;
        }
        uid = userID;
        // Set before the callback, so PlatMgr's handler calls LoginServer with a logged-in state.
        _isLogined = true;
        if (loginCallBack != null)
        {
            loginCallBack(userID);
        }
    }

    public void CheckUpdateCallBack(string result)
    {
        // bool.Parse throws on any text other than "true" or "false", in any case.
        bool hasNewVersion = bool.Parse(result);
        if (hasNewVersion)
        {
        }
        else
        {
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Login");
        }
    }

    // Attribute
    public bool isPlat()
    {
        return true;
    }

    public string GetPlatName()
    {
        return "UC_Android";
    }

    public int GetPlatPayConfig()
    {
        return 0;
    }

    /// <summary>
    /// 登录平台
    /// </summary>
    public void LoginPlat()
    {
        // CheckUpdate always reports no new version, so this always ends in the Java Login.
        CheckUpdate();
    }

    /// <summary>
    /// 登录服务器
    /// </summary>
    public void LoginServer()
    {
        // Sends only the uid; this class stores no token.
        App.RPC.PlatRemote.loginUc(uid);
    }

    /// <summary>
    /// 登录游戏
    /// </summary>
    public void LoginGame()
    {
        // The last argument is "2" here and "3" in DLManager.
        App.RPC.Remote.playerAuth(uid, string.Empty, "andorid", true, GetPlatName(), "2");
    }

    public void Pay(string payID)
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");

        // The login frame must still exist with a current server, because the server id is
        // appended to the pay id: pay id "p1" on server 5 becomes "p1,5".
        LoginFrame loginFrame = (LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME);
        string payInfo = payID + "," + loginFrame.CurServerInfo.ServerID;

        // The player level is sent as text and the amount as a float.
        jo.Call("Pay", new object[] { payInfo , uid, App.Prop.Player.Name, App.Prop.Player.Level.ToString(), (float)payAmount });
    }

    public void PlatLoginResp(string loginResp)
    {
        Debug.Log("loginResp = " + loginResp);
        // "-1" marks a failure. Otherwise the server's reply replaces uid before LoginGame uses
        // it.
        if (loginResp.Equals("-1"))
        {
            Debug.LogError("Login Fail");
            return;
        }
        uid = loginResp;
        LoginGame();
        // Unlike DLManager's empty method, this ShowToolBar makes a Java call with the flag.
        ShowToolBar(true);
    }

    public bool isShowToolBarButton()
    {
        return false;
    }

    public void Pause()
    {
       
    }

    public void Quit()
    { 

    }

    public void CheckUpdate()
    {
        // Always reports no new version.
        CheckUpdateCallBack("false");
    }

    public void RoleLogin()
    {
        // The current server comes from the login frame, so that frame must be available when this
        // runs.
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");

        // uid, 角色名，玩家等级， 区服id，区服名称
        LoginFrame loginFrame = (LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME);
        jo.Call("RoleLogin", new object[] { uid, App.Prop.Player.Name, App.Prop.Player.Level.ToString(), loginFrame.CurServerInfo.ServerID, loginFrame.CurServerInfo.Name });
    }

    void OnDestroy()
    {
 
    }

    public void PayCallBack(string payResult)
    {
        Debug.Log("BasePlatFunc PayCallBack(" + payResult + ")");
        if (PayCallBackDelegate != null)
        {
            // Enum.Parse needs a PayResult member name or its number as text, and throws on
            // anything else.
            PayCallBackDelegate((PlatConfig.PayResult)Enum.Parse(typeof(PlatConfig.PayResult), payResult));
        }
        // The loading frame closes whether or not a delegate is set.
        App.UI.DeActive(FrameID.SLOADING_FRAME);
    }

    void Update()
    {
        // Polled every frame. Unity reports the Android back button as Escape, so pressing back
        // sends a quit request to the Java side.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("GetKeyDown Escape");
            // The using blocks dispose both Java references right after the call.
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Quit");
            }
        }
    }

    #region 继承自平台功能接口

    /// <summary>
    /// These forward to the inherited methods. SetLoginCallBack and RoleLogin have no entry here
    /// because the public methods of those names serve the interface.
    /// </summary>
    string IPlatFuncs.GetUID()
    {
        return GetUID();
    }

    void IPlatFuncs.SetUID(string uid)
    {
        SetUID(uid);
    }

    bool IPlatFuncs.isLogined()
    {
        return isLogined();
    }

    void IPlatFuncs.SetPay(int goodID, int count, int amount, string goodName, string goodDesc)
    {
        SetPay(goodID, count, amount, goodName, goodDesc);
    }

    bool IPlatFuncs.IsNeedPayID()
    {
        return IsNeedPayID();
    }

    void IPlatFuncs.SetPayCallBack(Action<PlatConfig.PayResult> PayCallBack)
    {
        SetPayCallBack(PayCallBack);
    }

    void IPlatFuncs.SetSwitchCallBack(Action<string> switchCallBack)
    {
        SetSwitchCallBack(switchCallBack);
    }

    void IPlatFuncs.SetResumeCallBack(Action resumeCallBack)
    {
        SetResumeCallBack(resumeCallBack);
    }

    void IPlatFuncs.SetQuitCallBack(Action quitCallBack)
    {
        SetQuitCallBack(quitCallBack);
    }

    #endregion

    #region 继承自平台通知接口

    /// <summary>
    /// Forward the platform notifications to the inherited handlers.
    /// </summary>
    void IPlatCallBack.QuitCallBack()
    {
        QuitCallBack();
    }

    void IPlatCallBack.ResumeCallBack()
    {
        ResumeCallBack();
    }

    void IPlatCallBack.SwitchCallBack(string switchResult)
    {
        SwitchCallBack(switchResult);
    }

    #endregion
}
