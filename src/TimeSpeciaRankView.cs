/*
 * Shows the event's ranked players in a scrolling list, with a line for the player's own rank.
 * Awake caches the widgets and the row template. Start registers the scroll callbacks, writes the
 * own-rank text, and then InitData takes RankInfos from the model and reloads the scroll view with
 * its count. Row creation and row updates both use InitOneItem, which clones a new row only when
 * it is not given one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeSpeciaRankView : BaseViewWidgets
{
    Transform mTransform;
    FUILabel mMyRank;
    FUIScrollView mScroll;
    GameObject mItem;

    List<TimeSpeciaRankInfo> mData = new List<TimeSpeciaRankInfo>();

    protected override void Awake()
    {
        base.Awake();
        mTransform = this.transform;
        mMyRank = mTransform.Find("myRank").GetComponent<FUILabel>();
        mScroll = mTransform.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mTransform.Find("item").gameObject;
    }

    protected override void Start()
    {
        base.Start();

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        // Rank 0 or any rank above 50 shows the fallback text. Otherwise the number is appended,
        // so rank 7 shows the rank_MyRank text followed by 7.
        if (TimeLimitSpeciaModel.inst.MyRank > 50 || TimeLimitSpeciaModel.inst.MyRank == 0)
        {
            mMyRank.text = Lang.get("ScriptLang_539");
        }
        else mMyRank.text = Lang.get("rank_MyRank") + TimeLimitSpeciaModel.inst.MyRank;
        InitData();
    }

    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var info = mData[index];
        var go = InitOneItem(info, mScroll.gameObject);
        mScroll.nodeList[index] = go;
    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var info = mData[index];
        GameObject obj = (GameObject)args[1];
        // The existing row is passed as obj, so InitOneItem rewrites it instead of cloning a new
        // one.
        InitOneItem(info, mScroll.gameObject, obj);
    }

    GameObject InitOneItem(TimeSpeciaRankInfo info, GameObject root, GameObject obj = null)
    {
        if (obj == null) obj = NGUITools.AddChild(root, mItem);
        obj.SetActive(true);

        //排名
        obj.transform.Find("rank").GetComponent<FUILabel>().text = info.mRank.ToString();
        //奖杯
        UISprite spr = obj.transform.Find("medal").GetComponent<UISprite>();
        // The medal is reactivated first, because a reused row may have had it hidden for a rank
        // of 4 or more.
        spr.gameObject.SetActive(true);
        if (info.mRank == 1)
            spr.spriteName = "medal_gold";
        else if (info.mRank == 2)
            spr.spriteName = "medal_silver";
        else if (info.mRank == 3)
            spr.spriteName = "medal_bronze";
        else obj.transform.Find("medal").gameObject.SetActive(false);
        spr.MakePixelPerfect();
        
        //头像
        obj.transform.Find("heroBg/icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(info.mIcon), null, true);
        obj.transform.Find("heroBg/lvBg/lv").GetComponent<FUILabel>().text = info.mLv.ToString();
        //角色名
        obj.transform.Find("name").GetComponent<FUILabel>().text = info.mName;
        //积分
        obj.transform.Find("point").GetComponent<FUILabel>().text = (Lang.get("ScriptLang_540") + "[9B1212]" + info.mPoint + "[-]");
        //服务器
        obj.transform.Find("server").GetComponent<FUILabel>().text = info.mServer;
        return obj;
    }

    void InitData()
    {
        // Takes the model's list reference, then sizes the scroll view to its count.
        mData = TimeLimitSpeciaModel.inst.RankInfos;
        mScroll.reLoad(mData.Count);
    }
}
