/*
 * Downloads one URL with WWW in a coroutine on the root script, retries failures, and reports
 * success or final failure to the load manager. Until the download finishes, Update passes the WWW
 * progress each frame to an optional downloading callback through reflection.
 */
using System.Collections;
using UnityEngine;

namespace UnityFramework.Resource
{
    internal class UFLoaderTask : UFResourceTask
    {
        private WWW m_www;
        private string m_url;
        private UFLoadMgr m_loadMgr;
        private System.Delegate m_onDownloading;

        private bool m_loaded;
        /// <summary>
        /// Failed requests are retried while this is above zero, so one resource gets at most six
        /// requests: the first plus five retries.
        /// </summary>
        private int m_retryCount = 5;

        internal UFLoaderTask(UFResourceObject resObj, UFResRootScript script, string url, UFLoadMgr loadMgr, System.Delegate onDownloading) : base(resObj, script)
        {
            m_url = url;
            m_loadMgr = loadMgr;
            m_onDownloading = onDownloading;

            m_resObj.SetStartLoadTimeStamp();
        }

        internal WWW LoadedWWW
        {
            get { return m_www; }
        }

        internal void StartLoad()
        {
            if(UFResource.UFResourceConfig.IsDebugLog)
                Debug.Log("UFLoaderTask::StartLoad");
            m_resObj.Status = Status.Loading;
            m_script.StartCoroutine(CoroutineWWW(m_url));
        }

        IEnumerator CoroutineWWW(string url)
        {
            // On web player builds, the configured version is appended to the URL as a query
            // string.
            if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform ==  RuntimePlatform.OSXWebPlayer)
                url += ("?version=" + UFResource.UFResourceConfig.Version);
            
            m_www = new WWW(url);

            yield return m_www;

            if (string.IsNullOrEmpty(m_www.error))
            {
                // Stops Update from reporting progress; OnLoaded runs next and reads LoadedWWW
                // before DeInit disposes of it.
                m_loaded = true;
                m_loadMgr.OnLoaded(this);
            }
            else
            {
                if (UFResource.UFResourceConfig.IsDebugLog)
                    Debug.Log("Reload bundle: "+m_url+", error msg: "+m_www.error);
                
                if(m_retryCount > 0)
                {
                    m_retryCount--;
                    // A retry disposes of the request that failed, then starts a new coroutine.
                    SafeReleaseWWW();
                    // StartLoad sets the status back to Loading and starts a new coroutine with
                    // the stored URL; this coroutine then ends.
                    StartLoad();
                }
                else
                {
                    m_loadMgr.OnLoadFailed(this);
                }
            }
        }

        internal void Update()
        {
            if (m_loaded)
                return;
            if (m_onDownloading != null && m_www != null)
            {
                // The downloading callback is called with one float argument, the WWW progress
                // from 0 to 1.
                m_onDownloading.Method.Invoke(m_onDownloading.Target, new object[]{m_www.progress});
            }
        }

        internal void DeInit()
        {
            SafeReleaseWWW();
            m_url = null;
            m_loadMgr = null;
        }

        void SafeReleaseWWW()
        {
            if (m_www != null)
                m_www.Dispose();
            m_www = null;
        }
    }
}
