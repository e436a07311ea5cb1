/*
 * Static entry point of the resource system. A request builds a key from the type, URL and
 * decompress name, and reuses a pooled object when one exists; otherwise it creates one, registers
 * the callback and starts a download. Finished downloads come back through OnLoadedResource, which
 * stores text or bytes directly, keeps scene bundles as they are, and sends other types to
 * decompression. The decompression result returns through OnDecompressedResource to the pool. A
 * persistent root GameObject runs the coroutines and drives Update each frame; Update ticks
 * download progress and, when enabled, clears idle objects.
 */
using System;
using UnityEngine;

namespace UnityFramework.Resource
{
    /// <summary>
    /// Invalid is 0, so a newly created resource object starts Invalid until its load sets Loading.
    /// </summary>
    public enum Status
    {
        Loading = 1,
        Decompressing = 2,
        Valid = 3,
        Invalid = 0
    }
    public class UFResource
    {
        private static UFLoadMgr m_ufLoadMgr;
        private static UFResourceConfig m_ufResourceConf;
        private static UFDeCompressMgr m_ufDecompressMgr;
        private static UFInstanceObjMgr m_ufInstanceObjMgr;
        private static UFResObjPool m_ufResourcePool;
        private static UFUnloadMgr m_ufUnloadMgr;


        /// <summary>
        /// Set by Init and cleared by DeInit; ReqResource and SetDebug call Init when it is false.
        /// </summary>
        private static bool s_bInit = false;
        /// <summary>
        /// Time.time of the last clearing pass; since it starts at 0, the first automatic pass
        /// comes once Time.time passes ClearResourcePoolTimePeriod.
        /// </summary>
        private static float s_clearResObjTick = 0;

        private static GameObject m_resRoot;
        private static UFResRootScript m_resRootScript;
        

        internal static UFLoadMgr UFLoadMgr
        {
            get { return m_ufLoadMgr; }
        }

        internal static UFResObjPool UFResObjPool
        {
            get { return m_ufResourcePool; }
        }

        internal static UFResourceConfig UFResourceConfig
        {
            get { return m_ufResourceConf; }
        }

        internal static UFResRootScript UFResRootScript
        {
            get { return m_resRootScript; }
        }

        public static void Init(string configName)
        {
            // Repeated calls return here, so the managers and root GameObject are created once
            // until DeInit.
            if (s_bInit)
                return;
            
            s_bInit = true;
            m_ufLoadMgr = new UFLoadMgr();
            m_ufResourceConf = new UFResourceConfig();
            m_ufDecompressMgr = new UFDeCompressMgr();
            m_ufInstanceObjMgr = new UFInstanceObjMgr();
            m_ufResourcePool = new UFResObjPool();
            m_ufUnloadMgr = new UFUnloadMgr();
            
            m_resRoot = new GameObject("UFResource");
            // The root script's Update calls UFResource.Update each frame, and tasks start their
            // coroutines on this component.
            m_resRootScript = m_resRoot.AddComponent<UFResRootScript>();

            // Keeps the root alive across scene loads so running coroutines are not stopped.
            UnityEngine.Object.DontDestroyOnLoad(m_resRoot);
        }

        public static void DeInit()
        {
            // The root GameObject is left in place; Update checks these fields for null because
            // the root script keeps calling it.
            m_ufLoadMgr = null;
            m_ufResourceConf = null;
            m_ufDecompressMgr = null;
            m_ufInstanceObjMgr = null;
            m_ufResourcePool = null;
            m_ufUnloadMgr = null;
            s_bInit = false;
        }

        public static string DownloadResource(string url, OnDownloadResCallback callback)
        {
            // Download requests pass the raw bytes to the callback.
            return ReqResource(UFResourceObjectType.Download, url, "", callback, null);
        }

        static string ReqResource(UFResourceObjectType type, string url, string decompressName,
            System.Delegate callback, System.Delegate onDownloading)
        {
            if (!s_bInit)
            {
                Init("");
            }

            string key = UFResourceObject.GenerateKey(type, url, decompressName);
            UFResourceObject resObj = UFResObjPool.GetResourceObject(key);
            // Requests with the same key share one object, so a URL is fetched once while its
            // object stays pooled.
            if (resObj != null)
            {
                if (resObj.Status == Status.Loading ||
                    resObj.Status == Status.Decompressing) //loading or Decompressing
                {
                    // Joins a load in progress; the callback runs when the object turns Valid.
                    return UFResObjPool.AddCallbackToResourceObject(resObj, callback);
                }
                else if (resObj.Status == Status.Valid)
                {
                    // The callback runs synchronously, before this method returns; "0" is not a
                    // request ID, so there is nothing to cancel.
                    resObj.InvokeCallback(callback);
                    return "0";
                }
                else if(resObj.Status == Status.Invalid)
                {
                    // Failed objects are removed from the pool when they are marked Invalid, so
                    // this branch is not expected to be reached.
                    Debug.LogError("resobj should remove from the pool which status is invalid!");
                    return "-1";
                }
                else
                {
                    Debug.LogError("Invalid status of the resObj!");
                    return "-1";
                }
                
            }
            else
            {
                // The object is pooled and the callback registered before loading starts;
                // StartLoad then sets the status to Loading.
                resObj = new UFResourceObject(type, url, decompressName);
                UFResObjPool.AddResourceObject(resObj);
                string requestID = UFResObjPool.AddCallbackToResourceObject(resObj, callback);
                m_ufLoadMgr.LoadResource(resObj, url, onDownloading);
                return requestID;
            }
        }

