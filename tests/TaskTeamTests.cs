/*
 * Tests the task and team screens by filling App.Prop with tasks and heroes, opening each screen
 * the way the hall or TeamFrame does, ticking frames, and reading the NGUI components under each
 * frame. Begin starts a fresh game, moves the game clock to a fixed part of the day, and records
 * the size of the shared server's request log, so Sent and WaitSent see only the current test's
 * requests. Entries and Bag sort children by position or name to get screen order. Tap ticks after
 * each click so the screen can rebuild before the next read.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The task screen and the team screen, opened from the hall as the game opens them.
/// </summary>
public class TaskTeamTests
{
    /// <summary>
    /// Index in the server's request log where the current test's requests begin.
    /// </summary>
    private static int s_mark;

    private static void Begin()
    {
        GameFixture.Start();
        HallFrame.CloseSubFrame();
        // When the hour is before 2 or after 20, one long frame moves the clock to 03:00 by (27 -
        // h) % 24 hours: at 22:00 that is 5 h, at 01:00 it is 2 h. Afterwards the hour lies
        // between 2 and 20, so the minute offsets and the 25 minutes of ticks used below stay
        // within one day.
        double h = App.Clock.LocalTime.TimeOfDay.TotalHours;
        if (h < 2 || h > 20)
        {
            GameFixture.Tick(1, (float)((27 - h) % 24 * 3600));
        }
        // Taken after Start, so login and auth requests are excluded from Sent.
        s_mark = GameFixture.Server.Requests().Length;
    }

    private static string[] Sent()
    {
        return GameFixture.Server.Requests().Skip(s_mark).ToArray();
    }

    /// <summary>
    /// Same as GameFixture.WaitRequest but limited to this test's requests; null once RunUntil
    /// gives up after 10 s.
    /// </summary>
    private static string WaitSent(string start)
    {
        string found = null;
        GameFixture.RunUntil(() => (found = Sent().FirstOrDefault(r => r.StartsWith(start))) != null);
        return found;
    }

    /// <summary>
    /// Null when no message frame is active, unlike PlatformTests.MsgText, which throws.
    /// </summary>
    private static string Msg()
    {
        BaseFrame frame = App.UI.GetActivedFrame(FrameID.MSG_FRAME);
        return frame == null ? null : frame.FrameObj.GetComponent<MsgFrameNGUI>().MsgLabel.text;
    }

    /// <summary>
    /// Adds a task whose start and end lie fromMin and toMin minutes from the current game time;
    /// both default to now.
    /// </summary>
    private static void Task(int id, int progress, bool finished = false, int fromMin = 0, int toMin = 0)
    {
        DateTime now = App.Clock.LocalTime;
        App.Prop.Tasks.Add(new TaskProp { ID = id, Progress = progress, Finished = finished, startTime = now.AddMinutes(fromMin), endTime = now.AddMinutes(toMin) });
    }

    /// <summary>
    /// Ticks ten frames so the list is built before the test reads it.
    /// </summary>
    private static void OpenTasks(UIDataProducer.ID id)
    {
        HallFrame.ActiveFrame(UIDataProducer.Create(id), false);
        GameFixture.Tick(10);
    }

    private static TaskFrameNGUI TaskView
    {
        get { return App.UI.GetFrame(FrameID.TASK_FRAME).FrameObj.GetComponent<TaskFrameNGUI>(); }
    }

    /// <summary>
    /// Orders grid children from top to bottom by local y, which is the order shown on screen.
    /// </summary>
    private static TaskComNGUI[] Entries()
    {
        return TaskView.GridGrid.GetComponentsInChildren<TaskComNGUI>().OrderByDescending(e => e.transform.localPosition.y).ToArray();
    }

    private static string[] Titles()
    {
        return Entries().Select(e => e.TitleContentLabel.text).ToArray();
    }

    private static bool HallHint()
    {
        return App.UI.GetFrame(FrameID.HALL_FRAME).FrameObj.GetComponent<HallFrameNGUI>().HintActivityObj.activeSelf;
    }

    /// <summary>
    /// Builds the hero from a wire record through ParseWrap; hp goes into campHP, which the camp
    /// team reads.
    /// </summary>
    private static void Hero(long uid, int id, int level, int grade = 1, int star = 1, int combat = 100, int hp = 0)
    {
        HeroProp hero = new HeroProp();
        hero.ParseWrap(new HeroWrap { uid = uid, heroID = id, level = level, grade = grade, star = star, combat = combat, campHP = hp });
        App.Prop.Heros.Add(hero);
    }

    /// <summary>
    /// Saves the team with the hero in the first of five slots; 0 marks an empty slot.
    /// </summary>
    private static void SaveTeam(int id, long uid)
    {
        TeamProp team = new TeamProp(id);
        team.SetHeros(new long[] { uid, 0, 0, 0, 0 });
        App.Prop.Teams.Add(team);
    }

    private static TeamFrameNGUI TeamView
    {
        get { return App.UI.GetFrame(FrameID.TEAM_FRAME).FrameObj.GetComponent<TeamFrameNGUI>(); }
    }

    /// <summary>
    /// Icons are named with zero-padded indices such as 0000, so an ordinal name sort gives list
    /// order.
    /// </summary>
    private static HeroIconScript[] Bag()
    {
        return TeamView.HeroGridGrid.GetComponentsInChildren<HeroIconScript>().OrderBy(h => h.name, StringComparer.Ordinal).ToArray();
    }

    private static string[] BagIcons()
    {
        return Bag().Select(h => h.IconSprite.spriteName).ToArray();
    }

    private static string[] Slots()
    {
        // One entry per team slot: the slot icon's sprite name, or "" when the slot holds no icon.
        return TeamView.TeamMemPosObj.Select(p => p.GetComponentsInChildren<HeroIconScript>().Select(h => h.IconSprite.spriteName).FirstOrDefault() ?? "").ToArray();
    }

    private static void Tap(HeroIconScript icon)
    {
        icon.Listener.OnClick();
        GameFixture.Tick(10);
    }

    /// <summary>
    /// Clicks start without ticking; callers wait for the requests or state that follow.
    /// </summary>
    private static void Start()
    {
        TeamView.BtnStartListener.OnClick();
    }

    [Fact]
    public void DailyTaskFrameListsClaimableFirstClaimsAndRefusesIncomplete()
    {
        Begin();
        // Only three titles appear for these four tasks on the daily screen; task 21's window runs
        // from 10 minutes ago to 30 minutes ahead.
        Task(1, 3);
        Task(11, 2);
        Task(12, 0);
        Task(21, 0, false, -10, 30);
        // With its finish hint, task 11 is claimable and is listed first.
        App.HintManager.Notificate(new ActivityFinishHint(11));
        OpenTasks(UIDataProducer.ID.DailyTask);

        Assert.Equal("Daily tasks", TaskView.LabTitleLabel.text);
        Assert.Equal(new[] { "Arena fighter", "Lunch feast", "Guard" }, Titles());
        Entries()[0].GetComponent<UIEventListener>().OnClick();
        Assert.False(App.HintManager.ContainsFinishActivityHint(11));
        Assert.Contains("\"taskID\":11", WaitSent("taskReward"));
        // The third entry has no finish hint, so clicking it only shows the incomplete message.
        Entries()[2].GetComponent<UIEventListener>().OnClick();
        Assert.Equal("This task is not complete yet.", Msg());
    }

    [Fact]
    public void CommonTaskFrameAndGoButtonWalkTheBackStack()
    {
        Begin();
        Task(1, 1);
        // Task 1 is added twice, yet only two entries appear; the one showing 1/3 has its Go
        // button hidden.
        Task(2, 5);
        Task(1, 3, true);
        Task(12, 0);
        Task(21, 0, false, -10, 30);
        App.HintManager.Notificate(new MissionFinishHint(2));
        OpenTasks(UIDataProducer.ID.CommonTask);

        Assert.Equal("Tasks", TaskView.LabTitleLabel.text);
        Assert.Equal(new[] { "Collector", "First steps" }, Titles());
        Assert.Equal("1/3", Entries()[1].CompletCountLabel.text);
        Assert.False(Entries()[1].BtnGoListener.gameObject.activeSelf);
        Entries()[0].GetComponent<UIEventListener>().OnClick();
        Assert.False(App.HintManager.ContainsFinishTaskHint(2));
        Assert.Contains("\"taskID\":2", WaitSent("taskReward"));

        // Opening daily tasks from common tasks, then the team frame from Guard's Go button,
        // stacks three levels that the back clicks below unwind one at a time.
        OpenTasks(UIDataProducer.ID.DailyTask);
        Entries().Single(e => e.TitleContentLabel.text == "Guard").BtnGoListener.OnClick();
        GameFixture.Tick(10);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.TEAM_FRAME));
        Assert.Null(App.UI.GetActivedFrame(FrameID.TASK_FRAME));
        HallFrame.ClickBack();
        GameFixture.Tick(10);
        Assert.Null(App.UI.GetActivedFrame(FrameID.TEAM_FRAME));
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.TASK_FRAME));
        Assert.Equal("Daily tasks", TaskView.LabTitleLabel.text);
        TaskView.BackBtnListener.OnClick();
        GameFixture.Tick(10);
        Assert.Equal("Tasks", TaskView.LabTitleLabel.text);
        TaskView.BackBtnListener.OnClick();
        GameFixture.Tick(10);
        Assert.Null(App.UI.GetActivedFrame(FrameID.TASK_FRAME));
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.HALL_FRAME));
    }

    [Fact]
    public void TimeLimitedTaskWindowDrivesListAndActivityHint()
    {
        Begin();
        // Both windows open in the future: task 21 at 10 to 20 minutes, task 22 at 12 to 40
        // minutes and already finished.
        Task(21, 0, false, 10, 20);
        Task(22, 0, true, 12, 40);
        App.HintManager.Notificate(new ActivityFinishHint(22));
        OpenTasks(UIDataProducer.ID.DailyTask);

        Assert.Equal("10", Entries().Single().name);
        Assert.Equal("Open now", Entries()[0].CompletCountLabel.text);
        // The activity hint given for task 22 is not kept before its window opens.
        Assert.False(App.HintManager.ContainsThisTypeHint(HintType.Activity));
        Assert.False(HallHint());

        // One 900 s frame moves the clock 15 minutes, inside both windows; task 21 now raises its
        // finish hint and the hall hint shows.
        GameFixture.Tick(1, 900);
        Assert.True(App.HintManager.ContainsFinishActivityHint(21));
        Assert.True(HallHint());
        OpenTasks(UIDataProducer.ID.DailyTask);
        Assert.Equal("00", Entries().Single().name);
        Assert.True(Entries()[0].CompletObj.activeSelf);

        // 600 s more makes 25 minutes: past task 21's end at 20, while task 22 is finished, so no
        // hint and no entries remain.
        GameFixture.Tick(1, 600);
        Assert.False(App.HintManager.ContainsThisTypeHint(HintType.Activity));
        Assert.False(HallHint());
        OpenTasks(UIDataProducer.ID.DailyTask);
        Assert.Empty(Entries());
    }

    [Fact]
    public void PveTeamFrameSortsBagPicksRemovesAndStartsOnce()
    {
        Begin();
        // Heroes as level/grade/star: 101 5/1/1, 102 7/1/1 with combat 200, 103 7/2/1, 104 7/2/3,
        // 105 5/1/2.
        Hero(1, 101, 5);
        Hero(2, 102, 7, combat: 200);
        Hero(3, 103, 7, 2);
        Hero(4, 104, 7, 2, 3);
        Hero(5, 105, 5, 1, 2);
        SaveTeam(1, 2);
        TeamFrame.ActiveFrameByPVE(1);
        GameFixture.Tick(10);

        Assert.Equal(new[] { "0000", "0001", "0002", "0003", "0004" }, Bag().Select(h => h.name));
        // The bag sorts by level, then grade, then star, each highest first, which gives 104, 103,
        // 102, 105, 101.
        Assert.Equal(new[] { "hero_104", "hero_103", "hero_102", "hero_105", "hero_101" }, BagIcons());
        // Saved team 1 holds hero 102, so it fills slot one, its bag icon at index 2 is marked,
        // and combat shows its 200.
        Assert.Equal(new[] { "hero_102", "", "", "", "" }, Slots());
        Assert.True(Bag()[2].SelectObj.activeSelf);
        Assert.Equal("Combat: 200", TeamView.CombatLabel.text);
        // Bag index 4 is hero 101; it is placed ahead of 102, and combat becomes 100 + 200 = 300.
        Tap(Bag()[4]);
        Assert.Equal(new[] { "hero_101", "hero_102", "", "", "" }, Slots());
        Assert.Equal("Combat: 300", TeamView.CombatLabel.text);
        // Tapping a slot icon removes that hero, 102, and clears its bag mark; combat drops back
        // to 100.
        Tap(TeamView.TeamMemPosObj[1].GetComponentsInChildren<HeroIconScript>()[0]);
        Assert.Equal(new[] { "hero_101", "", "", "", "" }, Slots());
        Assert.False(Bag()[2].SelectObj.activeSelf);
        Assert.Equal("Combat: 100", TeamView.CombatLabel.text);

        Start();
        Assert.EndsWith("{\"teamID\":1,\"heroIDs\":[1,0,0,0,0]}", WaitSent("heroTeams"));
        Assert.EndsWith("{\"pveID\":1,\"heroIDs\":[1,0,0,0,0]}", WaitSent("pveBattleStart"));
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));
        // A second press sends nothing more: after a 500 ms wait there are still only the two
        // requests from the first start.
        Start();
        Thread.Sleep(500);
        Assert.Equal(2, Sent().Count(r => r.StartsWith("heroTeams") || r.StartsWith("pveBattleStart")));
    }

    [Fact]
    public void TeamNeedsOneHeroCapsAtFiveOrdersSlotsByRowAndFiltersByTab()
    {
        Begin();
        // Hero uid i has ID 100 + i and level i, so the bag lists 106 down to 101.
        for (int i = 6; i >= 1; i--)
        {
            Hero(i, 100 + i, i);
        }
        TeamFrame.ActiveFrameByPVE(1);
        GameFixture.Tick(10);
        // An empty team is refused with a message and no request.
        Start();
        Assert.Equal("Choose at least one hero.", Msg());

        // Taps run down the bag; the sixth tap, on hero 101 at index 5, is refused because all
        // five slots are full.
        foreach (HeroIconScript icon in Bag())
        {
            Tap(icon);
        }
        // The slots read 102 to 106, not the order in which the heroes were tapped.
        Assert.Equal(new[] { "hero_102", "hero_103", "hero_104", "hero_105", "hero_106" }, Slots());
        Assert.False(Bag()[5].SelectObj.activeSelf);
        // Row tab 2 narrows the bag to heroes 104 and 103, both already in the team and still
        // marked.
        TeamView.RowTabCheckbox[2].OnClick();
        GameFixture.Tick(2);
        Assert.Equal(new[] { "hero_104", "hero_103" }, BagIcons());
        Assert.True(Bag().All(h => h.SelectObj.activeSelf));
    }

    [Fact]
    public void TeamLimitsFilterBagByGenderAndMinLevel()
    {
        Begin();
        Hero(1, 101, 12);
        Hero(2, 102, 10);
        Hero(4, 104, 9);
        Hero(6, 106, 3);
        // Team 2 is saved with hero 102, which the PVE 2 limits filter out, so every slot stays
        // empty.
        SaveTeam(2, 2);
        TeamFrame.ActiveFrameByPVE(2);
        GameFixture.Tick(10);
        Assert.Equal(new[] { "hero_101", "hero_104" }, BagIcons());
        Assert.Equal(new[] { "", "", "", "", "" }, Slots());

        // PVE 3 applies its own limits to the same heroes, giving 101 and 102.
        TeamFrame.ActiveFrameByPVE(3);
        GameFixture.Tick(10);
        Assert.Equal(new[] { "hero_101", "hero_102" }, BagIcons());
    }

    [Fact]
    public void CampTeamShowsHpAndTakesOnlyLivingHeroes()
    {
        Begin();
        Hero(1, 101, 5, hp: 50);
        Hero(2, 102, 9, hp: 0);
        // The camp team is team 9, as the heroTeams request below shows; its saved hero 102 has 0
        // HP and is not placed.
        SaveTeam(9, 2);
        TeamFrame.ActiveFrameByCamp(1);
        GameFixture.Tick(10);

        // Hero 102 (level 9, HP 0) sorts before hero 101 (HP 50), and each HP label is shown.
        Assert.Equal(new[] { "0", "50" }, Bag().Select(h => h.HpLabel.gameObject.activeSelf ? h.HpLabel.text : null));
        Assert.Equal(new[] { "", "", "", "", "" }, Slots());
        // Tapping the 0 HP hero adds nothing; only hero 101 joins.
        Tap(Bag()[0]);
        Tap(Bag()[1]);
        Assert.Equal(new[] { "hero_101", "", "", "", "" }, Slots());
        Start();
        Assert.EndsWith("{\"teamID\":9,\"heroIDs\":[1,0,0,0,0]}", WaitSent("heroTeams"));
        Assert.EndsWith("{\"campID\":1,\"heroIDs\":[1,0,0,0,0]}", WaitSent("campBattleStart"));
    }

    [Fact]
    public void ArenaDefenceAndLocalTestStartsTakeTheirOwnPaths()
    {
        Begin();
        Hero(1, 101, 5);
        // PVP saves team 8 and sends the rank with the heroes.
        TeamFrame.ActiveFrameByPVP(5);
        GameFixture.Tick(10);
        Tap(Bag()[0]);
        Start();
        Assert.EndsWith("{\"teamID\":8,\"heroIDs\":[1,0,0,0,0]}", WaitSent("heroTeams"));
        Assert.EndsWith("{\"heroIDs\":[1,0,0,0,0],\"rank\":5}", WaitSent("pvpBattleStart"));
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));

        // The connecting frame is closed so the defence start below is judged on its own.
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        TeamFrame.ActiveFrameByDef();
        GameFixture.Tick(10);
        Tap(Bag()[0]);
        Start();
        // Defence only saves team 7: after the second heroTeams and a 500 ms wait, there is still
        // one BattleStart request and no connecting frame.
        GameFixture.RunUntil(() => Sent().Count(r => r.StartsWith("heroTeams")) == 2);
        Thread.Sleep(500);
        Assert.Contains("heroTeams {\"teamID\":7,\"heroIDs\":[1,0,0,0,0]}", Sent());
        Assert.Single(Sent(), r => r.Contains("BattleStart"));
        Assert.Null(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));

        // SysConf.LOCAL_TEST is static, so the finally block turns it off again for other tests.
        SysConf.LOCAL_TEST = true;
        try
        {
            TeamFrame.ActiveFrameByPVE(1);
            GameFixture.Tick(10);
            Tap(Bag()[0]);
            // With local test on, start switches straight to BattleState with the PVE ID and
            // chosen hero, still saves team 1, and never sends pveBattleStart.
            Start();
            BattleState battle = Assert.IsType<BattleState>(App.State.Current);
            Assert.Equal(1, battle.PveID);
            Assert.Equal(1, battle.Heros.Single().UID);
            Assert.Contains("heroTeams {\"teamID\":1,\"heroIDs\":[1,0,0,0,0]}", WaitSent("heroTeams {\"teamID\":1"));
            Assert.DoesNotContain(Sent(), r => r.StartsWith("pveBattleStart"));
        }
        finally
        {
            SysConf.LOCAL_TEST = false;
        }
    }
}
