/*
 * Shows every configured title in a scrolling list and lets the player pick which owned title to
 * display. Start registers the scroll callbacks, and InitData fills mData from config and sorts it
 * with TitleSort. The scroll view then asks OnInitTitle or OnUpdateTitle to fill a row for an
 * index. Both hand the matching config to InitTitleItem, which sets that row's texts, stat lines,
 * NEW mark and button state from TitleModel. Choosing a title rebuilds the rows, and closing the
 * view empties the model's set of new titles.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using UnityEngine;

/// <summary>
/// 称号预览弹窗
/// </summary>
public class TitleView: BaseView
{

    /// <summary>
    /// Every TitleConfig entry in display order; scroll row i shows mData[i].
    /// </summary>
    private List<TitleConfig> mData = new List<TitleConfig>();

    private Transform mContent;

    private FUILabel mTittle;
    private FUILabel mTitle;
    private FUILabel mProp;
    private FUILabel mShow;
    private FUIScrollView mScroll;
    private FUILabel mTips;
    private FUIButton mCloseBtn;

    /// <summary>
    /// Hidden template row; InitTitleItem clones it for each new scroll row and activates the
    /// clone.
    /// </summary>
    private GameObject mItem;

    private TitleModel mModel;


    protected override void Awake()
    {
        base.Awake();

        mContent = gameObject.transform.Find("Content");

        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mTitle = mContent.Find("tittle/title").GetComponent<FUILabel>();
        mProp = mContent.Find("tittle/prop").GetComponent<FUILabel>();
        mShow = mContent.Find("tittle/show").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mItem = mContent.Find("item").gameObject;
        mModel = TitleModel.inst;

        // The base close callback is routed through OnCloseClick, like the button, so both ways of
        // closing clear the NEW marks.
        CloseCallBack = OnCloseClick;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitTitle);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateTitle);
        // InitData calls reLoad, so the Init and UpdateItem handlers must already be attached when
        // it runs.
        InitData();

    }

    private void InitData()
    {
        InitLabel();
        // Copies every configured title into mData; TitleSort then replaces the config order.
        Dictionary<string, ConfigData> titleData = Config.getConfig<TitleConfig>();
        TitleConfig[] array = new TitleConfig[titleData.Count];
        titleData.Values.CopyTo(array, 0);
        mData = new List<TitleConfig>(array);
        mData.Sort(TitleSort);
        mScroll.reLoad(mData.Count);

    }

    private void OnCloseClick(GameObject go)
    {
        // A title counts as new only until the view closes; TitleChange is dispatched after the
        // set is emptied, so listeners see it empty.
        mModel.NewGetTitle.Clear();
        GlobalEvent.dispatch(eEventName.TitleChange);
        Close();
    }

    private void InitLabel()
    {
        mTittle.setText(Lang.get("Achieve_tips5"));
        mTitle.setText(Lang.get("Achieve_tips2"));
        mProp.setText(Lang.get("Achieve_tips3"));
        mShow.setText(Lang.get("Achieve_tips4"));
        mTips.setText(Lang.get("Achieve_tips6"));
    }

    private void OnInitTitle(params object[] args)
    {
        // args[0] is the row index; an index past the end of mData logs an error and leaves that
        // node unset.
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var item = mData[index];
        // Passing null makes InitTitleItem clone a fresh row, which is stored in nodeList for the
        // scroll view.
        var go = InitTitleItem(item, null);
        mScroll.nodeList[index] = go;
    }

    private void OnUpdateTitle(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var item = mData[index];
        // args[1] is an existing row being reused for this index, so InitTitleItem rewrites every
        // part of it.
        GameObject go = (GameObject)args[1];
        InitTitleItem(item, go);
    }

    private GameObject InitTitleItem(TitleConfig data,GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);
        var trans = obj.transform;
        var bg = trans.Find("titleBg").GetComponent<FUITexture>();
        bg.Set_LoadedAutoPixel = true;
        // The background texture and sprite both come from data.color: color "red" loads
        // "Achievement/red" and sprite "red1".
        bg.load("Achievement/" + data.color,null,true);
        var bgSprite = trans.Find("titleBg/bg").GetComponent<UISprite>();
        bgSprite.spriteName = data.color + "1";
        var icon = trans.Find("titleBg/icon").GetComponent<FUITexture>();
        icon.load(data.icon, null, true);
        var tittle = trans.Find("titleBg/title").GetComponent<FUILabel>();
        tittle.setText(data.name);
        GameUtils.SetTitleName(data.color, tittle);

        var grid = trans.Find("grid").GetComponent<UIGrid>();
        var propItem = trans.Find("propItem").gameObject;
        SetProps(grid, propItem, data);

        var newLab = trans.Find("new").gameObject;
        if (mModel.NewGetTitle.ContainsKey(data.id))
            newLab.SetActive(true);
        else
            newLab.SetActive(false);

        var setBtn = trans.Find("showBtn").GetComponent<FUIButton>();
        trans.Find("showBtn/label").GetComponent<FUILabel>().setText(Lang.get("Achieve_tips4"));
        // The click handler is reassigned on each fill, so a reused row's button acts on the title
        // it now shows. On success, every row is cleared and rebuilt so the hadShow mark moves to
        // the new title, but mData is not sorted again.
        setBtn.OnClickCallback = (go) => { GameNetBase.getNet<TitleNet>().OnSetTitle(data.id.ToInt(), ()=> {

            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Achieve_tips9"));
            mModel.CurShowTitle = data.id;
            mScroll.cleanAll();
            mScroll.reLoad(mData.Count);
            GlobalEvent.dispatch(eEventName.TitleChange);
            }); };

        var noGetItem = trans.Find("notGet").gameObject;
        trans.Find("notGet").GetComponent<FUILabel>().setText(Lang.get("Achieve_tips7"));
        trans.Find("notGet/tips").GetComponent<FUILabel>().setText(Lang.get("Achieve_tips8",data.from));

        var hadShowItem = trans.Find("hadShow").gameObject;

        // Owned and currently shown hides the button and shows hadShow. Owned but not shown offers
        // the button. Not owned shows only notGet, with the title's source.
        if (mModel.HadGetTitle.ContainsKey(data.id))
        {
            if (mModel.CurShowTitle.Equals(data.id))
            {
                setBtn.gameObject.SetActive(false);
                hadShowItem.SetActive(true);
            }
            else
            {
                setBtn.gameObject.SetActive(true);
                hadShowItem.SetActive(false);
            }
            noGetItem.SetActive(false);
        }else
        {
            setBtn.gameObject.SetActive(false);
            hadShowItem.SetActive(false);
            noGetItem.SetActive(true);
        }

        return obj;

    }


    /// <summary>
    /// Clears the grid first, so a reused row keeps none of the previous title's stat lines; null
    /// props leave only the liking line.
    /// </summary>
    private void SetProps(UIGrid grid,GameObject item,TitleConfig data)
    {

        string[][] props = data.props;
        Utils.clearChild(grid.transform);
        if (props == null)
            props = new string[0][];

        // The liking line comes first and is left out when its value parses to 0 or less. For
        // example, liking "20" with props [["atk","50"]] gives "+20" and then "+50".
        if (!string.IsNullOrEmpty(data.liking) && data.liking.ToDouble() > 0)      //如果有好感度的话
        {
            var go = NGUITools.AddChild(grid.gameObject, item);
            go.SetActive(true);
            var lab = go.GetComponent<FUILabel>();
            lab.setText(Lang.get("Achieve_tips16"));
            go.transform.Find("value").GetComponent<FUILabel>().setText("+" + data.liking.ToDouble());
        }

        for (int i = 0; i < props.Length; ++i)
        {
            var go = NGUITools.AddChild(grid.gameObject, item);
            go.SetActive(true);
            var lab = go.GetComponent<FUILabel>();
            // Each prop is a [key, value] pair: the key selects the "RoleProp_" text and the value
            // is shown after "+" exactly as stored.
            lab.setText(Lang.get("RoleProp_" + props[i][0]));
            go.transform.Find("value").GetComponent<FUILabel>().setText("+" + props[i][1]);
        }

        // Arranges the newly added lines in the grid.
        grid.Reposition();

    }

    /// <summary>
    /// The order is: the currently shown title, then new titles by numeric id, then owned titles by
    /// numeric id, then the rest by numeric id. For example, ids 1–6 with current "4", new
    /// {"6","2"} and owned {"3","4"} give 4, 2, 6, 3, 1, 5.
    /// </summary>
    private int TitleSort(TitleConfig d1, TitleConfig d2)
    {
        if(d1.id == d2.id)
            return 0;
        //ED先排
        if (d1.id == mModel.CurShowTitle)
            return -1;
        if (d2.id == mModel.CurShowTitle)
            return 1;
        
        if(mModel.NewGetTitle.ContainsKey(d1.id) && mModel.NewGetTitle.ContainsKey(d2.id))
        {
            if(d1.id.ToInt() < d2.id.ToInt())
               return -1;
            else
               return 1;
        }
        else if(mModel.NewGetTitle.ContainsKey(d1.id))
            return -1;
        else if (mModel.NewGetTitle.ContainsKey(d2.id))
            return 1;
        else if(mModel.HadGetTitle.ContainsKey(d1.id) && mModel.HadGetTitle.ContainsKey(d2.id))
        {
            if (d1.id.ToInt() < d2.id.ToInt())
                return -1;
            else
                return 1;
        }
        else if(mModel.HadGetTitle.ContainsKey(d1.id))
            return -1;
        else if(mModel.HadGetTitle.ContainsKey(d2.id))
            return 1;
        else if(d1.id.ToInt() < d2.id.ToInt())
            return -1;
        return 1;
    }



}
