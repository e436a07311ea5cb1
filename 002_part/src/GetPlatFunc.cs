using UnityEngine;

/// <summary>
/// Lets PlatMgr get the interface without knowing which platform class the prefab holds.
/// </summary>
class GetPlatFunc : MonoBehaviour
{
    public IPlatFuncs Get()
    {
        // Returns null when the prefab has no DLManager, even if it holds another platform class.
        return gameObject.GetComponent<DLManager>();
    }
}
