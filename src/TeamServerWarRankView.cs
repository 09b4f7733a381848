/// <summary>
/// Shows the group-stage team ranking for three level tabs, with the player's battlefield, today's
/// points and today's rank above the list. Start wires the scroll events and tabs, then opens level
/// 1, whose ranking is treated as already held in TeamServerWarModel. LevelClickShow uses a level's
/// cached GroupRank list or requests it once through TeamServerWarNet, then rebuilds the scroll
/// list. InitOneItem fills each new or recycled row with team data, member heads and, for the top
/// three, a medal.
/// </summary>
public class TeamServerWarRankView : BaseViewWidgets
{
    //组队擂台赛--分组赛排行界面
    private UnityEngine.Transform mContent;
    private FUILabel mTittle;
    private FUIButton mLevelBtn1;
    private FUIButton mLevelBtn2;
    private FUIButton mLevelBtn3;
    private FUIScrollView mScroll;
    private FUILabel mBattlefieldDesc;
    private FUILabel mBattlefield;
    private FUILabel mRankDesc;
    private FUILabel mRank;
    private UnityEngine.GameObject mItem;
    private UnityEngine.GameObject mHeadItem;
    private FUIButton mCloseBtn;
    FUILabel UI_MyScore;
    /// <summary>
    /// Tab button currently drawn as selected. A late rank reply compares against it to decide
    /// whether to redraw.
    /// </summary>
    private UnityEngine.GameObject mLastSelect;

    private TeamServerWarModel mModel;

    /// <summary>
    /// Rank rows of the selected level; both scroll callbacks index into it.
    /// </summary>
    private System.Collections.Generic.List<TeamServerWarGroupRankData> mCurData;

    /// <summary>
    /// Levels whose rank list has been fetched. The byte value is never read.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, byte> mHadGetData = new System.Collections.Generic.Dictionary<int, byte>();

    protected override void Awake()
    {
        base.Awake();
        
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mBattlefieldDesc = mContent.Find("battlefieldDesc").GetComponent<FUILabel>();
        mBattlefield = mContent.Find("battlefieldDesc/battlefield").GetComponent<FUILabel>();
        mRankDesc = mContent.Find("rankDesc").GetComponent<FUILabel>();
        mRank = mContent.Find("rankDesc/rank").GetComponent<FUILabel>();

        mLevelBtn1 = mContent.Find("tab/levelBtn1").GetComponent<FUIButton>();
        mLevelBtn2 = mContent.Find("tab/levelBtn2").GetComponent<FUIButton>();
        mLevelBtn3 = mContent.Find("tab/levelBtn3").GetComponent<FUIButton>();

        mItem = mContent.Find("item").gameObject;
        mHeadItem = mContent.Find("headItem").gameObject;
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();

        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

        UI_MyScore = find<FUILabel>("Content/MyScore");

        mModel = TeamServerWarModel.Inst;
    }

