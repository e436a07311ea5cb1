/*
 * Builds a JSON object from alternating name/value arguments and posts it over HTTP with Unity's
 * WWW, inside a coroutine run on the MonoBehaviour given at construction. The reply text goes to
 * the caller's callback. Remote and PlatRemote are created here, and Remote's calls come back
 * through Send. A failed request is only logged, and its callback never runs.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends requests to the selected server as JSON over HTTP POST and hands each reply to its
/// handler (App.RPC).
/// </summary>
class RPCManager
{
    /// <summary>
    /// RPCManager is not a MonoBehaviour itself, so it borrows this one to start its coroutines.
    /// </summary>
    private MonoBehaviour _script;

    public Remote Remote { get; private set; }
    public PlatRemote PlatRemote { get; private set; }

    public RPCManager(MonoBehaviour script)
    {
        _script = script;
        Remote = new Remote();
        PlatRemote = new PlatRemote();
    }

    /// <summary>
    /// Posts {"name":value,...} built from the name/value pairs to http://host:port/method.
    /// </summary>
    public void Send(string method, Action<string> onReply, params object[] args)
    {
        _script.StartCoroutine(Post(method, Pack(args), onReply));
    }

    private IEnumerator Post(string method, string body, Action<string> onReply)
    {
        // Host and port are read from the login frame's current selection on every call, so
        // picking another server there redirects all later calls.
        ServerConf.ServerInfo server = ((LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME)).CurServerInfo;
        string url = "http://" + server.Host + ":" + server.Port + "/" + method;
        Logger.LogMsg("RPC " + url + " " + body);
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(body));
        yield return www;
        // On an error the reply handler is skipped, so callers that passed one get no notice of
        // the failure; the WWW is disposed either way.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("RPC " + method + " failed: " + www.error);
        }
        else if (onReply != null)
        {
            onReply(www.text);
        }
        www.Dispose();
    }

    private static string Pack(object[] args)
    {
        StringBuilder json = new StringBuilder("{");
        // Arguments are read as pairs, and a trailing unpaired argument is dropped: ("a", 1, "b")
        // gives {"a":1}, and no arguments gives {}.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            json.Append(i > 0 ? "," : "").Append(Value(args[i])).Append(':').Append(Value(args[i + 1]));
        }
        return json.Append('}').ToString();
    }

    private static string Value(object value)
    {
        if (value == null)
        {
            return "null";
        }
        if (value is string)
        {
            // Only backslashes and quotes are escaped, so he"y is written as "he\"y".
            return "\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
        if (value is bool)
        {
            return (bool)value ? "true" : "false";
        }
        if (value is long[])
        {
            // A long[] of {3, 5} is written as [3,5].
            return "[" + string.Join(",", (long[])value) + "]";
        }
        // The invariant culture keeps 1.5 as 1.5 whatever the device locale is, so numbers stay
        // valid JSON.
        return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
