/*
 * Clones Unity objects and, when the source is tracked in UFResource.UFResObjPool, adds a
 * reference to that resource and remembers which resource belongs to the clone, so that Destroy
 * can release it before destroying the clone.
 */
using System;
using System.Collections.Generic;
using UnityFramework.Resource;
using UnityEngine;

namespace UnityFramework.Runtime
{
	internal class UFInstanceObjectMgr
	{
		/// <summary>
		/// Maps a clone's instance ID to the resource object its source belongs to.
		/// </summary>
		Dictionary<int, UFResourceObject> m_helpObject2ResObjDic = new Dictionary<int, UFResourceObject>();

		public UFInstanceObjectMgr ()
		{
		}

		/// <summary>
		/// 把obj实例化到场景当中，并且为该实例所引用的资源增加引用
		/// </summary>
		/// <param name="obj">Object.</param>
		public UnityEngine.Object Instantiate(UnityEngine.Object obj)
		{
			int instanceID = obj.GetInstanceID ();

			UnityEngine.Object newObj = UnityEngine.Object.Instantiate(obj);
			UFResourceObject resObj = UFResource.UFResObjPool.GetValidResourceObject (instanceID);
			if (resObj != null) 
			{
				resObj.AddRef ();
                // Keyed by the new clone's ID, which is fresh, so Add does not meet a duplicate.
                m_helpObject2ResObjDic.Add(newObj.GetInstanceID(), resObj);
            }
			return newObj;
		}

        /// <summary>
        /// 释放对象所引用的其他资源
        /// </summary>
        /// <param name="obj"></param>
        public void Destroy(UnityEngine.Object obj)
        {
            int instanceID = obj.GetInstanceID();
            // Clones not made here, or made from untracked sources, are destroyed without
            // releasing anything.
            if (m_helpObject2ResObjDic.ContainsKey(instanceID)) 
            {
                UFResourceObject resObj = m_helpObject2ResObjDic[instanceID];
                resObj.ReleaseRef();
                m_helpObject2ResObjDic.Remove(instanceID);
            }
            //销毁
            GameObject.Destroy(obj);
        }
	}
}
