/*
 * Indexes resource objects three ways: by resource key for reuse, by request ID for cancelling
 * callbacks, and by the instance ID of a decompressed asset for reference counting. Decompression
 * results land here; success turns the object Valid and runs its callbacks, and failure drops it.
 * ClearUnUsedResObj destroys valid objects that have no references, either all at once or only
 * those idle past a configured time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityFramework.Resource
{
    internal class UFResObjPool
    {
        private Dictionary<string, UFResourceObject> m_resObjDic = new Dictionary<string, UFResourceObject>();
        /// <summary>
        /// Maps request IDs from AddCallback to their resource object, so a cancel needs only the
        /// ID.
        /// </summary>
        private Dictionary<string, UFResourceObject> m_callbackDic = new Dictionary<string, UFResourceObject>();
        /// <summary>
        /// Filled only in OnDecompressedResource, keyed by the asset's instance ID; text, download
        /// and scene objects have no entry.
        /// </summary>
        private Dictionary<int, UFResourceObject> m_resObjectInstanceMap = new Dictionary<int, UFResourceObject>();
        /// <summary>
        /// Scratch list reused by ClearUnUsedResObj and cleared at the start of each pass.
        /// </summary>
        private List<string> m_helpClearResObjList = new List<string>();
        internal UFResourceObject GetResourceObject(string key)
        {
            if (m_resObjDic.ContainsKey(key))
                return m_resObjDic[key];
            return null;
        }

        internal UFResourceObject GetValidResourceObject(int instanceID)
        {
            if (m_resObjectInstanceMap.ContainsKey(instanceID))
            {
                UFResourceObject resourceObj = m_resObjectInstanceMap[instanceID];
                // A mapped object that is no longer Valid is treated as missing.
                return resourceObj.IsValid ? resourceObj : null;
            }
            else
                return null;
        }

        internal void AddResourceObject(UFResourceObject resObj)
        {
            if (!m_resObjDic.ContainsKey(resObj.Key))
                m_resObjDic.Add(resObj.Key, resObj);
            else
                Debug.LogError("resObj with the key:"+resObj.Key+" is already in the dic!!!");
        }

        internal string AddCallbackToResourceObject(UFResourceObject resObj, Delegate callback)
        {
            if (callback == null)
            {
                Debug.LogError("AddCallbackToResourceObject error, callback is null");
                // "-1" marks a refused request; real request IDs start at "1", so it cannot clash
                // with one.
                return "-1";
            }
            string requestID = resObj.AddCallback(callback);
            m_callbackDic.Add(requestID, resObj);

            return requestID;
        }

        internal void RemoveCallbackFromResourceObject(string requestID)
        {
            if (m_callbackDic.ContainsKey(requestID))
            {
                m_callbackDic[requestID].RemoveCallback(requestID);
                m_callbackDic.Remove(requestID);
            }
            else
                Debug.LogError("RemoveCallbackFromResourceObject error, can not find the requestID!!!");
        }

        public UFResourceObject GetResourceObjectFromRequestID(string requestID)
        {
            if (m_callbackDic.ContainsKey(requestID))
                return m_callbackDic[requestID];
            else
            {
                Debug.LogError("GetResourceObjectFromRequestID error, there is no requestID in the pool!!!");
                return null;
            }
        }

        /// <summary>
        /// Marks a resource that could not be loaded or decompressed as invalid and removes it.
        /// </summary>
        internal void RemoveFailedResourceObject(UFResourceObject resObj)
        {
            resObj.Status = Status.Invalid;
            m_resObjDic.Remove(resObj.Key);
        }

        internal void OnDecompressedResource(UFResourceObject resObj, UnityEngine.Object asset)
        {
            if (asset == null)
            {
                RemoveFailedResourceObject(resObj);
                return;
            }
            // The instance ID is mapped before the callbacks run, so a callback that receives the
            // asset can call AddResourceObjRef on it right away.
            m_resObjectInstanceMap.Add(asset.GetInstanceID(), resObj);
            resObj.UnityObject = asset;
            resObj.Status = Status.Valid;
            if (UFResource.UFResourceConfig.IsDebugLog)
                resObj.LogLoadTimeStampInfo();
            resObj.InvokeCallback();
        }

        internal void ClearUnUsedResObj(bool atOnce)
        {
            Debug.Log("ClearUnUsedResObj atOnce"+atOnce);
            m_helpClearResObjList.Clear();
            // Keys are gathered first and removed in a second loop, because removing from a
            // Dictionary while enumerating it throws.
            foreach (string key in m_resObjDic.Keys)
            {
                UFResourceObject resObj = m_resObjDic[key];
                if(resObj.IsValid && resObj.RefCount == 0)
                {
                    // Example with the default 300 s threshold: an object last referenced at 50 s
                    // is picked at Time.time 400, since 400 - 50 > 300; an object never referenced
                    // has LastUseTime 0.
                    if (atOnce)
                        m_helpClearResObjList.Add(resObj.Key);
                    else if (Time.time - resObj.LastUseTime > UFResource.UFResourceConfig.ResourceObjectToBeClearedThreshholdTime)
                        m_helpClearResObjList.Add(resObj.Key);
                }
            }
            
            for (int i = 0; i < m_helpClearResObjList.Count; i++)
            {
                string key = m_helpClearResObjList[i];
                if (m_resObjDic.ContainsKey(key))
                {
                    UFResourceObject resObj = m_resObjDic[key];
                    // The instance-ID entry is removed so the map no longer points at a destroyed
                    // asset.
                    if (resObj.UnityObject != null)
                    {
                        m_resObjectInstanceMap.Remove(resObj.UnityObject.GetInstanceID());
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(resObj.ResText))
                        {
                            Debug.LogError("No valid resource in the resource object  when ClearUnUsedResObj! key:" +
                                           resObj.Key);
                        }
                    }

                    if (UFResource.UFResourceConfig.IsDebugLog)
                        Debug.Log("Clear resource object! key:" + resObj.Key);
                    // Destroy returns early only when references exist, which the selection above
                    // already excludes.
                    resObj.Destroy();
                    m_resObjDic.Remove(key);

                }
            }
        }

        
    }
}
