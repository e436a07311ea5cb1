/*
 * Arena battle report list. It shows up to 10 of App.Prop.PVPReports in reverse list order, each
 * with the opponent, the outcome for this player, the rank change and the elapsed time. Opening
 * the frame loads a battle map. Closing releases that map unless a replay was started from the
 * list. A report's play button shows the connecting frame and asks the server to replay that
 * report. Opponent icons load asynchronously after the labels are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

internal class ArenaReport : BaseFrame
{
    /// <summary>
    /// Cleared on each Active and set by any play button; DeActive reads it to decide whether to
    /// release the battle map.
    /// </summary>
    private bool _clickedReplay = false;
    private List<ReportItemNGUI> mReportItemList = new List<ReportItemNGUI>();

    public ArenaReport()
        : base(FrameID.ARENA_REPORT_FRAME, "ArenaReport")
    {
    }

    private ArenaReportNGUI Script
    {
        get
        {
            return FrameObj ? FrameObj.GetComponent<ArenaReportNGUI>() : null;
        }
    }

    public override void Init()
    {
        if (Script)
        {
            // The pool holds 10 rows, so reports beyond the tenth are never shown.
            for (int i = 0; i < 10; ++i)
            {
                GameObject itemNode = UFRuntime.Instantiate(Script.RankItemObj) as GameObject;
                if (itemNode != null)
                {
                    itemNode.name = i.ToString("D4");
                    itemNode.transform.parent = Script.ReportItemContainerGrid.transform;
                    itemNode.transform.localScale = Vector3.one;
                    itemNode.transform.localPosition = Vector3.down * (i * Script.ReportItemContainerGrid.cellHeight);
                    NGUITools.SetActive(itemNode, true);
                    mReportItemList.Add(itemNode.GetComponent<ReportItemNGUI>());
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
        if (Script)
        {
            _clickedReplay = false;
            BattleSceneMgr.LoadBattleMap(103, 1);
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        if (Script && !_clickedReplay)
        {
            BattleSceneMgr.ReleaseBattleMap();
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            List<BattleReportInfo> reportList = App.Prop.PVPReports;
            for (int i = 0, imax = mReportItemList.Count; i < imax; ++i)
            {
                mReportItemList[i].gameObject.SetActive(i < reportList.Count);
                if (i < reportList.Count)
                {
                    // Reads the list from its end. With 3 reports, row 0 shows index 2 and row 2
                    // shows index 0.
                    FillReportItem(mReportItemList[i], reportList[reportList.Count - i - 1]);
                }
            }
        }
    }

    private void FillReportItem(ReportItemNGUI item, BattleReportInfo report)
    {
        if (item == null || report == null)
            return;

        // This player may be on either team. isLeftSelf picks the enemy and decides how isLeftWin
        // maps to a win or a loss here.
        bool isLeftSelf = App.Prop.Player.ArenaUID == report.leftTeam.uid;
        // Rank changes only when the left side wins. The change equals the rank gap: up for this
        // player if they were left, down if they were right. A right-side win always shows no
        // change. For example, left rank 12 beats right rank 5 with this player on the left:
        // rankChange is 7, the up arrow shows and the label reads "7".
        int rankChange = isLeftSelf ? (report.isLeftWin ? Math.Abs(report.leftTeam.rank - report.rightTeam.rank) : 0) :
            (report.isLeftWin ? -Math.Abs(report.leftTeam.rank - report.rightTeam.rank) : 0);

        ArenaWrap enemy = isLeftSelf ? report.rightTeam : report.leftTeam;
        item.LabLvLabel.text = enemy.level.ToString();
        item.LabNameLabel.text = enemy.name;
        item.LabTimeLabel.text = GetTime(report.sysTime);
        item.WinSprite.enabled = isLeftSelf ? report.isLeftWin : !report.isLeftWin;
        item.LoseSprite.enabled = isLeftSelf ? !report.isLeftWin : report.isLeftWin;
        item.UpSprite.enabled = rankChange > 0;
        item.DwonSprite.enabled = rankChange < 0;
        item.RankCounLabel.text = rankChange != 0 ? Math.Abs(rankChange).ToString() : string.Empty;

        UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, enemy.icon + ".bundle"), delegate(Texture tex)
        {
            Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
            mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
            item.PlayerIconTexture.material = mat;
        });

        // The handler captures this report, and assignment replaces the handler from the previous
        // Refresh.
        item.BtnPlayListener.onClick = delegate
        {
            _clickedReplay = true;
            App.UI.Active(FrameID.CONNECTING_FRAME);
            App.RPC.Remote.pvpReplay(report.uid);
        };
    }

    /// <summary>
    /// Formats the time since millis in the largest whole unit: days capped at 99, else hours, else
    /// minutes, each followed by a configured text entry. For example, 90 minutes ago is 5,400,000
    /// ms, which gives 0 days and 1 hour and returns "1" plus entry 2604. Thirty seconds ago
    /// returns "0" plus entry 2605.
    /// </summary>
    private string GetTime(long millis)
    {
        long disMs = App.Clock.LocalUTCMillis - millis;

        if (disMs / 86400000L > 0)
        {
            disMs /= 86400000L;
            return Math.Min(99L, disMs) + TextConfig.dic[2603].value;
        }
        else
        {
            disMs %= 86400000L;

            if (disMs / 3600000L > 0)
            {
                disMs /= 3600000L;
                return disMs + TextConfig.dic[2604].value;
            }
            else
            {
                disMs %= 3600000L;
                return disMs / 60000L + TextConfig.dic[2605].value;
            }
        }
    }
}
