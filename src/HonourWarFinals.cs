/*
 * Draws the honour war finals bracket and its support and replay buttons. Start chooses the large
 * paged root or the small root for the last two rounds, then ResetPageUI builds head cells and
 * fills them from newFinalsData1, 8 records per page and 2 per group. Each cell carries its player
 * in a HonourWarDataHang, and the click handlers read those back or rebuild record indices from
 * the page number and the numeric names of parent transforms. Paging slides root1 and a lazily
 * made copy past each other with iTween and blocks input until the move ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hangs a player record on a head cell so click handlers can find which player the cell shows.
/// </summary>
public class HonourWarDataHang : MonoBehaviour
{
    public HonourWarRivalInfo data;
}


public class HonourWarFinals : BaseViewWidgets
{

    Transform mTran;
    Transform mHeadPre;
    /// <summary>
    /// Cells indexed as [group][match][side]. Each group holds two matches of two players, found
    /// under the page root at the path "group/match/side".
    /// </summary>
    Transform[][][] head16;

    Transform mRoot1;
    Transform mRoot2;
    FUILabel mSupportCount;
    Transform mWinnerRoot;
    GameObject mTitle;

    FUIButton mBtnLeft;
    FUIButton mBtnRight;

    FUILabel mTimeLab;

    /// <summary>
    /// Number of pages in the large view. Start sets it to 4 for the 64-to-32 and 32-to-16 stages
    /// and to 1 for every other stage.
    /// </summary>
    int maxPage = 4;
    int currPage = 1;
    float moveTime = 0.5f;
    /// <summary>
    /// Slide targets: left off-screen, centre, right off-screen.
    /// </summary>
    int pagePosX1 = -1316;
    int pagePosX2 = -36;
    int pagePosX3 = 1244;


    /// <summary>
    /// Second copy of root1, made on the first page turn, so one page can slide out while the other
    /// slides in.
    /// </summary>
    Transform mRoo1Clone;

    bool isSmallView;

    /// <summary>
    /// True while the copy, rather than root1, is the page in the centre.
    /// </summary>
    bool isShowClone;

    bool isPageMoveing;

    Transform currPageTran;

    List<HonourWarRecordInfo> dataRes;

    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        mHeadPre = mTran.Find("head");
        mBtnLeft = find<FUIButton>(mTran, "title/left");
        mBtnRight = find<FUIButton>(mTran, "title/right");
        mTitle = find<Transform>(mTran, "title").gameObject;
        mRoot1 = mTran.Find("root1");
        mRoot2 = mTran.Find("root2");
        mWinnerRoot = mTran.Find("root2/winner");
        mRoot1.gameObject.SetActive(false);
        mRoot2.gameObject.SetActive(false);
        mSupportCount = find<FUILabel>("support/lab");
        mTimeLab = find<FUILabel>("time");

    }

    /// <summary>
    /// With no root, redraws the page last shown; the support view's close callback relies on this.
    /// </summary>
    public void ResetPageUI(Transform _root = null)
    {

        if (_root != null)
            currPageTran = _root;

        var tran = currPageTran;
        if (tran == null)
            return;

        // Inner arrays are rebuilt on each call, so head16 always points at the cells of the page
        // now shown.
        for (int i = 0; i < head16.Length; i++)
        {
            head16[i] = new Transform[2][];
            for (int j = 0; j < 2; j++)
            {
                head16[i][j] = new Transform[2];
                for (int k = 0; k < 2; k++)
                {
                    var game = tran.Find(i + "/" + j + "/" + k).gameObject;
                    var headTran = game.transform.Find("head");
                    // A head is made only once per cell, so labels are moved down just once;
                    // redrawing a page does not shift them again.
                    if (headTran == null)
                    {
                        headTran = NGUITools.AddChild(game, mHeadPre.gameObject).transform;
                        headTran.name = "head";
                        
                        if(j == 1 || isSmallView)
                        {
                            DoLabPosDown(headTran);
                        }
                    }
                    head16[i][j][k] = headTran;
                    headTran.gameObject.SetActive(true);
                }
            }
        }


        // In these stages the match-level look button is shown at all times; in the others,
        // support is shown until beginTime passes.
        var isFinalsOther =  HonourWarModel.inst.currentStage == HonourWarStage.Finals32To16
            || HonourWarModel.inst.currentStage == HonourWarStage.Finals8To4
            || HonourWarModel.inst.currentStage == HonourWarStage.Finals2To1;

        //只是比赛时间已过
        bool isFinalsTime = false;
        if (!isFinalsOther && HonourWarModel.inst.beginTime < STime.getNowUnixTime())
            isFinalsTime = true;
        bool isBtnClick = isFinalsOther ? true : STime.getNowUnixTime() > HonourWarModel.inst.beginTime;


        // Each group uses two records, so one page of four groups starts 8 records further on:
        // page 2 starts at 8.
        var basePage = (currPage - 1) * 8;


        dataRes = HonourWarModel.inst.newFinalsData1;

        bool isTimeOutLab = HonourWarModel.inst.isSupportTimeOut();

        //遍历
        for (int i = 0; i < head16.Length; i++)
        {


            var isAleadyBet = false;
            int downWiner = 0;

            // The group node sits three parents above a head; every "line" sprite in the group is
            // reset to white before this redraw greys some.
            var spriteAr = head16[i][0][0].parent.parent.parent.GetComponentsInChildren<UISprite>();
            for (int n = 0; n < spriteAr.Length; n++)
            {
                if (spriteAr[n].gameObject.name.StartsWith("line"))
                    spriteAr[n].color = Color.white;
            }


            for (int j = 0; j < 2; j++)
            {
                var down1 = false;
                var down2 = false;

                var timeOutDown = false;

                var beTaked = false;

                for (int k = 0; k < 2; k++)
                {
                    var cellTran = head16[i][j][k];
                    var script = GameUtils.GetScript<HonourWarDataHang>(cellTran);

                    // The record pointer moves forward once per match, so side 0 and side 1 read
                    // player1 and player2 of the same record.
                    script.data = k == 0 ? dataRes[basePage].player1 : dataRes[basePage].player2;
                    //是否是轮空

                    if (script.data.uid.Equals("0"))
                    {
                        // A uid of "0" marks a bye.
                        timeOutDown = true;
                    }
                    else
                    {
                        // Set once either player of this match appears in the player's current
                        // support record; isAleadyBet keeps the result across both matches of the
                        // group.
                        if (!beTaked)
                            beTaked = HonourWarModel.inst.currSupportRecord.ContainsKey(script.data.uid);

                        if (!isAleadyBet)
                            isAleadyBet = beTaked;
                    }
                    // Counts decided winners across the group's two matches; the group support
                    // button needs two of them.
                    if (script.data.state == 1)
                        downWiner++;
                    DoSetHead(cellTran, script.data);


                    if (script.data == null || script.data.state == 0)
                    {
                        //如果有一个没有数据或者状态输了设置一个就行了
                        if (k == 0)
                            down1 = true;
                        else if (k == 1)
                            down2 = true;
                    }
                }
                basePage++;

                spriteAr = null;

                // If both sides lost or have no data, the match node's sprites named exactly
                // "line" are greyed as well.
                if (down1 & down2)
                {
                    //两边都没有数据线置灰
                    spriteAr = head16[i][j][0].parent.parent.GetComponentsInChildren<UISprite>();
                    for (int n = 0; n < spriteAr.Length; n++)
                    {
                        if (spriteAr[n].name.Equals("line"))
                            spriteAr[n].color = Color.gray;
                    }
                }

                spriteAr = null;
                // Only the first losing side's own lines are greyed: side 0 takes precedence when
                // both lost.
                if (down1)
                    spriteAr = head16[i][j][0].parent.GetComponentsInChildren<UISprite>();
                else if (down2)
                    spriteAr = head16[i][j][1].parent.GetComponentsInChildren<UISprite>();


                if (spriteAr != null)
                {
                    for (int n = 0; n < spriteAr.Length; n++)
                    {
                        if (spriteAr[n].name.StartsWith("line"))
                        {
                            spriteAr[n].color = Color.gray;
                        }
                    }
                }




                var lookGo = head16[i][j][0].parent.parent.Find("look").gameObject;
                var supGo = head16[i][j][0].parent.parent.Find("support").gameObject;
                lookGo.SetActive(isBtnClick);
                supGo.SetActive(!isBtnClick);

                FUIButton supButton = null;


                // A bye disables the look button, while a bye or a closed support window shows the
                // support button as state 2.
                if (timeOutDown | isTimeOutLab)
                {
                    if (lookGo.activeInHierarchy && timeOutDown)
                        lookGo.GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Disabled, true);

                    if (supGo.activeInHierarchy)
                    {

                        supButton = supGo.GetComponent<FUIButton>();
                        var sp = supButton.GetComponent<UISprite>();
                        supButton.normalSprite = sp.spriteName = "support2";
                    }
                }
                else
                {

                    if (lookGo.activeInHierarchy)
                        lookGo.GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Normal, false);

                    if (supGo.activeInHierarchy)
                    {
                        supButton = supGo.GetComponent<FUIButton>();
                        var sp = supButton.GetComponent<UISprite>();
                        supButton.normalSprite = sp.spriteName = "support1";//1 可支持 2已结束 3 已支持
                    }
                }

                // Having already supported this match overrides the sprite to state 3, even when
                // the support button is hidden.
                if (beTaked)
                {
                    var pbut = supGo.GetComponent<FUIButton>();
                    var sp = supGo.GetComponent<UISprite>();
                    pbut.normalSprite = sp.spriteName = "support3";
                }


                else if (isTimeOutLab)
                {
                    var pbut = supGo.GetComponent<FUIButton>();
                    var sp = supGo.GetComponent<UISprite>();
                    pbut.normalSprite = sp.spriteName = "support2";
                }

            }
            var supBtn = head16[i][0][0].parent.parent.parent.Find("support").gameObject;
            var lookBtn = head16[i][0][0].parent.parent.parent.Find("look").gameObject;
            var recordData = HonourWarModel.inst.newFinalsData2;
            //8 以下用2 号线
            if (recordData == null || recordData.Count == 0)
            {
                supBtn.SetActive(isBtnClick);
                lookBtn.SetActive(false);
                if (isBtnClick)
                {
                    var bt = supBtn.GetComponent<FUIButton>();
                    var sp = supBtn.GetComponent<UISprite>();
                    if (isAleadyBet)
                    {
                        bt.normalSprite = sp.spriteName = "support3";
                    }
                    else if (downWiner < 2 || (isTimeOutLab && !isFinalsTime))
                    {
                        bt.normalSprite = sp.spriteName = "support2";
                    }
                    else
                    {
                        bt.normalSprite = sp.spriteName = "support1";//1 可支持 2已结束 3 已支持
                    }
                }


            }
            else
            {
                //4 以上用1
                var rd = recordData[(currPage - 1) * 4 + ClassStaticEx.ToInt(lookBtn.transform.parent.name)];
                supBtn.SetActive(false);
                lookBtn.SetActive(true);


                if (rd.player1.uid.Equals("0") || rd.player2.uid.Equals("0"))
                    lookBtn.GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Disabled, false);
                else
                    lookBtn.GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Normal, false);

            }
        }






        // Click handlers are bound again each time, which also covers the cloned page's buttons.
        var btns = tran.GetComponentsInChildren<FUIButton>();
        for (int i = 0; i < btns.Length; i++)
        {
            if (btns[i].name.Equals("support"))
                btns[i].OnClickCallback = OnClickSupport;
            else if (btns[i].name.Equals("look"))
                btns[i].OnClickCallback = OnClickLook;
        }


        // In the final, the player with state 1 in the single next-round record is shown as
        // winner.
        if (HonourWarModel.inst.currentStage == HonourWarStage.Finals2To1)
        {

            if (HonourWarModel.inst.newFinalsData2 != null && HonourWarModel.inst.newFinalsData2.Count > 0)
            {
                if (HonourWarModel.inst.newFinalsData2[0].player1.state == 1)
                    SetWinner(HonourWarModel.inst.newFinalsData2[0].player1);
                else if (HonourWarModel.inst.newFinalsData2[0].player2.state == 1)
                    SetWinner(HonourWarModel.inst.newFinalsData2[0].player2);
            }



        }



    }

    protected override void Start()
    {
        base.Start();

        var stage = HonourWarModel.inst.currentStage;

        isSmallView = stage == HonourWarStage.Finals4To2 || stage == HonourWarStage.Finals2To1;

        var tran = isSmallView ? mRoot2 : mRoot1;
        tran.gameObject.SetActive(true);



        // One group for the small view, four for the large one; ResetPageUI fills the inner
        // arrays.
        head16 = new Transform[isSmallView ? 1 : 4][][];


        ResetPageUI(tran);

        // Set before SetTitle, which shows the page arrows only when maxPage is above 1.
        maxPage = stage == HonourWarStage.Finals64To32 || stage == HonourWarStage.Finals32To16 ? 4 : 1;
        DoSetSupportCount();

        SetTitle();
        mBtnLeft.OnClickCallback = OnClickLeft;
        mBtnRight.OnClickCallback = OnClickRight;

        var m = HonourWarModel.inst;

        // If the support window has not opened yet, a refresh event is sent one second after now
        // reaches beginTime minus supportTimeLime.
        if (m.beginTime - STime.getNowUnixTime() > m.HonourWarConfig.supportTimeLime)
        {
            DelayRun((m.beginTime - STime.getNowUnixTime() - m.HonourWarConfig.supportTimeLime) + 1f, () =>
            {
                GlobalEvent.dispatch(eEventName.HonourWarNextDayRefresh);
            });
        }



    }

    private void SetTitle()
    {
        var stage = HonourWarModel.inst.currentStage;
        var current = 0;
        // Stages without a branch keep 0; the final has none, but its title is replaced below.
        if (stage == HonourWarStage.Finals64To32)
            current = 32;
        else if (stage == HonourWarStage.Finals32To16)
            current = 16;
        else if (stage == HonourWarStage.Finals16To8)
            current = 8;
        else if (stage == HonourWarStage.Finals8To4)
            current = 4;
        else if (stage == HonourWarStage.Finals4To2)
            current = 2;
        var str = Lang.get("HonourWar_finalTitle0", current.ToString());

        if (stage == HonourWarStage.Finals64To32 || stage == HonourWarStage.Finals32To16)
        {
            // In the two largest stages each page is one group, and its label comes from the page
            // number.
            str += Lang.get("HonourWar_finalTitle1", HonourWarModel.inst.GetGroupByNum(currPage));
        }
        else if (stage == HonourWarStage.Finals2To1)
            str = Lang.get("HonourWar_finalTitle2");
        else if (stage == HonourWarStage.Finals4To2)
            str = Lang.get("HonourWar_finalTitle3");
        mTitle.GetComponent<FUILabel>().setText(str);


        mBtnLeft.gameObject.SetActive(maxPage > 1);
        mBtnRight.gameObject.SetActive(maxPage > 1);


        var date = STime.ConvertLongDateTime(HonourWarModel.inst.beginTime);

        if (stage == HonourWarStage.Finals2To1)
            mTimeLab.setText(date.ToString(Lang.get("HonourWar_finalTime1")) + Lang.get("HonourWar_finalTitle2"));
        else if (stage == HonourWarStage.Finals4To2)
            mTimeLab.setText(date.ToString(Lang.get("HonourWar_finalTime1")) + Lang.get("HonourWar_finalTitle3"));
        else
            mTimeLab.setText(date.ToString(Lang.get("HonourWar_finalTime1")) + Lang.get("HonourWar_finalTitle4", current.ToString()));
    }


    private void SetWinner(HonourWarRivalInfo _data)
    {
        // Reuses a head already under the winner root; otherwise a new one is cloned from the
        // template.
        var script = mWinnerRoot.GetComponentInChildren<HonourWarDataHang>();
        GameObject headObj = null;
        if (script != null)
            headObj = script.gameObject;
        else
        {
            headObj = NGUITools.AddChild(mWinnerRoot.gameObject, mHeadPre.gameObject);
        }
        headObj.SetActive(true);
        GameUtils.GetScript<HonourWarDataHang>(headObj.transform).data = _data;
        mWinnerRoot.Find("bg").gameObject.SetActive(false);

        DoSetHead(headObj.transform, _data);

        DoLabPosDown(headObj.transform);
    }

    private void DoSetHead(Transform _tran, HonourWarRivalInfo _data)
    {
        // A null record or a bye shows an empty cell with the "null" placeholder and no icon.
        if (_data != null && !_data.uid.Equals("0"))
        {

            find<FUILabel>(_tran, "name").setText(_data.name);
            find<FUILabel>(_tran, "server").setText(_data.Server);
            find<Transform>(_tran, "null").gameObject.SetActive(false);
            find<FUITexture>(_tran, "icon").load(_data.icon, null);

        }
        else
        {
            //没有设置为空
            find<FUILabel>(_tran, "name").setText(string.Empty);
            find<FUILabel>(_tran, "server").setText(string.Empty);
            find<Transform>(_tran, "null").gameObject.SetActive(true);
            find<FUITexture>(_tran, "icon").mainTexture = null;
        }
    }

    private void DoSetSupportCount()
    {
        mSupportCount.setText(Lang.get("HonourWar_supportCount") + HonourWarModel.inst.SupportCount);
    }

    private void DoLabPosDown(Transform _tran)
    {
        var name = _tran.Find("name");
        // Moves the name and server labels 139 units down.
        name.localPosition = name.localPosition - new Vector3(0, 139, 0);
        var server = _tran.Find("server");
        server.localPosition = server.localPosition - new Vector3(0, 139, 0);
    }

    void OnClickLeft(GameObject o)
    {
        if (isPageMoveing || isSmallView)
            return;
        // Wraps to the last page: from page 1 it goes to maxPage.
        currPage--;
        if (currPage < 1)
            currPage = maxPage;

        if (mRoo1Clone == null)
            mRoo1Clone = NGUITools.AddChild(mRoot1.parent.gameObject, mRoot1.gameObject).transform;
        Transform oldT;
        Transform newT = null;

        oldT = isShowClone ? mRoo1Clone : mRoot1;
        newT = isShowClone ? mRoot1 : mRoo1Clone;


        // The incoming page starts off-screen on the left and slides to the centre while the
        // outgoing page slides off to the right.
        newT.localPosition = new Vector3(-1316, -18, 0);
        iTween.MoveTo(newT.gameObject, iTween.Hash(
            "islocal", true, "x",
            pagePosX2, "time", moveTime));
        iTween.MoveTo(oldT.gameObject, iTween.Hash(
            "islocal", true, "x",
            pagePosX3, "time", moveTime));

        isShowClone = !isShowClone;

        SetTitle();
        // Rebuilds head16 from the page that is coming in, so later clicks index the right cells.
        ResetPageUI(newT);
        DoLockChangPage();

    }

    void OnClickRight(GameObject o)
    {
        if (isPageMoveing || isSmallView)
            return;
        currPage++;
        if (currPage > maxPage)
            currPage = 1;

        if (mRoo1Clone == null)
            mRoo1Clone = NGUITools.AddChild(mRoot1.parent.gameObject, mRoot1.gameObject).transform;
        Transform oldT;
        Transform newT = null;

        oldT = isShowClone ? mRoo1Clone : mRoot1;
        newT = isShowClone ? mRoot1 : mRoo1Clone;


        // Mirror of OnClickLeft: the new page enters from the right and the old one leaves to the
        // left.
        newT.localPosition = new Vector3(1244, -18, 0);
        iTween.MoveTo(newT.gameObject, iTween.Hash(
            "islocal", true, "x",
            pagePosX2, "time", moveTime));
        iTween.MoveTo(oldT.gameObject, iTween.Hash(
            "islocal", true, "x",
            pagePosX1, "time", moveTime));

        isShowClone = !isShowClone;

        SetTitle();
        ResetPageUI(newT);
        DoLockChangPage();
    }

    void DoLockChangPage()
    {
        isPageMoveing = true;
        // Page turns are ignored until 0.1 s after the slide ends.
        DelayRun(moveTime + 0.1f, () => isPageMoveing = false);
    }


    void OnClickSupport(GameObject o)
    {
        //轮空或者两个人都没有
        var all = o.transform.parent.GetComponentsInChildren<HonourWarDataHang>();

        HonourWarRivalInfo player1 = null;
        HonourWarRivalInfo player2 = null;

        if (all.Length == 2)
        {
            HonourWarRecordInfo winInfo = null;


            // Record index is page start plus group times 2 plus match: page 2, group 3, match 1
            // gives 8 + 6 + 1 = 15.
            var index = (currPage - 1) * 8 + ClassStaticEx.ToInt(o.transform.parent.parent.name) * 2 + ClassStaticEx.ToInt(o.transform.parent.name);
            winInfo = HonourWarModel.inst.newFinalsData1[index];

            player1 = winInfo.player1;
            player2 = winInfo.player2;

        }
        else if (all.Length == 4)
        {
            // At group level the two players are the first two cells with state 1, the winners of
            // the group's two matches.
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].data.state == 1)
                {
                    if (player1 == null)
                        player1 = all[i].data;
                    else if (player2 == null)
                        player2 = all[i].data;
                }
            }

        }

        if (player1 != null && player2 != null && !player1.uid.Equals("0") && !player2.uid.Equals("0"))
        {
            //是否支持超时
            if (HonourWarModel.inst.isSupportTimeOut())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_supportTimeOut"));
                return;
            }

            // If either player is already supported, the bet history is fetched and the support
            // record view opens instead of the support view.
            if (HonourWarModel.inst.currSupportRecord.ContainsKey(player1.uid) || HonourWarModel.inst.currSupportRecord.ContainsKey(player2.uid))
            {
                GameNetBase.getNet<HonourWarNet>().OnGetBetInfo(o1 =>
                {
                    // The UI stays locked until the record widget is delivered, when the lock is
                    // released.
                    LockUI("HonourWarFinals -> OnClickSupport", true, "", 1);
                    GetWidgets<HonourWarSupportRecordView>("HonourWarView/SupportView/HonourWarSupportRecordView", (view) =>
                    {
                        LockUI("HonourWarFinals -> GetWidgets<HonourWarSupportRecordView>", false, "", 0);

                    }, transform.parent, false);
                });
            }
            else GameNetBase.getNet<HonourWarNet>().OnGetRate(player1.uid, player2.uid, b =>
            {
                // After supporting, the count and the current page are redrawn so the button shows
                // as already supported.
                var call = new CallBack<HonourWarSupportView>((view) =>
                {

                    view.SetData(player1, player2, () =>
                    {
                        DoSetSupportCount();
                        ResetPageUI();
                    });
                });
                GetWidgets<HonourWarSupportView>("HonourWarView/SupportView/HonourWarSupportView", call, transform.parent, false);
            });
        }
    }

    void OnClickLook(GameObject o)
    {
        //轮空或者两个人都没有
        var all = o.transform.parent.GetComponentsInChildren<HonourWarDataHang>();

        HonourWarRecordInfo data = null;

        var stage = HonourWarModel.inst.currentStage;

        if (all.Length == 2)
        {

            if (all[0].data.uid.Equals("0") || all[1].data.uid.Equals("0"))
            {
                Log.l("轮空");
                return;
            }
            var index = (currPage - 1) * 8 + ClassStaticEx.ToInt(o.transform.parent.parent.name) * 2 + ClassStaticEx.ToInt(o.transform.parent.name);
            data = HonourWarModel.inst.newFinalsData1[index];

            // A match button in these stages shows the previous round's result, so the record view
            // gets the earlier stage.
            if (stage == HonourWarStage.Finals32To16)
                stage = HonourWarStage.Finals64To32;
            else if (stage == HonourWarStage.Finals8To4)
                stage = HonourWarStage.Finals16To8;
            else if (stage == HonourWarStage.Finals2To1)
                stage = HonourWarStage.Finals4To2;
        }
        else if (all.Length == 4)
        {
            // Group buttons use the next-round list, 4 records per page: page 1, group 2 gives
            // index 2.
            var index = (currPage - 1) * 4 + ClassStaticEx.ToInt(o.transform.parent.name);
            data = HonourWarModel.inst.newFinalsData2[index];
        }

        if (data == null)
            return;

        Log.l("战报id：" + data.id);
        var call = new CallBack<HonourWarPlayerRecordView>((view) =>
        {
            view.SetData(data, (int)stage);
        });
        GetWidgets<HonourWarPlayerRecordView>("HonourWarView/HonourWarPlayerRecordView", call, transform.parent, false);
    }

    /// <summary>
    /// Opens the rival widget under the parent of this view.
    /// </summary>
    void OnHeadClick(GameObject o)
    {
        Log.l("啦啦啦");
        var info = o.GetComponent<HonourWarDataHang>().data;
        var call = new CallBack<HonourWarFinalsRival>((view) =>
        {
        });
        GetWidgets<HonourWarFinalsRival>("HonourWarView/Finals/HonourWarFinalsRival", call, mTran.parent, false);
    }
}
