/*
 * Records one pooled clone: the clone itself, the instance ID of the source it was copied from,
 * its use status, the time it was last returned and a flag that keeps it through pool clears.
 * Destroy destroys the clone through UFRuntime and marks the record InValid.
 */
using UnityEngine;
namespace UnityFramework.Runtime
{
    internal class UFPoolObject
    {
        public enum Status
        {
            /// <summary>
            /// Also the starting value, because the constructor does not set a status; the pool
            /// sets Used right after creating a record.
            /// </summary>
            InValid = 0,
            Used,
            Unuse
        };
        protected Status m_status;
        protected Object m_object;
        /// <summary>
        /// The source's instance ID, which the pool uses as key into its used and unused
        /// dictionaries.
        /// </summary>
        protected int m_copyInstanceId;
        protected float m_lastUseTimeStamp;
        protected bool m_dontDestroyWhenClearPool;

        public UFPoolObject(int copyInstance, UnityEngine.Object obj)
        {
            m_copyInstanceId = copyInstance;
            m_object = obj;
            // 记录最后一次使用的时间戳，以便于回收池内冷却时间比较长的对象
            m_lastUseTimeStamp = Time.time;
        }

        public void Destroy()
        {
            // Unity's bool check is also false for a clone already destroyed elsewhere.
            if (m_object)
            {
                // For a GameObject this routes back to UFGameObjectPool.Destroy. The pool removes
                // this record from its lookup first, so the clone is really destroyed rather than
                // just hidden.
                UFRuntime.Destroy(m_object);
                m_object = null;
            }
            m_status = Status.InValid;
        }

        public Status UseStatus
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }

        public UnityEngine.Object PObject
        {
            get
            {
                return m_object;
            }
        }

        public int CopyInstanceID
        {
            get
            {
                return m_copyInstanceId;
            }
        }

        public float LastUseTimeStamp
        {
            get
            {
                return m_lastUseTimeStamp;
            }
            set
            {
                m_lastUseTimeStamp = value;
            }
        }

        public bool DontDestroyWhenClearPool
        {
            get
            {
                return m_dontDestroyWhenClearPool;
            }
            set
            {
                m_dontDestroyWhenClearPool = value;
            }
        }

    }
}
