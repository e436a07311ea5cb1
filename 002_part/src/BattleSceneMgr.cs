using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// Loads the battle map bundle and keeps one map in the scene.
/// </summary>
class BattleSceneMgr
{
    private static GameObject s_map;
    private static string s_reqID;

    /// <summary>
    /// Loads part <paramref name="part"/> of map <paramref name="mapID"/>, replacing the map shown.
    /// </summary>
    public static void LoadBattleMap(int mapID, int part)
    {
        ReleaseBattleMap();
        string url = ResPathManager.GetResPath(ResPathManager.ScenePath, "map_" + mapID + "_" + part + ".bundle");
        s_reqID = UFResource.ReqGameObject(url, delegate(GameObject prefab)
        {
            s_reqID = null;
            s_map = UFRuntime.Instantiate(prefab, false);
        });
    }

    public static void ReleaseBattleMap()
    {
        if (s_reqID != null && s_reqID != "0" && s_reqID != "-1")
        {
            UFResource.CancelReqResource(s_reqID);
        }
        s_reqID = null;
        if (s_map)
        {
            UFRuntime.Destroy(s_map);
        }
        s_map = null;
    }
}
