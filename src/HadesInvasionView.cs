/*
 * Drives a weekly boss screen: an NGUI panel laid over a separately instantiated 3D level prefab
 * that holds five rows of boss anchors. OnShow fetches server data through HadesInvasionNet, then
 * builds the day tabs, loads the level prefab, buff icons and award red dot, and schedules
 * DelayRefreshBoss; the five-o'clock global event and that timer fetch again and redraw. Row
 * changes go through ToLevel and PlayAnim, which play an Animator state and leave day highlighting
 * and boss info panels to the animation event callback, with mIsRunAinm set during the transition.
 * Update turns short taps on level-camera colliders into boss clicks and also advances a queued
 * scrolling text fed by harm broadcasts.
 */
using System.Collections.Generic;
using BattleSystem;
using static Def;
using UnityEngine;
using Lorbebex;

/// <summary>
/// 冥界入侵
/// </summary>
public class HadesInvasionView : BaseView
{
    //五个位置
    private Dictionary<LevelRowIndex, List<Transform>> mLevels = new Dictionary<LevelRowIndex, List<Transform>>(); 

    private UIPanel mViewPanel;
    private Transform mContent;                  
    
    private FUIButton mHelp;                     
    private FUIButton mExit;                     
    private FUIButton mAward;
    private FUIButton mRank;
    private Transform mRes;
    private Transform mBossInfos;
    private FUILabel mNum;
    private Transform mDays;
    private UITable mBuffs;
    private GameObject mAwardsRed;

    private Transform mResurce;
    private Transform mHelpView;
    private Transform mBossInfoPre;
    private Transform mHeadPre;
    private Transform mItemPre;
    /// <summary>
    /// Separate from the base AsyncCombiner; its completion calls Finish, so the view finishes only
    /// after the level prefab handle created in OnShow is finished.
    /// </summary>
    private AsyncCombiner mCombiner;
    protected override void Awake()
    {
        base.Awake();
        mViewPanel = GetComponent<UIPanel>();
        mContent = transform.Find("Content");

        mRes = mContent.Find("Res");
        mBossInfos = mContent.Find("BossInfos");
        mDays = mContent.Find("Days");

        // Red dot on the award button, toggled by LoadRed from the model's award state.
        mAwardsRed = mContent.Find("Award/Red").gameObject;
                
        mHelp = find<FUIButton>(mContent, "Help");
        mExit = find<FUIButton>(mContent, "Exit");
        mAward = find<FUIButton>(mContent, "Award");
        mRank = find<FUIButton>(mContent, "Rank");
        mNum = find<FUILabel>(mContent, "Num");
        mBuffs = find<UITable>(mContent, "Buffs/Scroll/Table");

        mResurce = ViewInfo.TransfDic["Res"];
        mHelpView = ViewInfo.TransfDic["Help"];
        mBossInfoPre = ViewInfo.TransfDic["BossInfo"];
        mHeadPre = ViewInfo.TransfDic["Head"];
        mItemPre = ViewInfo.TransfDic["Item"];

        // Delay passed to SetTimeout for DelayRefreshBoss, parsed from txt1 of config entry "5".
        mRefreshTime = GameConfig.get<HadesInvasionConfig>("5").txt1.ToInt();

        // Finishing is manual (see mCombiner) and the panel stays invisible until Start shows it.
        SetManuallyFinish();
        if (mViewPanel) mViewPanel.AlphaVisible = false;
    }

