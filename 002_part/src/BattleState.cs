using System.Collections.Generic;

/// <summary>
/// A battle: its map and the chosen heroes' units are loaded on start, the map released on exit.
/// </summary>
class BattleState : BaseState
{
    public BattleState() : base(StateID.BATTLE_STATE)
    {
    }

    public int PveID { get; private set; }
    public List<HeroProp> Heros { get; private set; }

    /// <summary>
    /// Starts a local battle of this PVE stage with these heroes.
    /// </summary>
    public void StartBattle(int pveID, List<HeroProp> heros)
    {
        PveID = pveID;
        Heros = new List<HeroProp>(heros);
        if (PVEConfig.dic.ContainsKey(pveID))
        {
            BattleSceneMgr.LoadBattleMap(PVEConfig.dic[pveID].sceneId, 1);
            PreLoaderMgr.LoadEnemyUnit(pveID, 1);
        }
        PreLoaderMgr.LoadOwnUnit(Heros.ConvertAll(hero => hero.UID).ToArray());
        Logger.LogMsg("StartBattle pve " + pveID + " with " + Heros.Count + " heroes");
    }

    public override void Exit()
    {
        BattleSceneMgr.ReleaseBattleMap();
    }
}
