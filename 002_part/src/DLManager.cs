/*
 * Platform bridge for the DL channel on Android. It forwards login, payment and account switching
 * to Java methods on the current Unity activity, and takes the results as strings through public
 * methods such as LoginCallBack and PayCallBack. Start calls Init, which hands this GameObject's
 * name to the Java side. A login runs LoginPlat, then CheckUpdate, then the Java Login.
 * LoginCallBack then stores the uid and token and invokes the login delegate, whose PlatMgr
 * handler calls LoginServer; PlatLoginResp later calls LoginGame. The explicit interface members
 * at the end forward to the inherited methods of the same names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class DLManager:BasePlatFunc,IPlatCallBack,IPlatFuncs
{
    /// <summary>
    /// Keyed by label; SetParameter overwrites any value already stored under the same label.
    /// </summary>
    private Dictionary<string,object> parameters;
    /// <summary>
    /// The second field of the login result, sent together with the uid in LoginServer.
    /// </summary>
    private string token;

    private void Start()
    {
        // Keeps the object across scene loads. Start also creates parameters, so SetParameter must
        // not be called before Start has run.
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

    public void QuickLogin()
    {      
    }

    public void Login()
    {
        Debug.Log("Login()");
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Login");
    }

    public void Pay(string payID)
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        // payGoodName and payAmount are inherited fields read at call time; the amount is
        // converted to float for the Java call.
        jo.Call("Pay", new object[] { payID, payGoodName, (float)payAmount});
    }

    public void PayCallBack(string payResult)
    {
        Debug.Log("BasePlatFunc PayCallBack(" + payResult + ")");
        if (PayCallBackDelegate != null)
        {
            // Enum.Parse accepts a member name such as "cancel", or its number as text, and throws
            // on anything else. The loading frame is closed whether or not a delegate is set.
            PayCallBackDelegate((PlatConfig.PayResult)Enum.Parse(typeof(PlatConfig.PayResult), payResult));
        }
        App.UI.DeActive(FrameID.SLOADING_FRAME);
    }

    public void SetParameter(string label, object obj)
    {
        // Removing before adding gives overwrite behaviour; Add alone would throw on a repeated
        // label.
        if (parameters.ContainsKey(label))
        {
            parameters.Remove(label);
        }
        parameters.Add(label, obj);
    }

    public void ClearParams()
    {
        parameters.Clear();
    }

    public void Pause()
    { 
    }

    public void Quit()
    { 
    }

    public void ShowToolBar(bool isShow)
    {     
    }

    public void ShowAccountManager()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ChangeAccount");
    }

    public void LoginCallBack(string loginResult)
    {
        // A null or empty result is logged and ignored, leaving uid and the login state unchanged.
        if (string.IsNullOrEmpty(loginResult))
        {
            Debug.LogError("LoginCallBack() Fail");
            return;
        }

        // The expected form is "uid,token". For example "1001,abc" gives uid "1001" and token
        // "abc". An empty first field ends the method without logging.
        string[] results = loginResult.Split(',');
        if (string.IsNullOrEmpty(results[0]))
        {
            return;
        }

        uid = results[0];
        token = results[1];
        // Set before the delegate runs, so the handler already sees a logged-in state.
        _isLogined = true;

        if (loginCallBackDelegate != null)
        {
            loginCallBackDelegate(uid);
        }
    }

// Attribute
    public bool isPlat()
    {
        return true;
    }

    public string GetPlatName()
    {
        return "DL";
    }

    public int GetPlatPayConfig()
    {
        return 0;
    }

// FUNC

    /// <summary>
    /// 登录平台
    /// </summary>
    public void LoginPlat()
    {
        // CheckUpdate always reports no new version, so every call leads straight to the Java
        // Login.
        CheckUpdate();
    }

    /// <summary>
    /// 登录服务器
    /// </summary>
    public void LoginServer()
    {
        // Uses the uid and token stored by LoginCallBack, so it must run after a successful
        // platform login.
        App.RPC.PlatRemote.loginDjoy(uid, token, "android");
    }

    /// <summary>
    /// 登录游戏
    /// </summary>
    public void LoginGame()
    {
        // The last argument is "3" here and "2" in UCManager.
        App.RPC.Remote.playerAuth(uid, string.Empty, "andorid", true,GetPlatName(),"3");
    }

    public void PlatLoginResp(string loginResp)
    {
        Debug.Log("loginResp = " + loginResp);
        // "-1" marks a failure. Any other text replaces uid before LoginGame uses it. ShowToolBar
        // is empty in this class.
        if (loginResp.Equals("-1"))
        {
            Debug.LogError("Login Fail");
            return;
        }
        uid = loginResp;
        LoginGame();
        ShowToolBar(true);
    }

    public bool isShowToolBarButton()
    {
        return false;
    }

    public void CheckUpdate()
    {
        CheckUpdateCallBack("false");
    }

    public void CheckUpdateCallBack(string result)
    {
        // bool.Parse accepts only "true" or "false", ignoring case and surrounding white space,
        // and throws on other text.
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

    public void LoginPayUI()
    {
        // Only closes the loading frame.
        App.UI.DeActive(FrameID.SLOADING_FRAME);
    }

    #region 继承自平台通知接口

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

    #region 继承自平台功能接口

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

    void IPlatFuncs.SetLoginCallBack(Action<string> loginCallBack)
    {
        SetLoginCallBack(loginCallBack);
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

    void IPlatFuncs.RoleLogin()
    {
        RoleLogin();
    }

    #endregion
}
