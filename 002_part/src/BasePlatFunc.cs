using System;
using UnityEngine;

/// <summary>
/// What every platform class shares: the signed-in uid, the pending purchase and the callbacks
/// PlatMgr sets. The platform's Android activity calls back into it by its GameObject name.
/// </summary>
class BasePlatFunc : MonoBehaviour
{
    protected string uid = string.Empty;
    protected bool _isLogined;
    protected string payGoodName = string.Empty;
    protected int payAmount;
    protected Action<string> loginCallBackDelegate;
    protected Action<PlatConfig.PayResult> PayCallBackDelegate;
    protected Action<string> switchCallBackDelegate;
    protected Action resumeCallBackDelegate;
    protected Action quitCallBackDelegate;

    public virtual void SetLoginCallBack(Action<string> loginCallBack)
    {
        loginCallBackDelegate = loginCallBack;
    }

    public void SetPayCallBack(Action<PlatConfig.PayResult> payCallBack)
    {
        PayCallBackDelegate = payCallBack;
    }

    public void SetSwitchCallBack(Action<string> switchCallBack)
    {
        switchCallBackDelegate = switchCallBack;
    }

    public void SetResumeCallBack(Action resumeCallBack)
    {
        resumeCallBackDelegate = resumeCallBack;
    }

    public void SetQuitCallBack(Action quitCallBack)
    {
        quitCallBackDelegate = quitCallBack;
    }

    public void QuitCallBack()
    {
        if (quitCallBackDelegate != null)
        {
            quitCallBackDelegate();
        }
    }

    public void ResumeCallBack()
    {
        if (resumeCallBackDelegate != null)
        {
            resumeCallBackDelegate();
        }
    }

    public void SwitchCallBack(string switchResult)
    {
        if (switchCallBackDelegate != null)
        {
            switchCallBackDelegate(switchResult);
        }
    }

    public string GetUID()
    {
        return uid;
    }

    public void SetUID(string uid)
    {
        this.uid = uid;
    }

    public bool isLogined()
    {
        return _isLogined;
    }

    /// <summary>
    /// Keeps the good's name and the amount for the next Pay.
    /// </summary>
    public void SetPay(int goodID, int count, int amount, string goodName, string goodDesc)
    {
        payGoodName = goodName;
        payAmount = amount;
    }

    /// <summary>
    /// Whether Pay needs the good's pay id; the platforms here take it.
    /// </summary>
    public bool IsNeedPayID()
    {
        return true;
    }

    /// <summary>
    /// Reports the role to the platform after game login; platforms without it do nothing.
    /// </summary>
    public void RoleLogin()
    {
    }
}
