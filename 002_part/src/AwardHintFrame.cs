/*
 * Reward popup listing currencies, items and heroes from a BonusWrap under a title supplied by the
 * caller. ActiveFrame stores the wrap and title, then activates the frame. Refresh destroys the
 * previous icons and creates one icon per recognised reward, currencies first, then items, then
 * heroes. It then sets the grid's cell width from the entry count and shifts the grid left.
 * Closing waits for the shrink animation before the base deactivation runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

internal class AwardHintFrame : BaseFrame
{
    private BonusWrap _wrap;

    /// <summary>
    /// Icons created by the last Refresh. The next Refresh destroys them so that repeated refreshes
    /// do not stack icons.
    /// </summary>
    private List<GameObject> goList = new List<GameObject>();

    private string _title = string.Empty;

    public AwardHintFrame()
        : base(FrameID.AWARD_HINT_FRAME, "AwardHintFrame")
    {
    }

    private AwardHintFrameNGUI Script
    {
        get 
        {
            return FrameObj ? FrameObj.GetComponent<AwardHintFrameNGUI>() : null;
        }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnBackListener.onClick = delegate
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.gameObject : null, true, delegate
        {
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.gameObject : null, false, delegate
        {
            base.DeActive();
        });
    }

    public override void Refresh()
    {
        base.Refresh();
        // With no stored wrap, nothing is redrawn and the old icons stay.
        if (_wrap == null || null == Script)
        {
            return;
        }
        foreach (GameObject item in goList)
        {
            NGUITools.Destroy(item);
        }
        goList.Clear();

        //添加道具显示
        int num = 0;
        
        Script.TitleLabel.text = _title;

        if (_wrap.bonusTypes != null)
        {
            num = _wrap.bonusTypes.Length;
            for (int i = 0; i < _wrap.bonusTypes.Length; ++i)
            {
                int type = _wrap.bonusTypes[i];
                // bonusCounts is read with the same index as bonusTypes, so it must be at least as
                // long.
                int count = _wrap.bonusCounts[i];
                // A type missing from AwardTypes.dic produces no icon.
                if (AwardTypes.dic.ContainsKey(type))
                {
                    GameObject obj = UFRuntime.Instantiate(Script.CurrencyObj) as GameObject;
                    obj.transform.parent = Script.AwardsGrid.transform;
                    obj.transform.localScale = Vector3.one;
                    NGUITools.SetActive(obj, true);

                    UISprite sp = obj.GetComponentInChildren<UISprite>();
                    sp.spriteName = AwardTypes.dic[type].icon;
                    sp.MakePixelPerfect();

                    UILabel label = obj.GetComponentInChildren<UILabel>();
                    if (null != label)
                    {
                        label.text = "x" + count.ToString();
                    }
                    goList.Add(obj);
                }
            }
        }
        
        if (_wrap.itemIDs != null)
        {
            num += _wrap.itemIDs.Length;
            for (int i = 0; i < _wrap.itemIDs.Length; ++i)
            {
                int itemID = _wrap.itemIDs[i];
                // itemCounts is indexed in parallel with itemIDs, under the same length rule.
                int count = _wrap.itemCounts[i];
                if (ItemConfig.dic.ContainsKey(itemID))
                {
                    GameObject obj = UFRuntime.Instantiate(Script.ItemObj) as GameObject;
                    obj.transform.parent = Script.AwardsGrid.transform;
                    obj.transform.localScale = Vector3.one;
                    NGUITools.SetActive(obj, true);

                    ItemIconScript itemIcon = obj.GetComponentInChildren<ItemIconScript>();
                    if (itemIcon != null)
                    {
                        ItemProp.RefreshUI(itemIcon, ItemConfig.dic[itemID]);
                    }

                    UILabel label = obj.GetComponentInChildren<UILabel>();
                    if (null != label)
                    {
                        label.text = "x" + count.ToString();
                    }
                    goList.Add(obj);
                }
            }
        }

        if (_wrap.heroIDs != null)
        {
            num += _wrap.heroIDs.Length;
            for (int i = 0; i < _wrap.heroIDs.Length; ++i)
            {
            	int heroID = _wrap.heroIDs[i];
                // Each hero entry shows "x1". A hero that App.Prop does not return is skipped.
                int count = 1;
                HeroProp heroProp = App.Prop.GetHeroByID(heroID);
                if (heroProp != null)
                {
                    GameObject obj = UFRuntime.Instantiate(Script.HeroObj) as GameObject;
                    obj.transform.parent = Script.AwardsGrid.transform;
                    obj.transform.localScale = Vector3.one;
                    NGUITools.SetActive(obj, true);

                    HeroIconScript itemIcon = obj.GetComponentInChildren<HeroIconScript>();
                    if (itemIcon != null)
                    {
                        UnitProp.RefreshUI(itemIcon, heroProp);
                    }

                    UILabel label = obj.GetComponentInChildren<UILabel>();
                    if (null != label)
                    {
                        label.text = "x" + count.ToString();
                    }
                    goList.Add(obj);
                }
            }
        }

        // Fewer than three entries get wider cells. Two entries use 220, and three or more use
        // 180.
        if (num < 3)
        {
            Script.AwardsGrid.cellWidth = 220;
        }
        else
        {
            Script.AwardsGrid.cellWidth = 180;
        }
        Script.AwardsGrid.Reposition();

        // Moves the grid left by half the distance from the first cell to the last, plus 20. For
        // example, 4 entries at 180 give an offset of 180 * 3 / 2 + 20 = 290, so x becomes -290.
        float offset = Script.AwardsGrid.cellWidth * (num - 1) / 2 + 20f;
        Vector3 position = Script.AwardsGrid.transform.localPosition;
        Script.AwardsGrid.transform.localPosition = new Vector3(-offset, position.y, position.z);
    }
    #region 静态方法

    /// <summary>
    /// The title is shown exactly as passed. If the frame is not found, nothing is stored, but
    /// activation is still requested.
    /// </summary>
    public static void ActiveFrame(BonusWrap wrap, string title)
    {
        AwardHintFrame frame = App.UI.GetFrame(FrameID.AWARD_HINT_FRAME) as AwardHintFrame;
        if (frame != null)
        {
            frame._wrap = wrap;
            frame._title = title;
        }        
        App.UI.Active(FrameID.AWARD_HINT_FRAME);
    }
    #endregion
}
