/*
 * Lists the vote themes that are open now, one VoteThemeItemWidget per theme in a grid, with
 * left/right paging buttons and the event's end time. Start subscribes to
 * AnniversaryMoodsKingThemeRefresh, which rebuilds the grid through InitView. Each theme item
 * dispatches that event when its own countdown ends, so the list is rebuilt and that theme is
 * dropped once it falls out of its date range. A separate countdown on the model's endTime closes
 * the whole view when the event ends.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MoodsVoteTypeWidget : BaseViewWidgets
{
    public const string path = "AnniversaryMoodsKing/MoodsVoteTypeWidget";
    public AnniversaryMoodsKingModel model;
    public UIScrollView mThemeScrollView;
    public UIGrid mThemeGrid;

    public FUIButton mLeftBtn;
    public FUIButton mRightBtn;


    private MissYarnRestTime mOver;
    public FUILabel LeftTime;

    protected override void Awake()
    {
        base.Awake();
        model = AnniversaryMoodsKingModel.inst;
        mThemeScrollView = find<UIScrollView>("Scroll");
        mThemeGrid = find<UIGrid>("Scroll/Container");
        mLeftBtn = find<FUIButton>("Left");
        mRightBtn = find<FUIButton>("Right");
    }

    protected override void Start()
    {
        base.Start();
        AddEventListenerTarget(GlobalEvent.inst,eEventName.AnniversaryMoodsKingThemeRefresh, OnReceiveRefreshTheme);
        SetSurplusTime();
    }

    void OnReceiveRefreshTheme(object[] args) {
        InitView();
    }
    
    public void InitView()
    {
        // Old items are destroyed immediately so the grid is empty before the new widgets are
        // added under it.
        var childList = mThemeGrid.GetChildList();
        for (int i = 0; i < childList.Count; i++)
        {
            DestroyImmediate(childList[i].gameObject);
        }
        List<MoodsThemeInfo> themeList = model.themeInfos.Values.ToList();
        int count = 0; 
        for (int i = 0; i < themeList.Count; i++)
        {
            if (GameUtils.IsInDate(themeList[i].startTime, themeList[i].endTime))
            {
                count++;
                // Copies the loop index, because every callback would otherwise capture the same
                // shared loop variable i.
                int tempI = i;
                GetWidgets<VoteThemeItemWidget>("AnniversaryMoodsKing/VoteThemeItemWidget", (widget) =>
                {
                    MoodsThemeInfo info = themeList[tempI];
                    widget.transform.name = info.id;
                    widget.InitView(info);
                    mThemeGrid.repositionNow = true;
                }, mThemeGrid.transform);                
            }
        }
        // With a single open theme the grid is moved back to the origin.
        if (count == 1)
        {
            mThemeGrid.transform.localPosition = Vector3.zero;
        }
        AdjustBtn(count);
    }

    /// <summary>
    /// The paging buttons appear only with more than two open themes, since two fit on one page.
    /// Their callbacks are reassigned on every rebuild.
    /// </summary>
    public void AdjustBtn(int count)
    {
        mLeftBtn.OnClickCallback = (go) =>
        {
            MoveFuc(true);
        };
        mRightBtn.OnClickCallback = (go) =>
        {
            MoveFuc(false);
        };
        mLeftBtn.gameObject.SetActive(count > 2);
        mRightBtn.gameObject.SetActive(count > 2);

    }

    public void MoveFuc(bool leftOrRight)
    {
        // Each page step is 560 units and two themes are visible. The limit counts only the themes
        // open now. For example, 5 open themes give a right limit of 1680.
        float rightMostPosX = (model.themeInfos.Values.Count(t => GameUtils.IsInDate(t.startTime, t.endTime)) - 2) * 560;
        float leftMostPosX = 0;

        var curPos = mThemeScrollView.transform.localPosition;

        if (leftOrRight)
        {
            float nextPosX;
            // Clamps at the right limit: from 1400 with a 1680 limit, 1960 is cut to 1680.
            if (curPos.x + 560 > rightMostPosX)
                nextPosX = rightMostPosX;
            else
                nextPosX = curPos.x + 560;
            // SpringPanel animates the scroll view to the target at strength 10 instead of jumping
            // there.
            SpringPanel.Begin(mThemeScrollView.gameObject, new Vector3(nextPosX, curPos.y, curPos.z), 10);
        }
        else
        {
            float nextPosX;
            // Going the other way, the move stops at 0 when the next position would be below 0.
            if (curPos.x - 560 < leftMostPosX)
                nextPosX = leftMostPosX;
            else
                nextPosX = curPos.x - 560;
            SpringPanel.Begin(mThemeScrollView.gameObject, new Vector3(nextPosX, curPos.y, curPos.z), 10);
        }
    }

    private void SetSurplusTime()
    {
        if (LeftTime == null)
        {
            LeftTime = find<FUILabel>("TimeLeft");
        }
        // Uses the whole event's end time, not a single theme's.
        double relTime = (model.endTime - STime.getNowDateTime(0)).TotalSeconds;
        if (relTime <= 0)
        {
            CloseShow();
            return;
        }
        if (mOver == null)
            mOver = LeftTime.gameObject.AddComponent<MissYarnRestTime>();
        mOver.CheckRest(relTime, SurplusTimeCallBack, CloseShow);
    }

    private void CloseShow()
    {
        (ParentView as AnniversaryMoodsKingView).CloseAndDispatchFullView();
    }

    private void SurplusTimeCallBack(long time)
    {
        // The tick value is ignored, and the label shows the fixed event end as "yyyy-MM-dd
        // HH:mm".
        LeftTime.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(model.endTime, "yyyy-MM-dd HH:mm");
    }

    private string GetFormat(long v)
    {
        return string.Format("{0:D2}", v);
    }
}

/// <summary>
/// One theme card showing its title texture, description and date range, with a button into its
/// detail view. It also runs a countdown to its own theme end.
/// </summary>
public class VoteThemeItemWidget : BaseViewWidgets
{
    public const string PATH = "AnniversaryMoodsKing/VoteThemeItemWidget";

    private AnniversaryMoodsKingModel model;
    FUITexture title;
    FUILabel introduce;
    FUILabel time;
    FUIButton gotoBtn;

    public MoodsThemeInfo curInfo;

    private MissYarnRestTime mOver;

    protected override void Awake()
    {
        base.Awake();
        model = AnniversaryMoodsKingModel.inst;
        title = find<FUITexture>("Title");
        introduce = find<FUILabel>("Box/Scroll/Introduce");
        time = find<FUILabel>("Time");
        gotoBtn = find<FUIButton>("GoToBtn");
    }

    /// <summary>
    /// The object is named with the theme id because the goto button reads its parent's name to
    /// look up the theme, so GoToBtn must be a direct child.
    /// </summary>
    public void InitView(MoodsThemeInfo info)
    {
        curInfo = info;
        transform.name = info.id;
        LoadThemeItem(info);
        SetSurplusTime();
    }

    public void LoadThemeItem(MoodsThemeInfo info)
    {
        title.load(info.BaseData.nameTexture);
        introduce.text = info.BaseData.content;
        time.text = GetFormatTime(info.startTime) + "-" + GetFormatTime(info.endTime);
        gotoBtn.OnClickCallback = (go) =>
        {
            string id = go.transform.parent.name;
            // The theme is looked up fresh in the model by id, so IsOpen reflects current data
            // rather than the info captured at InitView.
            MoodsThemeInfo curInfo = model.themeInfos[id];
            if(curInfo.IsOpen)
                ((AnniversaryMoodsKingView)RootView).ShowVoteDetailWidget(curInfo);
            else
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_vote_not_in_time"));
        };
    }

    public string GetFormatTime(DateTime date) {
        // Month and day are unpadded and each is followed by its unit character, while the hour
        // and minute are zero-padded: 5 March at 9:07 gives 3, 5, then "09:07".
        string result = date.Month + "月" + date.Day + "日" + format(date.Hour) + ":" + format(date.Minute);
        return result;
    }

    public string format(int value) {
        return string.Format("{0:D2}", value);
    }

    private void SetSurplusTime()
    {        
        // A theme already past its end dispatches the refresh right away instead of starting a
        // countdown.
        double relTime = (curInfo.endTime - STime.getNowDateTime(0)).TotalSeconds;
        if (relTime <= 0)
        {
            CloseShow();
            return;
        }
        if (mOver == null)
        {
            mOver = gameObject.AddComponent<MissYarnRestTime>();
        }
        mOver.CheckRest(relTime, SurplusTimeCallBack, CloseShow);
    }

    private void CloseShow()
    {
        // Makes MoodsVoteTypeWidget rebuild its list, which drops this theme once it is out of
        // date range.
        GlobalEvent.dispatch(eEventName.AnniversaryMoodsKingThemeRefresh);
    }

    /// <summary>
    /// Per-tick updates do nothing; only the end callback acts.
    /// </summary>
    private void SurplusTimeCallBack(long time)
    {
    }

    private string GetFormat(long v)
    {
        return string.Format("{0:D2}", v);
    }
}
