/*
 * Tracks pending hints, shown as red-dot markers, and notifies listeners registered per HintType.
 * Notificate adds a hint to a single list, keeping only one of each type unless the hint is
 * stackable, and then calls that type's listeners whether or not the hint was added. The Contains
 * and Get methods scan the list by type, or by the id carried in the CanEquip, mission and
 * activity hint subclasses, and the Remove methods take matching hints out. Init must run first,
 * because it creates both the list and the listener table.
 */
using System.Collections.Generic;

public class GameHint
{
    protected HintType m_type;
    protected bool m_stackable = false;          //代表队列中是否可以存在多个相同的hint

    public GameHint(HintType type)
    { 
        m_type = type;
    }

    public HintType Type
    { 
        get { return m_type; }
    }

    public bool Stackable
    { 
        get { return m_stackable; }
    }
}

/// <summary>
/// Stackable, so several can be queued at once, for example one for each hero and equipment pair.
/// </summary>
public class CanEquipHint : GameHint
{
    private int m_heroID;
    private int m_equipID;
    public CanEquipHint(int heroID, int equipID)
        : base(HintType.CanEquip)
    {
        m_heroID = heroID;
        m_equipID = equipID;
        m_stackable = true;
    }

    public int HeroID
    {
        get { return m_heroID; }
    }

    public int EquipID
    {
        get { return m_equipID; }
    }
}

/// <summary>
/// Stackable and identified by task id, so hints for different activity tasks can coexist.
/// </summary>
public class ActivityFinishHint : GameHint
{
    private int m_taskID;
    public ActivityFinishHint(int taskID)
        : base(HintType.Activity)
    {
        m_taskID = taskID;
        m_stackable = true;
    }

    public int TaskID
    {
        get { return m_taskID; }
    }
}

/// <summary>
/// Stackable and identified by task id, matched by ContainsFinishTaskHint and RemoveFinishTaskHint.
/// </summary>
public class MissionFinishHint : GameHint
{
    private int m_taskID;
    public MissionFinishHint(int taskID)
        : base(HintType.FinishMission)
    {
        m_taskID = taskID;
        m_stackable = true;
    }

    public int TaskID
    {
        get { return m_taskID; }
    }
}

/// <summary>
/// 小红点管理器
/// </summary>
public class GameHintManager
{
    /// <summary>
    /// One multicast delegate per hint type; AddHintLintener combines further listeners into it.
    /// </summary>
    private Dictionary<HintType, OnReceiveHint> m_linsterDic;
    private List<GameHint> m_hintList;

    public void Init()
    {
        m_linsterDic = new Dictionary<HintType, OnReceiveHint>();
        m_hintList = new List<GameHint>();
    }

    public void AddHintLintener(HintType type, OnReceiveHint lintener)
    {
        if (m_linsterDic.ContainsKey(type))
        {
            // += combines delegates, so adding the same listener twice makes it run twice per
            // notification.
            m_linsterDic[type] += lintener;
        }
        else
        {
            m_linsterDic.Add(type, lintener);
        }
    }

    public void RemoveHintLintener(HintType type, OnReceiveHint lintener)
    {
        if (m_linsterDic.ContainsKey(type))
        {
            // -= removes one occurrence. When the last one goes, the entry stays with a null
            // value, which Notificate checks for.
            m_linsterDic[type] -= lintener;
        }
    }

    public void Notificate(GameHint hint)
    {
        // Two non-stackable hints of one type leave one entry, while two CanEquipHints leave two.
        // A non-stackable hint is also dropped when a stackable hint of the same type is present,
        // because the type check ignores stackability.
        if (!hint.Stackable)
        {
            if (!ContainsThisTypeHint(hint.Type))
            {
                m_hintList.Add(hint);
            }
        }
        else
        {
            m_hintList.Add(hint);
        }

        // Listeners fire even when the hint was dropped as a duplicate.
        if (m_linsterDic.ContainsKey(hint.Type) && m_linsterDic[hint.Type] != null)
        {
            m_linsterDic[hint.Type](hint);
        }
    }

    public void RemoveHint(HintType type)
    {
        // Removes only the first non-stackable hint of the type, and stackable ones stay.
        // Returning right after Remove ends the loop before the enumerator sees the changed list.
        foreach (GameHint hint in m_hintList)
        {
            if (!hint.Stackable && hint.Type == type)
            {
                m_hintList.Remove(hint);
                return;
            }
        }
    }

    public void RemoveCanEquipHint()
    {
        // Matches are collected first and removed in a second pass, because removing inside the
        // foreach would make the enumerator throw.
        List<GameHint> canEquipHints = new List<GameHint>();
        foreach (GameHint hint in m_hintList)
        {
            if (!(hint is CanEquipHint)) { continue; }
            canEquipHints.Add(hint);
        }

        foreach(GameHint hint in canEquipHints)
        {
            m_hintList.Remove(hint);
        }
    }

    /// <summary>
    /// Matches stackable and non-stackable hints alike.
    /// </summary>
    public bool ContainsThisTypeHint(HintType type)
    {
        foreach (GameHint hint in m_hintList)
        {
            if (hint.Type == type)
            {
                return true;
            }
        }
        return false;
    }

    public bool ContainsCanEquipHint(int heroID)
    {
        foreach (GameHint hint in m_hintList)
        {
            if (!(hint is CanEquipHint)) { continue; }
            CanEquipHint equipHint = hint as CanEquipHint;
            if (equipHint.HeroID == heroID)
            {
                return true;
            }
        }
        return false;
    }

    public bool ContainsFinishTaskHint(int taskID)
    {
        foreach (GameHint hint in m_hintList)
        {
            if (!(hint is MissionFinishHint)) { continue; }
            MissionFinishHint missionHint = hint as MissionFinishHint;
            if (missionHint.TaskID == taskID)
            {
                return true;
            }
        }
        return false;
    }

    public bool ContainsFinishActivityHint(int taskID)
    {
        foreach (GameHint hint in m_hintList)
        {
            if (!(hint is ActivityFinishHint)) { continue; }
            ActivityFinishHint activityHint = hint as ActivityFinishHint;
            if (activityHint.TaskID == taskID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a new list, so changes to it do not affect the stored hints.
    /// </summary>
    public List<CanEquipHint> GetCanEquipHintList()
    {
        List<CanEquipHint> ret = new List<CanEquipHint>();

        foreach (GameHint hint in m_hintList)
        {
            if (hint is CanEquipHint)
            {
                ret.Add(hint as CanEquipHint);
            }
        }
        return ret;
    }

    public void RemoveFinishTaskHint(int taskID)
    {
        // Removes the first match only; the immediate return keeps the enumeration valid after
        // Remove.
        foreach (GameHint hint in m_hintList)
        {
            if (!(hint is MissionFinishHint)) { continue; }
            if ((hint as MissionFinishHint).TaskID == taskID)
            {
                m_hintList.Remove(hint);
                return;
            }
        }
    }

    public void RemoveFinishActivityHint(int taskID)
    {
        // Same pattern as RemoveFinishTaskHint, but for activity hints: it removes the first match
        // and returns.
        foreach (GameHint hint in m_hintList)
        {
            if (!(hint is ActivityFinishHint)) { continue; }
            if ((hint as ActivityFinishHint).TaskID == taskID)
            {
                m_hintList.Remove(hint);
                return;
            }
        }
    }

    public void DeInit()
    {
        
    }
}
