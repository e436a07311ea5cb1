using System.IO;
using UnityEngine;

/// <summary>
/// Addresses of the asset bundles under StreamingAssets.
/// </summary>
class ResPathManager
{
    public const string TexturePath = "Texture";
    public const string ScenePath = "Scene";
    public const string UnitPath = "Unit";
    public const string SoundPath = "Sound";

    public static string GetResPath(string folder, string file)
    {
        return "file://" + Path.Combine(Application.streamingAssetsPath, folder, file);
    }
}