        public static void CancelReqResource(string requestID)
        {
            // Logs an error and returns null for unknown IDs such as "0" or "-1".
            UFResourceObject resObj = UFResObjPool.GetResourceObjectFromRequestID(requestID);
            if (resObj == null)
            {
                Debug.LogError("CancelReqResource error, there is no valid requestID!");
                return;
            }
            // Only the callback is removed; the load continues and the object stays pooled.
            UFResObjPool.RemoveCallbackFromResourceObject(requestID);
        }

       
        internal static void OnLoadedResource(UFLoaderTask task)
        {
            if (UFResourceConfig.IsDebugLog)
                UnityEngine.Debug.Log("UFResource::OnLoadedResource " + task.ResObj.Key);
            // Reached only after a successful download and before the task's DeInit, so LoadedWWW
            // can still be read.
            UFResourceObject resObj = task.ResObj;
            if (resObj.UFLoaderObjectType == UFResourceObjectType.Animation)
            {
                m_ufDecompressMgr.DeCompress(resObj, task.LoadedWWW.assetBundle);
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Audio)
            {
                m_ufDecompressMgr.DeCompress(resObj, task.LoadedWWW.assetBundle);
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.GameObject)
            {
                m_ufDecompressMgr.DeCompress(resObj, task.LoadedWWW.assetBundle);
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Mesh)
            {
                m_ufDecompressMgr.DeCompress(resObj, task.LoadedWWW.assetBundle);
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Object)
            {
                m_ufDecompressMgr.DeCompress(resObj, task.LoadedWWW.assetBundle);
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Scene)
            {
                // A scene bundle starts with one reference, so clearing passes, which need
                // RefCount 0, leave it alone.
                resObj.AddRef();
                // The bundle itself is stored and never decompressed; Destroy later unloads it
                // with Unload(true).
                resObj.UnityObject = task.LoadedWWW.assetBundle;
                resObj.Status = Status.Valid;
                // Scene callbacks receive the resource name, which is the URL, not the bundle.
                resObj.InvokeCallback();
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Text)
            {
                // Text and Download results need no decompression, so they are stored and
                // delivered here.
                resObj.ResText = task.LoadedWWW.text;
                resObj.Status = Status.Valid;
                resObj.InvokeCallback();
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Texture)
            {
                m_ufDecompressMgr.DeCompress(resObj, task.LoadedWWW.assetBundle);
                return;
            }
            else if (resObj.UFLoaderObjectType == UFResourceObjectType.Download)
            {
                resObj.DownloadBytes = task.LoadedWWW.bytes;
                resObj.Status = Status.Valid;
                resObj.InvokeCallback();
                return;
            }
        }

        internal static void OnDecompressedResource(UFResourceObject resObj, UnityEngine.Object asset)
        {
           if (UFResourceConfig.IsDebugLog)
             UnityEngine.Debug.Log("UFResource::OnDecompressedResource " + resObj.Key);
           UFResObjPool.OnDecompressedResource(resObj, asset);
        }
        
        public static string ReqText(string url, OnReqTextCallback callback)
        {
            return ReqResource(UFResourceObjectType.Text, url, "", callback, null);
        }

        public static string ReqGameObject(string url, OnReqGameObjectCallback callback)
        {
            return ReqResource(UFResourceObjectType.GameObject, url, "", callback, null);
        }

        public static string ReqAudio(string url, OnReqAudioCallback callback)
        {
            return ReqResource(UFResourceObjectType.Audio, url, "", callback, null);
        }

        public static string ReqTexture(string url, OnReqTextureCallback callback)
        {
            return ReqResource(UFResourceObjectType.Texture, url, "", callback, null);
            
        }
        public static string ReqObject(string url, OnReqObjectCallback callback)
        {
            return ReqResource(UFResourceObjectType.Object, url, "", callback, null);
        }

        public static void SetDebug(bool value)
        {
            if (!s_bInit)
            {
                Init("");
            }

            UFResourceConfig.IsDebugLog = value;
        }

        public static void ClearUnusedResourceObject()
        {
            // Resetting the tick delays the next automatic pass by a full period.
            s_clearResObjTick = Time.time;
            // Passing true clears every valid unreferenced object, however long it has been idle.
            UFResObjPool.ClearUnUsedResObj(true);
        }

        public static void AddResourceObjRef(UnityEngine.Object obj)
        {
            if(obj == null)
                return;
            
            // Only objects whose asset came through decompression can be found here; other objects
            // are ignored without a log.
            UFResourceObject resObj = UFResObjPool.GetValidResourceObject(obj.GetInstanceID());
            if(resObj == null)
                return;

            resObj.AddRef();
        }

        public static void ReleaseResourceObjRef(UnityEngine.Object obj)
        {
            if(obj == null)
                return;
            
            UFResourceObject resObj = UFResObjPool.GetValidResourceObject(obj.GetInstanceID());
            if(resObj == null)
                return;

            // ReleaseRef refuses to go below zero and logs an error instead.
            resObj.ReleaseRef();
        }

        internal static void Update(float tick)
        {
            if (UFResourceConfig != null && UFResourceConfig.AutoClearResourcePool)
            {
                // Example with the 300 s default: if the last pass ran at 100 s, the next runs
                // once Time.time exceeds 400.
                if (Time.time - s_clearResObjTick > m_ufResourceConf.ClearResourcePoolTimePeriod)
                {
                    s_clearResObjTick = Time.time;
                    UFResObjPool.ClearUnUsedResObj(false);
                }
            }
            
            if(UFLoadMgr != null)
                UFLoadMgr.Update();
        }
        
        
    }

}
