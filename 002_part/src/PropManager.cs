using System.Collections.Generic;

/// <summary>
/// The player's data as the client holds it (App.Prop).
/// </summary>
class PropManager
{
    public PlayerProp Player { get; private set; }
    public List<HeroProp> Heros { get; private set; }
    public List<TeamProp> Teams { get; private set; }
    public List<TaskProp> Tasks { get; private set; }
    public List<BattleReportInfo> PVPReports { get; private set; }

    public PropManager()
    {
        Clear();
    }

    /// <summary>
    /// The owned hero of this config id, or null.
    /// </summary>
    public HeroProp GetHeroByID(int heroID)
    {
        return Heros.Find(hero => hero.ID == heroID);
    }

    public TeamProp GetTeamByID(int teamID)
    {
        return Teams.Find(team => team.ID == teamID);
    }

    /// <summary>
    /// Drops all of the player's data, as on logout.
    /// </summary>
    public void Clear()
    {
        Player = new PlayerProp();
        Heros = new List<HeroProp>();
        Teams = new List<TeamProp>();
        Tasks = new List<TaskProp>();
        PVPReports = new List<BattleReportInfo>();
    }
}
