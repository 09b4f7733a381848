/*
 * Team-selection screen for the current fighter-exam level. InitView reloads the level from the
 * model and rebuilds, in order, the level texts, five own-team slots, the level's monster cards,
 * the candidate pool from serverFighters, the refresh-button label and any tutorial hint. A
 * candidate card starts a drag by dispatching FightExDragUpdate with itself. The widget stores
 * that card, shows its icon on a FighterExMove helper, and Update waits for the mouse release.
 * CheckChangeRole then finds the slot under the drop point, checks position-type limits and tells
 * the server. Only on success are the model and both cards changed. The five-o'clock event
 * refetches role data, cancels any drag and rebuilds everything.
 */
using System.Collections.Generic;
using static DefRole;
using UnityEngine;

public class FighterExChooseRoleWidget : BaseViewWidgets 
{
    private UIGrid _npcTable;
    private UIGrid _roleTable;
    private UIGrid _selectTable;
    private FUILabel _refreshLab;
    private FUILabel _bigNameLab;
    private FUILabel _smallNameLab;
    private FUILabel _npcFightLab;
    private FUILabel _roleFightLab;
    private FUILabel _conditionLab;
    private FUITexture _tempRoleIcon;
    private FUITexture _bgTex;
    private Transform _heroPre;
    private Transform _cardPre;
    private GameObject _diamondIcon;
    private FeLevelData _levelData;
    /// <summary>
    /// Drag helper added once to the parent of the temporary role icon and reused on every rebuild.
    /// </summary>
    private FighterExMove _exMove;
    /// <summary>
    /// Candidate card currently being dragged, set from the drag event's first argument.
    /// </summary>
    private FighterExRole _currRole;
    private FighterExamModel _exModel;
    /// <summary>
    /// 0 means no tutorial is running; 1 or 2 is the guide that is running and must be saved when
    /// finished.
    /// </summary>
    private int _checkGuide                  = 0;
    /// <summary>
    /// True from drag start until the mouse is released or the view is rebuilt.
    /// </summary>
    private bool _isTouch                    = false;
    private Animator _guideAni;
    private GameObject _gLight;
    private GameObject _guideTarget;
    /// <summary>
    /// Guards against repeat fight requests, the same way _refClick guards refresh requests.
    /// </summary>
    private bool _fightClick                 = false;
    private bool _refClick                   = false;

    protected override void Awake()
    {
        base.Awake();
        GetUiWidgets();
    }
    
    protected override void Start() 
    {
        base.Start();
        GlobalEvent.add(eEventName.FightExDragUpdate, onDragMoveCheck);
        GlobalEvent.add(eEventName.FightExFiveClockUpdate, onFiveClockUpdate);
        InitRes();
        InitView();
    }
    
