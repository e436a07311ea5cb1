// Stand-in of the Unity engine: the Android Java bridge, answered by a simulated game activity and
// the platform SDK (sign-in, billing) behind it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Java object reference; the only live one is the activity, whose calls go to UnityPlayerActivity.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;

        internal AndroidJavaObject(string className) => m_className = className;

        public void Call(string methodName, params object[] args)
        {
            if (m_className == UnityPlayerActivity.ClassName)
            {
                UnityPlayerActivity.Call(methodName, args ?? new object[0]);
            }
            else
            {
                Debug.LogWarning("AndroidJavaObject " + m_className + " ignores " + methodName);
            }
        }

        /// <summary>Holds no native reference here, so there is nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A Java class reference; UnityPlayer's static currentActivity is the activity.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject(UnityPlayerActivity.ClassName);
            }
            Debug.LogWarning("AndroidJavaClass " + m_className + " has no static " + fieldName);
            return default(T);
        }
    }

    /// <summary>
    /// The simulated activity and SDK: records every call and answers like UnitySendMessage, on
    /// the object named by Init, in the next frame tick after the Starts.
    /// </summary>
    public static class UnityPlayerActivity
    {
        internal const string ClassName = "com.unity3d.player.UnityPlayerActivity";

        private static readonly List<(string Method, object[] Args)> s_calls = new List<(string Method, object[] Args)>();
        private static readonly List<(string Method, string Arg)> s_answers = new List<(string, string)>();
        private static string s_objectName;

        /// <summary>
        /// "DL" (default) or "UC": DL answers Login with "userId,token", UC with the user id alone.
        /// </summary>
        public static string Sdk { get; set; } = "DL";

        public static string UserId { get; set; } = "10001";

        /// <summary>What Pay answers: "fail" (default), "success" or "cancel".</summary>
        public static string PayAnswer { get; set; } = "fail";

        public static List<(string Method, object[] Args)> Calls => s_calls;

        public static void Reset()
        {
            Sdk = "DL";
            UserId = "10001";
            PayAnswer = "fail";
            s_calls.Clear();
            s_answers.Clear();
            s_objectName = null;
        }

        internal static void Call(string method, object[] args)
        {
            s_calls.Add((method, (object[])args.Clone()));
            Debug.Log("Activity " + method + "(" + string.Join(", ", args) + ")");
            switch (method)
            {
                case "Init":
                    s_objectName = args.Length > 0 ? Convert.ToString(args[0]) : null;
                    break;
                case "Login":
                    Answer("LoginCallBack", Sdk == "UC" ? UserId : UserId + "," + Guid.NewGuid());
                    break;
                case "Pay":
                    Answer("PayCallBack", PayAnswer);
                    break;
                case "ChangeAccount":
                    Answer("SwitchCallBack", UserId);
                    break;
                case "Quit":
                    Answer("QuitCallBack", null);
                    break;
            }
        }

        private static void Answer(string method, string arg) => s_answers.Add((method, arg));

        internal static void DeliverAnswers()
        {
            (string Method, string Arg)[] answers = s_answers.ToArray();
            s_answers.Clear();
            foreach ((string method, string arg) in answers)
            {
                GameObject receiver = s_objectName == null ? null : GameObject.Find(s_objectName);
                if (receiver == null)
                {
                    Debug.LogError("UnitySendMessage: no object named " + s_objectName + " for " + method);
                }
                else
                {
                    receiver.SendMessage(method, arg);
                }
            }
        }
    }
}
