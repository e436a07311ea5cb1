/*
 * Shows a popup for one arena player: name, level, rank, win count, hero lineup, summed combat
 * value and icon. A caller passes the player's ArenaWrap to the static ActiveFrame, which stores
 * it and asks the UI manager to activate the frame. Refresh then fills the labels from that stored
 * wrap. Clicking the pan area closes the frame. Active and DeActive play a scale animation on the
 * panel, and the base deactivation waits until the closing animation ends.
 */
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

internal class ArenaPlayerInfoFrame : BaseFrame
{
    /// <summary>
    /// Set only by ActiveFrame; Refresh returns early while it is null.
    /// </summary>
    private ArenaWrap _arenaWrap;

    private static ArenaPlayerInfoFrame mInstance = null;

    public ArenaPlayerInfoFrame()
        : base(FrameID.ARENA_PLAYERINFO_FRAME, "ArenaPlayerInfoFrame")
    {
    }

    private ArenaPlayerInfoFrameNGUI Script
    {
        get 
        {
            // Null until the frame's GameObject exists, which is why callers check Script before
            // using it.
            return FrameObj ? FrameObj.GetComponent<ArenaPlayerInfoFrameNGUI>() : null;
        }
    }

    public override void Init()
    {
        base.Init();
        Script.ClickPanListener.onClick = delegate
        {
            App.UI.DeActive(ID);
        };
    }

    public override void Refresh()
    {
        base.Refresh();
        if (null == Script || null == _arenaWrap)
        {
            return;
        }
        Script.LabNameLabel.text = _arenaWrap.name;
        Script.LabLvLabel.text = _arenaWrap.level.ToString();
        Script.RankNumLabel.text = _arenaWrap.rank.ToString();
        Script.WinCountLabel.text = _arenaWrap.win.ToString();
        // index counts only children that carry a HeroIconScript, in transform order, and each one
        // takes one hero slot. For example, with 5 icon children and 3 heros, slots 0–2 are filled
        // and slots 3–4 are hidden.
        int index = 0;
        int combat = 0;
        foreach (Transform child in Script.HeroGridGrid.gameObject.transform)
        {
            HeroIconScript heroscript = child.gameObject.GetComponent<HeroIconScript>();
            if (null == heroscript)
                continue;
            if (index < _arenaWrap.heros.Length)
            {
                NGUITools.SetActive(heroscript.gameObject, true);
                HeroProp prop = new HeroProp();
                prop.ParseWrap(_arenaWrap.heros[index]);
                UnitProp.RefreshUI(heroscript, prop);
                // The combat label shows the sum of Combat over the heroes that are shown.
                combat += prop.Combat;
            }
            else
            {
                NGUITools.SetActive(heroscript.gameObject, false);
            }

            index++;
        }
        Script.ComBatCountLabel.text = combat.ToString();
        if (!string.IsNullOrEmpty(_arenaWrap.icon))
        {
            // The texture loads asynchronously, so the callback checks that PlayerIconTexture
            // still exists. The mask texture is copied from the shared hero icon template's
            // material.
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, _arenaWrap.icon + ".bundle"), delegate(Texture tex)
            {
                if (Script.PlayerIconTexture)
                {
                    Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                    mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                    Script.PlayerIconTexture.material = mat;
                }
            });
        }
    }
    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.ClickPanListener.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        // base.DeActive runs only in the completion callback, so the frame stays up until the
        // shrink finishes.
        ScaleObj(Script ? Script.ClickPanListener.transform.parent.gameObject : null, false, delegate
        {
            base.DeActive();
        });

        
    }

    #region 静态方法
    public static void ActiveFrame(ArenaWrap wrap)
    {
        // The wrap is stored before the activation request, so it is already in place when the
        // frame refreshes.
        ArenaPlayerInfoFrame frame = App.UI.GetFrame(FrameID.ARENA_PLAYERINFO_FRAME) as ArenaPlayerInfoFrame;
        if (null != frame)
        {
            frame._arenaWrap = wrap;
        }
        App.UI.Active(FrameID.ARENA_PLAYERINFO_FRAME);
    }

    #endregion
}
