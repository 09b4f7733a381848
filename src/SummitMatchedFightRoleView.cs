/*
 * Runs the summit PVP lineup-picking screen, in which each side takes turns placing roles into a
 * grid of rows by three columns; index 0 is always the local player and 1 the opponent. InitData
 * or Reconnect must run after Awake and before any bout event, because they size mFightRoles and
 * load the ban set that the role list and bout logic read. Server events registered in OnShow then
 * drive each bout through InitBoutData and finally EnterBattleScene. SelectedRoles links the
 * waiting-role list to the grid: any sid in it is left out when the list is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SummitMatchedFightRoleView : BaseViewWidgets
{
    public FUILabel UI_Tips1;
    public FUILabel UI_TipsUpFight;
    public FUILabel UI_Tips2;
    public FUIButton UI_Btn;
    public UIGrid UI_PrepareRolesScroll;
    public GameObject UI_PrepareRoleItem;
    public FUITexture UI_PrepareDragIcon;
    public Transform UI_PrepareDragIconPanel;
    public GameObject UI_FightRoleItem;
    public UIGrid[] UI_FightRoleRoot;
    public FUILabel[] UI_Name;

    //禁止出战的角色
    private HashSet<string> mBanedAllRoles;

    //已选出的角色
    public HashSet<string> SelectedRoles  ;

    //战斗队形里显示的角色 [左右][行][3列]
    private SummitMatchedFightRoleItem[][,] mFightRoles;

    //按下头像时的鼠标坐标
    private Vector2 mPrepareBeforeDragPos;
    /// <summary>
    /// True when the local player acted first; InitBoutData lets the player who moves second fill
    /// two columns on its first turn.
    /// </summary>
    private bool mIsMineFirstBout;

    private SummitPVPNetModel mModel;

    protected override void Awake()
    {
        base.Awake();
        UI_PrepareRolesScroll = find<UIGrid>("PrepareRoles/Scroll");
        UI_PrepareRoleItem = find("PrepareRoles/Item");
        UI_PrepareDragIcon = find<FUITexture>("PrepareRoles/DragIcon/Tex");
        UI_PrepareDragIconPanel = find<Transform>("PrepareRoles/DragIcon");
        UI_Tips1 = find<FUILabel>("Tips1");
        UI_TipsUpFight = find<FUILabel>("TipsUpFight");
        UI_Tips2 = find<FUILabel>("Tips2");
        UI_Btn = find<FUIButton>("Btn");
        UI_FightRoleItem = find("FightRoleItem");
        // Left root holds the local player's grid and right root the opponent's, matching
        // mFightRoles indices 0 and 1.
        UI_FightRoleRoot = new []{find<UIGrid>("L/Root"),find<UIGrid>("R/Root")};
        UI_Name = new []
        {
            find<FUILabel>("L/Name"),
            find<FUILabel>("R/Name"),
        };
        SelectedRoles = new HashSet<string>();
        // Only the outer array is made here; InitData or Reconnect create each RowNum by 3 grid,
        // so grid access before then finds null.
        mFightRoles = new SummitMatchedFightRoleItem[2][,];
        mModel = SummitPVPNetModel.Inst;
    }

    protected override void OnShow()
    {
        base.OnShow();
        UI_Btn.OnClickCallback = OnClickBtn;

        // Both handlers run on the global event bus and are registered on every show.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.SummitSelecteFightRole, OnSelecteFightRole);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.SummitSelecteFightRoleOver, OnSelecteFightRoleOver);
    }

    protected override void Update()
    {
        base.Update();

        // Polls the connection every tenth frame instead of every frame.
        if (Time.frameCount % 10 == 0)
        {
            // Leaves the screen only when a handler exists and is not open; with no handler
            // nothing happens.
            if (SummitPVPNet.Inst.NetHandler != null && SummitPVPNet.Inst.NetHandler.ConnectStatus != ConnectManager.STATUS_OPEN)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FailReconnect"));
                SummitPVPNet.Inst.CloseCenterServer();
                ((SummitPVPNetView)RootView).AutoChildView();
            }
        }
    }

    private IEnumerator Countdown(int time)
    {
        // Counts down inclusively, so time 3 shows 3, 2, 1 and 0 over about four seconds before
        // the timeout steps run.
        for (; time >= 0; time--)
        {
            UI_Tips2.text = Lang.get("CountdownSecondsTime", time);
            yield return new WaitForSeconds(1);
        }

        ClearClientFightRoles();
        //倒计时结束去掉拖动的图标
        UI_PrepareDragIconPanel.gameObject.SetActive(false);
        // Reached only if the coroutine is not stopped first; InitBoutData and the bout-over
        // handler both call StopAllCoroutines.
        SummitPVPNet.Inst.MatchedTimeout(null);

    }

    /// <summary>
    /// Releases the sids of the local player's unlocked, filled cells from SelectedRoles; the cells
    /// keep their roles.
    /// </summary>
    private void ClearClientFightRoles()
    {
        for (var i = 0; i < mFightRoles[0].GetLength(0); i++)
        {
            for (var j = 0; j < mFightRoles[0].GetLength(1); j++)
            {
                if (!mFightRoles[0][i, j].IsLock && mFightRoles[0][i, j].RoleDB != null)
                    SelectedRoles.Remove(mFightRoles[0][i, j].RoleDB.Sid);
            }
        }
    }

    /// <param name="isMineBout">是否为我方回合</param>
    /// <param name="remainingTime">倒计时剩余时间</param>
    /// <param name="selecteRoles">本次已选择出战的角色</param>
    private void InitBoutData(bool isMineBout, int remainingTime, string[,] selecteRoles)
    {
        //停止之前的计时
        StopAllCoroutines();

        //显示剩余时间
        if (remainingTime > 0)
            StartCoroutine(Countdown(remainingTime));

        //显示文本
        UI_Tips1.text = Lang.get(isMineBout ? "MineBout" : "EnemyBout");
        // Only the side whose turn it is may submit.
        UI_Btn.isEnabled = isMineBout;

        //如果队伍已经选择的角色直接显示
        if (selecteRoles.GetLength(0) > 0)
        {
            // On the local player's bout the incoming roles belong to the opponent, otherwise to
            // the local grid.
            var campType = isMineBout ? 1 : 0;
            // Finds the first column whose top cell is unlocked; incoming columns are written from
            // there. With column 0 locked, a two-row, one-column selection fills [0,1] and [1,1].
            var colIndex = 0;
            for (; colIndex < mFightRoles[campType].GetLength(1); colIndex++)
                if (!mFightRoles[campType][0, colIndex].IsLock)
                    break;

            for (var i = 0; i < selecteRoles.GetLength(0); i++)
            {
                for (var j = 0; j < selecteRoles.GetLength(1); j++)
                {
                    mFightRoles[campType][i, j + colIndex].SetRole(selecteRoles[i, j]);
                    if(campType == 0)
                        SelectedRoles.Add(selecteRoles[i, j]);
                }
            }

            // Rebuilds the list so roles just placed on the local side disappear from it.
            if(campType == 0)
                InitPrepareRoles();
        }

        //灰色处理
        foreach (Transform item in UI_PrepareRolesScroll.transform)
            item.Find("Mask").localScale = isMineBout ? Vector3.zero : Vector3.one;

        //其他的不提示
        if (!isMineBout || mFightRoles[0][0, 2].IsLock)
        {
            // No hint when it is not the local turn or when the last column is already locked.
            UI_TipsUpFight.text = "";
        }
        else
        {
            //计算已经锁定的列数
            var free = 0;
            // Despite its name, free counts locked top cells and then serves as the first fillable
            // column, which assumes locked columns sit leftmost.
            for (var i = 0; i < mFightRoles[0].GetLength(1); i++)
            {
                if (mFightRoles[0][0, i].IsLock) 
                    free++;
            }

            //每个阵营最多上阵的人数，从第一次出手的开始
            //就是默认只能是1，后手要上阵两个
            var maxFight = 1;
            // The second mover gets two columns only while its own first column is still unlocked,
            // that is, on its first turn.
            if (!mIsMineFirstBout &&!mFightRoles[0][0,0].IsLock)
                maxFight++;

            var allCount = 0;

            // Marks maxFight columns from free in every row, so allCount is rows times maxFight.
            // Example: RowNum 2, free 1, maxFight 1 marks [0,1] and [1,1] and shows 2.
            for (var j = 0; j < mFightRoles[0].GetLength(0); j++)
            {
                for (var i = 0; i < maxFight; i++)
                {
                    mFightRoles[0][j, free + i].SetCanUpFight(true);
                    allCount++;
                }
            }

            UI_TipsUpFight.text = "("+ Lang.get("Summit_SelecteFightRoleTips",allCount)+ ")";
        }
    }

    private void InitFightRoles(int type)
    {
        // Old items are removed first, so calling this again rebuilds the grid from the template.
        GameUtils.TransfClearChilds(UI_FightRoleRoot[type].transform);
        for (var i = 0; i < mFightRoles[type].GetLength(0); i++)
        {
            for (var j = 0; j < mFightRoles[type].GetLength(1); j++)
            {
                mFightRoles[type][i, j] =
                    AddToWidgets<SummitMatchedFightRoleItem>(UI_FightRoleItem, UI_FightRoleRoot[type].transform);
                mFightRoles[type][i, j].gameObject.SetActive(true);
                // Items are added row by row and told their coordinates; Reposition then lays them
                // out in that order.
                mFightRoles[type][i, j].InitData(i, j);
            }
        }

        UI_FightRoleRoot[type].Reposition();
    }

    public void InitPrepareRoles()
    {
        // Works from the model's current fight roles, looked up as RoleConfig by Sid;
        // mBanedAllRoles must already be set because the sort reads it.
        RoleConfig[] nRoles = Array.ConvertAll(mModel.CurFightRoles, o => GameConfig.get<RoleConfig>(o.Sid));

        // Banned roles sort to the end; the rest are ordered by types[3]. Two banned roles compare
        // as equal.
        nRoles.sort((a, b) =>
        {
            if (mBanedAllRoles.Contains(a.Sid))
                return mBanedAllRoles.Contains(b.Sid) ? 0 : 1;
            else if (mBanedAllRoles.Contains(b.Sid))
                return -1;
            else if (a.types[3] != b.types[3])
                return a.types[3] - b.types[3];
            else
                return 0;
        });

        // The whole list is rebuilt on every call rather than updated.
        GameUtils.TransfClearChilds(UI_PrepareRolesScroll.transform);
        for (var i = 0; i < nRoles.Length; i++)
        {
            var roleConfig = nRoles[i];

            //过滤已经选择出战的
            if (SelectedRoles.Contains(roleConfig.Sid))
                continue;


            var summitRoleConfig = GameConfig.get<SummitChooseFightRolesCfg>(roleConfig.Sid);
            var go = Utils.addChild(UI_PrepareRoleItem, UI_PrepareRolesScroll.transform);
            go.SetActive(true);
            // The sid becomes the object name; OnDragPrepareRoleBegin checks the ban set against
            // go.name.
            go.name = roleConfig.Sid;
            var icon = this.find<FUITexture>(go, "Icon");
            // Banned roles stay listed but are greyed and blocked from dragging.
            icon.SetGray(mBanedAllRoles.Contains(roleConfig.Sid));
            icon.load(roleConfig.icon);
            var posType = this.find<UISprite>(go, "PosType");
            posType.spriteName = GameUtils.GetRolePosSpriteName(roleConfig);
            var atkType = this.find<UISprite>(go, "AtkType");
            atkType.spriteName = GameUtils.GetHeroAttackTypeSpriteName(roleConfig);
            var bg = this.find<UISprite>(go, "Bg");
            var iconBg = this.find<UISprite>(go, "IconBg");
            iconBg.spriteName = GameUtils.GetRoleStage2SpriteName(summitRoleConfig.Stage);
                
            if (mBanedAllRoles.Contains(roleConfig.Sid))
                posType.color = atkType.color = bg.color = DefColor.DISABLE_BTN;

            //注册事件监听
            UIEventListener.Get(go).onDrag = OnDragPrepareRole;
            UIEventListener.Get(go).onDragStart = OnDragPrepareRoleBegin;
            UIEventListener.Get(go).onDragEnd = OnDragPrepareRoleEnd;
            UIEventListener.Get(go).onPress = OnPressPrepareRole;
        }
        UI_PrepareRolesScroll.Reposition();
    }

    /// <summary>
    /// 选择战斗队形
    /// </summary>
    private void OnSelecteFightRole(object[] args)
    {
        //清理客户端伪布的上阵角色
        ClearClientFightRoles();

        // Arguments are the acting player's uid, an end timestamp and the roles just chosen as a
        // row-by-column grid.
        string actionUid = (string)args[0];
        // Remaining time is taken when the event arrives, so a delay below does not extend the
        // countdown's end.
        var remainingTime = STime.getRemainingTime((long)args[1]);
        string[,] selectedRoles = (string[,])args[2];

        //隐藏拖动的队形
        UI_PrepareDragIconPanel.gameObject.SetActive(false);

        // When the opponent uid is "0" and the actor is not "0", the bout is shown after the
        // MatchedNpcDelay config value; otherwise at once.
        DelayRun(mModel.TargetData.Uid == "0" && actionUid != "0" ? Config.get<SummitSysCfg>("MatchedNpcDelay").Num : 0, () =>
        {
            InitBoutData(actionUid == UserInfoModel.inst.Uid, remainingTime, selectedRoles);
        });
        

        
    }

    /// <summary>
    /// 选择战斗队形结束
    /// </summary>
    private void OnSelecteFightRoleOver(object[] args)
    {
        //去掉拖动的图标
        UI_PrepareDragIconPanel.gameObject.SetActive(false);

        // Here the delay depends only on the opponent uid being "0".
        DelayRun(mModel.TargetData.Uid == "0" ? Config.get<SummitSysCfg>("MatchedNpcDelay").Num : 0, () =>
        {
            // Stops the countdown so it cannot report a timeout after the bout has ended.
            StopAllCoroutines();
            EnterBattleScene((ErlArray)args[0], (ErlArray)args[1]);
        });
    }

    private void EnterBattleScene(ErlArray ePlayer, ErlArray eBattle)
    {
		var eeArray = ePlayer.Value[0] as ErlArray;

        // The first uid in the player data decides the local camp: 0 if it is the local player,
        // else 1.
        BattleSceneManager.inst.PVPNetMng.MineCamp = eeArray.Value[0].getValueString() == UserInfoModel.inst.Uid ? 0 : 1;
        // Two-row modes go straight to scene loading with the raw battle data and skip the
        // loading-screen setup below.
        if (mModel.CurPlayMode.RowNum == 2)
        {
            SceneLoadingController.dispatch(eEventName.SceneLoading, null, eBattle);
            return;
        }

        //进入战斗加载界面
        mModel.BattleDatas = Array.ConvertAll(eBattle.Value, o => ((ErlArray)o));
        mModel.BattleLoadingDatas = new[] {new TeamFightUser(), new TeamFightUser()};

        // Loading entries follow player-data order, so the local player's name, style and level go
        // into the slot matching MineCamp.
        if (BattleSceneManager.inst.PVPNetMng.MineCamp == 0)
        {
            mModel.BattleLoadingDatas[0].InitSummitPvpNetMulti((ErlArray) ePlayer.Value[0], UserInfoModel.inst.Nickname,
                UserInfoModel.inst.Style, UserInfoModel.inst.Lv);
            mModel.BattleLoadingDatas[1].InitSummitPvpNetMulti((ErlArray) ePlayer.Value[1], mModel.TargetData.Name,
                mModel.TargetData.Style,mModel.TargetData.Lv);
        }
        else
        {
            mModel.BattleLoadingDatas[0].InitSummitPvpNetMulti((ErlArray) ePlayer.Value[0], mModel.TargetData.Name,
                mModel.TargetData.Style,mModel.TargetData.Lv);
            mModel.BattleLoadingDatas[1].InitSummitPvpNetMulti((ErlArray) ePlayer.Value[1], UserInfoModel.inst.Nickname,
                UserInfoModel.inst.Style,UserInfoModel.inst.Lv);
        }

        mModel.BattleCurBout = 1;
        var uiEvent = new SyncUiEvent(SummitPVPNetUtils.GetBattleLoading());
        GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, uiEvent);
        // The event carries the loading view so listeners can show it before TryFinish is called.
        uiEvent.TryFinish();

    }

    /// <summary>
    /// 按下头像时
    /// </summary>
    private void OnPressPrepareRole(GameObject go, bool state)
    {
        //按下的时候记录坐标
        if(state)
        {
            // Only the press-down position is kept; release is ignored.
            mPrepareBeforeDragPos = Input.mousePosition;
        }
    }


    /// <summary>
    /// 拖拽头像开始时
    /// </summary>
    private void OnDragPrepareRoleBegin(GameObject go)
    {
        //灰色的不处理
        if (go.transform.Find("Mask").localScale.x >= 0.9f)
            return;

        // Measures the drag direction from the press point as an angle in degrees between -180 and
        // 180.
        Vector2 nextPos = Input.mousePosition;

        //如果处于y轴的上下范围内才显示图标
        var yy = (FMath.Atan2(nextPos.y - mPrepareBeforeDragPos.y, nextPos.x - mPrepareBeforeDragPos.x) * 180) / Math.PI;
        Log.l(yy);
        // Only mostly vertical drags, within 65 degrees of straight up or down, lift the icon; a
        // drag of (10, 30) gives about 71.6 degrees and qualifies, while horizontal drags keep
        // scrolling the list.
        if ((yy > 25 && yy <155 || yy < -25 && yy > -155) && !mBanedAllRoles.Contains(go.name))
        {
            UI_PrepareDragIcon.mainTexture = go.transform.Find("Icon").GetComponent<FUITexture>().mainTexture;
            UI_PrepareDragIconPanel.position = go.transform.position;
            UI_PrepareDragIconPanel.gameObject.SetActive(true);
            // Stops the list from scrolling while the icon is dragged; the drag-end handler turns
            // it back on.
            UI_PrepareRolesScroll.GetComponent<UIScrollView>().enabled = false;
        }
    }


    /// <summary>
    /// 拖拽头像时移动
    /// </summary>
    private void OnDragPrepareRole(GameObject go, Vector2 delta)
    {
        //不允许灰色的
        if (go.transform.Find("Mask").localScale.x >= 0.9f)
            return;

        if (UI_PrepareDragIcon.mainTexture != null)
        {
            // Converts screen pixels to the 1280 by 720 layout scale; on a 2560 by 1440 screen the
            // factor is 0.5, so a 10-pixel move shifts the icon 5 units.
            delta *= Mathf.Max(1280.0f / Screen.width, 720.0f / Screen.height);
            UI_PrepareDragIconPanel.localPosition += new Vector3(delta.x, delta.y, 0);
        }
    }


    /// <summary>
    /// 拖拽头像结束时
    /// </summary>
    private void OnDragPrepareRoleEnd(GameObject go)
    {
        // Runs for every drag end, including horizontal scrolls that never showed the icon.
        UI_PrepareRolesScroll.GetComponent<UIScrollView>().enabled = true;
        UI_PrepareDragIconPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the lineup string with rows split by semicolons and sids by commas, taking unlocked
    /// cells only; rows [locked, A, B] and [locked, C, D] give "A,B;C,D".
    /// </summary>
    private void OnClickBtn(GameObject go)
    {
        //提交战斗队形
        var selecteStr = "";
        for (var i = 0; i < mFightRoles[0].GetLength(0); i++)
        {
            for (var j = 0; j < mFightRoles[0].GetLength(1); j++)
            {
                var cell = mFightRoles[0][i, j];
                if (cell.IsLock) continue;

                // One empty unlocked cell marked as fillable voids the whole lineup and ends both
                // loops.
                if (!cell.IsLock && cell.RoleDB == null && cell.IsCanUpFight)
                {
                    selecteStr = "";
                    // After the increment i is far past the row count, so the outer loop ends
                    // without overflow.
                    i = Int32.MaxValue - 10;
                    break;
                }

                if (cell.RoleDB != null)
                    selecteStr += cell.RoleDB.Sid + ",";
            }

            if (selecteStr.Length > 0 && selecteStr.Substring(selecteStr.Length - 1) == ",")
                selecteStr = selecteStr.Substring(0, selecteStr.Length - 1) + ";";
            else
                selecteStr += ";";
        }

        // Drops the last row separator; an aborted build shrinks to an empty string here.
        if (selecteStr.Substring(selecteStr.Length - 1) == ";")
            selecteStr = selecteStr.Substring(0, selecteStr.Length - 1);

        //提交服务器
        if (selecteStr.Length < 1)
        {
            // The hint counts every unlocked fillable cell, filled or not, as the number required.
            var min = 0;
            for (var i = 0; i < mFightRoles[0].GetLength(0); i++)
            {
                for (int j = 0; j < mFightRoles[0].GetLength(1); j++)
                    if(!mFightRoles[0][i,j].IsLock && mFightRoles[0][i,j].IsCanUpFight)
                        min++;
            }
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_SelecteFightRoleTips",min));
        }
        else
            SummitPVPNet.Inst.MatchedFightRoles(selecteStr);
    }

    #region 对外开放数据

    public void InitData(long timestamp, string actionUid, string[] banAllRoles)
    {
        // Every play mode uses three columns; only the row count comes from the model.
        mFightRoles[0] = new SummitMatchedFightRoleItem[mModel.CurPlayMode.RowNum, 3];
        mFightRoles[1] = new SummitMatchedFightRoleItem[mModel.CurPlayMode.RowNum, 3];
        // The ban set must exist before InitPrepareRoles, whose sort and greying read it.
        mBanedAllRoles = new HashSet<string>(banAllRoles);
        SelectedRoles.Clear();

        UI_Name[0].text = UserInfoModel.inst.Nickname;
        UI_Name[1].text = mModel.TargetData.Name;

        InitFightRoles(0);
        InitFightRoles(1);

        InitPrepareRoles();
        mIsMineFirstBout = actionUid == UserInfoModel.inst.Uid;

        // An empty selection grid means no roles are placed; only the turn text, timer and
        // fillable cells are set up.
        InitBoutData(actionUid == UserInfoModel.inst.Uid, STime.getRemainingTime(timestamp), new string[0,0]);

    }

    /// <summary>
    /// Clears the first unlocked cell in each row holding the sid, since the break exits only the
    /// inner loop; the list is not rebuilt here.
    /// </summary>
    public void RemoveUpFight(int type, string sid)
    {
        SelectedRoles.Remove(sid);
        for (var i = 0; i < mFightRoles[type].GetLength(0); i++)
        {
            for (var j = 0; j < mFightRoles[type].GetLength(1); j++)
            {
                if (!mFightRoles[type][i, j].IsLock && mFightRoles[type][i, j].RoleDB != null && mFightRoles[type][i, j].RoleDB.Sid == sid)
                {
                    mFightRoles[type][i,j].SetRole(null);
                    break;
                }
            }
        }
    }

    public void Reconnect(ErlArray sData)
    {
        // Unlike InitData, SelectedRoles is not cleared before the restored roles are added.
        mFightRoles[0] = new SummitMatchedFightRoleItem[mModel.CurPlayMode.RowNum, 3];
        mFightRoles[1] = new SummitMatchedFightRoleItem[mModel.CurPlayMode.RowNum, 3];

        // Field 7 of the snapshot holds the banned sids; fields 3 to 6 are read below.
        mBanedAllRoles = new HashSet<string>(Array.ConvertAll(((ErlArray) sData.Value[7]).Value, a => a.getValueString()));

        UI_Name[0].text = UserInfoModel.inst.Nickname;
        UI_Name[1].text = mModel.TargetData.Name;

        InitFightRoles(0);
        InitFightRoles(1);

        var timestamp = sData.Value[4].getValueString().ToLong();
        var actionUid = sData.Value[6].getValueString();
        // Integer division maps field 5 values 0 and 1 to 0, making the current actor the first
        // mover; for 2 or 3 the other player is.
        mIsMineFirstBout = sData.Value[5].getValueString().ToInt()/2 == 0 ? actionUid == UserInfoModel.inst.Uid
            : UserInfoModel.inst.Uid != actionUid;

        //已经上阵的信息
        var upFightRoles = (ErlArray)sData.Value[3];
        // Each entry pairs a player uid with a grid of rows, written into that camp from column 0.
        for (var n = 0; n < upFightRoles.Value.Length; n++)
        {
            var item = (ErlArray)upFightRoles.Value[n];
            var playerUid = item.Value[0].getValueString();
            var camp = playerUid == UserInfoModel.inst.Uid ? 0 : 1;
            var data = (ErlArray)item.Value[1];

            for (var i = 0; i < data.Value.Length; i++)
            {
                var row = (ErlArray)data.Value[i];
                for (var j = 0; j < row.Value.Length; j++)
                {
                    var cell = row.Value[j].getValueString();
                    mFightRoles[camp][i, j].SetRole(cell);
                    if (camp == 0)
                        SelectedRoles.Add(cell);
                }
            }
               
        }
        //重新初始化可以上阵的人
        InitPrepareRoles();

        // Restored roles are already in the grids, so the bout is set up with an empty selection.
        InitBoutData(actionUid == UserInfoModel.inst.Uid, STime.getRemainingTime(timestamp), new string[0, 0]);

    }

    #endregion

}
