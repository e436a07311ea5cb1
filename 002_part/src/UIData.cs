/// <summary>
/// Data a frame opens with; names the frame it is for.
/// </summary>
class UIData
{
    public FrameID ID { get; private set; }

    public UIData(FrameID id)
    {
        ID = id;
    }
}

/// <summary>
/// Opens the team frame for a team, and for a PVE stage, an arena rank or a camp.
/// </summary>
class TeamData : UIData
{
    public int TeamID { get; private set; }
    public int PveID { get; private set; }
    public int ArenaChallengeRank { get; private set; }
    public int CampID { get; private set; }

    public TeamData(int teamID, int pveID = 0, int arenaRank = 0, int campID = 0) : base(FrameID.TEAM_FRAME)
    {
        TeamID = teamID;
        PveID = pveID;
        ArenaChallengeRank = arenaRank;
        CampID = campID;
    }
}

/// <summary>
/// Opens the task frame on one task type.
/// </summary>
class TaskFrameData : UIData
{
    public TaskFrame.Type Type { get; private set; }

    public TaskFrameData(TaskFrame.Type type) : base(FrameID.TASK_FRAME)
    {
        Type = type;
    }
}

/// <summary>
/// Makes the UI data a task's refUI names.
/// </summary>
class UIDataProducer
{
    /// <summary>
    /// The refUI values of the task config.
    /// </summary>
    public enum ID
    {
        None = 0,
        CommonTask = 1,
        DailyTask = 2,
        ArenaRank = 3,
        ArenaReport = 4,
        DefTeam = 5,
        ExpeditionExplain = 6
    }

    public static UIData Create(ID id)
    {
        switch (id)
        {
            case ID.CommonTask:
                return new TaskFrameData(TaskFrame.Type.Common);
            case ID.DailyTask:
                return new TaskFrameData(TaskFrame.Type.Daily);
            case ID.ArenaRank:
                return new UIData(FrameID.ARENA_RANK_FRAME);
            case ID.ArenaReport:
                return new UIData(FrameID.ARENA_REPORT_FRAME);
            case ID.DefTeam:
                return new TeamData(7);
            case ID.ExpeditionExplain:
                return new UIData(FrameID.EXPEDITON_EXPLAIN_FRAME);
            default:
                return null;
        }
    }
}
