/*
 * One role card in the fighter-exam screen, used in three ways. InitNpc sets up a candidate-pool
 * card that flips into view and can be dragged. ShowRole sets up a team slot or a monster card
 * that cannot be dragged. For slots, isTrigger makes the card a tagged drop target. The sid "none"
 * marks an empty card. Clicking a card shows role tips through the root FighterExamView, and
 * starting a drag broadcasts FightExDragUpdate with the card itself.
 */
using System;
using static DefRole;
using UnityEngine;

public class FighterExRole : BaseViewWidgets 
{
    private UIGrid _grid;
    private FUILabel _level;
    private FUITexture _icon;
    private UISprite _bgSpr;
    private UISprite _jobSpr;
    private UISprite _stageSpr;
    private UISprite _attackSpr;
    private FUIButton _iconBtn;
    private FUIButton _triggerBtn;
    private UISprite _triggerBtnSpr;
    private Transform _starPre;
    private Transform _stagePlus;
    private BoxCollider _iconBox;
    private GameObject _heroRoot;
    private TeamFightRole _tempRole;
    private FighterExNpcConfig _config;
    /// <summary>
    /// Sid of the role on this card; "none" for an empty slot. The choose-role widget reads it for
    /// swaps.
    /// </summary>
    public string cacheSid { get; private set; }

    /// <summary>
    /// Blocks tips and dragging until a card's flip animation has finished.
    /// </summary>
    private bool _click = false;
    /// <summary>
    /// True only for cards set up through InitNpc, so slot and monster cards never start a drag.
    /// </summary>
    private bool _canDrag = false;

    protected override void Awake()
    {
        base.Awake();
        Transform content = transform;
        _heroRoot = content.Find("hero").gameObject;
        _bgSpr = find<UISprite>(content, "bg");
        _jobSpr = find<UISprite>(_heroRoot, "zw");
        _stageSpr = find<UISprite>(_heroRoot, "stage");
        _attackSpr = find<UISprite>(_heroRoot, "attack");
        _icon = find<FUITexture>(_heroRoot, "icon");
        _iconBox = find<BoxCollider>(_heroRoot, "icon");
        _iconBtn = find<FUIButton>(_heroRoot, "icon");
        _grid = find<UIGrid>(_heroRoot, "starBack/starGrid");
        _level = find<FUILabel>(_heroRoot, "lv");
        _starPre = _heroRoot.transform.Find("starPrefab");
        _stagePlus = _heroRoot.transform.Find("StagePlus");
        _triggerBtn = find<FUIButton>(content, "trigger");
        _triggerBtnSpr = find<UISprite>(content, "trigger");
    }
    
    protected override void Start()
    {
        base.Start();
        _iconBtn.OnClickCallback = OnClickShowRole;
        _iconBtn.OnDragStartCallback = OnClickDragStart;
    }

    /// <summary>
    /// 初始化敌方数据
    /// </summary>
    public void InitNpc(string roleSid, bool closeTween)
    {
        _click                               = false;
        _canDrag                             = true;
        RemoveEvent();
        GetData(roleSid);
        InitRole();
        BgActive(true);
        AddActive(false);
        SetTriggerCanDrag(false);
        // closeTween true skips the flip and makes the card clickable at once, as when a candidate
        // card receives a swapped-out role.
        if(!closeTween)iTweenRotation();
        else _click                          = true;
    }

    void iTweenRotation()
    {
        float time                           = 1f;
        RoleRootActive(false);
        BgSpriteName(true);
        // The card starts turned 180° on Y (back side) and rotates to 0 over one second. Halfway
        // through, the back sprite switches to the front and the hero appears, unless that role is
        // already in the team.
        transform.localRotation              = Quaternion.Euler(0f, 180f, 0f);
        iTween.RotateTo(gameObject, Vector3.zero, time);
        SetTimeout.add(time / 2, () =>
        {
            if (this)
            {
                BgSpriteName(false);
                RoleRootActive(!FighterExamModel.inst.ContainsFighter(cacheSid));
            }
        });
        SetTimeout.add(time, () =>
        {
            if (this)
            {
                _click                       = true;
            }
        });
    }

