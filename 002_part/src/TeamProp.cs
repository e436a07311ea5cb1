/// <summary>
/// A saved team: up to five hero uids, 0 for an empty slot.
/// </summary>
class TeamProp
{
    private long[] _heroUIDs = new long[5];

    public int ID { get; private set; }

    public TeamProp(int id)
    {
        ID = id;
    }

    public void SetHeros(long[] heroUIDs)
    {
        _heroUIDs = (long[])heroUIDs.Clone();
    }

    public bool HasHero(long uid)
    {
        return uid > 0 && System.Array.IndexOf(_heroUIDs, uid) >= 0;
    }
}
