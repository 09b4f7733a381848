/// <summary>
/// Shows the group-stage match records for one of four day tabs, and lets the player replay a match
/// or open a team's hero lineup. Awake caches child widgets by path. Start wires the tabs and the
/// scroll view's item events, then opens the first tab. Each tab click goes through DayClickShow,
/// which either reuses the day's records already held by TeamServerWarModel or requests them once
/// through TeamServerWarNet, then rebuilds the scroll list. The scroll view calls back for each
/// row, and InitOneItem and InitOneTeam fill a new or recycled row. mDayIndex holds the selected
/// day and is sent with every replay and lineup request.
/// </summary>
public class TeamServerWarGroupRecordView : BaseViewWidgets
{
    //组队擂台赛--分组赛查看视频界面
    private int mDayIndex = 0;

    private UnityEngine.Transform mContent;
    private FUILabel mTittle;
    private FUILabel mBattlefieldDesc;
    private FUILabel mBattlefield;
    private FUILabel mPointDesc;
    private FUILabel mPoint;
    private FUIButton mDay1Btn;
    private FUIButton mDay2Btn;
    private FUIButton mDay3Btn;
    private FUIButton mDay4Btn;

    private UnityEngine.GameObject mItem;
    private FUIScrollView mScroll;
    private FUIButton mCloseBtn;

    /// <summary>
    /// Tab button currently drawn as selected; it stays null until the first tab is opened.
    /// </summary>
    private UnityEngine.GameObject mLastSelect;

    private TeamServerWarModel mModel;
    /// <summary>
    /// Rows of the selected day. The scroll callbacks index into this list, so it must be replaced
    /// before each reLoad.
    /// </summary>
    private System.Collections.Generic.List<TeamServerWarGroupRecordData> mCurRecord;

    /// <summary>
    /// Keys are day values whose records are already in the model. The byte value is never read, so
    /// the dictionary works as a set.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, byte> mHadGetData = new System.Collections.Generic.Dictionary<int, byte>();

    protected override void Awake()
    {
        base.Awake();
        
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mBattlefieldDesc = mContent.Find("battlefieldDesc").GetComponent<FUILabel>();
        mBattlefield = mContent.Find("battlefieldDesc/battlefield").GetComponent<FUILabel>();
        mPointDesc = mContent.Find("pointDesc").GetComponent<FUILabel>();
        mPoint = mContent.Find("pointDesc/point").GetComponent<FUILabel>();

        mDay1Btn = mContent.Find("tab/day_1").GetComponent<FUIButton>();
        mDay2Btn = mContent.Find("tab/day_2").GetComponent<FUIButton>();
        mDay3Btn = mContent.Find("tab/day_3").GetComponent<FUIButton>();
        mDay4Btn = mContent.Find("tab/day_4").GetComponent<FUIButton>();

        mItem = mContent.Find("item").gameObject;
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();

        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

        mModel = TeamServerWarModel.Inst;
    }

    protected override void Start()
    {
        base.Start();
        BaseView.LockUI(this + " -> Start", false); // the opener's lock, held until this list is laid out

        mDay1Btn.OnClickCallback = OnDay1Click;
        mDay2Btn.OnClickCallback = OnDay2Click;
        mDay3Btn.OnClickCallback = OnDay3Click;
        mDay4Btn.OnClickCallback = OnDay4Click;

        mCloseBtn.OnClickCallback = OnCloseClick;

        // Init is raised for an index that has no row object yet, and UpdateItem hands an existing
        // object to be refilled for an index; both read from mCurRecord.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem, false, false);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem, false, false);

        InitData();
    }

    private void InitData()
    {
        // Day 3 is the first tab's day and is marked fetched without a request, so opening the
        // view shows whatever records the model already holds for it, or an empty list.
        mHadGetData.Add(3, 0);

        InitStatic();
        // Selects the first tab through the same path as a user click, which also sets mLastSelect
        // and mDayIndex.
        OnDay1Click(mDay1Btn.gameObject);
    }