    /// <summary>
    /// 展示我方
    /// </summary>
    public void ShowRole(string roleSid, bool isTrigger)
    {
        _click                               = true;
        _canDrag                             = false;
        GetData(roleSid);
        InitRole();
        BgActive(false);
        AddActive(isTrigger);
        SetTriggerCanDrag(isTrigger);
    }

    void GetData(string id)
    {
        _config = null;
        cacheSid                             = id;
        // "none" leaves _config null, so InitRole keeps the previous visuals and only the active
        // states change.
        if (!cacheSid.Equals("none"))
        {
            _config                          = GameConfig.get<FighterExNpcConfig>(id);
        }
    }

    void InitRole()
    {
        if (_config != null)
        {
            _icon.load(_config.icon);
            _level.text                      = _config.lv.ToString();
            _jobSpr.spriteName               = GameUtils.GetRolePosSpriteName((eRolePosType)_config.posType);
            _stageSpr.spriteName             = GameUtils.GetStagePlusByQuality(_config.stage).ToString();
            GameUtils.SetPieceStageShow(_stagePlus, GameUtils.GetStagePlusByQuality(_config.stage),
                GameUtils.GetStagePlusByQuality(_config.stage, true));
            _attackSpr.spriteName            = _config.Corner;
            Utils.clearChild(_grid.transform);
            // Stars are rebuilt from the config count, e.g. star 3 adds three copies of the star
            // template.
            for (int i = 0; i < _config.star; i++)
            {
                GameObject temp              = NGUITools.AddChild(_grid.gameObject, _starPre.gameObject);
                temp.SetActive(true);
            }
            _grid.Reposition();
        }
    }

    void BgActive(bool active)
    {
        _bgSpr.gameObject.SetActive(active);
    }

    void BgSpriteName(bool beimian)
    {
        _bgSpr.spriteName = beimian ? "bg_card_0" : "bg_card_1";
    }

    void AddActive(bool drag)
    {
        // Slot cards: an empty slot shows only the trigger. A filled slot shows the hero and keeps
        // the trigger active, with its visuals hidden, only while the role is in the team, so it
        // acts as an invisible drop zone.
        if (drag)
        {
            if (cacheSid.Equals("none"))
            {
                TriggerBtnActive(true);
                RoleRootActive(false);
            }
            else
            {
                bool b                       = FighterExamModel.inst.ContainsFighter(cacheSid);
                TriggerBtnActive(b);
                TriggerUiShow(!b);
                RoleRootActive(true);
            }
        }
        else
        {
            TriggerBtnActive(false);
            RoleRootActive(true);
        }
    }

    void RoleRootActive(bool active)
    {
        _heroRoot.SetActive(active);
    }

    void IconBtnEnabled(bool enabled)
    {
        _iconBtn.enabled                     = enabled;
        _iconBox.enabled                     = enabled;
    }

    void TriggerBtnActive(bool active)
    {
        _triggerBtn.gameObject.SetActive(active);
    }

    void TriggerUiShow(bool enabled)
    {
        _triggerBtnSpr.enabled               = enabled;
        _triggerBtn.transform.GetChild(0).gameObject.SetActive(enabled);
    }

    void SetTriggerCanDrag(bool isDrag)
    {
        // Only slot cards set up with isTrigger get the "Role" tag; candidate and monster cards
        // stay untagged.
        _triggerBtn.gameObject.tag           = isDrag ? "Role" : "Untagged";
    }

    void OnClickShowRole(GameObject go)
    {
        // Tips open only after the flip has finished, and never for an empty card.
        if (!_click) return;
        if (cacheSid.Equals("none")) return;
        ((FighterExamView) RootView).ShowRoleTips(cacheSid, _config);
    }
    
    void OnClickDragStart(GameObject go)
    {
        if (_click && _canDrag)
        {
            GlobalEvent.dispatch(eEventName.FightExDragUpdate, this);
        }
    }
}