    protected override void Start()
    {
        base.Start();
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        // With a base combiner the panel becomes visible only when that combiner completes;
        // without one it shows at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                mViewPanel.AlphaVisible = true;
            });            
        }
        else
        {
            mViewPanel.AlphaVisible = true;
        }

        //增加资源
        GetWidgets<CommonUserTittle>(mResurce, mRes);

        //规则
        mHelp.OnClickCallback = arg0 =>
        {
            var cfg = GameConfig.get<HadesInvasionConfig>("1");
            var help = GetWidgets<CommonRuleWidget>(mHelpView, transform);
            help.SetData(cfg.txt,cfg.txt1);
        };

        //退出
        mExit.OnClickCallback = arg0 =>
        {
            // Clearing the remembered row makes the next LoadLevels open on GetDayRow instead of
            // the last viewed row.
            HadesInvasionModel.Inst.CurrentIndex = LevelRowIndex.None;
            var sync = new SyncUiEvent();
            CloseAndDispatchFullView(sync);
            sync.TryFinish();
        };

        //排行榜
        mRank.OnClickCallback = arg0 =>
        {
            // The rank view is created only after the rank list arrives, and receives it in its
            // load callback.
            GameNetBase.getNet<HadesInvasionNet>().GetRank(ranks =>
            {
                GetWidgets<HadesInvasionRankView>("HadesInvasionView/HadesInvasionRankView", view =>
                {
                    view.LoadView(ranks);
                }, transform, false);
            });
        };

        //奖励
        mAward.OnClickCallback = arg0 =>
        {
            // The reference is kept so a cross-week refresh in TimeToFiveClock can close this
            // view.
            mAwardView = GetWidgets<HadesInvasionAwardView>(ViewInfo.TransfDic["AwardView"], transform);
        };

        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, TimeToFiveClock);
        lPaoMaDeng = find<FUILabel>(transform, "Content/Bg/PaoMaDeng/Content");
        mRollBg = transform.Find("Content/Bg").gameObject;

        // Marquee geometry used by MoveAnim: origin is the local x the text starts from, width is
        // the visible width that decides where the text stops.
        origin = 428;
        width = 700;
        lPmdContent = new List<string>();
        // Server harm broadcasts feed the marquee; the handler is removed again in OnDestroy.
        GlobalNet.addEvent("hades_invasion_harm", OnReceiveHarmMessage);    //伤害广播

    }

    private void OnReceiveHarmMessage(ErlKVMessage msg, Connect t)
    {
        // "msg" is an array: element 0 is itself an array of level and position, element 1 the
        // harm value, element 2 a name.
        var msgType = ((ErlArray) msg.getValue("msg")).Value[0];    
        var msgArr = ((ErlArray) msgType).Value;

        var level = msgArr[0].getValueString().ToInt();
        var pos = msgArr[1].getValueString().ToInt();
        var harm = ((ErlArray) msg.getValue("msg")).Value[1].getValueString().ToLong();
        var name = ((ErlArray) msg.getValue("msg")).Value[2].getValueString();
         var bossInfo = HadesInvasionModel.Inst.GetBossInfoById(level, pos);
        // Broadcasts for a level and position the model does not know are dropped without a
        // message.
        if (null == bossInfo) return;
        AddToPaoMaDeng(Lang.get("HadesInvasion_boss_pao_ma_deng", name, bossInfo.baseData.name, harm.ToString()));
    }

    /// <summary>
    /// 每周一五点刷新
    /// </summary>
    private void TimeToFiveClock(params object[] args)
    {
        // Cancels the pending refresh so only the one scheduled after the new data remains.
        SetTimeout.remove(DelayRefreshBoss);

        var nowDay = STime.OnGetDayOfWeekFormatSeven();
        // A week jump is detected when the stored day is later than today and today is 1, e.g.
        // CurrentDay 7 and nowDay 1 gives true, CurrentDay 3 and nowDay 4 gives false.
        var junpWeek = HadesInvasionModel.Inst.CurrentDay > nowDay && nowDay == 1;

        GameNetBase.getNet<HadesInvasionNet>().GetHadesInfo(() =>
        {
            HadesInvasionModel.Inst.CurrentDay = nowDay;    
            // Passing isRefresh keeps the user's tab selection; it is reset to today only on a
            // week jump.
            InitDays(true,junpWeek);        //1.生成天数
            RefreshAllBossInfo(false);      //2.刷新当前Boss
            LoadBuffs();
            LoadRed();

            if (junpWeek)
            {
                Log.l("冥王降临5点刷新____跨周");
                //关闭掉Award界面
                if (null != mAwardView)
                {
                    mAwardView.Close();
                    mAwardView = null;
                }

                // Jumps straight to the new week's row with the fast animation speed.
                ToLevel(HadesInvasionModel.Inst.GetDayRow(),true);  //3.切换界面
            }
            else
            {
                Log.l("冥王降临5点刷新");
            }

            // Schedules DelayRefreshBoss again, after mRefreshTime.
            SetTimeout.add(mRefreshTime, DelayRefreshBoss, false,true);
        });
    }

    protected override void OnShow()
    {
        base.OnShow();

        GameNetBase.getNet<HadesInvasionNet>().GetHadesInfo(() =>
        {
            // Order matters: the day tabs are built first, the async handle is created before the
            // prefab load starts, and RefreshAsyncHandles runs after the handle is registered.
            HadesInvasionModel.Inst.CurrentDay = HadesInvasionModel.Inst.GetTodayWeek();
            InitDays();                        //1.生成天数

            LoadLevels(mCombiner.CreateAsyncHandle());      //2.生成资源
            LoadBuffs();
            LoadRed();
            mCombiner.RefreshAsyncHandles();   //3.生成Boss

            // Schedules DelayRefreshBoss after mRefreshTime; TimeToFiveClock removes it before it
            // schedules it again.
            SetTimeout.add(mRefreshTime,DelayRefreshBoss,false,true);
        });
    }

    /// <summary>
    /// 定时刷新后端数据
    /// </summary>
    private void DelayRefreshBoss()
    {
        GameNetBase.getNet<HadesInvasionNet>().GetHadesInfo(() =>
        {
            // Passing true also rebuilds the info panels, unless a row transition is running.
            RefreshAllBossInfo(true);      //1.刷新当前Boss
            LoadBuffs();
            LoadRed();
            Log.l("每" + mRefreshTime, "Boss刷新");
        });
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        // Undoes everything Start and LoadLevels registered and destroys the level instance, which
        // has no parent and is not destroyed with this view.
        SetTimeout.remove(DelayRefreshBoss);
        GesturesSwipe.onUDSlip -= OnFingerSwipe;

        if (null != mLevelInst) Destroy(mLevelInst);
        GlobalNet.removeEvent("hades_invasion_harm", OnReceiveHarmMessage);     //伤害广播
    }

    #region Load

    private void LoadLevels(AsyncCombiner.AsyncHandle handle)
    {
        // The prefab is added with no parent and placed far from the origin; it is seen through
        // its own child Camera, kept in mLevelCamera for raycasts and info-panel placement.
        Loader.getOtherRes("HadesInvasionView/HadesLevel", (go, info) =>
        {
            AddChaperCache(go, info);
            mLevelInst = NGUITools.AddChild(null, go);
            mLevelInst.transform.localPosition = new Vector3(100000, 100000, 0);
            mLevelCamera = mLevelInst.GetComponentInChildren<Camera>();
            mLevelAnim = mLevelInst.GetComponentInChildren<Animator>();
            // PlayAnim registers its completion callbacks on this component.
            mAnimEvent = mLevelAnim.transform.AddScript<HadesLevelAnimEvent>();
            // Swipes are subscribed only now, since OnFingerSwipe leads to PlayAnim, which needs
            // mAnimEvent and mLevelAnim.
            GesturesSwipe.onUDSlip += OnFingerSwipe;
            // Reopening after leaving by another route returns to the remembered row; otherwise
            // the row for today is used.
            var row = HadesInvasionModel.Inst.CurrentIndex != LevelRowIndex.None ? HadesInvasionModel.Inst.CurrentIndex : HadesInvasionModel.Inst.GetDayRow();
            // InitBossInfo must fill mLevels before ToLevel, because the animation callback reads
            // mLevels for the new row.
            InitBossInfo(mLevelInst);
            ToLevel(row, true);
            handle.Finish();
        });
    }

    private void LoadBuffs()
    {
        // Rebuilds all icons on each call: every type in AllTypeBuffs gets one, showing its count
        // when owned and a gray config icon with count 0 otherwise.
        mBuffs.transform.clearChild();
        const float scl = 0.8f;
        //所有buff 图标+次数
        for (int i = 0; i < HadesInvasionModel.Inst.AllTypeBuffs.Count; i++)
        {
            var type = HadesInvasionModel.Inst.AllTypeBuffs[i];

            var item = GetWidgets<CommonItem>(mItemPre, mBuffs.transform);
            var data = new CommonBuffInfo();
            if (HadesInvasionModel.Inst.KillBossBuffDatas.ContainsKey(type))
            {
                var buffData = HadesInvasionModel.Inst.KillBossBuffDatas[type];
                data.Icon = buffData.baseData.icon;
                data.Count = buffData.count;
                data.ClickCall = arg0 => 
                {
                    //击杀BOSS
                    ShowBuffTip(buffData,null);
                };
            }
            else
            {
                var cfg = GameConfig.get<HadesInvasionBossBuffConfig>(type);
                data.Icon = cfg.icon;
                data.Count = 0;
                data.C_IsGray = true;
                data.ClickCall = arg0 =>
                {
                    //击杀BOSS
                    ShowBuffTip(null, cfg);

                };
            }
            data.C_Size = scl;
            data.C_IsClick = true;
            data.C_Scroll = true;

            // Each item repositions the table when its asset finishes loading, since the loop's
            // final reposition may run before the icons exist.
            item.InitCommonItem(CommonItemType.Buff,data,(go,info)=> mBuffs.repositionNow = true);
        }

        mBuffs.repositionNow = true; 
    }

    public void LoadRed()
    {
        mAwardsRed.SetActive(HadesInvasionModel.Inst.GetHadesMainViewAwardRed());
    }

    /// <summary>
    /// Exactly one of buff or cfg is expected to be non-null; buff takes priority.
    /// </summary>
    private void ShowBuffTip(HadesBossBuffData buff, HadesInvasionBossBuffConfig cfg)
    {
        GetWidgets<HadesBuffTipView>("HadesInvasionView/HadesBuffTipView", view =>
        {
            if (buff != null) view.LoadBuff(buff);
            else view.LoadBuff(cfg);
        }, transform, false);
    }

    private void InitBossInfo(GameObject level)
    {
        // Rebuilds the row-to-anchor map from scratch with all five rows, so later lookups by row
        // do not miss a key.
        mLevels.Clear();
        mLevels.Add(LevelRowIndex.First, new List<Transform>());
        mLevels.Add(LevelRowIndex.Second, new List<Transform>());
        mLevels.Add(LevelRowIndex.Third, new List<Transform>());
        mLevels.Add(LevelRowIndex.Four, new List<Transform>());
        mLevels.Add(LevelRowIndex.Five, new List<Transform>());

        var search = level.transform.Find("Src/Boss");
        for (int i = 0; i < search.childCount; i++)
        {
            var trans = search.GetChild(i);
            // Anchor children are named "row_position", e.g. "3_2" is row 3, position 2; BossDic
            // must contain every row that appears, or the lookup throws.
            var arr = trans.name.Split('_');
            var row = arr[0].ToInt();
            var stage = HadesInvasionModel.Inst.BossDic[(LevelRowIndex) row];
            LoadBoss(stage, trans);
            // Anchors are listed in child order; RefreshBossInfo and ReLoadBossInfo pair list
            // index i with boss position i + 1.
            mLevels[(LevelRowIndex) row].Add(trans);
        }
    }

    private void RefreshAllBossInfo(bool isRefreshInfoView)
    {
        foreach (var info in HadesInvasionModel.Inst.BossDic)
        {
            var level = info.Key;
            var stage = info.Value;
            for (int i = 0; i < mLevels[level].Count; i++)
            {
                var trans = mLevels[level][i];
                LoadBoss(stage, trans);
            }
        }
        
        // While a row transition runs, info panels are left to the animation callback, which
        // rebuilds them for the new row.
        if (isRefreshInfoView && !mIsRunAinm)
        {
            RefreshBossInfo(mCurrentLevel);
        }
    }

    private void LoadBoss(HadesBossStage bossStage,Transform bossTrans)
    {
        var sr = find<SpriteRenderer>(bossTrans, "icon");
        var box = find<BoxCollider>(bossTrans, "icon");
        // The collider is on only for open rows, so Update's raycast can hit bosses only in rows
        // that are open.
        box.enabled = HadesInvasionModel.Inst.CheckRowOpen(bossStage.row);
        if (null != sr)
        {
            var arr = bossTrans.name.Split('_');
            var posistion = arr[1].ToInt();

            if (bossStage.boosInfos.ContainsKey(posistion))
            {
                var bossInfo = bossStage.boosInfos[posistion];
                // Living bosses (hp above 0) show the normal icon, defeated ones the gray icon.
                var texPath = bossInfo.hp > 0 ? bossInfo.baseData.icon.getTexPath() : bossInfo.baseData.grayIcon.getTexPath();

                // IconPath caches the last requested path on the boss data, so a refresh reloads
                // only icons whose state changed.
                if (bossInfo.IconPath != texPath)
                {
                    bossInfo.IconPath = texPath;
                    // The sprite is hidden while its texture loads and made white once the sprite
                    // is built, centered with pivot 0.5,0.5.
                    sr.color = DefColor.ZERO;
                    AssetsCachePool.Load(sr.gameObject, texPath,
                        (cacheInfo, args) =>
                        {
                            var tex = (Texture2D) cacheInfo.assetsData.DebugObj;

                            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one/2);
                            sr.color = DefColor.WHITE;
                        });

                }
            }
        }
    }

    private void InitDays(bool isRefresh = false, bool isJumpWeek = false)
    {
        foreach (var info in HadesInvasionModel.Inst.BossDic)
        {
            var key = (int)info.Key;
            // Day tabs under mDays are found by the row's integer name.
            var dayTrans = mDays.Find(key.ToString());
            LoadDay(dayTrans, info.Value, isRefresh, isJumpWeek);
        }
    }

    private void LoadDay(Transform trans, HadesBossStage bossStage, bool isRefresh = false, bool isJumpWeek = false)
    {
        // The tab is named after its row number, which RefreshDays compares against to highlight
        // the selection.
        trans.name = ((int) bossStage.row).ToString();

        //开启标志
        var open = HadesInvasionModel.Inst.CheckRowOpen(bossStage.row);
        
        var week = HadesInvasionModel.Inst.GetTodayWeek();
        var today = bossStage.openDays.Contains(week);
        //点击
        if (!isRefresh || isJumpWeek)
        {
            var select = trans.Find("Select").gameObject;
            select.SetActive(today);
        }

        var lockObj = trans.Find("Lock").gameObject;
        lockObj.SetActive(!open);

        var now = trans.Find("Now").gameObject;
        now.SetActive(today);

        var dayView = find<FUILabel>(trans, "Day");
        var dayStr = string.Empty;

        // Joins the open days with a separator, e.g. openDays [1, 3] gives the day-1 text, the
        // separator, then the day-3 text; the same string is reused in the locked tip.
        for (int i = 0; i < bossStage.openDays.Count; i++)
        {
            if (!string.IsNullOrEmpty(dayStr)) dayStr += Lang.get("HadesInvasion_now_week_to");
            dayStr += Lang.get("HadesInvasion_now_week", Lang.get("HadesDay_" + bossStage.openDays[i]));
        }

        dayView.setText(dayStr);
        var scrollTable = find<UITable>(trans, "Scroll/Table");
        scrollTable.transform.clearChild();
        // Positions are read as keys 1 to Count, so boosInfos must use consecutive keys starting
        // at 1.
        for (int i = 1; i <= bossStage.boosInfos.Count; i++) //生成头像
        {
            var bossConfig = bossStage.boosInfos[i].baseData;
            var item = GetWidgets<CommonUserHead>(mHeadPre, scrollTable.transform);
            var roleCfg = GameConfig.get<RoleConfig>(bossConfig.sid);
            item.ShowUserHead(new UserInfo(roleCfg.icon) { C_Size = 0.6f,C_IsClick = false});
        }

        scrollTable.repositionNow = true;
        var btn = trans.GetComponent<FUIButton>();
        btn.OnClickCallback = arg0 =>
        {
            // A locked row shows its opening days instead of switching.
            if (!open)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HadesInvasion_boss_open_time", dayStr));
            }
            else
                ToLevel(bossStage.row,true);
        };
    }

    /// <summary>
    /// 刷新次数与天数选中状态
    /// </summary>
    private void RefreshDays(LevelRowIndex row)
    {
        // Updates the remaining count text and highlights only the tab whose name equals the row
        // number.
        mNum.setText(Lang.get("HadesInvasion_day_num",HadesInvasionModel.Inst.GetUseableNum().ToString()));
        var rowStr = ((int) row).ToString();
        for (int i = 0; i < mDays.childCount; i++)
        {
            var day = mDays.GetChild(i);
            var select = day.Find("Select").gameObject;
            select.SetActive(rowStr.Equals(day.name));
        }
    }

    /// <summary>
    /// 清空BossInfo
    /// </summary>
    public void ClearBoosInfo()
    {
        mBossInfos.clearChild();
    }
    /// <summary>
    /// boos说明
    /// </summary>
    private void RefreshBossInfo(LevelRowIndex index)
    {
        // Each anchor's "Info" child is projected through mLevelCamera by HadesBossInfoView;
        // anchor index i maps to boss position i + 1.
        mBossInfos.clearChild();
        var bossStage = HadesInvasionModel.Inst.BossDic[index];
        var tmpBosses = mLevels[index];
        for (int i = 0; i < tmpBosses.Count; i++)
        {
            var infoView = GetWidgets<HadesBossInfoView>(mBossInfoPre, mBossInfos);
            var probe = tmpBosses[i].Find("Info");

            infoView.LoadInfo(mLevelCamera, probe,bossStage.boosInfos[i + 1]);

        }
    }

    /// <summary>
    /// Called from the animation callback in PlayAnim once the camera has reached the new row.
    /// </summary>
    private void ReLoadBossInfo(LevelRowIndex index)
    {
        mBossInfos.clearChild();
        var bossStage = HadesInvasionModel.Inst.BossDic[index];
        var tmpBosses = mLevels[index];
        for (int i = 0; i < tmpBosses.Count; i++)
        {
            var infoView = GetWidgets<HadesBossInfoView>(mBossInfoPre, mBossInfos);
            var probe = tmpBosses[i].Find("Info");

            infoView.LoadInfo(mLevelCamera, probe, bossStage.boosInfos[i + 1]);          
        }        
    }

    #endregion  

    /// <summary>
    /// True from PlayAnim's start until its animation event fires; RefreshAllBossInfo skips info
    /// panels while it is set.
    /// </summary>
    public bool mIsRunAinm;
    private GameObject mLevelInst;  
    private Camera mLevelCamera;
    private Animator mLevelAnim;
    private LevelRowIndex mCurrentLevel;
    private HadesLevelAnimEvent mAnimEvent;

    /// <summary>
    /// 左右滑动
    /// </summary>
    private void OnFingerSwipe(GameObject target, SlipDirection direction, float velocity)
    {
        // Only swipes that start on an object tagged UIMask change rows.
        if (!target.tag.Equals("UIMask")) return;

        // The direction must equal the combined flags exactly, and the speed must be at least 41;
        // up-right moves one row back, down-left one row forward, stopping at First and Five.
        if (direction == (SlipDirection.Up | SlipDirection.Right) && velocity >= 41f)
        {
            if (mCurrentLevel != LevelRowIndex.First)
            {
                var row = (int)mCurrentLevel;
                row--;          
                ToLevel((LevelRowIndex)row);
            }
        }

        if (direction == (SlipDirection.Down | SlipDirection.Left) && velocity >= 41f)
        {
            if (mCurrentLevel != LevelRowIndex.Five)
            {
                var row = (int)mCurrentLevel;
                row++;
                ToLevel((LevelRowIndex)row);

            }
        }
    }

    public void ToLevel(LevelRowIndex toLevel,bool isJump = false)
    {
        // Closed rows are ignored; a jump sets animator speed 999, so the clip completes almost at
        // once, while swipes play at speed 1.
        if (!HadesInvasionModel.Inst.CheckRowOpen(toLevel)) return;
        PlayAnim(toLevel, isJump ? 999 : 1);
    }

    /// <summary>
    /// 切换场景动画
    /// </summary>
    /// <param name="toLevel">前往地图</param>
    /// <param name="speed">动画速度</param>
    private void PlayAnim(LevelRowIndex toLevel,int speed)
    {
        // Returning here also skips registering a callback, so mIsRunAinm and the info panels stay
        // as they are.
        if (toLevel == mCurrentLevel) return;
        mIsRunAinm = true;
        ClearBoosInfo();
        // Drops callbacks from a transition that has not finished, so only this move's callback
        // runs.
        mAnimEvent.ClearCall();
        var toInt = (int)toLevel;
        var currentRow = (int)mCurrentLevel;  
        // Moving to a higher row plays the state named by the target number, e.g. Second to Third
        // plays "3"; moving back picks a two-digit state instead.
        if (currentRow > toInt) //选择到上一个
        {
            // A jump of more than one row back uses the target's state, e.g. Five to Second plays
            // "32"; a single step uses the current row's, e.g. Third to Second also plays "32".
            if (currentRow - toInt > 1)
            {
                switch (toLevel)
                {
                    case LevelRowIndex.First:
                        toInt = 21;
                        break;
                    case LevelRowIndex.Second:
                        toInt = 32;
                        break;
                    case LevelRowIndex.Third:
                        toInt = 43;
                        break;
                    case LevelRowIndex.Four:
                        toInt = 54;
                        break;
                }
            }
            else
            {
                switch (mCurrentLevel)
                {
                    case LevelRowIndex.Second:
                        toInt = 21;
                        break;
                    case LevelRowIndex.Third:
                        toInt = 32;
                        break;
                    case LevelRowIndex.Four:
                        toInt = 43;
                        break;        
                    case LevelRowIndex.Five:
                        toInt = 54;
                        break;
                }

            }

        }

        // Set before the callback runs, so the callback reads the new row.
        mCurrentLevel = toLevel;
        mAnimEvent.AddEventCall(() =>
        {
            RefreshDays(mCurrentLevel);
            ReLoadBossInfo(mCurrentLevel);
            mIsRunAinm = false;
        });
        mLevelAnim.Play(toInt.ToString());
        mLevelAnim.speed = speed;       
    }

    private HadesInvasionAwardView mAwardView;
    private int mRefreshTime;
    private Vector3 mHitPoint;
    /// <summary>
    /// 判断是否选中对应BOSS
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0))
        {
            // A press that first hits an NGUI collider not tagged UIMask is ignored, so UI on top
            // of the scene blocks boss taps.
            mHitPoint = Vector3.zero;
            var rayScren = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit infoScreen;
            if (Physics.Raycast(rayScren, out infoScreen, Mathf.Infinity, 1 << LayerMask.NameToLayer(LAYER.NGUI.ToString())))
            {
                if (!infoScreen.collider.tag.Equals("UIMask"))
                {
                    return;
                }
            }

            if (null != mLevelCamera)
            {
                var ray = mLevelCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit info;
                if (Physics.Raycast(ray, out info))
                {
                    // Press position is recorded only when the level ray hits something;
                    // Vector3.zero means no press was recorded.
                    mHitPoint = Input.mousePosition;

                }
            }
        }

        if (Input.GetMouseButtonUp(0) && Vector3.zero != mHitPoint)
        {
            var rayScren = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit infoScreen;
            if (Physics.Raycast(rayScren, out infoScreen, Mathf.Infinity, 1 << LayerMask.NameToLayer(LAYER.NGUI.ToString())))
            {
                if (!infoScreen.collider.tag.Equals("UIMask"))
                {
                    return;
                }
            }

            if (null != mLevelCamera)
            {
                var ray = mLevelCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit info;
                if (Physics.Raycast(ray, out info))
                {
                    if (info.collider.gameObject.layer == 10) //boos
                    {
                        var absX = Mathf.Abs((mHitPoint - Input.mousePosition).x);
                        var absY = Mathf.Abs((mHitPoint - Input.mousePosition).y);
                        var go = info.collider.gameObject;
                        // Counts as a tap only if the pointer moved at most 40 pixels on each
                        // axis, e.g. press (500,300) and release (530,320) passes, release
                        // (560,300) does not.
                        if (absX <= 40 && absY <= 40)
                        {
                            // The hit collider is the anchor's "icon" child, so the "row_position"
                            // name is read from its parent.
                            var arr = go.transform.parent.name.Split('_');
                            var row = arr[0].ToInt();
                            var position = arr[1].ToInt();
                            OnBossClick(row, position);
                        }
                    }
                }
            }
        }

        PMDUpdate();
    }
    /// <summary>
    /// 选中BOSS
    /// </summary>
    private void OnBossClick(int row, int pos)
    {
        //关卡到期
        if (HadesInvasionModel.Inst.IsWeekResult())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, GameConfig.get<HadesInvasionConfig>("4").txt);
            return;
        }
        // Taps on bosses of a row other than the current one do nothing.
        if (row == (int)mCurrentLevel)
        {
            var stage = HadesInvasionModel.Inst.GetBossStageInfo(mCurrentLevel);
            if (stage == null)
            {
                Log.error("找不到当前阶段", row, pos);
                return;
            }

            if (!HadesInvasionModel.Inst.CheckCanFight())
            {
                //挑战次数不足
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("BossFightLeftFightTimesNo"));
                return;
            }

            var bossInfo = HadesInvasionModel.Inst.GetBossInfo(mCurrentLevel, pos);
            if (bossInfo == null)
            {
                Log.error("找不到当前BOSS", row, pos);
                return;
            }

            GetWidgets<HadesBossDescView>("HadesInvasionView/HadesBossDescView", ((view) =>
            {
                view.LoadBoss(stage, bossInfo);
            }), transform, false);
        }
    }

    private CacheInfoData mCacheData;

    /// <summary>
    /// Keeps the load's cache entry and adds the prefab to its reference list.
    /// </summary>
    public void AddChaperCache(GameObject chaper, CacheInfoData cacheInfo)
    {
        mCacheData = cacheInfo;
        mCacheData.GameObjRefList.Add(chaper);
    }

    #region 跑马灯

    public FUILabel lPaoMaDeng;
    public float origin;
    public float width;
    public List<string> lPmdContent;

    private void ReceiveRollingTips(object[] args)
    {
        var str = (string)args[0];      //没有参数化的文本
        var awards = (List<AwardData>) args[1];
        var sb = new System.Text.StringBuilder();
        // Builds "name*count" parts joined by "|", e.g. two entries give "A*2|B*100"; unknown
        // types are logged and skipped, but still get a separator.
        for (int i = 0; i < awards.Count; i++)
        {
            if (awards[i].mGoodsType == Def.GoodsResType.item)
            {
                sb.Append(awards[i].mItemData.baseData.name + "*" + awards[i].mItemData.count);
            }
            else if (awards[i].mGoodsType == Def.GoodsResType.rmb)
            {
                sb.Append(Lang.get("goodsResTypeName4") + "*" + awards[i].mCount);
            }
            else if (awards[i].mGoodsType == Def.GoodsResType.money)
            {
                sb.Append(Lang.get("goodsResTypeName3") + "*" + awards[i].mCount);
            }
            else
            {
                Log.error("跑马灯奖励类型匹配错误");
            }

            if (i < awards.Count - 1)
            {
                sb.Append("|");
            }
        }

        var finalStr = string.Format(cFormat.format, str, sb.ToString());
        AddToPaoMaDeng(finalStr);
        mRollBg.SetActive(true);
    }

    private float AnimTime = 3;
    private float PauseTime = 1;
    private float time = 0;
    private void PMDUpdate()
    {
        if (lPmdContent.Count != 0)
        {
            // time 0 means the head message has not started: it is shown and its tween begins.
            if (time == 0)      //读取文本
            {
                lPaoMaDeng.text = lPmdContent[0];
                lPaoMaDeng.transform.parent.gameObject.SetActive(true);
                mRollBg.gameObject.SetActive(true);
                MoveAnim();
            }
            time += Time.deltaTime;
            // Each message holds for AnimTime + PauseTime, 3 + 1 = 4 seconds, then is removed; the
            // background hides when the queue is empty.
            if (time > AnimTime + PauseTime)
            {
                time = 0;
                lPmdContent.RemoveAt(0);
                Log.l(lPmdContent.Count);
                if(lPmdContent.Count == 0)
                    mRollBg.SetActive(false);
            }
        }
        else
        {
            time = 0;
        }

    }

    public YGRollingTipsFormatConfig cFormat;

    private GameObject mRollBg;
    private void MoveAnim()
    {
        // The local width is the label's, not the field: with origin 428, a 400 wide label starts
        // at 628 and, being under 700, stops at 0; a 1000 wide label starts at 928 and stops at
        // -72.
        var width = lPaoMaDeng.localSize.x;

        lPaoMaDeng.transform.localPosition = new Vector3(origin + width/2f, lPaoMaDeng.transform.localPosition.y, lPaoMaDeng.transform.localPosition.z);

        float destination = 0;
        if (width < this.width)
        {
            destination = 0;
        }
        else
        {
            destination = origin - width/2f;
        }
        var destinationV = new Vector3(destination, lPaoMaDeng.transform.localPosition.y, lPaoMaDeng.transform.localPosition.z);
        TweenPosition.Begin(lPaoMaDeng.gameObject, AnimTime, destinationV);
    }

    public void AddToPaoMaDeng(string content)
    {
        lPmdContent.Add(content);
    }


    #endregion

}
