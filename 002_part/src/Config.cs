using System;
using System.Collections.Generic;

/// <summary>
/// Text by id.
/// </summary>
[Serializable]
class TextConfig
{
    public static Dictionary<int, TextConfig> dic = new Dictionary<int, TextConfig>();
    public int id;
    public string value;
}

/// <summary>
/// Item rows.
/// </summary>
[Serializable]
class ItemConfig
{
    public static Dictionary<int, ItemConfig> dic = new Dictionary<int, ItemConfig>();
    public int id;
    public string name;
    public string icon;
}

/// <summary>
/// Award types (PlayerProp.AwardType values) with their icon sprites.
/// </summary>
[Serializable]
class AwardTypes
{
    public static Dictionary<int, AwardTypes> dic = new Dictionary<int, AwardTypes>();
    public int id;
    public string icon;
}

/// <summary>
/// PVE stages: the scene they play in and the team they use.
/// </summary>
[Serializable]
class PVEConfig
{
    public static Dictionary<int, PVEConfig> dic = new Dictionary<int, PVEConfig>();
    public int id;
    public int sceneId;
    public int teamID;
}

/// <summary>
/// Team limits: type 1 by gender (limitParam 1 or 0), type 2 by minimum level.
/// </summary>
[Serializable]
class TeamConfig
{
    public static Dictionary<int, TeamConfig> dic = new Dictionary<int, TeamConfig>();
    public int id;
    public int limitType;
    public int limitParam;
}

/// <summary>
/// Camps and their battle scenes.
/// </summary>
[Serializable]
class CampConfig
{
    public static Dictionary<int, CampConfig> dic = new Dictionary<int, CampConfig>();
    public int id;
    public int scene;
}

/// <summary>
/// Unit figures and their voices.
/// </summary>
[Serializable]
class FigureUnitConfig
{
    public static Dictionary<int, FigureUnitConfig> dic = new Dictionary<int, FigureUnitConfig>();
    public int id;
    public string heroVoice;
}

/// <summary>
/// Heroes: row type, gender flag, figure and icon.
/// </summary>
[Serializable]
class HeroConfig
{
    public static Dictionary<int, HeroConfig> dic = new Dictionary<int, HeroConfig>();
    public int id;
    public string name;
    public int rowType;
    public bool gender;
    public int figureID;
    public string icon;
}

/// <summary>
/// Tasks: type 0 common, 1 daily, 2 time-limited; rewards and the frame refUI opens.
/// </summary>
[Serializable]
class TaskConfig
{
    public static Dictionary<int, TaskConfig> dic = new Dictionary<int, TaskConfig>();
    public int id;
    public int type;
    public string name;
    public string desc;
    public string icon;
    public int conditionParam1;
    public int[] bonusIDs;
    public int[] bonusCounts;
    public int[] itemIDs;
    public int[] itemCounts;
    public int refUI;
}
