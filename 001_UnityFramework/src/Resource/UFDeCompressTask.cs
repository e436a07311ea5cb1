/*
 * Turns a downloaded asset bundle into a single asset. With no decompress name, the bundle's main
 * asset is read synchronously; otherwise a coroutine on the root script loads the named asset,
 * with the Unity type picked from the resource type. Either path ends in OnDecompressed, which
 * logs the asset's size when debugging and hands the asset to the manager. The manager then calls
 * DeInit to unload the bundle.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityFramework.Resource
{
    internal class UFDeCompressTask : UFResourceTask
    {
        private AssetBundle m_assetBundle;
        private UFDeCompressMgr m_mgr;

        internal UFDeCompressTask(UFResourceObject resObj, UFResRootScript script, AssetBundle assetBundle, UFDeCompressMgr mgr) : base(resObj, script)
        {
            m_assetBundle = assetBundle;
            m_mgr = mgr;

            // Marks the start of decompression; LogLoadTimeStampInfo subtracts the load start from
            // this to report the load time.
            m_resObj.SetStartDeCompressTimeStamp();
        }
        
        internal void StartDecompress()
        {
            m_resObj.Status = Status.Decompressing;
            if (string.IsNullOrEmpty(m_resObj.DecompressName))
            {
                try
                {
                    UnityEngine.Object asset = m_assetBundle.mainAsset;
                    OnDecompressed(asset);
                }
                catch (Exception e)
                {
                    // When no asset could be read, the resource object is reported as failed.
                    Debug.LogError("Get exceptions when StartDecompress, m_resObj.Key:"+m_resObj.Key+"  exception:"+e);
                    // Guards against a second report: if the exception came after OnDecompressed
                    // had already set the status to Valid or Invalid, the object is not reported
                    // as failed again.
                    if (m_resObj.Status == Status.Decompressing)
                        OnDecompressed(null);
                }
            }
            else
                m_script.StartCoroutine(LoadAsync());
        }

        IEnumerator LoadAsync()
        {
            AssetBundleRequest request = null;
            // The Unity type passed to LoadAsync follows the resource type; for example, Audio
            // loads an AudioClip. Object has no branch here.
            if (m_resObj.UFLoaderObjectType == UFResourceObjectType.Texture)
                request = m_assetBundle.LoadAsync(m_resObj.DecompressName, typeof(Texture)); 
            else if (m_resObj.UFLoaderObjectType == UFResourceObjectType.Animation)
                request = m_assetBundle.LoadAsync(m_resObj.DecompressName, typeof(AnimationClip));
            else if (m_resObj.UFLoaderObjectType == UFResourceObjectType.Audio)
                request = m_assetBundle.LoadAsync(m_resObj.DecompressName, typeof(AudioClip));
            else if (m_resObj.UFLoaderObjectType == UFResourceObjectType.GameObject)
                request = m_assetBundle.LoadAsync(m_resObj.DecompressName, typeof(GameObject));
            else if (m_resObj.UFLoaderObjectType == UFResourceObjectType.Mesh)
                request = m_assetBundle.LoadAsync(m_resObj.DecompressName, typeof(Mesh));
            else
            {
                Debug.LogError("The resource with type:"+m_resObj.UFLoaderObjectType+" does not need to be decompress!!");
            }

            // Yielding a null request only waits one frame; an unhandled type then reports no asset.
            yield return request;
            
            OnDecompressed(request != null ? request.asset : null);
        }


        internal void DeInit()
        {
            // Unload(false) frees the bundle but keeps the assets already loaded from it, so the
            // asset just handed to the callbacks stays usable.
            if (m_assetBundle != null)
                m_assetBundle.Unload(false);
            
            m_assetBundle = null;
            m_mgr = null;
        }

        void OnDecompressed(UnityEngine.Object asset)
        {
            int memorySize = 0;
            if (UFResource.UFResourceConfig.IsDebugLog && asset != null)
            {
                if (!(asset is GameObject))
                {
                    // GameObjects skip the measurement, so they are logged with 0 bytes.
                    memorySize = Profiler.GetRuntimeMemorySize(asset); 
                }
                Debug.Log("Asset object url:" + asset.name + "type:" + m_resObj.UFLoaderObjectType + " using: " +
                          memorySize + "Bytes");
            }

            m_mgr.OnDecompressed(this, asset);
        }


    }
}
