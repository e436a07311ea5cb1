/*
 * Base for load and decompress tasks: holds the resource object being worked on and the root
 * MonoBehaviour whose StartCoroutine runs the task's coroutines.
 */
using UnityEngine;

namespace UnityFramework.Resource
{
    internal class UFResourceTask
    {
        protected UFResourceObject m_resObj;
        protected UFResRootScript m_script;

        internal UFResourceTask(UFResourceObject resObj, UFResRootScript script)
        {
            m_resObj = resObj;
            m_script = script;
        }

        internal UFResourceObject ResObj
        {
            get { return m_resObj; }
        }
    }
}
