/*
 * Turns each game server call into a method that passes its arguments to App.RPC.Send as
 * name/value pairs, so the names become the keys of the JSON body. Most calls pass no handler and
 * ignore the reply. playerAuth, pvpGetTops and heroTeams read the reply with JsonUtility and then
 * update the account, the ranking frame or a team.
 */
using System;
using UnityEngine;

/// <summary>
/// The game server's calls (App.RPC.Remote) and what is done with their replies.
/// </summary>
class Remote
{
    /// <summary>
    /// JsonUtility cannot read a bare array, so the {"tops":[...]} reply is read into this wrapper;
    /// the field name has to match that key.
    /// </summary>
    [Serializable]
    private class TopsReply
    {
        public ArenaWrap[] tops;
    }

    public void playerLogout()
    {
        App.RPC.Send("playerLogout", null);
    }

    /// <summary>
    /// Game login; the account reply is kept and saved, then the hall opens.
    /// </summary>
    public void playerAuth(string account, string password, string os, bool isPlat, string platName, string channel)
    {
        // The account is parsed and saved before the hall state is entered, so the hall already
        // sees the new name and uid. The platform role login comes last.
        App.RPC.Send("playerAuth", delegate(string reply)
        {
            AccountWrap wrap = JsonUtility.FromJson<AccountWrap>(reply);
            App.Account.ParseWrap(wrap);
            App.Account.SaveSetting();
            App.Prop.Player.Name = wrap.name;
            App.Prop.Player.ArenaUID = wrap.uid;
            App.State.SetActive(StateID.HALL_STATE);
            App.Plat.platFuc.RoleLogin();
        }, "account", account, "password", password, "os", os, "isPlat", isPlat, "platName", platName, "channel", channel);
    }

    public void pvpGetTops()
    {
        App.RPC.Send("pvpGetTops", delegate(string reply)
        {
            // If the frame is missing or is not an ArenaRank, the reply is dropped.
            ArenaRank frame = App.UI.GetFrame(FrameID.ARENA_RANK_FRAME) as ArenaRank;
            if (frame != null)
            {
                frame.RefreshRank(JsonUtility.FromJson<TopsReply>(reply).tops);
            }
        });
    }

    public void pvpReplay(long reportUID)
    {
        App.RPC.Send("pvpReplay", null, "reportUID", reportUID);
    }

    public void taskReward(int taskID)
    {
        App.RPC.Send("taskReward", null, "taskID", taskID);
    }

    /// <summary>
    /// Saves a team; once the server took it, the local team holds the same heroes.
    /// </summary>
    public void heroTeams(int teamID, long[] heroIDs)
    {
        // The body is built at send time, but this handler reads heroIDs only when the reply
        // arrives. If the caller changes that array in between, the local team gets the changed
        // ids rather than the ones sent. On a failed request the local team stays as it was.
        App.RPC.Send("heroTeams", delegate(string reply)
        {
            TeamProp team = App.Prop.GetTeamByID(teamID);
            if (team != null)
            {
                team.SetHeros(heroIDs);
            }
        }, "teamID", teamID, "heroIDs", heroIDs);
    }

    public void pveBattleStart(int pveID, long[] heroIDs)
    {
        App.RPC.Send("pveBattleStart", null, "pveID", pveID, "heroIDs", heroIDs);
    }

    public void pvpBattleStart(long[] heroIDs, int rank)
    {
        App.RPC.Send("pvpBattleStart", null, "heroIDs", heroIDs, "rank", rank);
    }

    public void campBattleStart(int campID, long[] heroIDs)
    {
        App.RPC.Send("campBattleStart", null, "campID", campID, "heroIDs", heroIDs);
    }
}
