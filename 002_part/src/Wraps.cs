using System;

/// <summary>
/// The account the server answers to playerAuth.
/// </summary>
[Serializable]
class AccountWrap
{
    public long uid;
    public string name;
    public string attachName;
}

/// <summary>
/// One hero as the server sends it.
/// </summary>
[Serializable]
class HeroWrap
{
    public long uid;
    public int heroID;
    public int level;
    public int grade;
    public int star;
    public int combat;
    public int campHP;
}

/// <summary>
/// One arena player with the heroes of his team.
/// </summary>
[Serializable]
class ArenaWrap
{
    public long uid;
    public string name;
    public int level;
    public int rank;
    public int win;
    public string icon;
    public HeroWrap[] heros;
}

/// <summary>
/// One camp team.
/// </summary>
[Serializable]
class CampTeamWrap
{
    public int campID;
    public string name;
    public string icon;
    public bool cleared;
    public bool bonusGotten;
    public int[] awardIDs;
    public int[] awardCounts;
    public int[] itemIDs;
    public int[] itemCounts;
    public int[] awardHeroIDs;
    public HeroWrap[] heros;
}

/// <summary>
/// An award: currencies by type, items and heroes.
/// </summary>
[Serializable]
class BonusWrap
{
    public int[] bonusTypes;
    public int[] bonusCounts;
    public int[] itemIDs;
    public int[] itemCounts;
    public int[] heroIDs;
}

/// <summary>
/// One commodity of the card shop.
/// </summary>
[Serializable]
class CommodityWrap
{
    public long uid;
    public int item_id;
    public int award_type;
    public int counts;
    public int price;
}

/// <summary>
/// The gacha state of one gacha type.
/// </summary>
[Serializable]
class GachaWrap
{
    public int gachaID;
    public int dailyCount;
    public long lastTime;
    public bool isFirst;
}

/// <summary>
/// One arena battle report; the left team attacked.
/// </summary>
[Serializable]
class BattleReportInfo
{
    public long uid;
    public ArenaWrap leftTeam;
    public ArenaWrap rightTeam;
    public bool isLeftWin;
    public long sysTime;
}
