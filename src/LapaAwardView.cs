/*
 * Lists the lottery reward combinations in a scroll view. Start copies every LapaAwardConfig value
 * into an array, and the scroll view's Init and UpdateItem events map a row index to an entry of
 * that array. InitOne either clones a new row or refills a recycled one with the required symbols
 * and award items.
 */
using System.Collections.Generic;
using UnityEngine;

public class LapaAwardView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTips;
    private FUIButton mCloseBtn;
    private FUIScrollView mScroll;
    private GameObject mItem;
    private Transform mCommonItem;

    /// <summary>
    /// An array copy of the config values, so rows can be addressed by scroll index.
    /// </summary>
    private LapaAwardConfig[] mData;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mContent.Find("item").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");

        var configs = Config.getConfig<LapaAwardConfig>();
        mData = new LapaAwardConfig[configs.Count];
        configs.Values.CopyTo(mData, 0);

        mTips.setText(Lang.get("Lapa_pointTips3"));
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mScroll.reLoad(mData.Length);
    }

    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        var go = InitOne(mData[index], null);
        // New rows are stored in the scroll view's node list, so later UpdateItem events hand them
        // back for reuse.
        mScroll.nodeList[index] = go;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        InitOne(mData[index], go);
    }

    private GameObject InitOne(LapaAwardConfig data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);

        var leftRoot = obj.transform.Find("leftRoot");
        int len = leftRoot.childCount;
        // Sets symbols up to the smaller of the needId length and the slot count: 3 ids with 4
        // slots leave the fourth slot's sprite as it was.
        for (int i = 0; i < data.needId.Length; i++)
        {
            if (i >= len)
                break;
            leftRoot.GetChild(i).GetComponent<UISprite>().spriteName = data.needId[i];
        }

        var grid = obj.transform.Find("grid").GetComponent<UIGrid>();
        // Recycled rows are cleared first, so award items from a previous entry do not remain.
        Utils.clearChild(grid.transform);
        for (int i = 0; i < data.award.Length; i++)
        {
            var buyCell = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            // The grid is repositioned each time an item finishes loading, so the layout includes
            // late arrivals.
            ItemUtils.LoadAwardItem(buyCell, data.award[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true , C_Size=0.9f},
                (go, info) => { grid.Reposition(); });
        }
        return obj;
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }
}
