/*
 * Owns the running download tasks: it starts them and ticks their progress each frame. When a task
 * finishes or gives up, it passes the task on to UFResource or drops the resource, then disposes
 * of the task.
 */
using System;
using System.Collections.Generic;

namespace UnityFramework.Resource
{
    internal class UFLoadMgr
    {
        private List<UFLoaderTask> m_loadTaskList = new List<UFLoaderTask>();

        internal UFLoadMgr()
        {
        }

        internal void LoadResource(UFResourceObject resObj, string url, System.Delegate onDownloading)
        {
            UFLoaderTask task = new UFLoaderTask(resObj, UFResource.UFResRootScript, url, this, onDownloading);
            task.StartLoad();
            // Adding after StartLoad is fine: the coroutine stops at its first yield, so OnLoaded
            // cannot run before this Add.
            m_loadTaskList.Add(task);
        }
        
         
        internal void OnLoaded(UFLoaderTask task)
        {
            UFResource.OnLoadedResource(task);
            // Scene tasks are not deinitialized, so their WWW stays undisposed while the resource
            // object holds its asset bundle.
            if(task.ResObj.UFLoaderObjectType != UFResourceObjectType.Scene)
                task.DeInit();
            m_loadTaskList.Remove(task);
        }

        internal void OnLoadFailed(UFLoaderTask task)
        {
            // A failed load takes the resource object out of the pool, so a later request for the
            // same key loads it again. Its waiting callbacks are dropped.
            UnityEngine.Debug.LogError("Failed to load file, key is "+task.ResObj.Key);
            UFResource.UFResObjPool.RemoveFailedResourceObject(task.ResObj);
            task.DeInit();
            m_loadTaskList.Remove(task);
        }

        internal void Update()
        {
            for (int i = 0; i < m_loadTaskList.Count; i++)
            {
                m_loadTaskList[i].Update();   
            }
        }
    }
}
