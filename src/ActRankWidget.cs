/*
 * Popup listing an activity's full ranking in a recycling scroll view, with the player's own rank,
 * name and points above the list. Init must be called with the activity and lists before Start and
 * the first Update, because both read actData and myRankData. The scroll view raises Init and
 * UpdateItem events that carry a row index, and InitItem and UpdateItem both fill the row through
 * InitOneItem. The refresh button can re-request the ranking only once ten seconds have passed
 * since the stored LastRefreshTime. A successful reply updates the shared activity model and
 * dispatches ActRankRefresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ActRankWidget : BaseViewWidgets
{
    #region 成员变量
    private Transform       MTrans;
    private Transform       temple;
    private FUIButton       refreshBtn;
    private FUIButton       closeBtn;
    private FUILabel        myName;
    private FUILabel        myRank;
    private FUILabel        myPoints;
    private UIScrollView    scroll;
    private FUIScrollView   fScroll;
    private List<ActRankData> actRankDatas;
    private ActRankData     myRankData;
    private ActivityData    actData;
    private FUILabel        desc;
    private FUILabel        refreshTime;
    #endregion

    #region 框架函数(Awake,Start,OnDestroy)
    protected override void Awake()
    {
        base.Awake();
        MTrans = transform;
        temple = Utils.FindObj<Transform>(MTrans, "Content/item");
        refreshBtn = Utils.FindObj<FUIButton>(MTrans, "Content/refreshBtn");
        closeBtn = Utils.FindObj<FUIButton>(MTrans, "Content/close");
        myRank = Utils.FindObj<FUILabel>(MTrans, "Content/root/my/rankNum");
        myName = Utils.FindObj<FUILabel>(MTrans, "Content/root/my/name");
        myPoints = Utils.FindObj<FUILabel>(MTrans, "Content/root/my/points");
        scroll = Utils.FindObj<UIScrollView>(MTrans, "Content/root/scroll");
        fScroll = Utils.FindObj<FUIScrollView>(MTrans, "Content/root/scroll");
        desc = Utils.FindObj<FUILabel>(MTrans, "Content/desc");
        refreshTime = Utils.FindObj<FUILabel>(MTrans, "Content/refresh");

        // Paired with RemoveEvent in OnDestroy, so the scroll view keeps no handlers of a
        // destroyed widget.
        fScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        fScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    protected override void Start()
    {
        base.Start();
        InitMyRankInfo();
        refreshBtn.OnClickCallback = RefreshRank;
        closeBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        desc.setText(actData.desc);
    }

    protected override void Update()
    {
        base.Update();
        // Checked every frame: the button is live only once ten seconds have passed since
        // LastRefreshTime. Otherwise it is drawn black, its click callback is cleared and the
        // label shows the wait; a refresh 4 seconds ago gives leftTime 6.
        if (STime.getNowDateTime(0) >= (actData.obj as ActRankDataInfo).LastRefreshTime.AddSeconds(10))
        {
            refreshBtn.GetComponent<UISprite>().color = Color.white;
            refreshBtn.defaultColor = Color.white;
            refreshBtn.hover = Color.white;
            refreshBtn.pressed = Color.white;
            refreshBtn.OnClickCallback = RefreshRank;
            refreshTime.setText(string.Empty);
        }
        else
        {
            refreshBtn.GetComponent<UISprite>().color = Color.black;
            refreshBtn.defaultColor = Color.black;
            refreshBtn.hover = Color.black;
            refreshBtn.pressed = Color.black;
            refreshBtn.OnClickCallback = null;
            long nowTime = STime.getNowUnixTime();
            long refreshTimeUnix = STime.DateTimeToStamp((actData.obj as ActRankDataInfo).LastRefreshTime);
            long leftTime = refreshTimeUnix + 10 - nowTime;
            refreshTime.setText(Utils.SecondFormat(leftTime, "h:m:s"));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        fScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        fScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }
    #endregion

    #region 公有函数
    public void Init(ActivityData act, List<ActRankData> rankDatas, ActRankData mRankData)
    {
        actData = act;
        actRankDatas = rankDatas;
        myRankData = mRankData;
        // Asks the scroll view for one row per entry; it then raises the Init and UpdateItem
        // events handled below.
        fScroll.reLoad(actRankDatas.Count);
    }
    #endregion

    #region 私有函数
    private void RefreshRank(GameObject go)
    {
        // Clears the existing rows before the request. They are rebuilt by reLoad only if the
        // reply is an ErlArray.
        fScroll.cleanAll();
        GameNetBase.getNet<ActRankNet>().GetRank(actData.id, (msg) =>
        {
            ErlType cc = msg.getValue("msg");

            if (cc is ErlArray)
            {
                actData = GameNetBase.getNet<ActRankNet>().ReadRankInfo(cc as ErlArray, actData);
                (actData.obj as ActRankDataInfo).LastRefreshTime = STime.getNowDateTime(0);
                ActivityModel.inst.activityHash[actData.id] = actData;
                actRankDatas = (actData.obj as ActRankDataInfo).ActRankDatas;
                myRankData = (actData.obj as ActRankDataInfo).MyRankData;
                // Lets ActRankView update its own rank line from the model entry stored just
                // above.
                GlobalEvent.dispatch(eEventName.ActRankRefresh);
                InitMyRankInfo();
                fScroll.reLoad(actRankDatas.Count);
            }
        });
    }

    private void InitMyRankInfo()
    {
        // 10000000 is shown as the localized not-ranked text; any other rank prints as a number.
        myRank.setText(myRankData.rank.Equals(10000000)? Lang.get("noAddRank"): myRankData.rank.ToString());
        myName.setText(myRankData.name);
        myPoints.setText(myRankData.points.ToString());
    }

    private void InitItem(params object[] args)
    {
        var row = (int)args[0];
        // A row index beyond the list is logged and ignored.
        if (row >= actRankDatas.Count)
        {
            Log.error("item错误");
            return;
        }
        ActRankData data = actRankDatas[row];
      var obj = NGUITools.AddChild(fScroll.gameObject, temple.gameObject);
        obj.SetActive(true);
        InitOneItem(obj, data);
        // Records the new row so the scroll view can later pass it back to UpdateItem for reuse.
        fScroll.nodeList[row] = obj;
    }

    private void UpdateItem(params object[] args)
    {
        var row = (int)args[0];
        if (row >= actRankDatas.Count)
        {
            Log.error("item错误");
            return;
        }

        ActRankData data = actRankDatas[row];
        // args[1] is a row object already created by InitItem, now reused for a different index.
        GameObject go = (GameObject)args[1];
        InitOneItem(go, data);
    }

    private void InitOneItem(GameObject go, ActRankData data)
    {
        UISprite rankIcon = Utils.FindObj<UISprite>(go.transform, "rank");
        FUILabel rankNum = Utils.FindObj<FUILabel>(go.transform, "rankNum");
        FUILabel name = Utils.FindObj<FUILabel>(go.transform, "name");
        FUILabel point = Utils.FindObj<FUILabel>(go.transform, "points");

        // Cleared first because rows are reused; otherwise a top-three row would keep the number
        // of its previous entry.
        rankNum.setText(string.Empty);
        // Ranks above 3 show the number. Any rank of 3 or less, including 0, uses the sprite
        // "actRank_" plus the rank, so rank 2 uses "actRank_2".
        if (data.rank > 3)
        {
            rankIcon.gameObject.SetActive(false);
            rankNum.setText(data.rank.ToString());
        }
        else
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.spriteName = "actRank_" + data.rank;
        }
        name.setText(data.name);
        point.setText(data.points.ToString());
    }
    #endregion
}
