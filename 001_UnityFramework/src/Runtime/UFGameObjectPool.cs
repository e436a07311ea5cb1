/*
 * Pools clones of source GameObjects, grouped by the source's instance ID into a used list and an
 * unused list. Instantiate reuses an unused clone or makes a new one through
 * UFRuntime.Instantiate, which also references the source's resource. Destroy hides a clone under
 * PoolRoot and moves it back to unused; objects the pool never made go to UFInstanceObjectMgr
 * instead. Update, driven every frame by UFRuntimeScript through UFRuntime, destroys unused clones
 * idle for longer than CLEAR_UNUSE_OBJECT_TICK seconds unless they are flagged to stay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace UnityFramework.Runtime
{
    internal class UFGameObjectPool
    {
        /// <summary>
        /// Seconds, compared against differences of Time.time.
        /// </summary>
        internal const float CLEAR_UNUSE_OBJECT_TICK = 900.0f;
        internal Transform PoolRoot;
        protected Dictionary<int, List<UFPoolObject>> m_usedDic;
        protected Dictionary<int, List<UFPoolObject>> m_unUsedDic;
        /// <summary>
        /// Maps a clone's instance ID to its record, so Destroy and DontDestroyWhenClearObjectPool
        /// need no scan of the lists.
        /// </summary>
        protected Dictionary<int, UFPoolObject> m_pObjectDic; // 缓存游戏对象，减少循环性能消耗
        /// <summary>
        /// Reused for every key on every clear so nothing is removed from a list while it is being
        /// walked.
        /// </summary>
        protected List<UFPoolObject> m_helpRemoveList;    // 用于帮助移除的列表

        internal UFGameObjectPool()
        {
            m_usedDic = new Dictionary<int, List<UFPoolObject>>();
            m_unUsedDic = new Dictionary<int, List<UFPoolObject>>();
            m_pObjectDic = new Dictionary<int, UFPoolObject>();
            m_helpRemoveList = new List<UFPoolObject>();

            //创建根目录
            GameObject go = new GameObject("UFGameObjectPoolRoot");
            // This component calls UFRuntime.Update every frame, which drives the idle cleanup.
            go.AddComponent<UFRuntimeScript>();
            //初始化根节点
            GameObject.DontDestroyOnLoad(go);

            PoolRoot = go.transform;
        }

        /// <summary>
        /// 从游戏对象池内获得一个实例对象
        /// </summary>
        /// <param name="obj"></param>
        public GameObject Instantiate(GameObject obj)
        {
            int originInstanceID = obj.GetInstanceID();
            //查找
            if (!m_usedDic.ContainsKey(originInstanceID))
            {
                m_usedDic.Add(originInstanceID, new List<UFPoolObject>());
            }
            if (!m_unUsedDic.ContainsKey(originInstanceID))
            {
                m_unUsedDic.Add(originInstanceID, new List<UFPoolObject>());
            }

            List<UFPoolObject> used = m_usedDic[originInstanceID];
            List<UFPoolObject> unUsed = m_unUsedDic[originInstanceID];
            if (unUsed.Count == 0)
            {
                //没有可用缓存，实例化
                UnityEngine.Object newObj = UFRuntime.Instantiate(obj);
                // The clone lives as long as the pool keeps it, not as long as the current scene.
                UnityEngine.Object.DontDestroyOnLoad(newObj);
                UFPoolObject poolObj = new UFPoolObject(originInstanceID, newObj);
                poolObj.UseStatus = UFPoolObject.Status.Used;
                used.Add(poolObj);
                m_pObjectDic.Add(newObj.GetInstanceID(), poolObj);

                return newObj as GameObject;
            }
            else
            {
                // Takes the clone that was returned earliest. It comes back as Destroy left it:
                // inactive and parented under PoolRoot.
                UFPoolObject poolObj = unUsed[0];
                unUsed.RemoveAt(0);
                used.Add(poolObj);
                poolObj.UseStatus = UFPoolObject.Status.Used;

                return poolObj.PObject as GameObject;
            }
        }
        /// <summary>
        /// 销毁一个游戏对象。当游戏对象处于对象池内时，将只会设置为隐藏，并不会真正销毁
        /// </summary>
        /// <param name="obj"></param>
        public void Destroy(GameObject obj)
        {
            // Every object is reparented and hidden first, including ones then destroyed outright
            // below.
            obj.transform.parent = PoolRoot;
            obj.SetActive(false);

            int instanceID = obj.GetInstanceID();
            if (!m_pObjectDic.ContainsKey(instanceID))
            {
                // Not made by the pool: the instance manager releases any resource reference and
                // destroys it for real.
                UFRuntime.UFInstanceObjectMgr.Destroy(obj);
                return;
            }

            UFPoolObject poolObject = m_pObjectDic[instanceID];
            // A second Destroy on a clone already returned is ignored, so it cannot be added to
            // the unused list twice.
            if (poolObject.UseStatus != UFPoolObject.Status.Used)
            {
                return;
            }
            List<UFPoolObject> used = m_usedDic[poolObject.CopyInstanceID];
            List<UFPoolObject> unUsed = m_unUsedDic[poolObject.CopyInstanceID];
            used.Remove(poolObject);
            unUsed.Add(poolObject);
            poolObject.UseStatus = UFPoolObject.Status.Unuse;
            // Starts the idle clock that ClearAllObjectsInPools compares against.
            poolObject.LastUseTimeStamp = Time.time;
        }
        /// <summary>
        /// 清理池内很长时间没有用过的对象
        /// </summary>
        /// <param name="tick">间隔时间</param>
        public void Update(float tick)
        {
            // The tick argument is not used; age is measured from each clone's LastUseTimeStamp.
            ClearAllObjectsInPools(false);
        }

        /// <summary>
        /// With forceClear every unused clone without the keep flag goes; otherwise only those idle
        /// more than 900 s, e.g. one returned at Time.time 100 goes at the first call after 1000.
        /// Clones in use are never touched.
        /// </summary>
        public void ClearAllObjectsInPools(bool forceClear)
        {
            foreach (int key in m_unUsedDic.Keys)
            {
                // 清理帮助列表
                m_helpRemoveList.Clear();

                List<UFPoolObject> unUsed = m_unUsedDic[key];
                for (int i = 0; i < unUsed.Count; i++)
                {
                    UFPoolObject pObj = unUsed[i];
                    if (!pObj.DontDestroyWhenClearPool)
                    {
                        if (forceClear)
                        {
                            m_helpRemoveList.Add(pObj);
                        }
                        else
                        {
                            if (Time.time - pObj.LastUseTimeStamp > CLEAR_UNUSE_OBJECT_TICK)
                            {
                                m_helpRemoveList.Add(pObj);
                            }
                        }
                    }
                }
                // 清理
                for (int i = 0; i < m_helpRemoveList.Count; i++)
                {
                    UFPoolObject toRemove = m_helpRemoveList[i];
                    unUsed.Remove(toRemove);
                    if (m_pObjectDic.ContainsKey(toRemove.PObject.GetInstanceID()))
                    {
                        // Must come before toRemove.Destroy: UFRuntime.Destroy sends the
                        // GameObject back to this pool's Destroy, and with the record gone it
                        // falls through to UFInstanceObjectMgr, which releases the resource
                        // reference and destroys the clone.
                        m_pObjectDic.Remove(toRemove.PObject.GetInstanceID());
                    }
                    toRemove.Destroy();
                }
            }
        }

        /// <summary>
        /// Only clones made by this pool can be flagged; the flag is never cleared again.
        /// </summary>
        public void DontDestroyWhenClearObjectPool(GameObject obj)
        {
            int instanceID = obj.GetInstanceID();
            if (!m_pObjectDic.ContainsKey(instanceID))
            {
                return;
            }
            UFPoolObject pObj = m_pObjectDic[instanceID];
            pObj.DontDestroyWhenClearPool = true;
        }
    }

}
