/*
 * Holds a Material, its lookup key and a reference count that subclasses set and UFMaterialMgr
 * raises and lowers; Clear is the hook subclasses override to free what they own.
 */
using UnityEngine;
namespace UnityFramework.Runtime.Materials
{
    internal class UFSmartMaterialBase
    {
        protected Material m_mat;
        protected string m_key;
        protected uint m_refCount;

        public Material Material
        {
            get
            {
                return m_mat;
            }
        }

        public uint RefCount
        {
            get
            {
                return m_refCount;
            }
        }

        public void AddRef()
        {
            // Saturates at uint.MaxValue instead of wrapping to 0.
            if (m_refCount < uint.MaxValue)
            {
                m_refCount++;
            }
        }

        public void ReleaseRef()
        {
            // Stays at 0 when released too often.
            if (m_refCount > 0)
            {
                m_refCount--;
            }
        }

        public virtual void Clear()
        {
        }
    }
}
