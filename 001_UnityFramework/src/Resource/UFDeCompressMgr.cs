/*
 * Keeps decompression tasks alive while they run; each task reports back here, and this class
 * forwards the asset to UFResource and then discards the task.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework.Resource
{
    internal class UFDeCompressMgr
    {
        private List<UFDeCompressTask> m_taskList = new List<UFDeCompressTask>();
        
        internal void DeCompress(UFResourceObject resObj,  AssetBundle assetBundle)
        {
            UFDeCompressTask task = new UFDeCompressTask(resObj, UFResource.UFResRootScript, assetBundle, this);
            // The task is added before it starts because the main-asset path finishes
            // synchronously, and its OnDecompressed removes the task from this list.
            m_taskList.Add(task);
            task.StartDecompress();
        }

        public void OnDecompressed(UFDeCompressTask task, UnityEngine.Object asset)
        {
            UFResource.OnDecompressedResource(task.ResObj, asset);
            task.DeInit();
            m_taskList.Remove(task);
        }
    }
}
