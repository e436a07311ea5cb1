/// <summary>
/// One of the player's heroes.
/// </summary>
class HeroProp
{
    public long UID { get; private set; }
    public int ID { get; private set; }
    public int Level { get; private set; }
    public int Grade { get; private set; }
    public int Star { get; private set; }
    public int Combat { get; private set; }
    public int CampHP { get; private set; }

    /// <summary>
    /// Null when ID has no row in HeroConfig.dic.
    /// </summary>
    public HeroConfig Conf
    {
        get { return HeroConfig.dic.ContainsKey(ID) ? HeroConfig.dic[ID] : null; }
    }

    /// <summary>
    /// Reads through Conf, so it needs ID to be in HeroConfig.dic; PreLoaderMgr uses it to name a
    /// unit bundle.
    /// </summary>
    public int FigureID
    {
        get { return Conf.figureID; }
    }

    /// <summary>
    /// The setters are private, so this copy is the only way these values change.
    /// </summary>
    public void ParseWrap(HeroWrap wrap)
    {
        UID = wrap.uid;
        ID = wrap.heroID;
        Level = wrap.level;
        Grade = wrap.grade;
        Star = wrap.star;
        Combat = wrap.combat;
        CampHP = wrap.campHP;
    }
}
