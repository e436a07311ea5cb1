/// <summary>
/// The player's own data.
/// </summary>
class PlayerProp
{
    /// <summary>
    /// The explicit numbers are the ids AwardTypes config rows use.
    /// </summary>
    public enum AwardType
    {
        Exp = 1,
        Coin = 2,
        Diamond = 3,
        Item = 4,
        Hero = 5
    }

    public string Name { get; set; }
    public int Level { get; set; }
    public long ArenaUID { get; set; }

    /// <summary>
    /// PropManager.Clear makes a fresh one: level 1, empty name.
    /// </summary>
    public PlayerProp()
    {
        Name = string.Empty;
        Level = 1;
    }
}
