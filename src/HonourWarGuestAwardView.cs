/*
 * Lists the guess-award tiers from HonourWarGuessAwardConfig in a recycling scroll view. On show
 * it sets the title and tips, copies every config entry into mData and reloads the scroll with
 * that count. The scroll then raises Init for new rows and UpdateItem for recycled ones. Both
 * events go through InitOneItem, which fills a row's title and rebuilds its reward grid from
 * cloned CommonItem widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HonourWarGuestAwardView : BaseViewWidgets
{
    List<HonourWarGuessAwardConfig> mData = new List<HonourWarGuessAwardConfig>();
    Transform mContent;
    FUILabel mTittle;
    FUILabel mTips;
    FUIButton mCloseBtn;

    FUIScrollView mScroll; 
    GameObject mItem;

    Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mContent.Find("item").gameObject;
        // The scroll view passes the row index in args[0]; UpdateItem also passes the recycled row
        // object in args[1].
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
        InitLabel();
        InitData();
    }

    void InitData()
    {
        // This is looked up on every show, because InitCommonItem clones this widget once per
        // reward.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        var configDic = Config.getConfig<HonourWarGuessAwardConfig>();
        // With no config, the previous list and the scroll contents stay as they are.
        if (configDic == null) return;
        var configArr = new HonourWarGuessAwardConfig[configDic.Count];
        // Row order follows the order in which the dictionary enumerates its values.
        configDic.Values.CopyTo(configArr, 0);
        mData = new List<HonourWarGuessAwardConfig>(configArr);
        mScroll.reLoad(mData.Count);
    }

    void InitLabel()
    {
        mTittle.setText(Lang.get("HonourWar_guestAward"));
        mTips.setText(Lang.get("HonourWar_guestAwardTips"));
    }

    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        // An index past the data is logged and skipped, which leaves that node unset.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mData[index];

        GameObject obj = InitOneItem(data, null);
        // Stores the new row so the scroll view can later hand it back through UpdateItem.
        mScroll.nodeList[index] = obj;

    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mData[index];
        var obj = args[1] as GameObject;
        InitOneItem(data, obj);
    }

    GameObject InitOneItem(HonourWarGuessAwardConfig data, GameObject obj)
    {
        // A null obj means a new row is cloned from the item template; otherwise the recycled row
        // is refilled in place.
        if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);
        var trans = obj.transform;
        trans.Find("tittle").GetComponent<FUILabel>().setText(data.tittle);
        var grid=trans.Find("grid").GetComponent<UIGrid>();
        Utils.clearChild(grid.transform);
        InitCommonItem(grid, data.award);
        return obj;
    }

    void OnCloseClick(GameObject go)
    {
        Close();
    }

    void InitCommonItem(UIGrid grid, int[][] _award)
    {
        Utils.clearChild(grid.transform);
        // Each entry of _award is one reward's int array, so three entries give three icons, each
        // at 1.5 scale.
        int len = _award.Length;
        for (int i = 0; i < len; i++)
        {
            var commonItem = GetWidgets<CommonItem>(mCommonItem, grid.transform, null);
            commonItem.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            ItemUtils.LoadAwardItem(commonItem, _award[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true, C_ShowTips = true },
                delegate(GameObject go, CommonInfo info)
                {
                    // The callback marks the grid for another layout pass once an item is loaded,
                    // in addition to the immediate Reposition below.
                    grid.repositionNow = true;
                });
        }

        grid.Reposition();
    }
}
