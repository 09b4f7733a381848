/*
 * Shows a two-tab relic log panel: tab 0 lists asset events with the work awards of their point,
 * and tab 1 lists battle records with a replay button. OnShow hooks both scroll views to
 * OnInitItem and OnUpdateItem and then calls ShowTab(0). ShowTab stores the active tab index and
 * content transform, and the item callbacks read those fields to choose the data array and the
 * item template. Each tab's data is requested from RelicNet on its first visit and kept in its
 * array, so later visits reload the scroll from the stored length.
 */
using System;
using UnityEngine;

public class RelicBattleLogView : BaseViewWidgets
{
    public FUILabel UI_Title;
    public FUIScrollView[] UI_Scrolls;
    public FUIButton UI_Close;

    /// <summary>
    /// Content transform of the active tab, set by ShowTab. OnInitItem clones this node's "Item"
    /// child under its "Root" child, so ShowTab must run before any scroll item is created.
    /// </summary>
    private Transform mCurTagContent;
    private int mCurTagIndex;
    /// <summary>
    /// Null until the battle-log response arrives. ShowTab treats null as "not loaded" and sends a
    /// request.
    /// </summary>
    private RelicBattleLogData[] mBattleLogDatas;
    /// <summary>
    /// Null until the asset-log response arrives, with the same role for tab 0 as the battle-log
    /// array has for tab 1.
    /// </summary>
    private RelicAssetLogData[] mAssetLogDatas;
    private RelicPointData Data;

    protected override void Awake()
    {
        base.Awake();
        UI_Title = this.find<FUILabel>("Base/Title");
        UI_Close = this.find<FUIButton>("Base/Close");
        UI_Scrolls = new FUIScrollView[]
        {
            this.find<FUIScrollView>("0/Enabled/Content/Root"),
            this.find<FUIScrollView>("1/Enabled/Content/Root"),
        };
    }

    protected override void OnShow()
    {
        base.OnShow();

        // The count of 2 matches the two scroll views built in Awake, one per tab.
        for (int i = 0; i < 2; ++i)
        {
            UI_Scrolls[i].AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
            UI_Scrolls[i].AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        }

        UI_Close.OnClickCallbackSimple = Close;
        // Each tab button sits under a node named "0" or "1". OnClickTag parses that parent name
        // as the tab index.
        find<FUIButton>("0/Disabled").OnClickCallback = OnClickTag;
        find<FUIButton>("1/Disabled").OnClickCallback = OnClickTag;
        ShowTab(0);
    }

    // 显示选项卡
    private void OnClickTag(GameObject go)
    {
        // For example, a click on "1/Disabled" gives parent name "1", so tab 1 is shown.
        int index = go.transform.parent.name.ToInt();
        ShowTab(index);
    }

