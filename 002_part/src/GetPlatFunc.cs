using UnityEngine;

/// <summary>
/// Lets PlatMgr get the interface without knowing which platform class the prefab holds.
/// </summary>
class GetPlatFunc : MonoBehaviour
{
    public IPlatFuncs Get()
    {
        // Whichever platform class the prefab holds, DLManager or UCManager.
        return gameObject.GetComponent<IPlatFuncs>();
    }
}
