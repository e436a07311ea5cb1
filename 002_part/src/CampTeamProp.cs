/*
 * Client-side copy of one camp team: its id, name, icon, heroes, cleared and bonus flags, and the
 * award, item and hero reward arrays. ParseWrap fills everything from a CampTeamWrap. It clones
 * each array, so later changes to the wrap's arrays do not reach this object, and it rebuilds the
 * hero list as HeroProp objects. Conf looks up the static CampConfig entry for the id on every
 * read.
 */
using UnityEngine;
using System.Collections.Generic;
using tutorial;

/// <summary>
/// 编队
/// </summary>
class CampTeamProp{
    private int _id;
    private string name = string.Empty;
    private string icon = string.Empty;
    /// <summary>
    /// Created once and reused. ParseWrap clears and refills this same list, so a caller holding
    /// the Heros reference sees the new content.
    /// </summary>
    private List<HeroProp> heros = new List<HeroProp>();
    private bool cleared = false;
    private bool bonusGotten = false;
    private int[] awardIDs = null;
    private int[] awardCounts = null;
    private int[] itemIDs= null;
    private int[] itemCounts= null;
    private int[] awardHeroIDs = null;

    public int ID { get {return _id;} }
    public string Name { get {return name;} }
    public string Icon { get {return icon;} }
    public List<HeroProp> Heros { get {return heros;} }
    public bool Cleared
    {
        get 
        {
            return cleared;
        }
    }
    /// <summary>
    /// The only settable state, so the client can mark the bonus as taken without a fresh wrap.
    /// </summary>
    public bool BonusGotten
    {
        get
        {
            return bonusGotten;
        }
        set
        {
            bonusGotten = value;
        }
    }
    public int[] AwardIDs
    {
        get
        {
            return awardIDs;
        }
    }
    public int[] AwardCounts
    {
        get
        {
            return awardCounts;
        }
    }

    public int[] ItemIDs
    {
        get
        {
            return itemIDs;
        }
    }

    public int[] ItemCounts
    {
        get
        {
            return itemCounts;
        }
    }

    public int[] AwardHeroIDs
    {
        get
        {
            return awardHeroIDs;
        }
    }

    /// <summary>
    /// Returns null rather than throwing when CampConfig.dic has no entry for the id.
    /// </summary>
    public CampConfig Conf
    {
        get
        {
            return CampConfig.dic.ContainsKey(_id) ? CampConfig.dic[_id] : null;
        }
    }

    public void ParseWrap(CampTeamWrap wrap)
    {
        _id = wrap.campID;
        icon = wrap.icon;
        name = wrap.name;
        cleared = wrap.cleared;
        bonusGotten = wrap.bonusGotten;
        // Each wrap array must be non-null, or Clone throws here. The clone gives this object its
        // own copy of the values.
        awardIDs = (int[])wrap.awardIDs.Clone();
        awardCounts = (int[])wrap.awardCounts.Clone();
        itemIDs = (int[])wrap.itemIDs.Clone();
        itemCounts = (int[])wrap.itemCounts.Clone();
        awardHeroIDs = (int[])wrap.awardHeroIDs.Clone();
        // Clearing first means that parsing again replaces the heroes instead of appending to
        // them.
        heros.Clear();
        foreach(HeroWrap hw in wrap.heros)
        {
            HeroProp hp = new HeroProp();
            hp.ParseWrap(hw);
            heros.Add(hp);
        }
    }

}