    /// <summary>
    /// args[0] is the slot in the scroll's nodeList and args[1] is the data index. The new clone is
    /// stored back into that slot so later UpdateItem events can reuse it.
    /// </summary>
    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        int dataIndex = (int)args[1];
        var go = Utils.addChild(find(mCurTagContent, "Item"), this.find<Transform>(mCurTagContent, "Root"));
        go.SetActive(true);
        if (mCurTagIndex == 0)
        {
            InitAssetInfoItem(dataIndex, go.transform);
        }
        else
        {
            InitBattleLog(dataIndex, go.transform);
        }
        UI_Scrolls[mCurTagIndex].nodeList[index] = go;
    }

    /// <summary>
    /// Here args[0] is the data index and args[1] is the reused node, so the node's contents are
    /// rewritten in place.
    /// </summary>
    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        if (mCurTagIndex == 0)
        {
            InitAssetInfoItem(index, go.transform);
        }
        else
        {
            InitBattleLog(index, go.transform);
        }
    }

    private void InitAssetInfoItem(int index, Transform transf)
    {
        var data = mAssetLogDatas[index];
        var staticDb = RelicPointCfg.Get(data.PointId);

        // Type 0 passes PointId twice to its format string. Any type other than 0 or 1 uses the
        // third message.
        if (data.Type == 0)
            this.find<FUILabel>(transf, "Name").text = Lang.get("Relic_AssetLog_0", data.TargetName, data.PointId, data.PointId);
        else if (data.Type == 1)
            this.find<FUILabel>(transf, "Name").text = Lang.get("Relic_AssetLog_1", data.TargetName, data.TargetPointId);
        else
            this.find<FUILabel>(transf, "Name").text = Lang.get("Relic_AssetLog_2", data.PointId);

        var time = Utils.UnixTimeToDateTime(data.EventTime);
        // Hour and minute are joined as plain numbers, so 9 and 5 give "9:5".
        this.find<FUILabel>(transf, "Time").text = Lang.get("dateMonthDay", time.Month, time.Day) + " " + time.Hour + ":" + time.Minute;
            

        var propGo = find(transf, "AwardItem");
        var gridTransf = this.find<Transform>(transf, "Awards");
        // The loop walks backwards so that removals don't shift indices it has yet to visit. Only
        // active children are removed, which keeps the inactive "AwardItem" template.
        // SetParent(null) detaches each child at once because Destroy only takes effect at the end
        // of the frame.
        for (int i = gridTransf.childCount - 1; i >= 0; --i)
        {
            var child = gridTransf.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.SetParent(null);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        for (int i = 0; i < staticDb.workAwards.Length; ++i)
        {
            var obj = Utils.addChild(propGo, gridTransf);
            obj.SetActive(true);
            this.find<FUITexture>(obj, "Texture").load("CoinIcon/" + GameUtils.GetIconNameByGoodsResType((Def.GoodsResType)staticDb.workAwards[i][1].ToInt()));
            // A workAwards row holds [interval, resource type, amount], and the earned amount is
            // amount times the number of whole intervals in WorkTime. For example, [600, t, 5]
            // with WorkTime 1900 gives 1900/600 = 3 intervals, which shows 15.
            this.find<FUILabel>(obj, "Label").text = (staticDb.workAwards[i][2].ToInt() * (data.WorkTime / staticDb.workAwards[i][0].ToInt())).ToString();
        }
        // Asks UIGrid to lay out the rebuilt children on its next update.
        gridTransf.GetComponent<UIGrid>().repositionNow = true;
    }

    private void InitBattleLog(int index, Transform transf)
    {
        var data = mBattleLogDatas[index];
        this.find<UISprite>(transf, "ResultFlag").spriteName = data.IsWin ? "win_flag" : "fail_flag";
        this.find<FUITexture>(transf, "Icon/icon").load(GameUtils.GetUserIcon(data.TargetIcon));
        this.find<FUILabel>(transf, "Icon/lv").text = data.TargetLv.ToString();
        RelicSpotShow(data, transf);
        this.find<FUILabel>(transf, "Name").text = data.TargetName;
        this.find<FUILabel>(transf, "Info").text = Lang.get("Relic_BattleLogTime_2", GameUtils.TimeSecondsFormatHMS(data.Time));
        this.find<FUIButton>(transf, "Btn").OnClickCallbackSimple = () =>
        {
            // A replay is refused with a tip when the battle version recorded in the log differs
            // from the client's current battle version.
            if (!BattleSystem.BattleSystemConfig.GetBattleVersion().Equals(data.BattleVersion))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                return;
            }

            RelicNet.Inst.GoBattleLog(v =>
            {
                BattleBackModel.inst.GameOverCamp = data.GameOverCamp;
                // The log data v returned by the server is wrapped with the log id and the Relic
                // scene type. The wrapper is dispatched as BattleBackShow and then TryFinish is
                // called on it.
                var eve = new SyncUiEvent(new BattleLogInfo { logId = data.Id, type = Def.eSceneType.Relic, logMsg = v });
                GlobalEvent.dispatch(eEventName.BattleBackShow, eve);
                eve.TryFinish();
            }, data.Id.ToInt());

            // The opponent's name, icon and level are copied to ArenaModel after GoBattleLog is
            // called.
            ArenaModel.Inst.currentFightOppoentName = data.TargetName;
            ArenaModel.Inst.currentFightOppoentStyle = data.TargetIcon;
            ArenaModel.Inst.m_currentFightOpponetLevel = data.TargetLv;
        };
        this.find<UISprite>(transf, "AtkFlag").spriteName = data.IsAtk ? "attack" : "guard";
    }

    private void ShowTab(int index)
    {
        mCurTagIndex = index;
        // Builds the path "0/Enabled/Content" or "1/Enabled/Content" from the index.
        mCurTagContent = this.find<Transform>(index + "/Enabled/Content");
        for (int i = 0; i < 2; ++i)
            find(i + "/Enabled").SetActive(index == i);
        UI_Title.text = index == 0 ? Lang.get("Relic_AssetInfo") : Lang.get("ArenaUIView_tips24");
        var scroll = this.find<FUIScrollView>(mCurTagContent, "Root");
        // The scroll is cleared first so no items from an earlier load remain visible while data
        // is fetched.
        scroll.cleanAll();
        if (index == 0 && mAssetLogDatas == null)
        {
            RelicNet.Inst.GetAssetsLog(datas =>
            {
                mAssetLogDatas = datas;
                // Reloads only if the user is still on this tab. The item callbacks read
                // mCurTagIndex, so reloading after a switch would fill this scroll from the other
                // tab's array.
                if (mCurTagIndex == 0)
                    scroll.reLoad(datas.Length);
            });
        }
        else if (index == 1 && mBattleLogDatas == null)
        {
            RelicNet.Inst.GetBattleLog(datas =>
            {
                mBattleLogDatas = datas;
                if (mCurTagIndex == 1)
                    scroll.reLoad(datas.Length);
            });
        }
        else
            scroll.reLoad(index == 0 ? mAssetLogDatas.Length : mBattleLogDatas.Length);
    }

    /// <summary>
    /// Label01 shows the relic point before the battle and Label02 the point after it. A value of 0
    /// or above 5000 is treated as no point and shows "Relic_Not". A number that falls is shown in
    /// green with "btn_up_1", and a number that rises is shown in red with a rotated "btn_down".
    /// For example, 120 then 80 shows a green "80" with btn_up_1.
    /// </summary>
    public void RelicSpotShow(RelicBattleLogData data, Transform transf)
    {
        var arrow = this.find<UISprite>(transf, "Domain");
        var label1 = this.find<FUILabel>(transf, "Label01");
        var label2 = this.find<FUILabel>(transf, "Label02");
        bool IsNumber = true;
        label1.setText(data.PrewarRelicPoint.ToString());
        label1.color = new Color(0.37254903f, 0.2f, 0.050980393f);
        if (data.PrewarRelicPoint > 5000 || data.PrewarRelicPoint == 0)
        {
            label1.setText(Lang.get("Relic_Not"));
            label1.color = new Color(0.37254903f, 0.2f, 0.050980393f);
            IsNumber = false;
            // When there was no point before the battle but there is one after it, Label02 shows
            // the new point in green and the arrow is left unchanged.
            if (data.PostwarRelicPoint <= 5000 && data.PostwarRelicPoint != 0)
            {
                label2.setText(data.PostwarRelicPoint.ToString());
                label2.color = new Color(0.043137256f, 0.627451f, 0.02745098f);
            }

        }

        if (data.PostwarRelicPoint > 5000 || data.PostwarRelicPoint == 0)
        {
            label2.setText(Lang.get("Relic_Not"));
            label2.color = new Color(0.60784316f, 0.07058824f, 0.07058824f);
            // The down arrow is set only when the point before the battle was a real number and
            // the point after it was lost.
            if (data.PrewarRelicPoint < 5000 && data.PrewarRelicPoint != 0)
            {
                arrow.spriteName = "btn_down";
                arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            }
            IsNumber = false;
        }

        // IsNumber stays true only when both values lie in 1 to 5000.
        if (IsNumber)
        {
            if (data.PrewarRelicPoint < data.PostwarRelicPoint)
            {
                label2.setText(data.PostwarRelicPoint.ToString());
                label2.color = new Color(0.60784316f, 0.07058824f, 0.07058824f);
                arrow.spriteName = "btn_down";
                arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            }
            if (data.PrewarRelicPoint > data.PostwarRelicPoint)
            {
                label2.setText(data.PostwarRelicPoint.ToString());
                label2.color = new Color(0.043137256f, 0.627451f, 0.02745098f);
                arrow.spriteName = "btn_up_1";
                arrow.transform.localRotation = Quaternion.identity;
            }
            // Equal values use the neutral brown color and leave the arrow as it was.
            if (data.PrewarRelicPoint == data.PostwarRelicPoint)
            {
                label2.setText(data.PostwarRelicPoint.ToString());
                label2.color = new Color(0.37254903f, 0.2f, 0.050980393f);
            }
        }
    }
}
