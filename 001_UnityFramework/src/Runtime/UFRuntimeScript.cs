using UnityEngine;

namespace UnityFramework.Runtime
{
    internal class UFRuntimeScript : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            // Passes total elapsed time, not the frame delta.
            UFRuntime.Update(Time.time);
        }
    }
}