    protected override void OnDestroy() 
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.FightExDragUpdate, onDragMoveCheck);
        GlobalEvent.remove(eEventName.FightExFiveClockUpdate, onFiveClockUpdate);
    }


    protected override void Update()
    {
        base.Update();
        // Mouse-up is polled only during a drag. A release anywhere on screen ends the drag.
        if (_isTouch)
        {
            if (Input.GetMouseButtonUp(0))
            {
                DragMoveOverCheck();
            }
        }
    }

    void GetUiWidgets() 
    {
        Transform content       = transform.Find("Content");
        _npcTable               = find<UIGrid>(content, "monster/Table");
        _roleTable              = find<UIGrid>(content, "chooseRole/Table");
        _selectTable            = find<UIGrid>(content, "rolePanel/Table");
        _tempRoleIcon           = find<FUITexture>(content, "tempRole/hero/icon");
        _bigNameLab             = find<FUILabel>(content, "title/lab1");
        _smallNameLab           = find<FUILabel>(content, "title/lab2");
        _conditionLab           = find<FUILabel>(content, "condition/Label");
        _npcFightLab            = find<FUILabel>(content, "monster/Fight/num");
        _roleFightLab           = find<FUILabel>(content, "chooseRole/Fight/num");
        _refreshLab             = find<FUILabel>(content, "refreshBtn/need/Label");
        _bgTex                  = find<FUITexture>(content, "bg");
        find<FUIButton>(content, "helpBtn").OnClickCallback    = OnClickHelp;
        find<FUIButton>(content, "exitBtn").OnClickCallback    = OnClickClose;
        find<FUIButton>(content, "fightBtn").OnClickCallback   = OnClickToFight;
        find<FUIButton>(content, "refreshBtn").OnClickCallback = OnClickRefreshRole;
        _heroPre                = content.Find("prefabRoot/hero");
        _cardPre                = content.Find("prefabRoot/card");
        _diamondIcon            = content.Find("refreshBtn/need/icon").gameObject;
        _guideTarget            = content.Find("guide/effect").gameObject;
        _exModel                = FighterExamModel.inst;
    }

    void InitView()
    {
        // The level is fetched first because every step below reads _levelData. CheckNewGuide runs
        // last because the guide positions come from the tables built before it.
        _levelData              = _exModel.GetCurrentLevel();
        InitMove();
        InitLevelMsg();
        InitChooseRole();
        InitLevelNpcMonster();
        InitSelectRoleMessage();
        RefreshButtonNumberMsg();
        CheckNewGuide();
    }

    void InitRes()
    {
        // Creates the resource bar under resRoot, set to show rmb, money and pvePoint.
        CommonUserTittle user = GetWidgets<CommonUserTittle>(
            RootView.ViewInfo.TransfDic["user"], 
            transform.Find("Content/resRoot"));
        user.OnSetLabelType(Def.GoodsResType.rmb, 
            Def.GoodsResType.money, Def.GoodsResType.pvePoint);
    }

    void InitLevelMsg()
    {
        _bgTex.load(_levelData.baseData.bgPath);
        // The level name array needs at least two entries: a big title and a subtitle.
        _bigNameLab.text = _levelData.baseData.name[0];
        _smallNameLab.text = _levelData.baseData.name[1];
        _conditionLab.text = _levelData.baseData.condition;
    }

    void InitChooseRole()
    {
        Utils.clearChild(_roleTable.transform);
        FighterExRole role;
        string[] arr        = _exModel.fighters.ToArray();
        if (arr != null)
        {
            // Exactly five slots are always built. Slots past the number of fighters get the
            // "none" sid, e.g. 3 fighters leave slots 3 and 4 empty.
            for (int i = 0; i < 5; i++)
            {
                role        = GetWidgets<FighterExRole>(_cardPre, _roleTable.transform);
                if (i < arr.Length)
                    role.ShowRole(arr[i], true);
                else role.ShowRole("none", true);
            }
            _roleTable.Reposition();
        }
        
        UpdateMyRoleFightValue();
    }

    void UpdateMyRoleFightValue()
    {
        // The team's power uses the same GetNpcFightValue calculation as the monsters.
        _roleFightLab.text                   = _exModel.GetNpcFightValue(_exModel.fighters.ToArray()).ToString();
    }
    
    void InitLevelNpcMonster()
    {
        Utils.clearChild(_npcTable.transform);
        FighterExRole role;
        string[] arr        = _levelData.baseData.monsters;
        if (arr != null)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                role        = GetWidgets<FighterExRole>(_cardPre, _npcTable.transform);
                // Monster cards use ShowRole with isTrigger false, so they are neither drag
                // sources nor drop targets.
                role.ShowRole(arr[i], false);
            }
            _npcTable.Reposition();
        }
        _npcFightLab.text                    = _exModel.GetNpcFightValue(arr).ToString();
    }

    void InitSelectRoleMessage()
    {
        Utils.clearChild(_selectTable.transform);
        FighterExRole role;
        List<string> or = _exModel.serverFighters;
        if (or != null)
        {
            for (int i = 0; i < or.Count; i++)
            {
                role        = GetWidgets<FighterExRole>(_cardPre, _selectTable.transform);
                // closeTween false makes each candidate card play its flip animation when the pool
                // is rebuilt.
                role.InitNpc(or[i], false);
            }
            _selectTable.Reposition();
        }
    }

    void RefreshButtonNumberMsg()
    {
        int surplus         = _levelData.GetFreeRefreshCount();
        int surplusNow      = _levelData.GetSurplusRefreshCount();
        // While free refreshes remain, the label shows remaining and total with the diamond hidden
        // and sits at x 0. Otherwise it shows the rmb price, shows the diamond and moves to x 19
        // to make room for the icon.
        if (surplusNow > 0)
        {
            _refreshLab.text= Lang.get("tips_free_count", surplusNow.ToString(), surplus.ToString());
            _diamondIcon.gameObject.SetActive(false);
            Vector3 v       = _refreshLab.transform.localPosition;
            v.x             = 0;
            _refreshLab.transform.localPosition = v;
        }
        else
        {
            _refreshLab.text= Lang.get("MissYarn_Hint_08", _levelData.GetRoleRefreshUseRmb().ToString());
            _diamondIcon.gameObject.SetActive(true);
            Vector3 v       = _refreshLab.transform.localPosition;
            v.x             = 19;
            _refreshLab.transform.localPosition = v;
        }
    }

    void InitMove()
    {
        if (_exMove == null)
        {
            _exMove = _tempRoleIcon.transform.parent.gameObject.AddComponent<FighterExMove>();
        }
        // Called on every rebuild to reset the helper, including after the five-o'clock refresh.
        _exMove.InitMove();
    }

    void BeginMove()
    {
        _exMove.BeginMove();
    }

    void EndMove()
    {
        _exMove.EndMove();
    }

    void SetTempRoleMsg(string roleSid)
    {
        // If no config is found for the sid, the previously loaded icon stays.
        FighterExNpcConfig config = GameConfig.get<FighterExNpcConfig>(roleSid);
        if (config != null)
        {
            _tempRoleIcon.load(config.icon);
        }
    }

    void CheckChangeRole()
    {
        // A null target means the drop landed on nothing, so no change is made.
        if (_exMove.target != null)
        {
            // The slot card is found by walking up from the object under the drop point.
            FighterExRole myRole = _exMove.target.GetComponentInParent<FighterExRole>();
            if (myRole != null)
            {
                // This may be "none" when the drop lands on an empty slot.
                string oldSid = myRole.cacheSid;
                string roleSid          = _currRole.cacheSid;
                if (string.IsNullOrEmpty(roleSid) || roleSid.Equals("none")) return;
                // Builds the prospective team: the current fighters, minus the slot's role, plus
                // the dragged one. E.g. [a,b,c] with d dropped on b gives [a,c,d]; on an empty
                // slot it gives [a,b,c,d].
                List<string> serverRoles= new List<string>();
                serverRoles.AddRange(_exModel.fighters.ToArray());
                if (serverRoles.Contains(oldSid))
                {
                    serverRoles.Remove(oldSid);
                }
                serverRoles.Add(roleSid);
                // If the model rejects the position types, a message citing baseData.maxRole is
                // shown and nothing is sent.
                if (!_exModel.CheckPosTypeIsOk(serverRoles.ToArray()))
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("sure"), 
                        content = Lang.get("fighterExam_roleMaxPos", _exModel.baseData.maxRole.ToString()),
                        maxDepth = true, zPos = -500, tag = "MessageBox"
                    });
                    return;
                }
                // The tutorial counts as completed once a valid drop is about to be sent.
                TryOverNewGuide();
                // The server is told the replaced role only if that role was actually in the team;
                // otherwise it gets an empty string.
                bool have = _exModel.ContainsFighter(oldSid);
                GameNetBase.getNet<FighterExNet>().TellErlSelectRole(roleSid, 
                    have ? oldSid : string.Empty,
                    () =>
                    {
                        // On success, the candidate card takes over the replaced role without a
                        // flip. If nothing was replaced, the card is hidden and the pool grid
                        // repacked.
                        if (have)
                        {
                            _currRole.InitNpc(oldSid, true);
                        }
                        else
                        {
                            _currRole.gameObject.SetActive(false);
                            _selectTable.Reposition();
                        }
                        // The model is updated before the slot card redraws, because ShowRole's
                        // trigger setup reads ContainsFighter.
                        _exModel.TryChangeRoleData(oldSid, roleSid);
                        myRole.ShowRole(roleSid, true);
                        UpdateMyRoleFightValue();
                    });
            }
        }
    }

    void CheckNewGuide()
    {
        // Skips when a guide is already running, so a rebuild from the five-o'clock event does not
        // start a second one.
        if (_checkGuide > 0) return;
        bool result;
        string sid = _exModel.mapData.GetFirstLevelID(0);
        // Guide one applies only to the level returned by GetFirstLevelID(0), and guide two only
        // to GetFirstLevelID(1). The first match wins.
        if (_levelData.sid.Equals(sid))
        {
            result = _exModel.IsNeedGuideOne();
            if (result)
            {
                _checkGuide = 1;
                SelectRoleGuide();
                return;
            }
        }
        sid = _exModel.mapData.GetFirstLevelID(1);
        if (_levelData.sid.Equals(sid))
        {
            result = _exModel.IsNeedGuideTwo();
            if (result)
            {
                _checkGuide = 2;
                SelectRoleGuide();
            }
        }
    }

    void SelectRoleGuide()
    {
        InspectorPlayUIEffect effectPlay     =
            _guideTarget.AddComponent<InspectorPlayUIEffect>();
        effectPlay.EffectName                = "Novice_Guide/Novice_Guide";
        _guideTarget.SetActive(true);
        // With no children yet, the effect has not loaded, so the Animator and its "quan" child
        // are fetched only after the LoadEnd event.
        if (_guideTarget.transform.childCount <= 0)
        {
            effectPlay.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, args =>
            {
                _guideAni                    = _guideTarget.GetComponentInChildren<Animator>();
                _gLight                      = _guideAni.transform.Find("quan").gameObject;
                BeginTweenMove();
            });
        }
        else
        {
            _guideAni                        = _guideTarget.GetComponentInChildren<Animator>();
            _gLight                          = _guideAni.transform.Find("quan").gameObject;
            BeginTweenMove();
        }
    }

    /// <summary>
    /// Tutorial loop: the hint plays "Guide" at the first candidate card for gTime1, then TweenMove
    /// slides it to the first slot over gTime2, hides it and calls back here. The loop ends once
    /// _checkGuide returns to 0.
    /// </summary>
    void BeginTweenMove()
    {
        if (_checkGuide <= 0) return;
        Vector3 vector                       = FindGuideBeginPos();
        _gLight.SetActive(true);
        _guideAni.enabled                    = true;
        _guideTarget.SetActive(true);
        _guideAni.transform.localPosition    = Vector3.zero;
        _guideAni.transform.parent.localPosition = vector;
        iTween t1                            = _guideTarget.GetComponent<iTween>();
        // A leftover iTween from the previous pass is removed so the next MoveTo does not conflict
        // with it.
        if (t1) Destroy(t1);
        _guideAni.StopPlayback();
        _guideAni.Play("Guide");
        SetTimeout.add(_exModel.baseData.gTime1, () =>
        {
            // The Unity object check skips the step if the widget has been destroyed before the
            // timeout fires.
            if (this)
            {
                TweenMove();
            }
        });
    }

    void TweenMove()
    {
        _gLight.SetActive(false);
        _guideAni.enabled = false;
        float time      = _exModel.baseData.gTime2;
        Vector3 vector  = FindGuideEndPos();
        iTween.MoveTo(_guideTarget, iTween.Hash(
            "position", vector,
            "time", time,
            "easetype", iTween.EaseType.easeInOutQuart,
            "looptype", iTween.LoopType.none));
        SetTimeout.add(time, () =>
        {
            if (this)
            {   
                _guideTarget.SetActive(false);
                BeginTweenMove();
            }
        });
    }

    /// <summary>
    /// Adds the localPositions of the first candidate card, its table and the table's parent. This
    /// gives a point in Content space that ignores scale and rotation. With an empty pool it
    /// returns zero.
    /// </summary>
    Vector3 FindGuideBeginPos()
    {
        Vector3 vector       = Vector3.zero;
        if (_selectTable.transform.childCount > 0)
        {
            Transform tf             = _selectTable.transform.GetChild(0);
            vector                   = tf.localPosition;
            tf                       = tf.parent;
            vector                   += tf.localPosition;
            tf                       = tf.parent;
            vector                   += tf.localPosition;
        }
        return vector;
    }

    Vector3 FindGuideEndPos()
    {
        Vector3 vector                = Vector3.zero;
        if (_roleTable.transform.childCount > 0)
        {
            Transform tf              = _roleTable.transform.GetChild(0);
            vector                    = tf.localPosition;
            tf                        = tf.parent;
            vector                    += tf.localPosition;
            tf                        = tf.parent;
            vector                    += tf.localPosition;
            // The end point is pushed right by half a cell, e.g. a cellWidth of 120 adds 60 to x.
            vector.x                  += _roleTable.cellWidth / 2;
        }
        return vector;
    }

    /// <summary>
    /// Saves the completion flag for whichever guide is running, then stops the loop by resetting
    /// _checkGuide and hiding the hint.
    /// </summary>
    void TryOverNewGuide()
    {
        if (_checkGuide > 0)
        {
            switch (_checkGuide)
            {
                case 1:
                    _exModel.SaveGuideValueOne();
                    break;
                case 2:
                    _exModel.SaveGuideValueTwo();
                    break;
            }
            _checkGuide = 0;
            _guideTarget.SetActive(false);
        }
    }

    void OnClickHelp(GameObject go)
    {
        ((FighterExamView)RootView).SetHelpWidgetShow();
    }
    
    void OnClickClose(GameObject go)
    {
        Close();
    }

    void OnClickToFight(GameObject go)
    {
        // A team of fewer than five asks for confirmation. Callback type 1 proceeds if at least
        // one fighter is chosen; with none it shows a tip instead.
        if (_exModel.fighters.Count < 5)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("ScriptLang_557"), content = Lang.get("fighterExam_roleRoleCount"),
                maxDepth = true, zPos = -500, tag = "MessageBox",
                callback = (type, args) =>
                {
                    if (type == 1)
                    {
                        if (_exModel.fighters.Count > 0) ToFight();
                        else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"),
                            Vector3.zero);
                    }
                }
            });
        }
        else
        {
            ToFight();
        }
    }

    void ToFight()
    {
        if (_fightClick) return;
        _fightClick                          = true;
        // Guide two ends when the player goes to fight; guide one ends only on a drop.
        if (_checkGuide == 2) TryOverNewGuide();
        DelayRun(2f, () => { _fightClick     = false; });
        GameNetBase.getNet<FighterExNet>().GotoFight(erl =>
        {
            _fightClick                      = false;
            // The level sid is recorded before the scene load, which receives the level's
            // LevelConfig and the server reply.
            FighterExamModel.inst.currentLevelSid = _levelData.sid;
            SceneLoadingController.dispatch(eEventName.SceneLoading,
                new object[] { GameConfig.get<LevelConfig>(_levelData.baseData.sceneId), erl });
        });
    }

    void OnClickRefreshRole(GameObject go)
    {
        int rmb             = _levelData.GetRoleRefreshUseRmb();
        // The funds check comes before the click guard, so the recharge prompt can be shown on
        // every press.
        if (rmb > UserInfoModel.inst.RMB)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {btns = Lang.get("fighterExam_rmbNotEnough"), 
                content = Lang.get("ScriptLang_537"),
                callback = (type, param) => {
                if (type == 1) GlobalEvent.dispatch(eEventName.ReChargeShow); }});
            return;
        }

        if (_refClick) return;
        _refClick           = true;
        DelayRun(2f, () => { _refClick = false; });
        CallBack call       = () =>
        {
            GameNetBase.getNet<FighterExNet>().RefreshRole(() =>
            {
                _refClick   = false;
                // Local rmb is deducted only for paid refreshes. refreshCount is bumped before the
                // label is redrawn from it.
                if (rmb > 0) UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, rmb);
                _levelData.refreshCount++;
                InitSelectRoleMessage();
                RefreshButtonNumberMsg();
            });
        };
        // Paid refreshes go through a double confirmation; free ones are sent at once.
        if (rmb > 0) GameUtils.RmbConsumeDoubleTips(rmb, call);
        else call();
    }

    void onDragMoveCheck(params object[] args)
    {
        // Events without arguments are ignored; args[0] is always the card that dispatched the
        // event.
        if (args.Length > 0)
        {
            _isTouch = true;
            _currRole = (FighterExRole) args[0];
            SetTempRoleMsg(_currRole.cacheSid);
            BeginMove();
        }
    }

    void DragMoveOverCheck()
    {
        _isTouch = false;
        EndMove();
        CheckChangeRole();
    }

    void onFiveClockUpdate(params object[] args)
    {
        GameNetBase.getNet<FighterExNet>().GetMyRoleMsg(() =>
        {
            _isTouch = false;
            EndMove();
            InitView();
        });
    }
}
