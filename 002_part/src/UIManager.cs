using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// Creates the UI root and every frame at start, and opens and closes frames by id (App.UI).
/// </summary>
class UIManager
{
    private Dictionary<FrameID, BaseFrame> _frames = new Dictionary<FrameID, BaseFrame>();

    public UIRootNGUI Root { get; private set; }

    public void Init()
    {
        GameObject rootObj = (GameObject)Object.Instantiate(Resources.Load("UIRoot"));
        Object.DontDestroyOnLoad(rootObj);
        Root = rootObj.GetComponent<UIRootNGUI>();
        Add(new LoginFrame());
        Add(new HallFrame());
        Add(new MsgFrame());
        Add(new BaseFrame(FrameID.SLOADING_FRAME, "SLoadingFrame"));
        Add(new BaseFrame(FrameID.CONNECTING_FRAME, "ConnectingFrame"));
        Add(new ArenaRank());
        Add(new ArenaPlayerInfoFrame());
        Add(new ArenaReport());
        Add(new ArenaTopup());
        Add(new AwardHintFrame());
        Add(new ExpeditionExplainFrame());
        Add(new TaskFrame());
        Add(new TeamFrame());
        Debug.Log("UI created with " + _frames.Count + " frames");
    }

    private void Add(BaseFrame frame)
    {
        _frames.Add(frame.ID, frame);
        frame.Create(Root.transform);
    }

    public BaseFrame GetFrame(FrameID id)
    {
        BaseFrame frame;
        return _frames.TryGetValue(id, out frame) ? frame : null;
    }

    /// <summary>
    /// The frame when it is open, else null.
    /// </summary>
    public BaseFrame GetActivedFrame(FrameID id)
    {
        BaseFrame frame = GetFrame(id);
        return frame != null && frame.IsActived ? frame : null;
    }

    public void Active(FrameID id)
    {
        Active(id, null);
    }

    public void Active(FrameID id, UIData data)
    {
        BaseFrame frame = GetFrame(id);
        if (frame == null)
        {
            return;
        }
        frame.SetData(data);
        frame.Active();
        Debug.Log("Frame " + id + " opened");
    }

    public void DeActive(FrameID id)
    {
        BaseFrame frame = GetActivedFrame(id);
        if (frame != null)
        {
            frame.DeActive();
        }
    }

    public void ErrorMsg(string msg)
    {
        MsgFrame.ActiveOK(msg, null);
    }

    public GameObject InsHeroIconTmp(Transform parent, int layer)
    {
        return InsHeroIconTmp(parent, layer, false);
    }

    /// <summary>
    /// A shown copy of the hero icon template under the parent; pooled copies go back to the
    /// pool on UFRuntime.Destroy.
    /// </summary>
    public GameObject InsHeroIconTmp(Transform parent, int layer, bool useObjectPool)
    {
        GameObject obj = UFRuntime.Instantiate(Root.HeroIconTmp.gameObject, useObjectPool);
        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.layer = layer;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Updates every frame, open or not; an open frame's viewports stay on only while no other
    /// open frame disables them.
    /// </summary>
    public void Update()
    {
        List<BaseFrame> actived = new List<BaseFrame>();
        foreach (BaseFrame frame in _frames.Values)
        {
            frame.Update();
            if (frame.IsActived)
            {
                actived.Add(frame);
            }
        }
        foreach (BaseFrame frame in actived)
        {
            frame.SetViewportsEnabled(!actived.Exists(other => other != frame && other.DisableViewports));
        }
    }
}
