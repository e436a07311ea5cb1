/*
 * Keeps music and sound effect switches and volumes as static state, and plays a sound effect by
 * requesting its bundle. The setters only store values; PlaySE checks SEDisabled before loading
 * and reads SEVolume only when the clip arrives.
 */
using UnityEngine;
using UnityFramework.Resource;

/// <summary>
/// Music and sound effect switches and volumes; sound effects load through UFResource.
/// </summary>
class AudioMgr
{
    public static bool BGMDisabled { get; private set; }
    public static bool SEDisabled { get; private set; }
    public static float BGMVolume { get; private set; }
    public static float SEVolume { get; private set; }

    public static void DisableBGM(bool disable)
    {
        BGMDisabled = disable;
    }

    public static void DisableSE(bool disable)
    {
        SEDisabled = disable;
    }

    public static void SetBMGVolume(float volume)
    {
        BGMVolume = volume;
    }

    public static void SetSEVolume(float volume)
    {
        SEVolume = volume;
    }

    public static void PlaySE(string name)
    {
        // A disabled switch stops only new loads; a clip already requested still calls back.
        if (SEDisabled)
        {
            return;
        }
        UFResource.ReqAudio(ResPathManager.GetResPath(ResPathManager.SoundPath, name + ".bundle"), delegate(AudioClip clip)
        {
            Debug.Log("PlaySE " + clip.name + " volume " + SEVolume);
        });
    }
}
