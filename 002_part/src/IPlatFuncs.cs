using System;

/// <summary>
/// What the game asks of the platform, whichever platform class stands behind it.
/// </summary>
interface IPlatFuncs
{
    string GetUID();
    void SetUID(string uid);
    bool isLogined();
    void SetPay(int goodID, int count, int amount, string goodName, string goodDesc);
    bool IsNeedPayID();
    void SetPayCallBack(Action<PlatConfig.PayResult> PayCallBack);
    void SetLoginCallBack(Action<string> loginCallBack);
    void SetSwitchCallBack(Action<string> switchCallBack);
    void SetResumeCallBack(Action resumeCallBack);
    void SetQuitCallBack(Action quitCallBack);
    void RoleLogin();
    void LoginPlat();
    void LoginServer();
    void PlatLoginResp(string loginResp);
    void Pay(string payID);
    void ShowToolBar(bool isShow);
}

/// <summary>
/// What the platform tells the game.
/// </summary>
interface IPlatCallBack
{
    void QuitCallBack();
    void ResumeCallBack();
    void SwitchCallBack(string switchResult);
}
