/*
 * Arena leaderboard screen. Init builds a fixed pool of 50 row items once. Opening the screen
 * requests the top list from the server, but at most once every five minutes. RefreshRank fills
 * rows by index from the ArenaWrap array it receives and hides the rows left over. Clicking a row
 * opens ArenaPlayerInfoFrame for that entry. Opening and closing scale the panel that holds the
 * back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

internal class ArenaRank : BaseFrame
{
    /// <summary>
    /// Local UTC millisecond time of the last pvpGetTops request. Because it starts at 0, the first
    /// opening passes the five-minute check.
    /// </summary>
    private long lastRefreshMs = 0L;
    private List<RankItemNGUI> mRankItemList = new List<RankItemNGUI>();

    public ArenaRank()
        : base(FrameID.ARENA_RANK_FRAME, "ArenaRank")
    {
    }

    private ArenaRankNGUI Script
    {
        get 
        {
            return FrameObj ? FrameObj.GetComponent<ArenaRankNGUI>() : null;
        }
    }

    public override void Init()
    {
        if (Script)
        {
            // The pool holds 50 rows, and RefreshRank never shows more even if more wraps arrive.
            // Each row is named by its index in four digits (3 becomes "0003") and sits one
            // cellHeight below the previous row, so row 3 is at -3 * cellHeight.
            for (int i = 0; i < 50; ++i)
            {
                GameObject itemNode = UFRuntime.Instantiate(Script.RankItemObj) as GameObject;
                if (itemNode != null)
                {
                    itemNode.name = i.ToString("D4");
                    itemNode.transform.parent = Script.RankItemContainerGrid.transform;
                    itemNode.transform.localScale = Vector3.one;
                    itemNode.transform.localPosition = Vector3.down * (i * Script.RankItemContainerGrid.cellHeight);
                    mRankItemList.Add(itemNode.GetComponent<RankItemNGUI>());
                }
            }

            Script.BtnBackListener.onClick = delegate
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, delegate
        {
            if (Script)
            {
                // 300000 ms is five minutes. Reopening within that window makes no request and
                // keeps the rows already filled.
                if (App.Clock.LocalUTCMillis - lastRefreshMs > 300000L)
                {
                    App.RPC.Remote.pvpGetTops();
                    lastRefreshMs = App.Clock.LocalUTCMillis;
                }

                // Set only after the opening animation completes.
                _disableViewports = true;
            }
        });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate
        {
            base.DeActive();
            if (Script)
            {
                // Restores the panel to unit scale after the closing animation.
                Script.BtnBackListener.transform.parent.localScale = Vector3.one;
            }
        });
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    /// <summary>
    /// A null array leaves every row as it was. Wraps are matched to rows by array position, not by
    /// their rank field.
    /// </summary>
    public void RefreshRank(ArenaWrap[] wraps)
    {
        if (wraps == null || null == Script)
        {
            return;
        }

        for (int i = 0, imax = mRankItemList.Count; i < imax; ++i)
        {
            mRankItemList[i].gameObject.SetActive(i < wraps.Length);
            if (i < wraps.Length)
            {
                FillRankItem(mRankItemList[i], wraps[i]);
            }
        }
    }

    /// <summary>
    /// Ranks 1–3 get ordinal text and a highlight sprite. Any other rank shows the plain number
    /// with RankBG disabled. For example, rank 7 shows "7", hides RankBG and uses the "ditu_2_2"
    /// and "ditu_2" backgrounds.
    /// </summary>
    private void FillRankItem(RankItemNGUI item, ArenaWrap wrap)
    {
        switch (wrap.rank)
        {
            case 1:
                item.LabRank.text = "1st";
                item.RankBG.spriteName = "pvp_rank_1st_light";
                break;
            case 2:
                item.LabRank.text = "2nd";
                item.RankBG.spriteName = "pvp_rank_2nd_light";
                break;
            case 3:
                item.LabRank.text = "3rd";
                item.RankBG.spriteName = "pvp_rank_3rd_light";
                break;
            default:
                item.LabRank.text = wrap.rank.ToString();
                break;
        }
        item.LabLvLabel.text = wrap.level.ToString();
        item.LabNameLabel.text = wrap.name.ToString();
        item.RankBG.enabled = wrap.rank < 4;
        item.BG0.spriteName = wrap.rank < 4 ? "ditu_3_2" : "ditu_2_2";
        item.BG1.spriteName = wrap.rank < 4 ? "ditu_3" : "ditu_2";
        // Plain assignment replaces the handler from the row's previous fill, so a reused row
        // opens only its current player.
        item.itemListener.onClick = delegate
        {
            ArenaPlayerInfoFrame.ActiveFrame(wrap);
        };
    }
}
