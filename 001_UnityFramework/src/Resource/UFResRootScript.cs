using UnityEngine;

namespace UnityFramework.Resource
{
    /// <summary>
    /// Drives UFResource.Update each frame and runs the loader and decompress coroutines.
    /// </summary>
    internal class UFResRootScript : MonoBehaviour {

        // Update is called once per frame
        void Update()
        {   
            UFResource.Update(Time.time);
        }
    }
}
