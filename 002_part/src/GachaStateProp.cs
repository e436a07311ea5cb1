/*
 * Per-type gacha state from the server, filled by Parse from a GachaWrap: the type, how many draws
 * were used today, the time of the last one, and a paid flag. The fields are read-only afterwards.
 * gachaID is cast to GachaType, so an id other than 1 to 3 is kept as an unnamed value.
 */
using UnityEngine;

/// <summary>
/// 抽卡状态数据
/// </summary>
class GachaStateProp
{

    public enum GachaType
    {
        copper = 1,
        gold = 2,
        mysterious = 3,
    }

    private GachaType _gachaType;

    /// <summary>
    /// 当天闪抽次数
    /// </summary>
    private int _usedFreeCount;

    /// <summary>
    /// 上一次抽卡时间
    /// </summary>
    private long _lastFreeTime;

    /// <summary>
    /// 是否已经首付（神秘闪抽有效）
    /// </summary>
    private bool _isPayed;

    public GachaType Type
    {
        get { return _gachaType; }
    }

    public int UsedFreeCount
    {
        get { return _usedFreeCount; }
    }

    public long LastFreeTime
    {
        get { return _lastFreeTime; }
    }

    public bool IsPayed
    {
        get { return _isPayed;}
    }

    public void Parse(GachaWrap wrap)
    {
        _gachaType = (GachaType)wrap.gachaID;
        _usedFreeCount = wrap.dailyCount;
        _lastFreeTime = wrap.lastTime;
        _isPayed = wrap.isFirst;
        Logger.LogMsg("_gachaType = " + _gachaType + ", _leftFreeCount = " + _usedFreeCount + ", _lastFreeTime = " + _lastFreeTime + ", ispayed = " + _isPayed);
    }
}
