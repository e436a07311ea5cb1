/*
 * Caches smart materials under a key built from texture name, shader name and uniqueID. Callers
 * asking with the same key share one Material and raise its reference count. ReleaseSmartMaterial
 * lowers the count and, when it reaches zero, clears the material and drops the entry. UFRuntime
 * routes GetMaterial and material destruction here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime.Materials;
namespace UnityFramework.Runtime
{
	internal class UFMaterialMgr
	{
		/// <summary>
		/// Key to smart material; the key also serves as the Material's name.
		/// </summary>
		Dictionary<string,UFSmartMaterialBase> m_matDic = new Dictionary<string, UFSmartMaterialBase>();
		List<string> m_helpRemoveList = new List<string> ();

		public UFMaterialMgr ()
		{
		}
        /// <summary>
        /// 获取智能材质。
        /// <param>设置uniqueID不为string.Empty时，只会返回独一无二的材质，
        /// 不会与使用相同纹理和shader的材质共享。对象池也会根据uniqueID来
        /// 进行销毁，如果设置材质为特殊材质，一定要为这个材质设置独一无二
        /// 的uniqueID。不然它就会。<para>把特殊材质指向引用计数的材质销毁</para>
        /// <para>的bug。</para></param>
        /// 
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="shader"></param>
        /// <returns></returns>
        internal Material GetMaterial(Texture texture, Shader shader, string uniqueID)
        {
            // Null texture or shader creates nothing.
            if (shader == null || texture == null)
            {
                return null;
            }

            // The same key as the material's name, which ReleaseSmartMaterial is given.
            string newKey =  texture.name + "&&" + shader.name + "&&" + uniqueID;
            // 判断是否已经存在
            if (m_matDic.ContainsKey(newKey))
            {
                UFSmartMaterialBase smartMat = m_matDic[newKey];
                // A material destroyed elsewhere is dropped and built again below.
                if (smartMat.Material)
                {
                    smartMat.AddRef();
                    return smartMat.Material;
                }
                else
                {
                    m_matDic.Remove(newKey);
                }
            }

            // 不存在，创建，并且返回
            UFSingleTextureMaterial newSmartMat = new UFSingleTextureMaterial(texture, shader,uniqueID);
            // The key is absent at this point, since it was never present or was just removed, so
            // Add does not throw.
            m_matDic.Add(newKey, newSmartMat);

            return newSmartMat.Material;

        }
        /// <summary>
        /// 获取智能材质
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="shader"></param>
        /// <returns></returns>
        internal Material GetMaterial(Texture texture, Shader shader)
        {
            // An empty uniqueID means every caller with the same texture and shader gets the same
            // shared Material.
            return GetMaterial(texture, shader, string.Empty);
        }
        /// <summary>
        /// 释放智能指针。
        /// 1、当UFSmartMaterialBase的引用释放减为0的时候，自动删除其引用的资源
        /// 2、当Material本身的引用减为0时候，销毁Material本身，自动删除其包含的纹理引用
        /// </summary>
        /// <param name="key"></param>
        public void ReleaseSmartMaterial(string key)
        {
            // Unknown keys, such as the name of a material not made here, are ignored.
            if (m_matDic.ContainsKey(key))
            {
                //2、当Material本身的引用减为0时候，销毁Material本身，自动删除其包含的纹理引用
                UFSmartMaterialBase smartBase = m_matDic[key];
                smartBase.ReleaseRef();
                // Example: two GetMaterial calls with one key give count 2; the first release
                // leaves 1, the second reaches 0, so Clear destroys the material and releases its
                // texture reference.
                if (smartBase.RefCount == 0)
                {
                    //1、当UFSmartMaterialBase的引用释放减为0的时候，自动删除其引用的资源
                    smartBase.Clear();
                    m_matDic.Remove(key);
                }
            }
        }

	}

}
