using System;
using UnityEngine;

/// <summary>
/// The server's platform login calls (App.RPC.PlatRemote); the reply goes to the platform object.
/// </summary>
class PlatRemote
{
    [Serializable]
    private class LoginReply
    {
        public string uid;
    }

    public void loginDjoy(string uid, string token, string os)
    {
        App.RPC.Send("loginDjoy", OnLoginReply, "uid", uid, "token", token, "os", os);
    }

    public void loginUc(string uid)
    {
        App.RPC.Send("loginUc", OnLoginReply, "uid", uid);
    }

    private void OnLoginReply(string reply)
    {
        App.Plat.platFuc.PlatLoginResp(JsonUtility.FromJson<LoginReply>(reply).uid);
    }
}