    private void InitStatic()
    {
        mTittle.setText(Lang.get("GuildFight_Chat_Btn0"));
        mBattlefieldDesc.setText(Lang.get("TeamServerWar_BattlefieldDesc"));
        // The text key is built from the player's level, e.g. MyLevel 2 gives
        // TeamServerWar_Battlefield2.
        mBattlefield.setText(Lang.get("TeamServerWar_Battlefield" + mModel.MyLevel));
        mPointDesc.setText(Lang.get("ArenaMore_tips25"));
        mPoint.setText(mModel.MyTodayPoint.ToString());
    }

    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];

        TeamServerWarGroupRecordData data = mCurRecord[index];

        UnityEngine.GameObject obj = InitOneItem(data, null);

        // Registers the newly created row with the scroll view under its index.
        mScroll.nodeList[index] = obj;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        UnityEngine.GameObject obj = (UnityEngine.GameObject)args[1];

        TeamServerWarGroupRecordData data = mCurRecord[index];

        InitOneItem(data, obj);
    }

    private UnityEngine.GameObject InitOneItem(TeamServerWarGroupRecordData data, UnityEngine.GameObject obj)
    {
        // Only the Init path passes null; a recycled row keeps its object and is refilled in
        // place.
        if (obj == null)
            obj = mScroll.gameObject.AddChild(mItem);

        obj.SetActive(true);

        UnityEngine.Transform left = obj.transform.Find("left");
        InitOneTeam(data.TeamLeft, left, data);

        UnityEngine.Transform right = obj.transform.Find("right");
        InitOneTeam(data.TeamRight, right, data);

        FUILabel vsLabel = obj.transform.Find("VSBG/VSNumberLabel").GetComponent<FUILabel>();
        // Shows the two teams' win counts as left:right, e.g. 2 and 1 give 2:1.
        vsLabel.text = data.TeamLeft.WinCount + ":" + data.TeamRight.WinCount;

        FUIButton btn = obj.transform.Find("recordBtn").GetComponent<FUIButton>();
        // The handler is assigned, not added, so a recycled row drops the handler of the record it
        // showed before. The lambda captures data but reads mDayIndex when clicked.
        btn.OnClickCallback = (UnityEngine.GameObject go) =>
        {
            // A record made with a different battle version can't be replayed, so a tip is shown
            // and nothing is sent.
            if (!BattleSystem.BattleSystemConfig.GetBattleVersion().Equals(data.BattleVersion))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                return;
            }

            //战斗自定义数据
            TeamFightLoadingModel.inst.CurrentBattleInfo = mModel.GetRecordRole(data);
            TeamFightLoadingModel.inst.CurrentBattleInfo.FightType = Def.eLoadTeamFightType.TeamServerWarGroupFight;
            // The replay result takes the left team's IsWin value.
            TeamFightLoadingModel.inst.CurrentBattleInfo.OverData = new GameOverData() 
            { 
                Result = data.TeamLeft.IsWin
            };

            // Battle info is filled before the request, so it is ready when the reply builds the
            // battle log event.
            GameNetBase.getNet<TeamServerWarNet>().PlayRecord(data.RecordUid, mDayIndex, new CallBack<ErlKVMessage>(
                (ErlKVMessage msg) =>
                {
                    SyncUiEvent syncUi = new SyncUiEvent(new object[] 
                    {
                        new BattleLogInfo()
                        {
                            logId = data.RecordUid,
                            type = Def.eSceneType.TeamServerWarGroup,
                            logMsg = msg,
                            otherDatas = new object[]{data}
                        } 
                    });
                    // The completion call is registered before BattleBackShow is dispatched and
                    // TryFinish comes last, so the close event goes through the combiner after
                    // BattleBackShow's handlers have run.
                    syncUi.Combiner.AddCompletionCall(() =>
                    {
                        GlobalEvent.dispatch(eEventName.TeamServerWarClose);
                    });

                    GlobalEvent.dispatch(eEventName.BattleBackShow, syncUi);
                    syncUi.TryFinish();

                }));
        };

        return obj;
    }

    private void InitOneTeam(TeamServerWarTeamData data, UnityEngine.Transform tran, TeamServerWarGroupRecordData groupdata)
    {
        // Any IsWin other than 1 shows the fail flag.
        tran.Find("result").GetComponent<UISprite>().spriteName = data.IsWin == 1 ? "win_flag" : "fail_flag" ;
        tran.Find("teamName").GetComponent<FUILabel>().setText(data.TeamName);
        tran.Find("server").GetComponent<FUILabel>().setText(data.ServerName);
        
        UnityEngine.GameObject headItem = tran.Find("headItem").gameObject;

        UIGrid grid = tran.Find("grid").GetComponent<UIGrid>();

        // Grid children are reused across refills. With 3 existing heads and 2 players, heads 0
        // and 1 are refilled, index ends at 2 and head 2 is hidden. With 5 players, two heads are
        // cloned from headItem.
        int count = grid.transform.childCount;
        int index = 0;

        for (int i = 0; i < data.TeamPlayer.Count; i++)
        {
            UnityEngine.Transform tmptran = null;
            if (i < count)
                tmptran = grid.transform.GetChild(i);
            else
                tmptran = grid.gameObject.AddChild(headItem).transform;

            tmptran.gameObject.SetActive(true);

            ///////////////////////////////////////////
            //小队成员信息
            tmptran.Find("name").GetComponent<FUILabel>().setText(data.TeamPlayer[i].Name);
            tmptran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.TeamPlayer[i].Icon));

            index = i + 1;
        }

        // index is one past the last filled head, or 0 for an empty team, so every leftover head
        // is hidden.
        for (int i = index; i < count; i++)
            grid.transform.GetChild(i).gameObject.SetActive(false);

        FUIButton btn = tran.GetComponent<FUIButton>();
        // Clicking a team side requests that team's final heroes for the current day and record,
        // then opens the lineup view under mContent with the same team data.
        btn.OnClickCallback = (UnityEngine.GameObject go) =>
        {
            GameNetBase.getNet<TeamServerWarNet>().GetFinalHeros(mDayIndex, data, groupdata.RecordUid.ToInt(), new CallBack(() =>
            {
                GetWidgets<TeamServerWarFinalTeamView>("TeamServerWarView/FinalFight/TeamServerWarFinalTeamView", (TeamServerWarFinalTeamView v) =>
                {
                    v.SetData(data);
                }, mContent, false);
            }));
        };

        // Re-lays the grid after heads were activated, added or hidden.
        grid.Reposition();
    }

    /// <summary>
    /// Returns true when go is already the selected tab so the caller skips reloading. Otherwise it
    /// swaps go to its selected background, restores the previous tab and returns false.
    /// </summary>
    private bool TabStateChange(UnityEngine.GameObject go)
    {
        //如果已经就是此状态，则不做操作
        if (mLastSelect != null && mLastSelect == go)
        {
            return true;
        }

        //修改自身状态到按下
        go.transform.Find("normalBg").gameObject.SetActive(false);
        go.transform.Find("selectBg").gameObject.SetActive(true);

        //修改上个状态到弹起
        if (mLastSelect != null)
        {
            mLastSelect.transform.Find("normalBg").gameObject.SetActive(true);
            mLastSelect.transform.Find("selectBg").gameObject.SetActive(false);
        }

        //重新赋值上个状态
        mLastSelect = go;

        return false;
    }

    /// <summary>
    /// mDayIndex is set before any request, so a late reply can tell whether its day is still
    /// selected.
    /// </summary>
    private void DayClickShow(int day, UnityEngine.GameObject go)
    {
        if (TabStateChange(go))
            return;

        mDayIndex = day;

        // A fetched day with no GroupRecord entry gets an empty list, so reLoad(0) clears the list
        // instead of failing.
        if (mHadGetData.ContainsKey(day))
        {

            if (!mModel.GroupRecord.ContainsKey(day))
                mCurRecord = new System.Collections.Generic.List<TeamServerWarGroupRecordData>();
            else
                mCurRecord = mModel.GroupRecord[day];

            //刷新列表
            mScroll.cleanAll();
            mScroll.reLoad(mCurRecord.Count);
        }
        else
        {
            // The day is not fetched yet, so its log is requested and GroupRecord is read again in
            // the callback.
            GameNetBase.getNet<TeamServerWarNet>().GetLog(day, new CallBack(()=>
                {
                    // If the player switched days while waiting, the list is left alone. For
                    // example, clicking day 4 and then day 5 before day 4's reply keeps day 5's
                    // list.
                    if (mDayIndex == day)
                    {
                        if (!mModel.GroupRecord.ContainsKey(day))
                            mCurRecord = new System.Collections.Generic.List<TeamServerWarGroupRecordData>();
                        else
                            mCurRecord = mModel.GroupRecord[day];

                        //刷新列表
                        mScroll.cleanAll();
                        mScroll.reLoad(mCurRecord.Count);
                    }

                    // The day is marked as fetched only after the reply arrives. A second request for
                    // the same day may be sent before that, so the key is set rather than added.
                    mHadGetData[day] = 0;
                }));
        }
    }

    /// <summary>
    /// The four tab buttons map to day values 3, 4, 5 and 6. These values key GroupRecord and are
    /// sent with requests.
    /// </summary>
    private void OnDay1Click(UnityEngine.GameObject go)
    {
        DayClickShow(3, go);
    }

    private void OnDay2Click(UnityEngine.GameObject go)
    {
        DayClickShow(4, go);
    }

    private void OnDay3Click(UnityEngine.GameObject go)
    {
        DayClickShow(5, go);
    }

    private void OnDay4Click(UnityEngine.GameObject go)
    {
        DayClickShow(6, go);
    }

    private void OnCloseClick(UnityEngine.GameObject go)
    {
        Close();
    }
}
