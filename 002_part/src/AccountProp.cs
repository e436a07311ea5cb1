/*
 * Holds the signed-in account's identity, its chosen server and the audio settings, and moves them
 * between server data, Unity's PlayerPrefs store and the audio system. ParseWrap fills the
 * identity from a server AccountWrap. LoadSetting reads the stored values at start, and
 * SaveSetting writes them back. The three audio properties push every assignment straight to
 * AudioMgr, so LoadSetting also applies the saved sound state as it reads it.
 */
using UnityEngine;

/// <summary>
/// 账户相关信息
/// </summary>
class AccountProp
{
    public long UID { get;  set; }

    public string Name { get;  set; }

    // 平台用户名, 渠道号
    public string AttachName { get;  set; }

    public string Password { get;  set; }

    public ServerConf.ServerInfo ServerInfo { get; set; }

    /// <summary>
    /// 音效开关
    /// </summary>
    private bool _soundOpen = true;
    /// <summary>
    /// Turning sound off disables both background music and sound effects at once; the stored
    /// volume fields are left unchanged.
    /// </summary>
    public bool SoundOpen
    {
        get { return _soundOpen; }
        set
        {
            _soundOpen = value;
            AudioMgr.DisableBGM(!_soundOpen);
            AudioMgr.DisableSE(!_soundOpen);
        }
    }

    private float _bgmVolume = 1f;
    public float BGMVolume
    {
        get { return _bgmVolume;  }
        set
        {
            _bgmVolume = value;
            AudioMgr.SetBMGVolume(_bgmVolume);
        }
    }

    private float _seVolume = 1f;
    public float SEVolume
    {
        get { return _seVolume; }
        set
        {
            _seVolume = value;
            AudioMgr.SetSEVolume(_seVolume);
        }
    }

    /// <summary>
    /// Copies identity only; Password, ServerInfo and the audio settings keep their current values.
    /// </summary>
    public void ParseWrap(AccountWrap wrap)
    {
        UID = wrap.uid;
        Name = wrap.name;
        AttachName = wrap.attachName;
    }

    public void LoadSetting()
    {
        // GetString returns an empty string for a missing key, so on a first run these three
        // properties become empty rather than null.
        Name = PlayerPrefs.GetString("account");
        AttachName = PlayerPrefs.GetString("attach_account");
        Password = PlayerPrefs.GetString("password");

        string serverinfo = PlayerPrefs.GetString("serverInfo");
        // When nothing was saved, ServerInfo keeps its current value. The stored text is the
        // ServerInfo.ToString() form written by SaveSetting.
        if (!string.IsNullOrEmpty(serverinfo))
        {
            ServerInfo = new ServerConf.ServerInfo(serverinfo);
        }
        // First-run defaults are sound on, music at 0.4 and effects at 1. Each assignment goes
        // through the setters above and so reaches AudioMgr.
        SoundOpen = PlayerPrefs.HasKey("soundOpen") ? PlayerPrefs.GetInt("soundOpen") > 0 : true;
        BGMVolume = PlayerPrefs.HasKey("BGMVolume") ? PlayerPrefs.GetFloat("BGMVolume") : 0.4f;
        SEVolume = PlayerPrefs.HasKey("SEVolume") ? PlayerPrefs.GetFloat("SEVolume") : 1f;
        Debug.LogError("load account=" + Name);
    }

    public void SaveSetting()
    {
        Debug.LogError("save account=" + Name);
        PlayerPrefs.SetString("account", Name);
        PlayerPrefs.SetString("attach_account", AttachName);
        // The password is not kept on the device; a plain one saved before is removed.
        PlayerPrefs.DeleteKey("password");
        // ServerInfo is written only when it is set, so a server saved earlier stays in storage
        // otherwise.
        if (ServerInfo != null)
        {
            PlayerPrefs.SetString("serverInfo", ServerInfo.ToString());
        }
        PlayerPrefs.SetInt("soundOpen", SoundOpen ? 1 : 0);
        PlayerPrefs.SetFloat("BGMVolume", BGMVolume);
        PlayerPrefs.SetFloat("SEVolume", SEVolume);
    }
}
