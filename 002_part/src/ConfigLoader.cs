/*
 * Fills each config table's static dic from a JSON TextAsset under Resources/Config, keyed by the
 * row's id, and fills the server list from the same kind of asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads every config table from its JSON data in Resources/Config into the table's dic.
/// </summary>
class ConfigLoader
{
    /// <summary>
    /// JsonUtility cannot parse a top-level array, so each asset is an object whose rows field
    /// holds the array.
    /// </summary>
    [Serializable]
    private class Table<T>
    {
        public T[] rows;
    }

    public static void LoadAll()
    {
        Load("TextConfig", TextConfig.dic, c => c.id);
        Load("ItemConfig", ItemConfig.dic, c => c.id);
        Load("AwardTypes", AwardTypes.dic, c => c.id);
        Load("PVEConfig", PVEConfig.dic, c => c.id);
        Load("TeamConfig", TeamConfig.dic, c => c.id);
        Load("CampConfig", CampConfig.dic, c => c.id);
        Load("FigureUnitConfig", FigureUnitConfig.dic, c => c.id);
        Load("HeroConfig", HeroConfig.dic, c => c.id);
        Load("TaskConfig", TaskConfig.dic, c => c.id);
        ServerConf.Servers = Rows<ServerConf.ServerInfo>("ServerConf");
    }

    private static void Load<T>(string name, Dictionary<int, T> dic, Func<T, int> key)
    {
        // Clearing first makes a second LoadAll replace a table rather than merge into it.
        dic.Clear();
        foreach (T row in Rows<T>(name))
        {
            // The indexer, not Add, so a duplicate id keeps the last row instead of throwing.
            dic[key(row)] = row;
        }
        Logger.LogMsg("Config " + name + " loaded, rows = " + dic.Count);
    }

    private static T[] Rows<T>(string name)
    {
        TextAsset text = Resources.Load<TextAsset>("Config/" + name);
        if (text == null)
        {
            Debug.LogError("Config " + name + " is missing");
            // A missing asset is logged and gives no rows, so that table stays empty and loading
            // goes on.
            return new T[0];
        }
        return JsonUtility.FromJson<Table<T>>(text.text).rows;
    }
}
