/*
 * Runs the hero selection screen that comes before PVE, arena and camp battles. Active sorts every
 * owned hero for the bag, preselects members of the current team, and preloads the battle map for
 * whichever mode the TeamData selects. Refresh rebuilds the team slots and then the bag grid.
 * Clicking a bag icon flies a copy into a slot, up to five heroes, and clicking a slot icon tweens
 * it away. _selectHeros and _selectDic must always hold the same heroes, because slot placement
 * looks each listed hero up in the dictionary. OnBattleStart saves the team, starts the battle for
 * the active mode, and locks itself until the next Active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

class TeamFrame : BaseFrame
{
    /// <summary>
    /// 0 shows every row type, and a positive value shows only heroes whose Conf.rowType equals it.
    /// </summary>
    private int _tabIdx = 0;
    /// <summary>
    /// Holds every owned hero, including those that fail IsValid, and the filtering happens when
    /// icons are drawn.
    /// </summary>
    private List<HeroProp> _sortedHeros = new List<HeroProp>();
    /// <summary>
    /// Bag icons in the same order as the heroes that pass IsValid and the tab filter, so
    /// OnHeroSelectClick can find an icon by counting those heroes again.
    /// </summary>
    private List<GameObject> _objs = new List<GameObject>();
    private List<HeroProp> _selectHeros = new List<HeroProp>();
    /// <summary>
    /// Maps each selected hero to its icon in the team slots.
    /// </summary>
    private Dictionary<HeroProp, HeroIconScript> _selectDic = new Dictionary<HeroProp, HeroIconScript>();
    private UIDraggablePanel _dragPanel;
    /// <summary>
    /// Set after a start request and cleared in Active, so repeated presses send nothing.
    /// </summary>
    private bool _lockStart;
    /// <summary>
    /// Lets the first tab state change, made while the frame sets itself up, pass without playing
    /// the filter sound.
    /// </summary>
    private bool m_bFirstChange = true;

    private TeamFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<TeamFrameNGUI>() : null; }
    }

    private TeamData UIData
    {
        get
        {
            return _uiData as TeamData;
        }
    }

    /// <summary>
    /// Returns null for TeamID 0 or less. Otherwise a missing team is created and added to
    /// App.Prop.Teams on first access, so reading this property can change the stored teams.
    /// </summary>
    private TeamProp Team
    {
        get
        {
            if (UIData.TeamID <= 0)
            {
                return null;
            }
            TeamProp team = App.Prop.GetTeamByID(UIData.TeamID);
            if (team == null)
            {
                team = new TeamProp(UIData.TeamID);
                App.Prop.Teams.Add(team);
            }
            return team;
        }
    }

    /// <summary>
    /// A null result means the frame is not in PVE mode, and Active and OnBattleStart then test the
    /// arena rank and the camp id in turn.
    /// </summary>
    private PVEConfig PVEConf
    {
        get
        {
            return PVEConfig.dic.ContainsKey(UIData.PveID) ? PVEConfig.dic[UIData.PveID] : null;
        }
    }

    public TeamFrame() : base(FrameID.TEAM_FRAME, "TeamFrame")
    {
    }

    public override void Init()
    {
        if (Script)
        {
            _dragPanel = FrameObj.GetComponentInChildren<UIDraggablePanel>();
            for (int i = 0; i < Script.RowTabCheckbox.Length; i++)
            {
                // Each checkbox's index becomes the tab filter value, so checkbox 0 shows all row
                // types.
                InitTab(i, Script.RowTabCheckbox[i]);
            }
            Script.BtnStartListener.onClick = OnBattleStart;
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BtnStartListener, "team_battle_start");
        }
        base.Init();
    }
    public override void Active()
    {
        // The start lock is cleared on every activation, before the heroes and the map are
        // prepared.
        _lockStart = false;
        if (Script)
        {
            // This runs before base.Active, so the selection lists are ready before the frame
            // refreshes.
            InitSortedHeros();
            if (PVEConf != null)
            {
                BattleSceneMgr.LoadBattleMap(PVEConf.sceneId, 1);
                PreLoaderMgr.LoadEnemyUnit(PVEConf.id, 1);
            }
            else if (UIData.ArenaChallengeRank > 0)
            {
                BattleSceneMgr.LoadBattleMap(103, 1);
            }
            else if (UIData.CampID > 0)
            {
                BattleSceneMgr.LoadBattleMap(CampConfig.dic[UIData.CampID].scene, 1);
            }
        }
        base.Active();
    }

    public override void DeActive()
    {
        if (Script)
        {
            _dragPanel.ResetPosition();
        }
        base.DeActive();
        ClearObjs();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Vector3 pos = Script.HeroGridGrid.transform.parent.localPosition;
            // Camp mode moves the bag panel to y 105 and shows the tip label. Every other mode
            // uses y 146 and hides the label.
            pos.y = UIData.CampID > 0 ? 105 : 146;
            Script.lblTipLabel.enabled = UIData.CampID > 0;
            Script.HeroGridGrid.transform.parent.localPosition = pos;

            //调整回合顺序或当前队伍界面大小
            Vector3 heroIconSelectScale = _viewports[0].transform.parent.localScale;
            heroIconSelectScale.y = UIData.CampID > 0 ? 328 : 368;
            _viewports[0].transform.parent.localScale = heroIconSelectScale;
            Vector3 heroIconSelectPos = _viewports[0].transform.parent.localPosition;
            heroIconSelectPos.y = UIData.CampID > 0 ? -2 : 18;
            _viewports[0].transform.parent.localPosition = heroIconSelectPos;
                
            Script.lblTipLabel.enabled = UIData.CampID > 0;

            if (UIData.CampID > 0)
            {
                Script.HeroGridGrid.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(286, -110 , 680, 328);
            }
            else
            {
                Script.HeroGridGrid.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(286, -130, 680, 368);
            }
            // The slots are rebuilt first, because the bag marks icons as selected from
            // _selectDic.
            RefreshHeroSelect();
            RefreshHeroInBag();
            RefreshCombat();             
        }
    }

    /// <summary>
    /// Destroys and re-creates every bag icon for the heroes that pass IsValid and the current tab.
    /// Each icon is marked selected when its hero is in _selectDic, and it gets the add-to-team
    /// click handler.
    /// </summary>
    private void RefreshHeroInBag()
    {

        int heroCount = 0;
        ClearObjs();
        for (int i = 0; i < _sortedHeros.Count; i++)
        {
            HeroProp hero = _sortedHeros[i];

            if (!IsValid(hero))
            {
                continue;
            }

            if (_tabIdx > 0 && hero.Conf.rowType != _tabIdx)
            {
                continue;
            }

            GameObject heroIconObj = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer, true);
            SysUtil.GetComponent<UIDragPanelContents>(heroIconObj).draggablePanel = _dragPanel;
            // Names are four-digit zero-padded, for example 7 becomes "0007", so name order
            // matches list order.
            heroIconObj.name = heroCount.ToString("D4");
            heroIconObj.SetActive(true);
            _objs.Add(heroIconObj);
            HeroIconScript script = heroIconObj.GetComponent<HeroIconScript>();
            if (UIData.CampID > 0)
            {
                UnitProp.RefresUIWithHp(script, hero);
            }
            else
            {
                UnitProp.RefreshUI(script, hero);
            }
            UnitProp.ShowSelect(script, _selectDic.ContainsKey(hero));
            OnHeroInBagClick(script, hero);

            heroCount++;
            // heroCount has already been incremented, so the tutorial ids start at "team_hero1".
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(script.Listener, "team_hero" + heroCount);
        }
        Script.HeroGridGrid.repositionNow = true;
    }

    /// <summary>
    /// Clears the old slot icons and builds one icon for each selected hero in slot i, so
    /// TeamMemPosObj needs at least as many entries as there are selected heroes.
    /// </summary>
    private void RefreshHeroSelect()
    {
        ClearSelects();
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            GameObject heroIconObj = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[i].transform, Script.TeamMemPosObj[i].gameObject.layer, true);
            HeroIconScript script = heroIconObj.GetComponent<HeroIconScript>();
            _selectDic.Add(_selectHeros[i], script);
            heroIconObj.transform.localPosition = new Vector3(0, 10, -5);
            if (UIData.CampID > 0)
            {
                UnitProp.RefresUIWithHp(script, _selectHeros[i]);
            }
            else
            {
                UnitProp.RefreshUI(script, _selectHeros[i]);
            }
            OnHeroSelectClick(script, _selectHeros[i]);
        }
    }

    private void RefreshCombat()
    {
        int combat = 0;
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            combat += _selectHeros[i].Combat;
        }
        Script.CombatLabel.text = TextConfig.dic[4000].value + combat;
    }

    /// <summary>
    /// Adding a hero is refused when it cannot be selected or five are already chosen. The new icon
    /// starts at the bag icon's world position under the slots' parent. AddSelectHero fixes its
    /// order, and PlayHeroSelect, called after the dictionary entry exists, tweens every slot icon
    /// into place.
    /// </summary>
    private void OnHeroInBagClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = delegate(GameObject go)
        {
            if (!_selectDic.ContainsKey(hero))
            {
                if (!CanSelect(hero))
                {
                    return;
                }
                if (_selectDic.Count >= 5)
                {
                    return;
                }

                FigureUnitConfig conf = FigureUnitConfig.dic[hero.FigureID];
                // Plays the hero's own voice when the config has one, otherwise a shared sound.
                AudioMgr.PlaySE(string.IsNullOrEmpty(conf.heroVoice) == false ? conf.heroVoice : "common_add_queue" );

                AddSelectHero(hero);
                GameObject heroIconObj = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[0].transform.parent, Script.TeamMemPosObj[0].gameObject.layer);
                heroIconObj.transform.position = iconScript.transform.position;
                if (UIData.CampID > 0)
                {
                    UnitProp.RefresUIWithHp(heroIconObj.GetComponent<HeroIconScript>(), hero);
                }
                else
                {
                    UnitProp.RefreshUI(heroIconObj.GetComponent<HeroIconScript>(), hero);
                }
                heroIconObj.SetActive(true);
                _selectDic.Add(hero, heroIconObj.GetComponent<HeroIconScript>());
                OnHeroSelectClick(heroIconObj.GetComponent<HeroIconScript>(), hero);
                UnitProp.ShowSelect(iconScript, true);
                PlayHeroSelect();
                RefreshCombat();
            }
        };
    }

    /// <summary>
    /// Removal tweens the slot icon by (-120, 120) over 0.2 s and destroys it when the tween
    /// finishes. selectObj is captured before the dictionary entry goes, and the remaining icons
    /// then close the gap. The bag icon is found by repeating RefreshHeroInBag's filter, so both
    /// filters must stay identical or the wrong icon is unmarked.
    /// </summary>
    private void OnHeroSelectClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = delegate(GameObject go)
        {
            if (_selectDic.ContainsKey(hero))
            {
                GameObject selectObj = _selectDic[hero].gameObject;
                TweenPosition tp = TweenPosition.Begin(_selectDic[hero].gameObject, 0.2f, _selectDic[hero].transform.localPosition + new Vector3(-120, 120));
                tp.onFinished = delegate
                {
                    UFRuntime.Destroy(selectObj);
                };
                AudioMgr.PlaySE("common_remove_queue");
                _selectHeros.Remove(hero);
                _selectDic.Remove(hero);
                PlayHeroSelect();
                int heroCount = 0;
                for (int i = 0; i < _sortedHeros.Count; i++)
                {
                    HeroProp heroTmp = _sortedHeros[i];
                    if (!IsValid(heroTmp))
                    {
                        continue;
                    }
                    if (_tabIdx > 0 && heroTmp.Conf.rowType != _tabIdx)
                    {
                        continue;
                    }
                    if (heroTmp == hero)
                    {
                        UnitProp.ShowSelect(_objs[heroCount].GetComponent<HeroIconScript>(), false);
                        break;
                    }
                    heroCount++;
                }
                RefreshCombat();
            }
        };
    }

    /// <summary>
    /// Reparents the i-th selected hero's icon to slot i at unit scale and tweens it to the slot's
    /// rest position.
    /// </summary>
    private void PlayHeroSelect()
    {
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            GameObject obj = _selectDic[_selectHeros[i]].gameObject;
            obj.transform.parent = Script.TeamMemPosObj[i].transform;
            obj.transform.localScale = Vector3.one;
            TweenPosition.Begin(obj, 0.2f, new Vector3(0, 10, -5));
        }
    }

    /// <summary>
    /// Heroes with UID 0 or less are always invalid, and a team with no TeamConfig accepts every
    /// other hero. limitType 1 limits gender: a true gender needs limitParam 1 and a false one
    /// needs 0. limitType 2 sets a minimum level, so limitParam 30 rejects a level 25 hero.
    /// </summary>
    private bool IsValid(HeroProp hero)
    {
        if (hero.UID <= 0)
        {
            return false;
        }
        if (!TeamConfig.dic.ContainsKey(UIData.TeamID))
        {
            return true;

        }
        TeamConfig conf = TeamConfig.dic[UIData.TeamID];
        switch (conf.limitType)
        {
            case 1: 
                if (hero.Conf.gender)
                {
                    return conf.limitParam == 1;
                }
                else
                {
                    return conf.limitParam == 0;
                }
            case 2:
                return hero.Level >= conf.limitParam;
            default:
                return true;
        }
    }

    private bool CanSelect(HeroProp hero)
    {
        // Team 9, the one ActiveFrameByCamp opens, admits only heroes with CampHP above 0.
        if (UIData.TeamID == 9)
        {
            return hero.CampHP > 0;
        }
        return true;
    }

    private void InitTab(int idx, UICheckbox cb)
    {
        UILabel lab = cb.GetComponentInChildren<UILabel>();
        // Turning a tab on sets the filter and resets the scroll position. Both the on and the off
        // event recolour the label and rebuild the bag.
        cb.onStateChange = delegate(bool state)
        {
            if (state)
            {
                _tabIdx = idx;

                if(m_bFirstChange)
                {
                    m_bFirstChange = false;
                }
                else
                {
                    AudioMgr.PlaySE("common_change_filter");
                }
                
                // it is key: 切换筛选兵种页签时，重置滚动视图(Scroll View)的偏移量
                _dragPanel.ResetPosition();
            }
            lab.color = state ? Color.yellow : Color.white;
            RefreshHeroInBag();
        };
    }

    /// <summary>
    /// Returns the existing bag icon at idx, or appends a newly created one named by its
    /// zero-padded index.
    /// </summary>
    private HeroIconScript GetHeroIconInBag(int idx)
    {
        if (_objs.Count > idx)
        {
            return _objs[idx].GetComponent<HeroIconScript>();
        }
        GameObject heroIconObj = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer);
        SysUtil.GetComponent<UIDragPanelContents>(heroIconObj).draggablePanel = _dragPanel;
        heroIconObj.name = idx.ToString("D4");
        _objs.Add(heroIconObj);
        return heroIconObj.GetComponent<HeroIconScript>();
    }

    public static void ActiveFrameByPVE(int pveID)
    {
        // An unknown pveID does nothing, and a known one takes its team id from the PVE config.
        if (!PVEConfig.dic.ContainsKey(pveID))
        {
            return;
        }
        PVEConfig conf = PVEConfig.dic[pveID];
        HallFrame.ActiveFrame(new TeamData(conf.teamID, pveID), false);
    }

    public static void ActiveFrameByPVP(int rank)
    {
        HallFrame.ActiveFrame(new TeamData(8, 0, rank), false);
    }

    public static void ActiveFrameByDef()
    {
        HallFrame.ActiveFrame(new TeamData(7), false);
    }

    /// <summary>
    /// 晶核地图变入阵界面
    /// </summary>
    /// <param name="campID"></param>
    public static void ActiveFrameByCamp(int campID)
    {
        HallFrame.ActiveFrame(new TeamData(9, 0, 0, campID), false);
    }

    /// <summary>
    /// Destroys the bag icons. Slot icons are handled by ClearSelects.
    /// </summary>
    private void ClearObjs()
    {
        for (int i = 0; i < _objs.Count; i++)
        {
            UFRuntime.Destroy(_objs[i]);
        }
        _objs.Clear();
    }

    private void ClearSelects()
    {
        foreach (HeroIconScript heroObj in _selectDic.Values)
        {
            UFRuntime.Destroy(heroObj.gameObject);
        }
        _selectDic.Clear();
    }

    /// <summary>
    /// Every hero goes into the sorted list. Only heroes that are valid, selectable and already in
    /// the team are preselected.
    /// </summary>
    private void InitSortedHeros()
    {
        _selectHeros.Clear();
        _sortedHeros.Clear();
        for (int i = 0; i < App.Prop.Heros.Count; i++)
        {
            HeroProp hero = App.Prop.Heros[i];
            AddSortedHero(hero);
            if (!IsValid(hero))
            {
                continue;
            }
            if (!CanSelect(hero))
            {
                continue;
            }
            if (Team != null && Team.HasHero(hero.UID))
            {
                AddSelectHero(hero);
            }
        }
    }

    /// <summary>
    /// Keeps _selectHeros in ascending rowType, then ascending config id, and a tie is placed after
    /// the existing entries. Example: rowTypes [1, 2, 3] plus a rowType 2 hero whose id is smaller
    /// than the existing one gives index 1.
    /// </summary>
    private void AddSelectHero(HeroProp hero)
    {
        int i;
        for (i = 0; i < _selectHeros.Count; i++)
        {
            HeroProp heroTmp = _selectHeros[i];
            if (hero.Conf.rowType < heroTmp.Conf.rowType)
            {
                break;
            }
            if (hero.Conf.rowType == heroTmp.Conf.rowType)
            {
                if (hero.Conf.id < heroTmp.Conf.id)
                {
                    break;
                }
            }
        }
        _selectHeros.Insert(i, hero);
    }

    /// <summary>
    /// Keeps _sortedHeros in descending level, then grade, then star, and ties go after. Example:
    /// levels [30, 20] plus a level 25 hero gives index 1.
    /// </summary>
    private void AddSortedHero(HeroProp hero)
    {
        int i;
        for (i = 0; i < _sortedHeros.Count; i++)
        {
            HeroProp heroTmp = _sortedHeros[i];
            if (hero.Level > heroTmp.Level)
            {
                break;
            }
            if (hero.Level == heroTmp.Level)
            {
                if (hero.Grade > heroTmp.Grade)
                {
                    break;
                }
                if (hero.Grade == heroTmp.Grade)
                {
                    if (hero.Star > heroTmp.Star)
                    {
                        break;
                    }
                }
            }
        }
        _sortedHeros.Insert(i, hero);
    }

    private void OnBattleStart(GameObject go)
    {
        if (_lockStart)
        {
            return;
        }
        // Always five slots. Unused slots stay 0, and in camp mode a hero with no CampHP leaves 0
        // in its slot, so slot positions are kept.
        long[] heroIDs = new long[5];
        bool hasOneHero = false;
        for (int i = 0; i < 5; i++)
        {
            if (i < _selectHeros.Count)
            {
                if (UIData.CampID > 0)
                {
                    if (_selectHeros[i].CampHP > 0)
                    {
                        heroIDs[i] = _selectHeros[i].UID;
                        hasOneHero = true;
                    }
                }
                else
                {
                    heroIDs[i] = _selectHeros[i].UID;
                    hasOneHero = true;
                }
            }
        }
        if (!hasOneHero)
        {
            App.UI.ErrorMsg(TextConfig.dic[2516].value);
            return;
        }

        // The team is saved before the battle request, and reading Team here may create it.
        if (Team != null)
        {
            App.RPC.Remote.heroTeams(Team.ID, heroIDs);
        }

        // Local test mode starts the battle in-process with the selected heroes, and no server
        // request is made.
        if (SysConf.LOCAL_TEST)
        {
            BattleState state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
            state.StartBattle(UIData.PveID, _selectHeros);
        }
        else if (PVEConf != null)
        {
            PreLoaderMgr.LoadOwnUnit(heroIDs);
            App.RPC.Remote.pveBattleStart(UIData.PveID, heroIDs);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        else if (UIData.ArenaChallengeRank > 0)
        {
            App.RPC.Remote.pvpBattleStart(heroIDs, UIData.ArenaChallengeRank);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }   
        else if (UIData.CampID > 0)
        {
            PreLoaderMgr.LoadOwnUnit(heroIDs);
            App.RPC.Remote.campBattleStart(UIData.CampID, heroIDs);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        // The lock is set on every path that gets past the empty-team check, even when no mode
        // matched.
        _lockStart = true;
    }
}
