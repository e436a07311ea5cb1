/*
 * Each test starts the game through GameFixture, opens arena frames with App.UI.Active or their
 * own ActiveFrame calls, and reads the labels, sprites and textures on the frame's view component.
 * GameFixture.Tick runs frames, with an optional second argument giving the game seconds of that
 * frame. RunUntil waits for loads and server replies that finish later. Server traffic is checked
 * through the fixture server's request log, whose entries read as the method name, a space and the
 * JSON arguments. The helpers at the end build hero, player and report records with fixed level 33
 * and 40 wins, so the expected labels follow from their arguments.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Arena rank, player info, reports and rank-up popup, the award popup and the expedition
/// explanation.
/// </summary>
public class ArenaTests
{
    /// <summary>
    /// Milliseconds in an hour, since report times are in milliseconds, as App.Clock.LocalUTCMillis
    /// is.
    /// </summary>
    private const long Hour = 3600000L;

    [Fact]
    public void RankFrameAsksTopsAfterScaleInFillsRowsAndOpensPlayerInfo()
    {
        GameFixture.Start();
        int before = Count("pvpGetTops");
        App.UI.Active(FrameID.ARENA_RANK_FRAME);
        ArenaRankNGUI view = View<ArenaRankNGUI>(FrameID.ARENA_RANK_FRAME);
        // All 50 rows exist before any data arrives. Passing true includes the hidden ones, so the
        // indexes below stay fixed.
        RankItemNGUI[] rows = view.RankItemContainerGrid.GetComponentsInChildren<RankItemNGUI>(true);
        Assert.Equal(50, rows.Length);
        // Two frames and a 200 ms wait after opening leave the request count unchanged, so the
        // frame does not ask for the tops at the moment it opens.
        GameFixture.Tick(2);
        Thread.Sleep(200);
        Assert.Equal(before, Count("pvpGetTops"));

        // The first row is shown only once the tops reply has been applied, so this wait also
        // covers the request.
        Assert.True(GameFixture.RunUntil(() => rows[0].gameObject.activeSelf));
        Assert.Equal(before + 1, Count("pvpGetTops"));
        // Ranks 1 to 3 get ordinal labels and later ranks the bare number, as rows 3 and 11 show.
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4", "12" }, new[] { 0, 1, 2, 3, 11 }.Select(i => rows[i].LabRank.text));
        Assert.Equal(new[] { "Aldric", "60", "Liora", "27" }, new[] { rows[0].LabNameLabel.text, rows[0].LabLvLabel.text, rows[11].LabNameLabel.text, rows[11].LabLvLabel.text });
        // The rank background is on for the top three only: row 2 has it, row 3 does not.
        Assert.True(rows[2].RankBG.enabled);
        Assert.False(rows[3].RankBG.enabled);
        // The entries fill rows 0 to 11, and the remaining rows stay hidden.
        Assert.True(rows[11].gameObject.activeSelf);
        Assert.False(rows[12].gameObject.activeSelf);

        // Clicking a row opens the player info frame with that row's entry, here the second-ranked
        // player.
        rows[1].itemListener.OnClick();
        ArenaPlayerInfoFrameNGUI info = View<ArenaPlayerInfoFrameNGUI>(FrameID.ARENA_PLAYERINFO_FRAME);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.ARENA_PLAYERINFO_FRAME));
        Assert.Equal(new[] { "Brena", "57", "2", "111" }, new[] { info.LabNameLabel.text, info.LabLvLabel.text, info.RankNumLabel.text, info.WinCountLabel.text });

        // Back starts closing, but the frame is still active until a few frames have run.
        view.BtnBackListener.OnClick();
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.ARENA_RANK_FRAME));
        GameFixture.Tick(5);
        Assert.Null(App.UI.GetActivedFrame(FrameID.ARENA_RANK_FRAME));
    }

    [Fact]
    public void RankAsksServerAtMostOnceEveryFiveMinutesOfGameTime()
    {
        GameFixture.Start();
        int before = Count("pvpGetTops");
        // GetFrame gives the view before the frame is first shown, so one view serves all three
        // openings.
        ArenaRankNGUI view = View<ArenaRankNGUI>(FrameID.ARENA_RANK_FRAME);
        App.UI.Active(FrameID.ARENA_RANK_FRAME);
        Assert.True(GameFixture.RunUntil(() => Count("pvpGetTops") == before + 1));
        view.BtnBackListener.OnClick();
        // 290 s of game time is less than five minutes, so the next opening must reuse the tops it
        // already has.
        GameFixture.Tick(1, 290f);

        App.UI.Active(FrameID.ARENA_RANK_FRAME);
        // Frames, a 300 ms real wait and more frames give a request time to appear, yet the count
        // stays at one.
        GameFixture.Tick(5);
        Thread.Sleep(300);
        GameFixture.Tick(2);
        Assert.Equal(before + 1, Count("pvpGetTops"));
        view.BtnBackListener.OnClick();
        // Another 20 s brings the total to 310 s, past five minutes, so this opening asks again.
        GameFixture.Tick(1, 20f);

        App.UI.Active(FrameID.ARENA_RANK_FRAME);
        Assert.True(GameFixture.RunUntil(() => Count("pvpGetTops") == before + 2));
    }

    [Fact]
    public void PlayerInfoShowsWrapHeroesCombatSumAndMaskedIcon()
    {
        GameFixture.Start();
        ArenaWrap wrap = Player(7, "Vera", 12, "player_icon_1");
        // Three heroes with combat 1200, 800 and 500, so the combat label shows their sum, 2500.
        wrap.heros = new[] { Hero(101, 1200), Hero(103, 800), Hero(105, 500) };

        ArenaPlayerInfoFrame.ActiveFrame(wrap);

        ArenaPlayerInfoFrameNGUI view = View<ArenaPlayerInfoFrameNGUI>(FrameID.ARENA_PLAYERINFO_FRAME);
        // Level 33 and 40 wins come from the Player helper, and rank 12 comes from its argument.
        Assert.Equal(new[] { "Vera", "33", "12", "40", "2500" }, new[] { view.LabNameLabel.text, view.LabLvLabel.text, view.RankNumLabel.text, view.WinCountLabel.text, view.ComBatCountLabel.text });
        HeroIconScript[] slots = view.HeroGridGrid.GetComponentsInChildren<HeroIconScript>(true);
        // Five hero slots exist, and only as many are shown as the record has heroes.
        Assert.Equal(new[] { true, true, true, false, false }, slots.Select(s => s.gameObject.activeSelf));
        Assert.Equal("hero_103", slots[1].IconSprite.spriteName);
        // The player icon texture arrives later, so the material is read only once it is set.
        Assert.True(GameFixture.RunUntil(() => view.PlayerIconTexture.material != null));
        Material mat = view.PlayerIconTexture.material;
        Assert.Equal("Custom/ColoredMask", mat.shader.name);
        Assert.Equal("player_icon_1", mat.mainTexture.name);
        // The mask on the icon material is the same texture object as the one on the hero icon
        // template's background material.
        Texture mask = App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex");
        Assert.NotNull(mask);
        Assert.Same(mask, mat.GetTexture("_MaskTex"));
    }

    [Fact]
    public void ReportFrameListsNewestFirstKeepsMapForReplayAndReleasesItOnClose()
    {
        GameFixture.Start();
        // The battle map is released first, so the test can see the report frame load it.
        BattleSceneMgr.ReleaseBattleMap();
        GameFixture.Tick();
        Assert.Null(GameObject.Find("map_103_1"));
        long me = App.Prop.Player.ArenaUID;
        long now = App.Clock.LocalUTCMillis;
        // Report 9101: the player, on the left at rank 20, beats rank 8 two hours and a minute
        // ago.
        App.Prop.PVPReports.Add(Report(9101, Player(me, "Me", 20, "player_icon_2"), Player(8, "Odo", 8, "player_icon_3"), true, now - 2 * Hour - 60000L));
        // Report 9102: the player, on the right at rank 8, loses to rank 5 five minutes and a
        // second ago. Being newer, it takes row 0.
        App.Prop.PVPReports.Add(Report(9102, Player(9, "Ulla", 5, "player_icon_2"), Player(me, "Me", 8, "player_icon_3"), true, now - 5 * 60000L - 1000L));

        App.UI.Active(FrameID.ARENA_REPORT_FRAME);

        ArenaReportNGUI view = View<ArenaReportNGUI>(FrameID.ARENA_REPORT_FRAME);
        ReportItemNGUI[] rows = view.ReportItemContainerGrid.GetComponentsInChildren<ReportItemNGUI>(true);
        // Two reports fill two rows, and the third row stays hidden.
        Assert.Equal(new[] { true, true, false }, rows.Take(3).Select(r => r.gameObject.activeSelf));
        // The row shows the opponent, with level 33 from the helper, the elapsed time rounded down
        // to whole minutes, and a rank change of 8 minus 5, which is 3.
        Assert.Equal(new[] { "33", "Ulla", "5 minutes ago", "3" }, new[] { rows[0].LabLvLabel.text, rows[0].LabNameLabel.text, rows[0].LabTimeLabel.text, rows[0].RankCounLabel.text });
        // A loss shows the lose and down sprites.
        Assert.Equal(new[] { false, true, false, true }, new[] { rows[0].WinSprite.enabled, rows[0].LoseSprite.enabled, rows[0].UpSprite.enabled, rows[0].DwonSprite.enabled });
        // For the win the change is 20 minus 8, which is 12, shown with the win and up sprites.
        Assert.Equal(new[] { "Odo", "2 hours ago", "12" }, new[] { rows[1].LabNameLabel.text, rows[1].LabTimeLabel.text, rows[1].RankCounLabel.text });
        Assert.Equal(new[] { true, false, true, false }, new[] { rows[1].WinSprite.enabled, rows[1].LoseSprite.enabled, rows[1].UpSprite.enabled, rows[1].DwonSprite.enabled });
        // Opening the frame loads map_103_1, and the wait also covers the icon textures of both
        // rows.
        Assert.True(GameFixture.RunUntil(() => GameObject.Find("map_103_1") != null && rows[1].PlayerIconTexture.material != null));
        // Each row shows the opponent's icon: player_icon_2 in report 9102 and player_icon_3 in
        // report 9101.
        Assert.Equal(new[] { "player_icon_2", "player_icon_3" }, rows.Take(2).Select(r => r.PlayerIconTexture.material.mainTexture.name));

        // Play shows the connecting frame and sends pvpReplay with the row's report uid.
        rows[0].BtnPlayListener.OnClick();
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME));
        Assert.True(GameFixture.RunUntil(() => GameFixture.Server.Requests().Contains("pvpReplay {\"reportUID\":9102}")));
        // Closing after a replay request leaves the map loaded.
        view.BtnBackListener.OnClick();
        GameFixture.Tick(2);
        Assert.NotNull(GameObject.Find("map_103_1"));

        // Opened and then closed again without a replay, the frame releases the map.
        App.UI.Active(FrameID.ARENA_REPORT_FRAME);
        Assert.True(GameFixture.RunUntil(() => GameObject.Find("map_103_1") != null));
        view.BtnBackListener.OnClick();
        GameFixture.Tick(2);
        Assert.Null(GameObject.Find("map_103_1"));
    }

    [Fact]
    public void ReportRankChangeIsZeroWithoutArrowUnlessTheLeftTeamWins()
    {
        GameFixture.Start();
        long me = App.Prop.Player.ArenaUID;
        long now = App.Clock.LocalUTCMillis;
        // In both reports the right team wins: the player loses on the left in 9201 and wins on
        // the right in 9202.
        App.Prop.PVPReports.Add(Report(9201, Player(me, "Me", 20, "player_icon_2"), Player(8, "Odo", 8, "player_icon_3"), false, now));
        App.Prop.PVPReports.Add(Report(9202, Player(9, "Ulla", 30, "player_icon_2"), Player(me, "Me", 8, "player_icon_3"), false, now));

        App.UI.Active(FrameID.ARENA_REPORT_FRAME);

        ReportItemNGUI[] rows = View<ArenaReportNGUI>(FrameID.ARENA_REPORT_FRAME).ReportItemContainerGrid.GetComponentsInChildren<ReportItemNGUI>(true);
        // Row 0 is the player's win and row 1 the loss. Neither row shows an arrow and the rank
        // label is empty, because the left team did not win.
        Assert.Equal(new object[] { true, false, false, false, "" }, new object[] { rows[0].WinSprite.enabled, rows[0].LoseSprite.enabled, rows[0].UpSprite.enabled, rows[0].DwonSprite.enabled, rows[0].RankCounLabel.text });
        Assert.Equal(new object[] { false, true, false, false, "" }, new object[] { rows[1].WinSprite.enabled, rows[1].LoseSprite.enabled, rows[1].UpSprite.enabled, rows[1].DwonSprite.enabled, rows[1].RankCounLabel.text });
    }

    [Fact]
    public void ReportTimeAgoSwitchesUnitAtHourAndDayAndCapsDaysAt99()
    {
        GameFixture.Start();
        long me = App.Prop.Player.ArenaUID;
        long now = App.Clock.LocalUTCMillis;
        // Ages in milliseconds on either side of one hour and of one day, plus 150 days to reach
        // the cap.
        long[] ages = { Hour - 1, Hour, 24 * Hour - 1, 24 * Hour, 150 * 24 * Hour };
        // Reports are added oldest first and the frame lists newest first, so the rows come out in
        // the order of this array. Adding the age to the uid keeps each uid distinct.
        foreach (long age in ages.Reverse())
        {
            App.Prop.PVPReports.Add(Report(9300 + age, Player(me, "Me", 2, "player_icon_2"), Player(8, "Odo", 1, "player_icon_3"), true, now - age));
        }

        App.UI.Active(FrameID.ARENA_REPORT_FRAME);

        ReportItemNGUI[] rows = View<ArenaReportNGUI>(FrameID.ARENA_REPORT_FRAME).ReportItemContainerGrid.GetComponentsInChildren<ReportItemNGUI>(true);
        // Units round down: an hour less 1 ms shows as 59 minutes, and a day less 1 ms as 23
        // hours. 150 days shows as 99.
        Assert.Equal(new[] { "59 minutes ago", "1 hours ago", "23 hours ago", "1 days ago", "99 days ago" }, rows.Take(5).Select(r => r.LabTimeLabel.text));
    }

    [Fact]
    public void TopupShowsAStoredResultOnlyOnce()
    {
        GameFixture.Start();
        // Old rank 120, new rank 95 and bonus 30, so the rise shown is 120 minus 95, which is 25.
        ArenaTopup.RefreshData(120, 95, 30);
        ArenaTopup.TryActive();

        ArenaTopupNGUI view = View<ArenaTopupNGUI>(FrameID.ARENA_TOPUP);
        Assert.NotNull(App.UI.GetActivedFrame(FrameID.ARENA_TOPUP));
        Assert.Equal(new[] { "120", "95", "30", "（     25）" }, new[] { view.RankOldLabel.text, view.RankNowLabel.text, view.BonusCountLabel.text, view.TopUpLabel.text });
        view.BtnCloseListener.OnClick();
        GameFixture.Tick(5);
        Assert.Null(App.UI.GetActivedFrame(FrameID.ARENA_TOPUP));

        // The first showing used up the stored result, so a second try opens nothing.
        ArenaTopup.TryActive();
        Assert.Null(App.UI.GetActivedFrame(FrameID.ARENA_TOPUP));
    }

    [Fact]
    public void AwardHintShowsKnownAwardsOwnedHeroesAndCentresTheGrid()
    {
        GameFixture.Start();
        HeroProp owned = new HeroProp();
        // Hero 104 is owned, and hero 106 is not.
        owned.ParseWrap(Hero(104, 900));
        App.Prop.Heros.Add(owned);
        // Only bonus type 2, item 1001 and hero 104 appear in the grid. Type 99, item 9999 and the
        // unowned hero 106 are left out.
        BonusWrap wrap = new BonusWrap
        {
            bonusTypes = new[] { 2, 99 },
            bonusCounts = new[] { 500, 1 },
            itemIDs = new[] { 1001, 9999 },
            itemCounts = new[] { 3, 1 },
            heroIDs = new[] { 104, 106 },
        };

        AwardHintFrame.ActiveFrame(wrap, "Victory");

        AwardHintFrameNGUI view = View<AwardHintFrameNGUI>(FrameID.AWARD_HINT_FRAME);
        Transform grid = view.AwardsGrid.transform;
        Assert.Equal("Victory", view.TitleLabel.text);
        // The three cells are the gold sprite with 500, item 1001 as a potion icon with its count
        // 3, and hero 104 with 1.
        Assert.Equal(3, grid.childCount);
        Assert.Equal("tubiao_jinbi", grid.GetChild(0).GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("item_potion", grid.GetChild(1).GetComponentInChildren<ItemIconScript>().IconSprite.spriteName);
        Assert.Equal("hero_104", grid.GetChild(2).GetComponentInChildren<HeroIconScript>().IconSprite.spriteName);
        Assert.Equal(new[] { "x500", "x3", "x1" }, Enumerable.Range(0, 3).Select(i => grid.GetChild(i).GetComponentInChildren<UILabel>().text));
        Assert.Equal(180f, view.AwardsGrid.cellWidth);
        Assert.Equal(-470f, grid.localPosition.x);
    }

    [Fact]
    public void ExpeditionExplainShowsText604WithLineBreaks()
    {
        GameFixture.Start();
        App.UI.Active(FrameID.EXPEDITON_EXPLAIN_FRAME);

        Assert.NotNull(App.UI.GetActivedFrame(FrameID.EXPEDITON_EXPLAIN_FRAME));
        // The label holds the whole explanation, with newline characters between its lines.
        Assert.Equal("Expedition\nPick a team and march through the camps.\nHeroes keep the HP they end a battle with.", View<ExpeditionExplainFrameNGUI>(FrameID.EXPEDITON_EXPLAIN_FRAME).ContentLabel.text);
    }

    private static int Count(string method)
    {
        // Matching the method name followed by a space counts only that method, not longer method
        // names that start with it.
        return GameFixture.Server.Requests().Count(r => r.StartsWith(method + " "));
    }

    private static T View<T>(FrameID id) where T : Component
    {
        // Reads the view component on the frame's object. The rank test reads it before the frame
        // is first opened.
        return App.UI.GetFrame(id).FrameObj.GetComponent<T>();
    }

    private static HeroWrap Hero(int heroID, int combat)
    {
        // The uid is ten times the hero id, so each hero here gets its own uid.
        return new HeroWrap { uid = heroID * 10, heroID = heroID, level = 9, grade = 2, star = 3, combat = combat };
    }

    private static ArenaWrap Player(long uid, string name, int rank, string icon)
    {
        // Level 33 and 40 wins are the same for every player, and the hero list starts empty.
        return new ArenaWrap { uid = uid, name = name, level = 33, rank = rank, win = 40, icon = icon, heros = new HeroWrap[0] };
    }

    private static BattleReportInfo Report(long uid, ArenaWrap left, ArenaWrap right, bool isLeftWin, long sysTime)
    {
        return new BattleReportInfo { uid = uid, leftTeam = left, rightTeam = right, isLeftWin = isLeftWin, sysTime = sysTime };
    }
}
