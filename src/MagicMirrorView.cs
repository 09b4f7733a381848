/*
 * Runs the mirror puzzle screen: it loads the level from the model, builds the tile map through
 * the manager, and draws the light path as point and line objects. It lets the player drag tiles,
 * and each move goes to the server before the cells are swapped and the light is traced again.
 * Start builds everything through InitView, level buttons swap levels behind a 1.5 second spin,
 * and a win moves on to the next level. The panel stays hidden until the background texture load
 * completes the async handle.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MagicMirrorView : BaseView
{
    FUILabel mTimeLab;
    FUILabel mLevelLab;//关卡提示
    FUILabel mRestLab;
    FUIButton[] mLevelBtns;
    FUIButton mRestBtn;
    FUITexture mBgTexture;

    GameObject mWinRoot;//当前关卡完成目标
    GameObject mOverRoot;//活动结束显示
    GameObject mRestHint;
    GameObject mStartRoot;
    GameObject mAwardRedPoint;

    UIGrid mCellGrid;
    GameObject mCellPre;
    GameObject mLinePre;//线预设体
    GameObject mLightPre;
    GameObject mEndPre;

    Transform mStartPos;//开始位置
    Transform mCachePos;//缓存位置
    Transform mLeftTop;
    Transform mRightDown;
    Transform mCellView;

    const int REST_TIME = 600;
    /// <summary>
    /// Set when a tile drag begins; Update polls it and ends the drag on mouse release.
    /// </summary>
    bool mIsDrag = false;//正在拖动
    /// <summary>
    /// True from a level-button click until the spin finishes; while set, drags and resets are
    /// ignored.
    /// </summary>
    bool mIsTween = false;
    /// <summary>
    /// The level state from the model: 0 shows an empty hint, 1 means the level is in play, and 2
    /// means it is already passed.
    /// </summary>
    int mLevelPassState = 0;
    MapTiles mMapTiles;
    MagicMirMove mMirMove;
    MagicMirrorModel mModel;
    MagicMirrorMnager mManager;
    MissYarnRestTime mRestTime;
    MagicMirrorLevelConfig mLevel;//当前关卡数据
    /// <summary>
    /// Holds the light point objects first and then the line objects, in creation order;
    /// GetLightLineParent relies on that order.
    /// </summary>
    List<GameObject> mCacheObjs = new List<GameObject>();
    AsyncCombiner mCombiner;
    AsyncCombiner.AsyncHandle mBgHandle;

    protected override void Awake()
    {
        base.Awake();
        mModel = MagicMirrorModel.inst;
        InitUiWidgets();
        InitAsync();
    }

    protected override void Start()
    {
        base.Start();
        InitSyncUiEvent();
        // When the background load finishes it completes mBgHandle, which lets the combiner run
        // Finish.
        mBgTexture.load("ModelResBg/1010", new CallBack(() => { AsyncHandleTryFinish(mBgHandle); }), true);

        GlobalEvent.add(eEventName.MagicMirrorDragStart, onDragStart, false);
        GlobalEvent.add(eEventName.MagicMirrorWarning, onLevelPassWarning, false);
        GlobalEvent.add(eEventName.MagicMirror12Update, onTwelveClockUpdate, false);
        // Clicking the mask of the activity-over panel closes the view.
        UIEventListener.Get(mOverRoot.transform.Find("mask").gameObject).onClick = OnClickClose;
        InitRes();
        InitView();
    }

    protected override void Update()
    {
        base.Update();
        if (mIsDrag)
        {
            // The release is polled every frame, so letting go anywhere ends the drag.
            if (Input.GetMouseButtonUp(0)) MoveEnd();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.MagicMirrorDragStart, onDragStart);
        GlobalEvent.remove(eEventName.MagicMirrorWarning, onLevelPassWarning);
        // These remove the three listeners added in Start and must be kept in step with them.
        GlobalEvent.remove(eEventName.MagicMirror12Update, onTwelveClockUpdate);
    }

    /// <summary>
    /// Rebuilds the whole screen from the model. Start, the reset reply, the midnight refresh and
    /// the pass warning each call it. The level must be loaded first, because the map, the start
    /// position and the light all read mLevel.
    /// </summary>
    void InitView()
    {
        GetLevel();//用模型关卡数据
        InitMove();
        InitManager();
        InitDurationTime();
        UpdateLevelBtnState();
        TryDisplayLightPos();
        CheckEndPosLight();
        SetRestBtnStr();
        SetAwardRedPoint();
    }

    void InitUiWidgets()
    {
        Transform find = transform.Find("Content");
        mLeftTop = find.Find("leftTop");
        mCellView = find.Find("cellView");
        mRightDown = find.Find("rightDown");
        mStartPos = mCellView.Find("Start");
        mCachePos = mCellView.Find("cache");

        mEndPre = find.Find("prefabRoot/EndPos").gameObject;
        mCellPre = find.Find("prefabRoot/cell").gameObject;
        mLinePre = find.Find("prefabRoot/line").gameObject;
        mLightPre = find.Find("prefabRoot/light").gameObject;

        mWinRoot = find.Find("winRoot").gameObject;
        mOverRoot = find.Find("overRoot").gameObject;
        mRestHint = find.Find("restHint").gameObject;
        mStartRoot = find.Find("startRoot").gameObject;
        mAwardRedPoint = find.Find("awardBtn/point").gameObject;

        mCellGrid = find<UIGrid>(mCellView, "Grid");
        mTimeLab = find<FUILabel>(find, "time/Label");
        mLevelLab = find<FUILabel>(find, "cellView/hintLab");
        mBgTexture = find<FUITexture>(find, "bg");

        mRestLab = find<FUILabel>(find, "rest/Label");
        find<FUIButton>(find, "exitBtn").OnClickCallback = OnClickClose;
        find<FUIButton>(find, "rankBtn").OnClickCallback = OnClickRank;
        find<FUIButton>(find, "awardBtn").OnClickCallback = OnClickAward;
        find<FUIButton>(find, "helpBtn").OnClickCallback = OnClickHelp;
        mRestBtn = find<FUIButton>(find, "rest/btn");

        find = find.Find("levelGroup");
        mLevelBtns = new FUIButton[find.childCount];
        for (int i = 0; i < find.childCount; i++)
        {
            // Each closure captures its own copy of the index; capturing i itself would give every
            // button its final value.
            int index = i;
            mLevelBtns[index] = find.GetChild(index).GetComponent<FUIButton>();
            mLevelBtns[index].OnClickCallback = (go) => OnClickLevelMessage(index, go);
        }
    }

    /// <summary> /// 当前的magic数据 /// </summary> /// <param name="index"></param>
    void GetLevel(int index = -1)
    {
        // A negative index asks the model for its current level, and any other index picks that
        // level.
        if (index < 0)
            mLevel = mModel.GetMagicMirrorLevel();
        else
            mLevel = mModel.GetMagicMirrorLevel(index);

        mLevelPassState = mModel.GetLevelState(mLevel);
        mModel.GetCellsBy(mLevel);

        //-1代表还剩几次的
        if (mModel.levelPlayCount > 0 && mLevelPassState == 1)//当前在玩的关卡
            SetLevelStateHint(-1);
        else
            SetLevelStateHint(mLevelPassState);
    }

    #region 倒计时

    void InitDurationTime()
    {
        // The countdown component is added once and reused when the screen is rebuilt.
        if (mRestTime == null)
        {
            mRestTime = mTimeLab.gameObject.AddComponent<MissYarnRestTime>();
        }

        float rest = mModel.GetResidualTime();
        if (rest > 0)
        {
            // InitDurationTime itself is passed to CheckRest as a callback; when it runs again
            // with no time left, the else branch shows the activity-over panel.
            mRestTime.CheckRest(rest, (t) =>
            {
                mTimeLab.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(mModel.overDateTime);
            }, InitDurationTime, 1);
            mRestTime.enabled = true;
        }
        else
        {
            mRestTime.enabled = false;
            mTimeLab.text = Lang.get("ArmyBoss_activityEnd");
            mOverRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Pads a number to two digits, for example 5 becomes "05".
    /// </summary>
    string Str(long val) { return string.Format("{0:D2}", val); }

    #endregion 倒计时

    #region 关卡

    void UpdateLevelBtnState()
    {
        int state = 0;
        FUILabel levelLable;
        for (int i = 0; i < mLevelBtns.Length; i++)
        {
            state = mModel.CheckLevelState(i);
            // State 0 means locked: the closed sprite and the lock are shown, and the number label
            // is hidden.
            mLevelBtns[i].GetComponent<UISprite>().spriteName = state.Equals(0) ? "icon_close" : "icon_open";
            mLevelBtns[i].normalSprite = state.Equals(0) ? "icon_close" : "icon_open";
            mLevelBtns[i].transform.Find("lock").gameObject.SetActive(state == 0);
            // The effect marks the button whose index matches the current level.
            mLevelBtns[i].transform.Find("effect").gameObject.SetActive(mLevel.index == i);

            levelLable = mLevelBtns[i].transform.Find("Label").GetComponent<FUILabel>();
            levelLable.gameObject.SetActive(state > 0);
            // Level numbers start at 1 while button indices start at 0.
            levelLable.text = (i + 1).ToString();
        }
    }

    void SetLevelStateHint(int state)
    {
        switch (state)
        {
            case 0:
                mLevelLab.text = string.Empty;
                break;

            case 1:
                mLevelLab.text = Lang.get("magicMirror_playHint");
                mLevelLab.applyGradient = false;
                break;

            case 2:
                mLevelLab.applyGradient = true;
                mLevelLab.text = Lang.get("magicMirror_passOver");
                break;

            default:
                mLevelLab.text = Lang.get("magicMirror_playCount", mModel.levelPlayCount.ToString());
                mLevelLab.applyGradient = false;
                break;
        }
    }
    #endregion 关卡

    #region 转关卡动画

    void TweenChangeLevel()
    {
        float time = 1.5f;
        iTween iTw = gameObject.GetComponent<iTween>();
        // Any running tween is removed first, so a second click restarts the spin from zero.
        if (iTw) Destroy(iTw);
        mCellView.localRotation = Quaternion.Euler(Vector3.zero);
        iTween.ValueTo(gameObject, iTween.Hash(
            "time", time,
            "from", 0,
            "to", 360,
            "onupdatetarget", gameObject,
            "onupdate", "RestRotateTo",
            "onupdateparams", time,
            "easetype", iTween.EaseType.linear
            ));

        // The rebuild is scheduled 0.1 seconds after the tween time, once the 0 to 360 spin driven
        // by RestRotateTo has finished.
        SetTimeout.add(time + 0.1f, new CallBack(TweenChangeDoneCallBack), true, true);
    }

    void TweenChangeDoneCallBack()
    {
        // The Unity object check skips the rebuild if the view was destroyed before the timeout
        // fired.
        if (this)
        {
            mCellView.localRotation = Quaternion.Euler(Vector3.zero);
            if (mLevelPassState == 1 && mModel.levelPlayCount > 0) SetLevelStateHint(-1); else SetLevelStateHint(mLevelPassState);
            CreateMap();
            TryDisplayLightPos();
            CheckEndPosLight();
            SetWinTargetShow(false);
            mIsTween = false;
        }
    }

    void Check_TweenChangeDoneCallBack()
    {
        // This drops a pending rebuild, so fast level clicks lead to only one map build, for the
        // last level chosen.
        if (SetTimeout.contains(new CallBack(TweenChangeDoneCallBack)))
            SetTimeout.remove(new CallBack(TweenChangeDoneCallBack), false);
    }

    void RestRotateTo(float v) { mCellView.localRotation = Quaternion.Euler(0, v, 0); }
    #endregion 转关卡动画

    //棋盘过完
    void SetWinTargetShow(bool active)
    {
        mWinRoot.SetActive(active);
    }

    void SetRestBtnStr()
    {
        // All three parts are hidden first, and then only the one that matches the model state is
        // shown.
        mRestHint.SetActive(false);
        mStartRoot.SetActive(false);
        mRestBtn.transform.parent.gameObject.SetActive(false);

        if (mModel.IsNeedHint())
        {
            mRestBtn.transform.parent.gameObject.SetActive(true);
            // The label shows the resets left; for example, with a maximum of 3 and 1 used it
            // shows 2.
            mRestLab.text = Lang.get("Ocean_tips3", (mModel.maxRestCount - mModel.restCount).ToString());
            mRestBtn.SetBtnText(Lang.get("magicMirror_begin"));
            // The start button stores the model key and then runs this method again, which
            // switches to the reset branch.
            mRestBtn.OnClickCallback = OnClickStart;
            mStartRoot.SetActive(true);

        }
        else
        {
            if (mModel.restCount < mModel.maxRestCount)
            {
                mRestBtn.transform.parent.gameObject.SetActive(true);
                mRestLab.text = Lang.get("Ocean_tips3", (mModel.maxRestCount - mModel.restCount).ToString());
                mRestBtn.SetBtnText(Lang.get("magicMirror_restLevel"));
            }
            else
            {
                mRestHint.SetActive(true);
            }
            // Even when no resets remain the handler is set, but the button's parent is hidden.
            mRestBtn.OnClickCallback = OnClickRestAct;
        }
    }

    /// <summary> /// 设置领奖的红点显示 /// </summary>
    public void SetAwardRedPoint()
    {
        mAwardRedPoint.SetActive(mModel.CheckAwardRedPoint());
    }

    void InitRes()
    {
        Transform find = transform.Find("Content/res");
        var userTittle = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("CommonUserTittle"), find, null);
    }

    #region AsyncCombiner

    void InitAsync()
    {
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // The panel is invisible until the combiner completes, and Finish is added as its
        // completion call.
        panel.AlphaVisible = false;
        mCombiner = new AsyncCombiner();
        mBgHandle = mCombiner.CreateAsyncHandle();
        mCombiner.AddCompletionCall(Finish);
    }

    void InitSyncUiEvent()
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(() =>
            {
                panel.AlphaVisible = true;

            });
        }
        else
        {
            panel.AlphaVisible = true;
        }
    }

    void AsyncHandleTryFinish(AsyncCombiner.AsyncHandle handle)
    {
        if (handle != null)
        {
            handle.Finish();
            // This only clears the parameter and leaves the caller's handle field as it is.
            handle = null;
        }
    }
    #endregion AsyncCombiner

    #region Game

    void InitManager()
    {
        // The manager is created and bound to the grid only once; the map is rebuilt on every
        // call.
        if (mManager == null)
        {
            MagicMirrorMnager.Create(mCellGrid.gameObject);
            mManager = MagicMirrorMnager.GetInstance();
            mManager.cachePos = mCachePos;
            mManager.CreateLine(mLeftTop, mRightDown);
        }
        CreateMap();
    }

    void CreateMap()
    {
        mManager.CreateMap(mCellGrid.gameObject, mCellPre, mModel.NowCells);
        // The level's begin entry is turned into a local position by GetLocaPos.
        mStartPos.localPosition = GetLocaPos(mLevel.begin);//开始位置		-17.5 57.25
        CreateEndPos();
    }

    /// <summary> /// 创建所有的终点 /// </summary>
    void CreateEndPos()
    {
        // Markers from the previous level are removed before one marker per end entry is created
        // and registered with the manager.
        mManager.DestroyEndPos();
        GameObject go;
        MagicMirTargetPos pos;
        for (int i = 0; i < mLevel.end.Length; i++)
        {
            pos = new MagicMirTargetPos();
            go = NGUITools.AddChild(mCellView.gameObject, mEndPre);
            go.transform.localPosition = GetLocaPos(mLevel.end[i]);
            pos.Set(go);
            SetEndPosState(pos);
            mManager.endPos.Add(pos);
        }
    }

    Vector3 GetLocaPos(int[][] array)
    {
        // array[0] gives the row and column into the manager's tile map, and array[1][0] gives the
        // point type that GetPos uses.
        Vector3 v = GetLocaParentPos(mManager.maps[array[0][0], array[0][1]].transform.localPosition);
        v = GetPos(v, array[1][0]);
        return v;
    }

    Vector3 GetPos(Vector3 leftTop, int type)
    {
        // Types step right and down from the given point by 57.5, which is half of 115: 1 to 3 run
        // along the top, 4 is the right middle, 5 to 7 run along the bottom from right to left, 8
        // is the left middle and 9 is the middle. For example, type 5 adds (115, -115). Unknown
        // types return the point unchanged.
        if (type == 1) return leftTop;
        else if (type == 2)
        {
            return leftTop + new Vector3(57.5f, 0f, 0f);
        }
        else if (type == 3)
        {
            return leftTop + new Vector3(115f, 0f, 0f);
        }
        else if (type == 4)
        {
            // Middle point of the right edge.
            return leftTop + new Vector3(115f, -57.5f, 0f);
        }
        else if (type == 5)
        {
            return leftTop + new Vector3(115f, -115f, 0f);
        }
        else if (type == 6)
        {
            return leftTop + new Vector3(57.5f, -115f, 0f);
        }
        else if (type == 7)
        {
            return leftTop + new Vector3(0f, -115f, 0f);
        }
        else if (type == 8)
        {
            return leftTop + new Vector3(0f, -57.5f, 0f);
        }
        else if (type == 9)
        {
            return leftTop + new Vector3(57.5f, -57.5f, 0f);
        }
        else return leftTop;
    }

    /// <summary> /// 清除灯和线 /// </summary>
    void DestroyLights()
    {
        for (int i = 0; i < mCacheObjs.Count; i++)
        {
            Destroy(mCacheObjs[i]);
        }
        mCacheObjs.Clear();
    }

    /// <summary> /// 显示点 /// </summary>
    void CreateLightPoint()
    {
        GameObject go;
        List<Vector3> list = mManager.GetFindWorldPos();
        for (int i = 0; i < list.Count; i++)
        {
            // Light points are placed at world positions and then flattened to z 0 in the grid's
            // local space, so they lie on the board plane.
            go = NGUITools.AddChild(mCellGrid.gameObject, mLightPre);
            go.name = i.ToString();
            go.transform.position = list[i];
            Vector3 vPoint = go.transform.localPosition;
            vPoint.z = 0;
            go.transform.localPosition = vPoint;
            mCacheObjs.Add(go);
        }
    }

    /// <summary> /// 显示线 /// </summary>
    void CreateLightLine()
    {
        List<MagicMirrorMnager.LineCache> list = mManager.GetLineCaches(mStartPos);

        if (list.Count > 0)
        {
            GameObject go;
            Vector3 vEuler;
            BoxCollider collider;
            GameObject[] parents = GetLightLineParent();
            for (int i = 0; i < list.Count; i++)
            {
                go = NGUITools.AddChild(parents[i], mLinePre);
                // The sprite width is the segment length. The collider is 20 high and centred at
                // half the length, so it covers the segment from the parent's origin out along its
                // angle.
                go.GetComponent<UISprite>().width = (int)list[i].hypotenuse;
                collider = go.GetComponent<BoxCollider>();
                collider.size = new Vector2(list[i].hypotenuse, 20);
                collider.center = new Vector2(list[i].hypotenuse / 2, 0);
                vEuler = go.transform.localRotation.eulerAngles;
                vEuler.z = list[i].eulerAngles;
                go.transform.localRotation = Quaternion.Euler(vEuler);
                mCacheObjs.Add(go);
            }
        }
    }

    /// <summary> /// 设置线的父类 /// </summary> /// <returns></returns>
    GameObject[] GetLightLineParent()
    {
        int count = mManager.GetGetScreenPosCount();
        GameObject[] parents = new GameObject[count];
        // The first segment hangs on the start marker and each later one on the previous light
        // point. This only works because CreateLightPoint has just filled mCacheObjs with the
        // points.
        parents[0] = mStartPos.gameObject;
        for (int i = 0; i < mCacheObjs.Count - 1; i++)
        {
            parents[i + 1] = mCacheObjs[i];
        }
        return parents;
    }

    /// <summary> /// 让枪指向中间 /// </summary>
    void TryDisplayLightPos()
    {
        // The order matters: old objects are cleared, the path is traced, and then points are made
        // before lines.
        DestroyLights();
        Vector3 vEnd = GetLocaPos(mLevel.eulerPos);
        // The aim angle runs from the start marker toward the level's eulerPos point; the trace
        // may take up to 10000 steps.
        float angles = mManager.GetEulerAngles(mStartPos.localPosition, vEnd);
        mManager.FindPoints(mStartPos.position, angles, 10000);
        CreateLightPoint();
        CreateLightLine();
    }

    /// <summary> /// 检查当前灯是否通过 /// </summary>
    void SetEndPosState(MagicMirTargetPos pos)
    {
        pos.icon.spriteName = pos.isOk ? "icon_sun_open" : "icon_sun_close";
        pos.icon.MakePixelPerfect();
    }

    void CheckLevelPass()
    {
        CheckEndPosLight();
        // A win is only sent while the level is in play; in a passed level the lights update but
        // nothing is sent.
        if (mManager.IsPassEndPosOver() && mLevelPassState.Equals(1))
        {
            GameNetBase.getNet<MagicMirrorNet>().MagicMirrorWin(mLevel.id, () =>
            {
                // After the server confirms the win, the move count and cached cells are cleared,
                // and the view jumps to the next level.
                mModel.levelPlayCount = 0;
                mModel.ClearCells();
                SetWinTargetShow(true);
                if (mModel.IsOver()) SetRestBtnStr();
                SetAwardRedPoint();
                OnClickGoToNext();
            });

        }
    }

    void CheckEndPosLight()
    {
        for (int i = 0; i < mManager.endPos.Count; i++)
        {
            SetEndPosState(mManager.endPos[i]);
        }
    }

    /// <summary> /// 移动物体 /// </summary>
    void InitMove()
    {
        if (mMirMove == null)
        {
            mMirMove = mCellGrid.transform.parent.Find("moveTempCell").gameObject.AddComponent<MagicMirMove>();
        }
        mMirMove.InitMove(mCachePos);
    }

    void BeginMove()
    {
        mMirMove.BeginMove(GetLocaParentPos(mMapTiles.center.localPosition), new Vector3(-57.5f, 57.5f, 0));
    }

    Vector3 GetLocaParentPos(Vector3 v)
    {
        Vector3 locaPos = v;
        locaPos += mCellGrid.transform.localPosition;
        return locaPos;
    }

    void MoveEnd()
    {
        MoveOver();
        CheckMoveEndPoint();
    }

    void MoveOver()
    {
        mIsDrag = false;
        mMirMove.EndMove();
    }

    void CheckMoveEndPoint()
    {
        if (mMirMove.target != null)
        {
            // The drop only counts on a tile different from the dragged one whose cell type is 0.
            MapTiles endTiles = mMirMove.target.GetComponentInParent<MapTiles>();
            if (endTiles != null && endTiles != mMapTiles)
            {
                if (endTiles.cell.type == 0)
                {
                    if (mLevelPassState == 2)
                    {
                        //已通关则不能改变数据，所以直接显示
                        SendNetMoveCallBack(endTiles);
                        CheckLevelPass();
                    }
                    else
                    {
                        GameNetBase.getNet<MagicMirrorNet>().MagicMirrorMove(
                                mLevel.id, mMapTiles.cell.sid, endTiles.name,
                                () =>
                                {
                                    // The move counter goes up only after the server accepts the
                                    // move.
                                    MoveChangeCount();
                                    SendNetMoveCallBack(endTiles);
                                    CheckLevelPass();
                                }
                        );
                    }
                }
            }
        }
    }

    /// <summary> /// 移动次数变化 /// </summary>
    void MoveChangeCount()
    {
        mModel.levelPlayCount++;
        SetLevelStateHint(-1);
    }

    void SendNetMoveCallBack(MapTiles endTiles)
    {
        // A passed level records the change as new cell data; a level in play records it in the
        // cache cells.
        if (mLevelPassState == 2)
            mModel.ChangeNewCell(mMapTiles.cell.Clone(), endTiles.cell.Clone());
        else
            mModel.ChangeCacheCell(mMapTiles.cell.Clone(), endTiles.cell.Clone());

        // The source cell is cloned before either tile is overwritten, so the two tiles swap
        // cells.
        MirCellData cache = mMapTiles.cell.Clone();
        mMapTiles.SetStatus(endTiles.cell);
        endTiles.SetStatus(cache);
        TryDisplayLightPos();
    }
    #endregion Game

    #region 事件

    void OnClickClose(GameObject go)
    {
        SyncUiEvent view = new SyncUiEvent();
        CloseAndDispatchFullView(view);
        view.TryFinish();
    }

    void OnClickLevelMessage(int index, GameObject go)
    {
        int state = mModel.CheckLevelState(index);

        // Locked levels, with state 0 or less, ignore the click.
        if (state <= 0) return;

        mIsTween = true;
        GetLevel(index);
        Check_TweenChangeDoneCallBack();
        TweenChangeLevel();
        UpdateLevelBtnState();//关卡按钮刷新
    }

    void OnClickAward(GameObject go)
    {
        var getWidgt = GetWidgets<MagicMirGetWidget>(ViewInfo.TransfDic["get"], transform, null);
    }

    void OnClickRank(GameObject go)
    {
        GameNetBase.getNet<MagicMirrorNet>().MagicMirrorRank(() =>
        {
            var getWidgt = GetWidgets<MagicMirAwardWidget>(ViewInfo.TransfDic["rank"], transform, null);
        });
    }

    //通过关卡后自动进入下一关卡
    void OnClickGoToNext()
    {
        if (!mModel.IsOver())
        {
            // passLevelCount as a zero-based index is the first level not yet passed; after the
            // last level it stays on the final one.
            OnClickLevelMessage(mModel.passLevelCount, null);
        }
        else
        {
            OnClickLevelMessage(mModel.passLevelCount - 1, null);
        }
    }

    void OnClickRestAct(GameObject go)
    {
        if (mIsTween) return;
        // A reset needs more residual time than REST_TIME and at least one reset left.
        if (mModel.GetResidualTime() > REST_TIME)
        {
            if (mModel.maxRestCount > mModel.restCount)
            {
                //重置本次活动
                GameNetBase.getNet<MagicMirrorNet>().MagicMirrorRefresh(() =>
                {
                    // The server reply restarts the activity locally: the pass and move counts are
                    // zeroed, the cells are cleared and the view is rebuilt.
                    mModel.restCount++;
                    mModel.passLevelCount = 0;
                    mModel.levelPlayCount = 0;
                    mModel.ClearCells();
                    InitView();
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("collect_conditionTipsover"), Vector3.zero);
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("magicMirror_ten_1"), Vector3.zero);
        }
    }

    void OnClickStart(GameObject go)
    {
        mModel.SaveKey();//标记可以拖动
        SetRestBtnStr();
    }

    void OnClickHelp(GameObject go)
    {
        var widget = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["help"], transform, null);
        widget.SetData(Config.getConfig<MagicMirRuleConfig>());
    }

    void onDragStart(params object[] args)
    {
        if (mIsTween) return;
        // Near the end of the activity, drags are refused unless the level is already passed.
        if (mModel.GetResidualTime() <= REST_TIME && !(mLevelPassState == 2))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("magicMirror_ten_2"), Vector3.zero);
        }
        else
        {
            if (args.Length == 0)
            {
                return;
            }
            mIsDrag = true;
            // The first argument is the tile being dragged; end markers are cleared before the
            // move starts.
            mMapTiles = args[0] as MapTiles;
            mIsDrag = true;
            mManager.ClearEndPos();
            BeginMove();
        }
    }

    /// <summary> /// 十二点刷新 /// </summary>
    void onTwelveClockUpdate(params object[] args)
    {
        Log.l("十二点刷新");
        // Any drag in progress is stopped before the view is rebuilt.
        MoveOver();
        InitView();
    }

    void onLevelPassWarning(params object[] args)
    {
        // The move count and cached cells are cleared, the warning popup is shown, and the level
        // is rebuilt from the model.
        mModel.levelPlayCount = 0;
        mModel.ClearCells();
        var getWidgt = GetWidgets<MirWarningTipsView>(ViewInfo.TransfDic["warn"], transform, null);
        InitView();
    }
    #endregion 事件
}
