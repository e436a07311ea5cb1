using UnityEngine;

/// <summary>
/// One UI frame: its object comes from the prefab named in the constructor; UIManager creates it
/// once, and every activation refreshes it.
/// </summary>
class BaseFrame
{
    private string _prefabName;
    protected UIData _uiData;
    /// <summary>
    /// Set by a frame that covers the screen; the viewports of the frames under it are turned off.
    /// </summary>
    protected bool _disableViewports;
    protected UIViewport[] _viewports = new UIViewport[0];

    public FrameID ID { get; private set; }
    public GameObject FrameObj { get; private set; }
    public bool IsActived { get; private set; }

    public bool DisableViewports
    {
        get { return _disableViewports; }
    }

    public BaseFrame(FrameID id, string prefabName)
    {
        ID = id;
        _prefabName = prefabName;
    }

    /// <summary>
    /// Instantiates the frame's prefab, hidden, under the UI root, then runs Init.
    /// </summary>
    public void Create(Transform root)
    {
        Object prefab = Resources.Load(_prefabName);
        if (prefab != null)
        {
            FrameObj = (GameObject)Object.Instantiate(prefab);
            FrameObj.transform.parent = root;
            FrameObj.SetActive(false);
            _viewports = FrameObj.GetComponentsInChildren<UIViewport>(true);
        }
        else
        {
            Debug.LogError("Frame prefab " + _prefabName + " is missing");
        }
        Init();
    }

    public void SetData(UIData data)
    {
        _uiData = data;
    }

    public void SetViewportsEnabled(bool enabled)
    {
        foreach (UIViewport viewport in _viewports)
        {
            viewport.enabled = enabled;
        }
    }

    public virtual void Init()
    {
    }

    public virtual void DeInit()
    {
        if (FrameObj)
        {
            Object.Destroy(FrameObj);
        }
    }

    public virtual void Active()
    {
        IsActived = true;
        _disableViewports = false;
        if (FrameObj)
        {
            FrameObj.SetActive(true);
        }
        Refresh();
    }

    public virtual void DeActive()
    {
        IsActived = false;
        _disableViewports = false;
        if (FrameObj)
        {
            FrameObj.SetActive(false);
        }
    }

    public virtual void Refresh()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Scales the object in from nothing or out to nothing, then calls back; a null object calls
    /// back at once.
    /// </summary>
    protected void ScaleObj(GameObject obj, bool scaleIn, UIEventListener.VoidDelegate callback)
    {
        if (obj == null)
        {
            if (callback != null)
            {
                callback(null);
            }
            return;
        }
        if (scaleIn)
        {
            obj.transform.localScale = Vector3.zero;
        }
        TweenScale tween = TweenScale.Begin(obj, 0.2f, scaleIn ? Vector3.one : Vector3.zero);
        tween.onFinished = delegate
        {
            if (callback != null)
            {
                callback(obj);
            }
        };
    }
}
