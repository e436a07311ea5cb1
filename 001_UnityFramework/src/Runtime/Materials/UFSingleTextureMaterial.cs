/*
 * Wraps one new Material built from a texture and a shader, and holds a reference on the texture's
 * pooled resource object for as long as the material lives; Clear gives that reference back and
 * destroys the material.
 */
using UnityEngine;
using UnityFramework.Resource;
namespace UnityFramework.Runtime.Materials
{
    internal class UFSingleTextureMaterial : UFSmartMaterialBase
    {
        /// <summary>
        /// Any failed check returns early, leaving Material null and RefCount 0, so the caller gets
        /// a null material.
        /// </summary>
        public UFSingleTextureMaterial(Texture tex, Shader shader, string uniqueID)
        {
            if(tex == null)
            {
                Debug.LogError("UFSingleTextureMaterial tex is null!");
                return;
            }

            if (shader == null)
            {
                Debug.LogError("UFSingleTextureMaterial shader is null!");
                return;
            }
            // The texture must already be tracked by UFResource.UFResObjPool under its instance
            // ID; Clear looks it up the same way to release the reference taken here.
            UFResourceObject resObj = UFResource.UFResObjPool.GetValidResourceObject(tex.GetInstanceID());
            if (resObj == null)
            {
                //存在的纹理资源必须添加在已存在的资源内
                Debug.LogError("The texture is not in the ResourcePool!");
                return;
            }
            resObj.AddRef();
            // Example: texture "grass", shader "Diffuse" and an empty uniqueID give
            // "grass&&Diffuse&&".
            m_key = tex.name + "&&" + shader.name + "&&" + uniqueID;
            m_mat = new Material(shader);
            m_mat.mainTexture = tex;
            // The name equals the key so that UFRuntime.Destroy can pass material.name to
            // ReleaseSmartMaterial and find this entry.
            m_mat.name = m_key;
            // Starts at 1 for the caller that triggered the creation.
            m_refCount = 1;
        }

        public override void Clear()
        {
            base.Clear();
            if (m_mat != null)
            {
                Texture tex = m_mat.mainTexture;
                if (tex != null)
                {
                    UFResourceObject resObj = UFResource.UFResObjPool.GetValidResourceObject(tex.GetInstanceID());
                    if (resObj == null)
                    {
                        //存在的纹理资源必须添加在已存在的资源内
                        Debug.LogError("The texture is not in the ResourcePool!");
                        return;
                    }
                    // Balances the AddRef in the constructor.
                    resObj.ReleaseRef();
                }
                GameObject.Destroy(m_mat);
                m_mat = null;
            }
            m_refCount = 0;
        }
    }
}
