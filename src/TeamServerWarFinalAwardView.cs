/*
 * Shows a scrollable list of final-round rewards, with one row for each entry in the
 * TeamServerWarFinalAwardCfg config. Awake caches nodes under "Content". Start wires the close
 * button and the scroll view's Init and UpdateItem events, then calls InitData, which fills mData
 * and reloads the scroll with that count. Both scroll callbacks index into mData and draw through
 * InitOneItem: Init clones a new row from the template, and Update refills a row the scroll hands
 * back. Ids "1" and "2" get a large rank number and a medal. Other rows show their config name.
 * Each row's reward grid is rebuilt from its award array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class TeamServerWarFinalAwardView : BaseViewWidgets
{
    /// <summary>
    /// Replaced wholesale in InitData; both scroll callbacks bound-check their index against its
    /// Count.
    /// </summary>
    private System.Collections.Generic.List<TeamServerWarFinalAwardCfg> mData = 
        new System.Collections.Generic.List<TeamServerWarFinalAwardCfg>();
    private Transform mContent;
    private FUILabel mTittle;
    private FUIScrollView mScroll;
    private GameObject mAwardItem;
    private FUIButton mCloseBtn;

    /// <summary>
    /// Template for reward icons, read from the root view's ViewInfo in InitData and instantiated
    /// once per award entry.
    /// </summary>
    private Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("title/title").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mAwardItem = mContent.Find("item").gameObject;
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        BaseView.LockUI(this + " -> Start", false); // the opener's lock, held until this panel is laid out
        mCloseBtn.OnClickCallback = go => Close();
        // Registered before InitData calls reLoad, so row requests raised by the reload have
        // handlers and find mData already filled.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        InitData();
    }

    private void InitData()
    {
        InitLabel();
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");

        var dic = Config.getConfig<TeamServerWarFinalAwardCfg>();
        // Copies the config values into a list. Rows follow the order in which the collection's
        // Values enumerate, and nothing here sorts them.
        var array = new TeamServerWarFinalAwardCfg[dic.Count];
        dic.Values.CopyTo(array, 0);
        mData = new System.Collections.Generic.List<TeamServerWarFinalAwardCfg>(array);
        mScroll.reLoad(mData.Count);
    }

    private void InitLabel()
    {
        mTittle.setText(Lang.get("Question_rankAwardTittle"));
    }

    private void OnInitItem(params object[] args)
    {
        var index = (int)args[0];
        // An index past the data logs an error and leaves that scroll slot without a node.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mData[index];
        var obj = InitOneItem(data, null);
        // The created row is stored at its index in the scroll's node list.
        mScroll.nodeList[index] = obj;
    }

    private void OnUpdateItem(params object[] args)
    {
        var index = (int) args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var go = args[1] as GameObject;
        var data = mData[index];
        InitOneItem(data, go);
    }

    private GameObject InitOneItem(TeamServerWarFinalAwardCfg data , GameObject obj)
    {
        // A null obj means a fresh row, cloned from the template under the scroll. A non-null obj
        // is an existing row being refilled in place, so all its state is overwritten below.
        if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);
        obj.SetActive(true);

        var trans = obj.transform;
        var rank = trans.Find("rank").GetComponent<FUILabel>();
        var medal = trans.Find("medal").GetComponent<UISprite>();

        // SetMedal picks the sprite from the numeric id. For example, id "2" gives the silver
        // medal, font size 72 and the text "2". Id "3" hides the medal and shows data.name at size
        // 53 further left.
        SetMedal(medal, data.id.ToInt());
        if (data.id.Equals("1") || data.id.Equals("2"))
        {
            rank.fontSize = 72;
            rank.setText(data.id);
            rank.transform.localPosition = new Vector3(-204, 0, 0);
            medal.gameObject.SetActive(true);
        }
        else
        {
            rank.fontSize = 53;
            rank.setText(data.name);
            rank.transform.localPosition = new Vector3(-268.8f, 0, 0);
            medal.gameObject.SetActive(false);
        }
        var grid = trans.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.award);
        return obj;
    }

    private void SetMedal(UISprite medal, int rank)
    {
        // Shown first and hidden again for ranks other than 1 or 2. A recycled row that held a
        // medal therefore loses it.
        medal.gameObject.SetActive(true);
        if (rank == 1)
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);
        }
        else if (rank == 2)
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        }
        else
            medal.gameObject.SetActive(false);
    }

    private void SetMedalSprite(UISprite medal)
    {
        // MakePixelPerfect sets the sprite to its native size, and the next lines scale it to a
        // fixed height of 75 while keeping its aspect. For example, a native 100x50 sprite becomes
        // 150x75. The 1f forces float division.
        medal.MakePixelPerfect();
        const float height = 75;
        var width = medal.width * 1f/medal.height * height;
        medal.height = (int) height;
        medal.width = (int) width;
    }

    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Rows are reused, so the old award icons are removed before new ones are added.
        Utils.clearChild(grid.transform);
        var _world = grid.transform;
        for (int i = 0, imax = _award.Length; i < imax; i++)
        {
            var _item = GetWidgets<CommonItem>(mCommonItem, _world, null);
            ItemUtils.LoadAwardItem(_item, _award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            }, (o, info) =>
            {
                // Each icon's load callback flags the grid for another layout pass, in case an
                // icon finishes loading after the immediate Reposition below.
                grid.repositionNow = true;
            });
        }
        grid.Reposition();
    }
}
