using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;

/// <summary>
/// Loads unit bundles ahead of a battle and holds a reference on each so they stay cached.
/// </summary>
class PreLoaderMgr
{
    private static List<Object> s_units = new List<Object>();

    /// <summary>
    /// Loads the enemies of wave <paramref name="wave"/> of a PVE stage.
    /// </summary>
    public static void LoadEnemyUnit(int pveID, int wave)
    {
        Load("enemy_" + pveID + "_" + wave);
    }

    /// <summary>
    /// Loads the figures of the chosen heroes; empty slots (uid 0) are skipped.
    /// </summary>
    public static void LoadOwnUnit(long[] heroIDs)
    {
        foreach (long uid in heroIDs)
        {
            HeroProp hero = App.Prop.Heros.Find(h => h.UID == uid);
            if (uid > 0 && hero != null)
            {
                Load("unit_" + hero.FigureID);
            }
        }
    }

    private static void Load(string name)
    {
        UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.UnitPath, name + ".bundle"), delegate(GameObject unit)
        {
            UFResource.AddResourceObjRef(unit);
            s_units.Add(unit);
        });
    }
}
