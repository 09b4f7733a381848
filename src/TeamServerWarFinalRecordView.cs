/*
 * Shows the replay list for the final stage, where three day tabs and up to two match tabs pick a
 * state number whose records are laid out in a recycled scroll list. A day click always goes
 * through the first match tab, which turns day d (0-based) into state d*2+7, and the second tab
 * adds one to that. Once a state's GetLog response arrives, the state is marked in
 * mHadGetMatchData, so later visits read the model's FinalRecord without another request. Each row
 * can start a replay of its record or open a team's hero view.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;


public class TeamServerWarFinalRecordView : BaseViewWidgets
{
    private Transform mContent;

    private FUILabel mTittle;
    private FUIButton mDay1Btn;
    private FUIButton mDay2Btn;
    private FUIButton mDay3Btn;
    private FUIButton mMatch1Btn;
    private FUIButton mMatch2Btn;
    private FUILabel mMatch1Normal;
    private FUILabel mMatch1Select;
    private FUILabel mMatch2Normal;
    private FUILabel mMatch2Select;
    private GameObject mItem;
    private FUIScrollView mScroll;
    private FUIButton mCloseBtn;

    /// <summary>
    /// The tab currently shown as selected in each tab row, handed by ref to TabStateChange so it
    /// can swap the normal and selected backgrounds.
    /// </summary>
    private GameObject mLastSelect;
    private GameObject mLastSelectMatch;

    private int mCurDay = 0;
    /// <summary>
    /// -1 means no match tab is chosen yet, so the next OnMatch1Click is not skipped by its guard.
    /// </summary>
    private int mCurMatch = -1;

    /// <summary>
    /// Keyed by state number; only the keys are read, and a key means that state's log has already
    /// been fetched.
    /// </summary>
    private Dictionary<int, byte> mHadGetMatchData = new Dictionary<int, byte>();

    private TeamServerWarModel mModel;
    private int mCurState = 0;
    /// <summary>
    /// The list that scroll indexes point into; it is replaced on every DayClickShow.
    /// </summary>
    private List<TeamServerWarGroupRecordData> mCurRecord;

    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");

        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mDay1Btn = mContent.Find("tab/day_1").GetComponent<FUIButton>();
        mDay2Btn = mContent.Find("tab/day_2").GetComponent<FUIButton>();
        mDay3Btn = mContent.Find("tab/day_3").GetComponent<FUIButton>();
        mMatch1Btn = mContent.Find("topTab/top1").GetComponent<FUIButton>();
        mMatch2Btn = mContent.Find("topTab/top2").GetComponent<FUIButton>();
        mMatch1Normal = mMatch1Btn.transform.Find("normalBg/label").GetComponent<FUILabel>();
        mMatch1Select = mMatch1Btn.transform.Find("selectBg/label").GetComponent<FUILabel>();
        mMatch2Normal = mMatch2Btn.transform.Find("normalBg/label").GetComponent<FUILabel>();
        mMatch2Select = mMatch2Btn.transform.Find("selectBg/label").GetComponent<FUILabel>();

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
        mMatch1Btn.OnClickCallback = OnMatch1Click;
        mMatch2Btn.OnClickCallback = OnMatch2Click;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        InitData();
    }

    private void InitData()
    {
        // State 7 is pre-marked, so day 1's first match reads FinalRecord[7] straight from the
        // model with no GetLog request, and shows an empty list if the model has no entry for it.
        mHadGetMatchData.Add(7, 0);
  
        InitStatic();

        // Opening selects day 1, which also selects match 1 and fills the list.
        OnDay1Click(mDay1Btn.gameObject);
    }

    private void InitStatic()
    {
        mTittle.setText(Lang.get("GuildFight_Chat_Btn0"));
    }
     
    /// <summary>
    /// The scroll asks for a new node at this index; it is built from the template and stored in
    /// nodeList at the same index.
    /// </summary>
    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        var data = mCurRecord[index];
        GameObject obj = InitOneItem(data, null);
        mScroll.nodeList[index] = obj;
    }

    /// <summary>
    /// A node that already exists is refilled with the record now at this index.
    /// </summary>
    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject obj = (GameObject)args[1];
         
        var data = mCurRecord[index];
        InitOneItem(data, obj);
    }

    /// <summary>
    /// With a null obj, a clone of mItem is made under the scroll; SetActive(true) is needed
    /// because a clone keeps the template's active state.
    /// </summary>
    private GameObject InitOneItem(TeamServerWarGroupRecordData data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);


        Transform leftTran = obj.transform.Find("left");
        InitOneTeam(data.TeamLeft, leftTran, data);

        Transform rightTran = obj.transform.Find("right");
        InitOneTeam(data.TeamRight, rightTran, data);

        FUILabel matchNum = obj.transform.Find("VSBG/VSNumberLabel").GetComponent<FUILabel>();
        // Shows the two win counts as a score, e.g. left 2 and right 1 gives "2:1".
        matchNum.text = data.TeamLeft.WinCount + ":" + data.TeamRight.WinCount;

        var recordBtn = obj.transform.Find("recordBtn").GetComponent<FUIButton>();
        // The callback is assigned, not added, so a reused node always replays the record it
        // currently shows.
        recordBtn.OnClickCallback = (go) =>
        {
            // A replay whose battle version differs from the client's is refused with a tip before
            // any request is sent.
            if (!BattleSystem.BattleSystemConfig.GetBattleVersion().Equals(data.BattleVersion))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                return;
            }
            // The loading model's battle info is filled before the request, so it is ready when
            // the replay scene starts from the response.
            TeamFightLoadingModel.inst.CurrentBattleInfo = mModel.GetRecordRole(data);
            TeamFightLoadingModel.inst.CurrentBattleInfo.FightType = Def.eLoadTeamFightType.TeamServerWarGroupFight;
            TeamFightLoadingModel.inst.CurrentBattleInfo.OverData = new GameOverData() { Result = data.TeamLeft.IsWin };
            // mCurState is read at click time, and the rows are rebuilt on every state change, so
            // it matches the shown records.
            GameNetBase.getNet<TeamServerWarNet>().PlayRecord(data.RecordUid, mCurState, (msg) =>
            {
                SyncUiEvent e = new SyncUiEvent(new BattleLogInfo()
                {
                    logId = data.RecordUid,
                    type = Def.eSceneType.TeamServerWarFinal,
                    logMsg = msg,
                    otherDatas = new object[1] { data }
                });
                // The completion call is registered before the event is dispatched and finished,
                // so closing this view runs once the replay flow completes.
                e.Combiner.AddCompletionCall(()=> {
                    GlobalEvent.dispatch(eEventName.TeamServerWarClose);
                });

                GlobalEvent.dispatch(eEventName.BattleBackShow, e);
                e.TryFinish();
            });
        };
        return obj;
    }

    /// <summary>
    /// Fills one side of a row and reuses head nodes already in the grid: with 5 existing heads and
    /// 3 players, heads 0 to 2 are filled and 3 to 4 are hidden, while 6 players would add one
    /// clone of headItem.
    /// </summary>
    private void InitOneTeam(TeamServerWarTeamData data, Transform tran, TeamServerWarGroupRecordData groupdata)
    {
        // Only IsWin == 1 shows the win flag; every other value shows the fail flag.
        tran.Find("result").GetComponent<UISprite>().spriteName = data.IsWin == 1 ? "win_flag" : "fail_flag";
        tran.Find("teamName").GetComponent<FUILabel>().setText(data.TeamName);
        tran.Find("server").GetComponent<FUILabel>().setText(data.ServerName);
        GameObject headObj = tran.Find("headItem").gameObject;
        UIGrid headGrid = tran.Find("grid").GetComponent<UIGrid>();

        int needCount = data.TeamPlayer.Count;
        int surplusCount = headGrid.transform.childCount;
        int showEd = 0;
        for (int i = 0; i < needCount; i++)
        {
            Transform teamtran;
            if (i < surplusCount)
                teamtran = headGrid.transform.GetChild(i);
            else
                teamtran = NGUITools.AddChild(headGrid.gameObject, headObj).transform;
            teamtran.gameObject.SetActive(true);

            teamtran.Find("name").GetComponent<FUILabel>().setText(data.TeamPlayer[i].Name);
            teamtran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.TeamPlayer[i].Icon));
            showEd = i + 1;
        }
        for (int i = showEd; i < surplusCount; i++)
            headGrid.transform.GetChild(i).gameObject.SetActive(false);

        var btn = tran.GetComponent<FUIButton>();
        btn.OnClickCallback = (go) =>
        {
            // The team's heroes are requested with the record uid as an int, and the detail view
            // opens under mContent only after the response arrives.
            GameNetBase.getNet<TeamServerWarNet>().GetFinalHeros(mCurState, data, groupdata.RecordUid.ToInt(), () =>
            {
                GetWidgets<TeamServerWarFinalTeamView>("TeamServerWarView/FinalFight/TeamServerWarFinalTeamView", (v) =>
                {
                    v.SetData(data);
                }, mContent, false);
            });
        };
        headGrid.Reposition();
    }

    /// <summary>
    /// Returns true, and changes nothing, when go is already the selected tab; otherwise it swaps
    /// the backgrounds from the old tab to go and stores go as the selection.
    /// </summary>
    private bool TabStateChange(GameObject go, ref GameObject lastSelect)
    {
        if (lastSelect != null && lastSelect == go)
            return true;

        if (lastSelect != null)
        {
            lastSelect.transform.Find("normalBg").gameObject.SetActive(true);
            lastSelect.transform.Find("selectBg").gameObject.SetActive(false);
        }

        go.transform.Find("normalBg").gameObject.SetActive(false);
        go.transform.Find("selectBg").gameObject.SetActive(true);
        lastSelect = go;
        return false;
    }

    /// <summary>
    /// The records shown are chosen by mCurState; a state with no entry in FinalRecord gives an
    /// empty list, so reLoad gets 0 rather than failing on a missing key.
    /// </summary>
    private void DayClickShow(int day)
    {
        mScroll.cleanAll();

        if (!mModel.FinalRecord.ContainsKey(mCurState))
            mCurRecord = new List<TeamServerWarGroupRecordData>();
        else
            mCurRecord = mModel.FinalRecord[mCurState];

        mScroll.reLoad(mCurRecord.Count);
    }

    private void OnDay1Click(GameObject go)
    {
        // Clicking the day that is already selected does nothing.
        if (TabStateChange(go, ref mLastSelect))
            return;
        mCurDay = 0;
        // Clearing mCurMatch lets the following OnMatch1Click pass its guard even when match 1 was
        // already selected on the previous day.
        mCurMatch = -1;
        // The state is recomputed to the same value by OnMatch1Click.
        mCurState = 7;

        SetMatchLabel(mCurDay);
        OnMatch1Click(mMatch1Btn.gameObject);
    }

    private void OnDay2Click(GameObject go)
    {
        if (TabStateChange(go, ref mLastSelect))
            return;
        mCurDay = 1;
        mCurMatch = -1;
        mCurState = 9;

        SetMatchLabel(mCurDay);
        OnMatch1Click(mMatch1Btn.gameObject);
    }

    private void OnDay3Click(GameObject go)
    {
        if (TabStateChange(go, ref mLastSelect))
            return;
        mCurDay = 2;
        mCurMatch = -1;
        mCurState = 11;

        SetMatchLabel(mCurDay);
        OnMatch1Click(mMatch1Btn.gameObject);
    }

    private void OnMatch1Click(GameObject go)
    {
        // The return value of TabStateChange is not used here; mCurMatch alone decides whether the
        // click is a repeat.
        if (mCurMatch == 0)
            return;
        mCurMatch = 0;
        TabStateChange(go, ref mLastSelectMatch);

        // For example, day 2 (mCurDay 1) gives 1*2+7 = 9, and day 3 gives 11.
        mCurState = (mCurDay * 2) + 7;
        if (!mHadGetMatchData.ContainsKey(mCurState))
        {
            // The state is copied so the callback caches and compares the state that was
            // requested, not whatever mCurState is when the response arrives.
            int reqState = mCurState;
            GameNetBase.getNet<TeamServerWarNet>().GetLog(reqState, () =>
            {
                // This callback uses the state captured at the time of the request for the cached
                // key. The list is only shown if the user is still on that state when the
                // response arrives.
                mHadGetMatchData[reqState] = 0;
                if (reqState == mCurState)
                    DayClickShow(mCurDay);
            });
        }
        else
        {
            DayClickShow(mCurDay);
        }
    }

    private void OnMatch2Click(GameObject go)
    {
        if (mCurMatch == 1)
            return;

        mCurMatch = 1;
        TabStateChange(go, ref mLastSelectMatch);
        // Relies on mCurState already holding the first match's state, because every day click
        // goes through OnMatch1Click first; for example, 9 becomes 10. The mCurMatch guard stops
        // repeated clicks from incrementing it again.
        mCurState++;

        if (!mHadGetMatchData.ContainsKey(mCurState))
        {
            // Same capture-and-compare pattern as OnMatch1Click.
            int reqState = mCurState;
            GameNetBase.getNet<TeamServerWarNet>().GetLog(reqState, () =>
            {
                mHadGetMatchData[reqState] = 0;
                if (reqState == mCurState)
                    DayClickShow(mCurDay + 1);
            });
        }
        else
        {
            DayClickShow(mCurDay + 1);
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Label keys follow day*2+1 and day*2+2: day 0 gives FinalFight1 and FinalFight2, day 1 gives
    /// 3 and 4, and day 2 gives only 5, with the second match tab hidden.
    /// </summary>
    private void SetMatchLabel(int day)
    {
        if (day == 2)
        {
            day *= 2;
            day++;
            mMatch1Normal.setText(Lang.get("TeamServerWar_FinalFight" + day));
            mMatch1Select.setText(Lang.get("TeamServerWar_FinalFight" + day));
            mMatch2Btn.gameObject.SetActive(false);
        }
        else {
            day *= 2;
            day++;
            mMatch1Normal.setText(Lang.get("TeamServerWar_FinalFight" + day));
            mMatch1Select.setText(Lang.get("TeamServerWar_FinalFight" + day));
            day++;
            mMatch2Normal.setText(Lang.get("TeamServerWar_FinalFight" + day));
            mMatch2Select.setText(Lang.get("TeamServerWar_FinalFight" + day));
            mMatch2Btn.gameObject.SetActive(true);
        }
    }
}
