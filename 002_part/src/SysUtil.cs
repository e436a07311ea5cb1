using UnityEngine;

/// <summary>
/// Small helpers over the engine.
/// </summary>
class SysUtil
{
    /// <summary>
    /// Gets the component of the object, adding one when it has none.
    /// </summary>
    public static T GetComponent<T>(GameObject obj) where T : Component
    {
        T comp = obj.GetComponent<T>();
        return comp != null ? comp : obj.AddComponent<T>();
    }
}
