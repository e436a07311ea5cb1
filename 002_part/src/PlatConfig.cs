/*
 * Holds the Resources path that PlatMgr loads the platform prefab from, and the pay outcomes.
 */
using UnityEngine;


/// <summary>
/// 存放平台相关静态数据的类。
/// </summary>
public class PlatConfig
{
    public const string PLAT_OBJ_NAME = "NowPlat/PlatObj";

    public enum PayResult
    {
        success = 0,
        fail,
        cancel,
        none
    }
}
