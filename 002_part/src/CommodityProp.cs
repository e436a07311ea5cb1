/*
 * Read-only view of one card-album shop listing, filled by Parse from a CommodityWrap: a unique
 * id, the item id, the award kind, a count and a price. The numeric award_type is cast straight to
 * PlayerProp.AwardType, so a value with no named member is still stored as it is. Each Parse logs
 * the item id and the price.
 */
using UnityEngine;

/// <summary>
/// 卡册商品信息
/// </summary>
class CommodityProp
{
    private long _uid;
    private int _itemID;
    private PlayerProp.AwardType _awardType;
    private int _counts;
    private int _price;

    /// <summary>
    /// 唯一性id,为0为异常
    /// </summary>
    public long UID
    {
        get
        {
            return _uid;
        }
    }

    /// <summary>
    /// 卡册在表中的id，为0表示，已经出售
    /// </summary>
    public int ItemID
    {
        get
        {
            return _itemID;
        }
    }

    internal PlayerProp.AwardType AwardType
    {
        get
        {
            return _awardType;
        }
    }

    public int Counts
    {
        get
        {
            return _counts;
        }
    }

    public int Price
    {
        get
        {
            return _price;
        }
    }

    public void Parse(CommodityWrap wrap)
    {
        _uid = wrap.uid;
        _itemID = wrap.item_id;
        _awardType = (PlayerProp.AwardType)wrap.award_type;
        _counts = wrap.counts;
        _price = wrap.price;
        Logger.LogMsg("CommodityProp::Parse() id = " + wrap.item_id + ", price = " + wrap.price);
    }
}
