/*
 * Holds one requested resource: its key, status, result (Unity object, text or bytes), reference
 * count and pending callbacks. Callbacks are stored under request IDs from a static counter. They
 * are called by reflection with an argument chosen by resource type, and only once the status is
 * Valid. AddRef and ReleaseRef keep the count that decides whether Destroy may free the Unity
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework.Resource
{
    internal class UFResourceObject
    {
        protected string m_key;
        Dictionary<string, System.Delegate> m_callbackDic;

        private UnityEngine.Object m_unityObj;
        private string m_resTxt;   
        private byte[] m_downloadBytes;
        private string m_resName;
        private string m_decompressName;
        /// <summary>
        /// Counts references taken through AddRef; clearing passes and Destroy act only when it is
        /// zero.
        /// </summary>
        private uint m_refCount = 0;
        /// <summary>
        /// Time.time of the last AddRef; ReleaseRef does not update it, so idle time counts from
        /// the last AddRef.
        /// </summary>
        private float m_timeStamp = 0.0f;

        private DateTime m_startLoadTick;
        private DateTime m_startDeCompressTick;

        /// <summary>
        /// Shared by all objects, so request IDs are unique across the pool: "1", "2", and so on.
        /// </summary>
        private static Int64 s_lastRequestID = 0;
        
        UFResourceObjectType m_resType;
        private Status m_status;

        internal UFResourceObject(UFResourceObjectType type, string name, string decompressName)
        {
            m_resType = type;
            m_resName = name;
            m_decompressName = decompressName;
            m_key = GenerateKey(type, name, decompressName);
            m_callbackDic = new Dictionary<string, System.Delegate>();

        }

        internal static string GenerateKey(UFResourceObjectType type, string name, string decompressName)
        {
            // Example: Texture with URL a.unity3d and an empty decompress name gives
            // "Texture&&a.unity3d&&"; the enum contributes its name.
            return type + "&&" + name + "&&" + decompressName;
        }
        
        internal UFResourceObjectType UFLoaderObjectType
        {
            get { return m_resType; }
        }

        internal string DecompressName
        {
            get { return m_decompressName; }
        }

        internal Status Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }


        internal void SetStartLoadTimeStamp()
        {
            m_startLoadTick = DateTime.Now;
        }

        internal void SetStartDeCompressTimeStamp()
        {
            m_startDeCompressTick = DateTime.Now;
        }

        internal void LogLoadTimeStampInfo()
        {
               
            // Load time runs from the load start to the decompress start, and decompress time from
            // then to now; both are in milliseconds.
            Debug.Log("LogLoadTimeStampInfo key: "+ Key+"  loadTimeCost:"+(m_startDeCompressTick - m_startLoadTick).TotalMilliseconds 
                      +"  DecompressTimeCost:"+(DateTime.Now-m_startDeCompressTick).TotalMilliseconds);
        }

        public string Key
        {
            get { return m_key; }
        }

        /// <summary>
        /// The new ID is both the key in this dictionary and the request ID returned to the caller.
        /// </summary>
        internal string AddCallback(Delegate callback)
        {
            s_lastRequestID++;
            string requestID = s_lastRequestID.ToString();
            m_callbackDic.Add(requestID, callback);
            return requestID;
        }


        internal void InvokeCallback()
        {
            if(UFResource.UFResourceConfig.IsDebugLog)
                Debug.Log("UFResourceObject::InvokeCallback");
            foreach (System.Delegate callback in m_callbackDic.Values)
            {
                InvokeCallback(callback);
            }
            // The dictionary is cleared after the pass, so each pending callback runs at most once
            // through this path.
            m_callbackDic.Clear();

        }

        internal void InvokeCallback(Delegate callback)
        {
            if(UFResource.UFResourceConfig.IsDebugLog)
                Debug.Log("UFResourceObject::InvokeCallback with delegate!!!");
            // A non-Valid object ignores the call without logging; when reached from
            // InvokeCallback(), the callbacks are still cleared afterwards.
            if(Status != Status.Valid)
                return;
            
            if (callback == null)
            {
                Debug.LogError("UFResourceObject::InvokeCallback callback is null!!!");
                return;
            }

            if (callback.Method == null)
            {
                Debug.LogError("UFResourceObject::InvokeCallback callback.Method is null!!!");
                return;
            }

            // Each callback must take a single parameter that fits its branch: a string for Text,
            // the resource name for Scene, byte[] for Download, and the Unity object for the rest.
            if (UFLoaderObjectType == UFResourceObjectType.Text)
            {
                // Invoking through reflection wraps any exception thrown by the callback in a
                // TargetInvocationException.
                callback.Method.Invoke(callback.Target, new object[] { m_resTxt });
            }
            else if (UFLoaderObjectType == UFResourceObjectType.Scene)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_resName });
            }
            else if (UFLoaderObjectType == UFResourceObjectType.GameObject)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_unityObj });
            }
            else if (UFLoaderObjectType == UFResourceObjectType.Texture)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_unityObj });
            }
            else if (UFLoaderObjectType == UFResourceObjectType.Audio)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_unityObj });
            }
            else if (UFLoaderObjectType == UFResourceObjectType.Animation)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_unityObj });
            }
            else if (UFLoaderObjectType ==UFResourceObjectType.Mesh)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_unityObj });
            }
            else if (UFLoaderObjectType == UFResourceObjectType.Download)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_downloadBytes });

            }
            else if (UFLoaderObjectType == UFResourceObjectType.Object)
            {
                callback.Method.Invoke(callback.Target, new object[] { m_unityObj }); 
            }
        }

        public void RemoveCallback(string requestID)
        {
            if (m_callbackDic.ContainsKey(requestID))
            {
                m_callbackDic.Remove(requestID);
            }
            else
            {
                Debug.LogError("RemoveCallback error, the requestID is not in the dic!!! ");
            }
        }
        
        

        internal string ResText
        {
            get { return m_resTxt; }
            set { m_resTxt = value; }
        }

        internal byte[] DownloadBytes
        {
            set { m_downloadBytes = value; }
        }

        public UnityEngine.Object UnityObject
        {
            get { return m_unityObj; }
            set { m_unityObj = value; }
        }

        internal void AddRef()
        {
            // The check stops the count from wrapping to zero at uint.MaxValue.
            if (m_refCount >= uint.MaxValue)
                Debug.LogError("ResourceObject RefCount is over uint.MaxValue!! Fatel error!");
            else
            {
                m_refCount++;
                m_timeStamp = Time.time;
            }
        }

        internal void ReleaseRef()
        {
            // At zero the call is refused with an error log, so the unsigned count never wraps
            // below zero.
            if (m_refCount == 0)
                Debug.LogError("ResourceObject ReleaseRef error! RefCount is zero!!!");
            else
                m_refCount--;
        }

        internal uint RefCount
        {
            get { return m_refCount; }
        }

        internal float LastUseTime
        {
            get { return m_timeStamp;}
        }

        internal bool IsValid
        {
            get { return m_status == Status.Valid;}
        }

        internal void Destroy()
        {
            // While references are held, nothing is freed and the object keeps its asset.
            if(m_refCount > 0)
                return;
            // Unity's bool conversion is false both for null and for an already destroyed object,
            // so text and download objects skip this block.
            if (m_unityObj)
            {
                if (m_resType == UFResourceObjectType.Scene)
                {
                    AssetBundle bundle = m_unityObj as AssetBundle;
                    // Unload(true) also destroys every asset loaded from the scene bundle.
                    bundle.Unload(true);
                }
                else
                {
                    // Passing true allows destroying assets, which DestroyImmediate otherwise
                    // refuses for a loaded asset.
                    UnityEngine.Object.DestroyImmediate(m_unityObj, true);
                }
                m_unityObj = null;
            }
            m_refCount = 0;
        }
    }
}
