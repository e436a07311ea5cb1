/// <summary>
/// Build switches.
/// </summary>
class SysConf
{
    /// <summary>
    /// True runs battles locally, without the server.
    /// </summary>
    public static bool LOCAL_TEST = false;
}
