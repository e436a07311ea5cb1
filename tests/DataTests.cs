/*
 * Builds server records by hand, parses them into prop objects and checks how each field maps. It
 * then drives a GameHintManager directly, without GameFixture, to see how notifications are queued
 * and heard. The hint tests also check that removal by type, by mission id, by activity id and of
 * all can-equip hints each take only their own entries.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Server data parsed into props, and the red-dot hint queue and its listeners.
/// </summary>
public class DataTests
{
    /// <summary>
    /// Every camp gets the same fixed fields, and only its heroes vary: one per uid, each with hero
    /// id 3 and level 9.
    /// </summary>
    private static CampTeamWrap Camp(params long[] heroUids)
    {
        List<HeroWrap> heroes = new List<HeroWrap>();
        foreach (long uid in heroUids)
        {
            heroes.Add(new HeroWrap { uid = uid, heroID = 3, level = 9 });
        }
        return new CampTeamWrap
        {
            campID = 4, name = "North", icon = "n1", cleared = true, bonusGotten = true,
            awardIDs = new[] { 1, 2 }, awardCounts = new[] { 10, 20 }, itemIDs = new[] { 30 },
            itemCounts = new[] { 3 }, awardHeroIDs = new[] { 7 }, heros = heroes.ToArray()
        };
    }

    [Fact]
    public void ServerWrapsParseIntoProps()
    {
        CampTeamProp camp = new CampTeamProp();
        camp.ParseWrap(Camp(11, 12));
        CommodityProp commodity = new CommodityProp();
        commodity.Parse(new CommodityWrap { uid = 99, item_id = 8, award_type = 3, counts = 2, price = 150 });
        GachaStateProp gacha = new GachaStateProp();
        gacha.Parse(new GachaWrap { gachaID = 3, dailyCount = 1, lastTime = 1234, isFirst = true });

        Assert.Equal((4, "North", "n1", true, true), (camp.ID, camp.Name, camp.Icon, camp.Cleared, camp.BonusGotten));
        Assert.Equal(new[] { 10, 20 }, camp.AwardCounts);
        Assert.Equal(new[] { 30, 3, 7 }, new[] { camp.ItemIDs[0], camp.ItemCounts[0], camp.AwardHeroIDs[0] });
        Assert.Equal((11L, 9), (camp.Heros[0].UID, camp.Heros[0].Level));
        // award_type 3 maps to AwardType.Diamond.
        Assert.Equal((99L, 8, PlayerProp.AwardType.Diamond, 2, 150), (commodity.UID, commodity.ItemID, commodity.AwardType, commodity.Counts, commodity.Price));
        // gachaID 3 maps to the mysterious type, dailyCount to UsedFreeCount, lastTime to
        // LastFreeTime and isFirst to IsPayed.
        Assert.Equal((GachaStateProp.GachaType.mysterious, 1, 1234L, true), (gacha.Type, gacha.UsedFreeCount, gacha.LastFreeTime, gacha.IsPayed));
    }

    [Fact]
    public void CampTeamKeepsCopiesOfArraysAndRebuildsHeroes()
    {
        CampTeamWrap wrap = Camp(11, 12);
        CampTeamProp camp = new CampTeamProp();
        camp.ParseWrap(wrap);
        // Changing the record's arrays after parsing leaves the camp's values as they were, so the
        // prop holds arrays of its own.
        wrap.awardIDs[0] = 500;
        wrap.itemCounts[0] = 500;

        Assert.Equal(new[] { 1, 2 }, camp.AwardIDs);
        Assert.Equal(3, camp.ItemCounts[0]);

        // Parsing again replaces the hero list instead of adding to it, so only hero 13 remains.
        camp.ParseWrap(Camp(13));

        Assert.Equal(13L, Assert.Single(camp.Heros).UID);
    }

    [Fact]
    public void HintsQueueOncePerTypeUnlessStackableAndListenersHearEach()
    {
        GameHintManager hints = new GameHintManager();
        // Init runs before any notification or listener call.
        hints.Init();
        int heard = 0;
        OnReceiveHint listener = hint => heard++;
        hints.AddHintLintener(HintType.Activity, listener);

        // Both Activity notifications reach the listener, so heard ends at 2 after these six
        // calls.
        hints.Notificate(new GameHint(HintType.Activity));
        hints.Notificate(new GameHint(HintType.Activity));
        // Two can-equip hints that differ in their second value are both kept.
        hints.Notificate(new CanEquipHint(1, 2));
        hints.Notificate(new CanEquipHint(1, 3));
        hints.Notificate(new MissionFinishHint(5));
        hints.Notificate(new MissionFinishHint(5));

        Assert.Equal(2, heard);
        Assert.Equal(2, hints.GetCanEquipHintList().Count);
        hints.RemoveHint(HintType.Activity);
        Assert.False(hints.ContainsThisTypeHint(HintType.Activity));
        // Mission 5 was notified twice, and one removal leaves it queued.
        hints.RemoveFinishTaskHint(5);
        Assert.True(hints.ContainsFinishTaskHint(5));

        hints.RemoveHintLintener(HintType.Activity, listener);
        // With the listener removed, these notifications leave heard unchanged.
        hints.Notificate(new ActivityFinishHint(6));
        hints.Notificate(new ActivityFinishHint(6));
        Assert.Equal(2, heard);
        hints.RemoveFinishActivityHint(6);
        Assert.True(hints.ContainsFinishActivityHint(6));
    }

    [Fact]
    public void HintRemovalsTakeOnlyTheirOwnHints()
    {
        GameHintManager hints = new GameHintManager();
        hints.Init();
        hints.Notificate(new MissionFinishHint(5));
        hints.Notificate(new MissionFinishHint(8));
        hints.Notificate(new ActivityFinishHint(5));
        hints.Notificate(new ActivityFinishHint(9));
        hints.Notificate(new CanEquipHint(1, 2));
        hints.Notificate(new CanEquipHint(4, 2));

        // Removing by type leaves mission-finish hints in place; only removal by their id takes
        // them.
        hints.RemoveHint(HintType.FinishMission);

        Assert.True(hints.ContainsFinishTaskHint(5));

        hints.RemoveFinishTaskHint(5);
        // Mission ids and activity ids are kept apart, so removing mission 5 leaves activity 5.
        hints.RemoveFinishActivityHint(9);
        hints.RemoveCanEquipHint();

        Assert.False(hints.ContainsFinishTaskHint(5));
        Assert.True(hints.ContainsFinishTaskHint(8));
        Assert.True(hints.ContainsFinishActivityHint(5));
        Assert.False(hints.ContainsFinishActivityHint(9));
        Assert.Empty(hints.GetCanEquipHintList());
        // Activity-finish hint 5 counts as an Activity type hint, although no plain Activity hint
        // was added.
        Assert.True(hints.ContainsThisTypeHint(HintType.Activity));
    }
}
