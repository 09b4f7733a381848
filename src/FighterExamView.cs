/*
 * Drives the fighter exam main screen from FighterExamModel: a boss model rendered by a camera
 * into a texture, the level's awards, the fail-count condition, a progress bar of up to four level
 * points, the sweep button and the pass-award red point. The panel stays hidden until an
 * AsyncCombiner finishes its handles: one for the background effect, and one for the boss only
 * when the boss is drawn at open. Start builds the map if needed and calls InitView, which runs
 * again after a sweep and on the five o'clock event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class FighterExamView : BaseView
{
    /// <summary>
    /// True means the boss is not drawn at open. It copies model.isMoveEffect, so while the move
    /// effect plays, ShowBoss waits for CheckMoveEffect's delay.
    /// </summary>
    private bool isShowBoss = false;
    /// <summary>
    /// Blocks repeat fight requests; the response or a 2-second delay clears it.
    /// </summary>
    private bool _click = false;
    /// <summary>
    /// Blocks repeat sweep requests; the response or a 2-second delay clears it.
    /// </summary>
    private bool _sweepClick = false;
    private FUILabel _sweepLab;
    private FUILabel _conditionLab;
    private FUILabel _fightValueLab;
    private FUIButton _sweepBtn;
    private UITable _table;
    private UIScrollView _scrollView;
    private UIProgressBar _progressBar;
    private Transform _itemPre;
    private Transform _passPre;
    private Transform _pointPre;
    private Transform _chooseRolePre;
    private Transform _nowBossHint;
    private Transform _tempBossRoot;
    private GameObject _overHint;
    private GameObject _passRedPoint;
    private Animator _moveAnimator;
    private Camera _camera;
    private FUITexture _boss;
    /// <summary>
    /// Created once by InitRenderTexture and released in OnDestroy.
    /// </summary>
    private RenderTexture _renderTexture;
    private FeLevelData _levelData;
    private FighterExamModel _model;
    private AsyncCombiner _asyncCombiner;
    private AsyncCombiner.AsyncHandle _bossHandle;
    private AsyncCombiner.AsyncHandle _effectHandle;
    protected override void Awake()
    {
        base.Awake();
        // The model and isShowBoss must be set before InitAsync, since isShowBoss decides whether
        // a boss handle is created.
        _model = FighterExamModel.inst;
        isShowBoss = _model.isMoveEffect;
        InitAsync();
        GetUiWidgets();
    }
    protected override void Start()
    {
        base.Start();
        InitSyncUiEvent();
        InitUiBackGround();
        GlobalEvent.add(eEventName.FightExFiveClock, onFiveClockUpdateView);
        CommonUserTittle cut = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["user"], transform.Find("Content/res"));
        cut.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        // The map is built on the first open; later opens reuse the model's map.
        if (_model.mapData == null)
        {
            _model.InitFighterExMap();
        }
        InitView();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_renderTexture)
            _renderTexture.Release();
        // Removes the listener added in Start.
        GlobalEvent.remove(eEventName.FightExFiveClock, onFiveClockUpdateView);
    }
    private void InitAsync()
    {
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // The panel starts invisible; InitSyncUiEvent shows it again.
        panel.AlphaVisible = false;
        _asyncCombiner = new global::AsyncCombiner();
        // With the boss held back for the move effect, no boss handle is made, so the panel's
        // showing doesn't wait on the boss load.
        if (!isShowBoss)
        {
            _bossHandle = _asyncCombiner.CreateAsyncHandle();
        }
        _effectHandle = _asyncCombiner.CreateAsyncHandle();
        // Finish is registered as the completion call of the combiner whose handles
        // AsyncHandleBossFinish and AsyncHandleEffectFinish close.
        _asyncCombiner.AddCompletionCall(Finish);
    }
    private void InitSyncUiEvent()
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Uses the AsyncCombiner property, not the _asyncCombiner field; the panel is shown when
        // that completes, or at once when it is null.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                panel.AlphaVisible = true;
            });
        }
        else
        {
            panel.AlphaVisible = true;
        }
    }
    /// <summary>
    /// 首次进入会异步加载模型 需调用此函数完成异步加载过程
    /// </summary>
    private void AsyncHandleBossFinish()
    {
        if (_bossHandle != null)
        {
            _bossHandle.Finish();
            // Cleared after finishing so a later ShowBoss, after a sweep or the five o'clock
            // refresh, doesn't finish the handle twice.
            _bossHandle = null;
        }
    }
    /// <summary>
    /// 背景移动特效异步加载 需调用
    /// </summary>
    private void AsyncHandleEffectFinish()
    {
        if (_effectHandle != null)
        {
            _effectHandle.Finish();
            _effectHandle = null;
        }
    }

    private void GetUiWidgets()
    {
        Transform tfContent = transform.Find("Content");

        find<FUIButton>(tfContent, "exitBtn").OnClickCallback = OnClickClose;
        find<FUIButton>(tfContent, "helpBtn").OnClickCallback = OnClickHelpShow;
        find<FUIButton>(tfContent, "passBtn").OnClickCallback = OnClickPassAwards;
        find<FUIButton>(tfContent, "fightBtn").OnClickCallback = OnClickChoooseRole;
        _sweepBtn = find<FUIButton>(tfContent, "sweepBtn");
        _sweepBtn.OnClickCallback = OnClickSweepSomeLevel;
        _sweepLab = find<FUILabel>(tfContent, "sweepBtn/Label");
        _conditionLab = find<FUILabel>(tfContent, "condition/Label");
        _fightValueLab = find<FUILabel>(tfContent, "fightValue/num");
        _progressBar = find<UIProgressBar>(tfContent, "progress");
        _scrollView = find<UIScrollView>(tfContent, "showAwards/ScrollView");
        _table = find<UITable>(_scrollView.transform, "Table");
        _boss = find<FUITexture>(tfContent, "boss/Role");
        _camera = find<Camera>(tfContent, "boss/roleCamera");
        _tempBossRoot = tfContent.Find("boss/temp");
        _overHint = tfContent.Find("over").gameObject;
        _pointPre = tfContent.Find("progress/point");
        _nowBossHint = tfContent.Find("progress/jiantou");
        _passRedPoint = tfContent.Find("passBtn/red").gameObject;
        _passPre = ViewInfo.TransfDic["pass"];
        _itemPre = ViewInfo.TransfDic["item"];
        _chooseRolePre = ViewInfo.TransfDic["chooseRole"];
    }
    private void InitView()
    {
        _levelData = _model.GetCurrentLevel();
        // The boss is skipped here while the move effect is pending; CheckMoveEffect shows it
        // later.
        if(isShowBoss == false)
            ShowBoss();
        ShowAwards();
        SetSweepBtnShow();
        SetLevelCondition();
        SetProgressBarShow();
        SetPassAwardRedPoint();
    }
    /// <summary>
    /// 显示boss
    /// </summary>
    private void ShowBoss()
    {
        InitRenderTexture();
        Utils.clearChild(_tempBossRoot);
        RoleConfig cfg = GameConfig.get<RoleConfig>(_levelData.baseData.bossId);
        // The load callback puts the model at the root's origin, fills the monsters' total fight
        // value and closes the boss handle.
        ShowRoleEx.CreateBy(cfg, _tempBossRoot, (ShowRoleEx args) =>
        {
            args.LoadedAssets.transform.localPosition = Vector3.zero;
            _fightValueLab.text = _model.GetNpcFightValue(_levelData.baseData.monsters).ToString();
            AsyncHandleBossFinish();
        });
    }

    private void InitUiBackGround()    
    {
        Transform tf = transform.Find("Content/effect");
        // No children means the effect isn't loaded yet, so the work waits for LoadEnd; the if
        // (this) check skips it if the view was destroyed in the meantime.
        if (tf.childCount <= 0)
        {
            InspectorPlayUIEffect effect = tf.GetComponent<InspectorPlayUIEffect>();
            effect.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, (args)=> 
            {
                if (this)
                {
                    _moveAnimator = tf.GetComponentInChildren<Animator>();
                    CheckMoveEffect();
                    AsyncHandleEffectFinish();
                }
            });
        } 
        else
        {
            _moveAnimator = tf.GetComponentInChildren<Animator>();
            CheckMoveEffect();
            AsyncHandleEffectFinish();
        }
    }
    private void InitOverUiEffect()    
    {
        // Same load-or-wait pattern as InitUiBackGround, for the finished-all-levels hint.
        if (_overHint.transform.childCount <= 0)
        {
            InspectorPlayUIEffect effect = _overHint.GetComponent<InspectorPlayUIEffect>();
            effect.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, (args) =>
            {
                if (this)
                {
                    FUITexture ftexturet = _overHint.GetComponent<FUITexture>();
                    ftexturet.load("FighterExam/font_fighterExOver");
                    Transform mstarTf = _overHint.transform.GetChild(0);
                    if (mstarTf != null)
                    {
                        // Moves the hint's first child to y = 0 after loading.
                        Vector3 v = mstarTf.localPosition;
                        v.y = 0;
                        mstarTf.localPosition = v;
                    }
                }
            });
        }
        else
        {
            FUITexture ftexturet = _overHint.GetComponent<FUITexture>();
            ftexturet.load("FighterExam/font_fighterExOver");
            Transform mstarTf = _overHint.transform.GetChild(0);
            if (mstarTf != null)
            {
                Vector3 v = mstarTf.localPosition;
                v.y = 0;
                mstarTf.localPosition = v;
            }
        }
    }
    private void CheckMoveEffect()
    {
        if (_moveAnimator != null)
        {
            if (_model.isMoveEffect)
            {
                // Clearing the flag makes the effect play once; after moveTime the second
                // CheckMoveEffect turns it off and ShowBoss draws the boss.
                _model.isMoveEffect = false;
                _moveAnimator.transform.Find("beijing01").gameObject.SetActive(true);
                _moveAnimator.enabled = true;
                DelayRun(_model.baseData.moveTime, () => { CheckMoveEffect(); ShowBoss(); });
            }
            else
            {
                _moveAnimator.transform.Find("beijing01").gameObject.SetActive(false);
                _moveAnimator.enabled = false;
            }
        }
    }
    private void InitRenderTexture()
    {
        if (_renderTexture == null)
        {
            _renderTexture = new RenderTexture(_boss.width, _boss.height, 1);
            _camera.targetTexture = _renderTexture;
            _boss.mainTexture = _renderTexture;
            // Scales the camera by the screen aspect over 16:9, e.g. 2160x1080 gives 2.0 / 1.778 ≈
            // 1.125. It sits inside the null check, so repeat calls don't compound it.
            _camera.orthographicSize *= Screen.width / (float)Screen.height / (16.0f / 9);
        }
    }
    /// <summary>
    /// 显示物品栏
    /// </summary>
    private void ShowAwards()
    {
        Utils.clearChild(_table.transform);
        List<AwardData> list = _levelData.GetShowAwards();
        if (list != null)
        {
            CommonItem item;
            GeneralCommonInfo cInfo = new GeneralCommonInfo();
            cInfo.C_Scroll = true;
            cInfo.C_IsClick = true;
            for (int i = 0; i < list.Count; i++)
            {
                item = GetWidgets<CommonItem>(_itemPre, _table.transform);
                ItemUtils.LoadAwardItem(item, list[i], cInfo);
            }
            _table.Reposition();
            // Fewer than three awards are centred; more are aligned left so they can scroll.
            _scrollView.contentPivot = list.Count < 3 ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
            _scrollView.ResetPosition();
        }            
    }
    /// <summary>
    /// 现实关卡情况
    /// </summary>
    private void SetLevelCondition()
    {
        if (_model.IsPassOver())
        {
            _overHint.SetActive(true);
            InitOverUiEffect();
            _conditionLab.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _overHint.SetActive(false);
            _conditionLab.transform.parent.gameObject.SetActive(true);
            string freeCount = _levelData.GetFreeFailCount().ToString();
            // freeCount fills both the first and third format arguments.
            _conditionLab.text = Lang.get("fighterExam_failHint", freeCount, _levelData.failCount.ToString(),
                freeCount);
        }
    }
    /// <summary>
    /// 设置扫荡按钮显示状态
    /// </summary>
    private void SetSweepBtnShow()
    {
        if (_model.OpenSweep())
        {
            // The label shows how many levels a sweep clears.
            _sweepLab.text = Lang.get("fighterExam_levelSweep", _model.mapData.baseData.sweep.ToString());
            _sweepBtn.gameObject.SetActive(true);
        }
        else
        {
            _sweepBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 显示进度条
    /// </summary>
    private void SetProgressBarShow()
    {
        SetProgressBarPoint();
    }
    /// <summary>
    /// 设置进度条显示
    /// </summary>
    private void SetProgressBarPoint()
    {
        List<FeLevelData> list = _model.GetNowLevelStage();
        Transform tfRoot = _progressBar.transform.Find("pointRoot");
        Utils.clearChild(tfRoot);
        float addX = GetAddValue(list.Count);
        // Points start at the left edge of the bar background and step right by addX.
        float orginX = -_progressBar.backgroundWidget.width / 2;
        GameObject go;
        for (int i = 0; i < list.Count; i++)
        {
            go = NGUITools.AddChild(tfRoot.gameObject, _pointPre.gameObject);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(orginX + addX * i, 0, 0);
            InitPoint(go.transform, list[i]);
        }
        float value = GetProgressBarValue(list.Count);
        _progressBar.value = value;
    }
    /// <summary>
    /// 按比例累加
    ///  下一关卡坐标 = 当前关卡坐标 + 总长度 除 关卡间隔数
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private float GetAddValue(int count)
    {
        // Spacing for count points across the bar width. Example: width 400 with 4 points gives
        // 133.3; 2 points gives 400, so the second sits on the right edge; 1 point stays at the
        // left edge.
        float value = 0;
        if (count > 0)
        {
            if (count < 3)
                value = _progressBar.backgroundWidget.width;
            else
                value = _progressBar.backgroundWidget.width / (count - 1);
        }
        return value;
    }
    /// <summary>
    /// 计算进度条值
    /// 1.进度条满默认值为1
    /// 2.每4个关卡为一个阶段
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private float GetProgressBarValue(int count)
    {
        float value = 0f;
        // Full when every level is passed and the total is a multiple of 4. Otherwise the fill is
        // the place in the current block of 4 over the gaps between points, e.g. 6 passed with 4
        // points gives 2/3 ≈ 0.667, and 4 passed gives 0, the start of a new block.
        if (_model.passLevelCount > 0 && _model.passLevelCount % 4 == 0 && _model.mapData.baseData.levels.Length == _model.passLevelCount)
        {
            value = 1;
        }
        else
        {
            if (_model.passLevelCount == 0)
            {
                value = 0f;
            }
            else
            {
                // Short blocks of one or two points are shown full once anything is passed.
                if (count < 3)
                    value = 1f;
                else
                    value = (_model.passLevelCount % 4) / (float)(count - 1);
            }
        }
        return Mathf.Clamp01(value);
    }
    private void InitPoint(Transform go, FeLevelData data)
    {
        // Compares numeric sids: 0 is the current level and moves the arrow over this point, a
        // negative value is a later level that shows its style icon, and a positive value is a
        // passed level.
        int index = _levelData.sid.ToInt() - data.sid.ToInt();
        if (index == 0)
        {
            Vector3 v = _nowBossHint.localPosition;
            v.x = go.localPosition.x;
            _nowBossHint.localPosition = v;
        }               
        else if (index < 0)
        {
            FUITexture ftexturet = go.Find("icon").GetComponent<FUITexture>();
            ftexturet.load(data.baseData.style);
            ftexturet.gameObject.SetActive(true);
        }
        // All points turn green once every level is passed; before that only passed levels are
        // green.
        if(_model.IsPassOver())
            go.GetComponent<UISprite>().spriteName = "point_green_3";
        else
            go.GetComponent<UISprite>().spriteName = index > 0 ? "point_green_3" : "point_red_3";
        go.Find("Label").GetComponent<FUILabel>().text = data.index.ToString();
    }
    public void SetPassAwardRedPoint()
    {
        if (_model.CanGetPassAwards())
            _passRedPoint.SetActive(true);
        else
            _passRedPoint.SetActive(false);
    }
    /// <summary>
    /// 设置通关获得
    /// </summary>
    /// <param name="list"></param>
    public void SetAwardsShow(List<AwardData> list)
    {
        CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["award"], transform);
        view.ShowAwards(list);
    }
    public void SetHelpWidgetShow()
    {
        CommonRuleWidget view = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["help"], transform);
        view.SetData(Config.getConfig<FighterExRuleConfig>());
    }
    public void ShowRoleTips(string roleSid,FighterExNpcConfig config)
    {
        HeroTipsInfo info = new HeroTipsInfo();
        info.Id = roleSid;
        info.IsRole = true;
        info.RoleCfg = _model.ToRoleConfig(config);
        FighterExTipsView tips = GetWidgets<FighterExTipsView>(ViewInfo.TransfDic["tips"], transform);
        tips.Load(info, config.fightVal);
    }
    private void OnClickChoooseRole(GameObject go)
    {
        if (_model.IsPassOver())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("fighterExam_passOver"), Vector3.zero);
            return;
        }
        // A fight is refused when this level has no fail attempts left.
        if (_levelData.GetSurplusFailCount() <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("fighterExam_notFailCount"), Vector3.zero);
            return;
        }
        if (_click)
            return;
        _click = true;
        DelayRun(2, () => _click = false);
        // The choose-role widget opens only after the server returns the player's roles.
        GameNetBase.getNet<FighterExNet>().GetMyRoleMsg(() => 
        {
            _click = false;
            GetWidgets<FighterExChooseRoleWidget>(_chooseRolePre, transform);
        });        
    }

    private void OnClickSweepSomeLevel(GameObject go)
    {
        if (_model.IsPassOver())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("fighterExam_passOver"), Vector3.zero);
            return;
        }
        // The VIP level is checked only when sweepVip is above zero; below that level a hint
        // widget opens instead.
        if (_model.baseData.sweepVip > 0)
        {
            if (UserInfoModel.inst.vip < _model.baseData.sweepVip)
            {
                GetWidgets<FighterExHintWidget>(ViewInfo.TransfDic["hint"], transform);
                return;
            }
        }
        // A sweep can't go past the best progress reached.
        if (_model.mapData.baseData.sweep > _model.maxPassLevelCount)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("fighterExam_failSweep"), Vector3.zero);
            return;
        }
        if (_sweepClick)
            return;
        _sweepClick = true;
        DelayRun(2, () => _sweepClick = false);
        GameNetBase.getNet<FighterExNet>().SweepSomeLevel((List<AwardData> args) => 
        {
            _sweepClick = false;
            // After a sweep, progress jumps to the sweep target and the whole view is rebuilt,
            // boss included.
            isShowBoss = false;
            _model.passLevelCount = _model.mapData.baseData.sweep;
            SetAwardsShow(args);
            InitView();
        });
    }

    private void OnClickClose(GameObject go)
    {
        SyncUiEvent syncEvent = new SyncUiEvent();
        CloseAndDispatchFullView(syncEvent);
        // TryFinish runs after the close and dispatch have had a chance to register on syncEvent.
        syncEvent.TryFinish();
    }

    private void OnClickHelpShow(GameObject go)
    {
        SetHelpWidgetShow();
    }

    private void OnClickPassAwards(GameObject go)
    {
        GetWidgets<FighterExAwardWidget>(_passPre, transform);
    }
    private void onFiveClockUpdateView(params object[] args)
    {
        Log.l("五点刷新");
        // Forces the boss to be redrawn, rebuilds from the model's current data, then passes the
        // refresh on to other listeners.
        isShowBoss = false;
        InitView();
        GlobalEvent.dispatch(eEventName.FightExFiveClockUpdate);
    }
}