    protected override void Start()
    {
        base.Start();
        BaseView.LockUI(this + " -> Start", false); // the opener's lock, held until this list is laid out

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem, false, false);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem, false, false);

        mLevelBtn1.OnClickCallback = OnLevelBtn1Click;
        mLevelBtn2.OnClickCallback = OnLevelBtn2Click;
        mLevelBtn3.OnClickCallback = OnLevelBtn3Click;

        mCloseBtn.OnClickCallback = OnCloseClick;

        InitData();
    }

    private void InitData()
    {
        // Level 1 counts as fetched from the start, so the first tab reads GroupRank[1] directly
        // with no request.
        mHadGetData.Add(1, 0);

        InitStatic();
        OnLevelBtn1Click(mLevelBtn1.gameObject);
    }

    private void InitStatic()
    {
        mTittle.setText(Lang.get("ArenaMore_tips21"));
        mBattlefieldDesc.setText(Lang.get("TeamServerWar_BattlefieldDesc"));
        mBattlefield.setText(Lang.get("TeamServerWar_Battlefield" + mModel.MyLevel));
        mRankDesc.setText(Lang.get("Ocean_rankAwardTips2"));

        // MyTodayPoint is passed as the format argument of the points text.
        UI_MyScore.text = Lang.get("KikiPrank_myPoints", mModel.MyTodayPoint);

        // A GroupTodayRank of 0 shows the not-ranked text instead of a number.
        if (mModel.GroupTodayRank == 0)
            mRank.setText(Lang.get("Question_notOnRank"));
        else
            mRank.setText(mModel.GroupTodayRank.ToString());
    }

    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];

        TeamServerWarGroupRankData data = mCurData[index];

        UnityEngine.GameObject obj = InitOneItem(data, null);

        // Registers the newly created row with the scroll view under its index.
        mScroll.nodeList[index] = obj;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        UnityEngine.GameObject obj = (UnityEngine.GameObject)args[1];

        TeamServerWarGroupRankData data = mCurData[index];

        InitOneItem(data, obj);
    }

    private UnityEngine.GameObject InitOneItem(TeamServerWarGroupRankData data, UnityEngine.GameObject obj)
    {
        // Null comes only from the Init path; recycled rows are refilled in place.
        if (obj == null)
            obj = mScroll.gameObject.AddChild(mItem);

        obj.SetActive(true);

        UnityEngine.Transform tran = obj.transform;

        tran.Find("teamName").GetComponent<FUILabel>().setText(data.Team.TeamName);
        tran.Find("server").GetComponent<FUILabel>().setText(data.Team.ServerName);
        tran.Find("fight").GetComponent<FUILabel>().setText(Lang.get("RisesStageView_tips4"));
        tran.Find("fight/val").GetComponent<FUILabel>().setText(data.Team.FightValue.ToString());
        tran.Find("rank").GetComponent<FUILabel>().setText(data.Rank.ToString());
        UISprite medal = tran.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.Rank);
        tran.Find("pointDesc/val").GetComponent<FUILabel>().setText(data.Point.ToString());

        UIGrid grid = tran.Find("grid").GetComponent<UIGrid>();

        tran.Find("SmallDesc").GetComponent<FUILabel>().setText(Lang.get("TeamServerWar_RankSmallDesc"));
        tran.Find("SmallDesc/val").GetComponent<FUILabel>().setText(data.SmallPoint.ToString());

        int count = grid.transform.childCount;
        int index = 0;

        // Head slots are reused. Existing grid children are refilled, missing ones are cloned from
        // mHeadItem, and extras are hidden below. For example, 4 children and 3 players leave
        // child 3 hidden.
        for (int i = 0; i < data.Team.TeamPlayer.Count; i++)
        {
            UnityEngine.Transform tmptran = null;
            if(i < count)
                tmptran = grid.transform.GetChild(i);
            else
                tmptran = grid.gameObject.AddChild(mHeadItem).transform;

            tmptran.gameObject.SetActive(true);

            ///////////////////////////////////////////
            //小队成员信息
            tmptran.Find("name").GetComponent<FUILabel>().setText(data.Team.TeamPlayer[i].Name);
            tmptran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.Team.TeamPlayer[i].Icon));

            index = i + 1;
        }

        // index is one past the last filled head, or 0 for an empty team, so every leftover head
        // is hidden.
        for (int i = index; i < count; i++)
            grid.transform.GetChild(i).gameObject.SetActive(false);

        grid.Reposition();

        return obj;
    }

    /// <summary>
    /// Ranks 1 to 3 get gold, silver and bronze sprites resized by SetMedalSprite. Any other rank,
    /// including 0, hides the medal.
    /// </summary>
    private void SetMedal(UISprite medal, int rank)
    {
        medal.gameObject.SetActive(true);

        if(rank == 1)
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);
        }
        else if (rank == 2)
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        }
        else if (rank == 3)
        {
            medal.spriteName = "medal_bronze";
            SetMedalSprite(medal);
        }
        else
            medal.gameObject.SetActive(false);
    }

    /// <summary>
    /// 将图片适应
    /// </summary>
    private void SetMedalSprite(UISprite medal)
    {
        // MakePixelPerfect first gives the sprite its native size, so the ratio below is the
        // sprite's own aspect.
        medal.MakePixelPerfect();
        int height = 75;
        // Dividing by 1f makes the division floating-point. For example, native 60x50 gives
        // 60/50*75 = 90, while integer division would give 1*75 = 75. The cast to int then
        // truncates.
        float width = (medal.width / 1f) / medal.height * height;
        medal.height = height;
        medal.width = (int)width;
    }

    /// <summary>
    /// Returns true when go is already the selected tab so the caller skips reloading. Otherwise it
    /// swaps the backgrounds of go and the previous tab, records go and returns false.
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

    private void LevelClickShow(int level, UnityEngine.GameObject go)
    {
        if (TabStateChange(go))
            return;

        // A level marked fetched needs a GroupRank entry, because the indexer throws when the key
        // is missing.
        if (mHadGetData.ContainsKey(level))
        {
            mCurData = mModel.GroupRank[level];

            //刷新列表
            mScroll.cleanAll();
            mScroll.reLoad(mCurData.Count);
        }
        else
        {
            GameNetBase.getNet<TeamServerWarNet>().GetRank(level, new CallBack(() => 
            {
                // The level is marked fetched as soon as the reply arrives, even if another tab is
                // now selected. Returning to the level later then reads the model with no new
                // request.
                mHadGetData[level] = 0;

                // Tab objects are compared, not level numbers. If another tab was clicked while
                // waiting, this reply does not redraw the list.
                if (mLastSelect != go)
                    return;

                mCurData = mModel.GroupRank[level];

                //刷新列表
                mScroll.cleanAll();
                mScroll.reLoad(mCurData.Count);
            }));
        }
    }

    private void OnCloseClick(UnityEngine.GameObject go)
    {
        Close();
    }

    /// <summary>
    /// The three tab buttons map to levels 1, 2 and 3, which are the keys of GroupRank and the
    /// argument of GetRank.
    /// </summary>
    private void OnLevelBtn1Click(UnityEngine.GameObject go)
    {
        LevelClickShow(1, go);
    }

    private void OnLevelBtn2Click(UnityEngine.GameObject go)
    {
        LevelClickShow(2, go);
    }

    private void OnLevelBtn3Click(UnityEngine.GameObject go)
    {
        LevelClickShow(3, go);
    }
}
