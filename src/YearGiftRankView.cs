/*
 * Shows a popup ranking of players fetched from the network, drawn in a recycled scroll list.
 * Awake caches the child nodes and the row template. Start wires the close button and the scroll
 * callbacks, then requests the rank data. When the data arrives it is stored and the scroll is
 * reloaded with that count. The scroll then calls back per row to create or refresh it, and the
 * handlers are removed on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class YearGiftRankView : BaseViewWidgets
{
    FUIButton closeBtn;
    FUILabel title;

    /// <summary>
    /// Template row cloned for each new scroll entry.
    /// </summary>
    GameObject item;
    FUIScrollView mFUIScroll;


    /// <summary>
    /// Rank rows in display order; null until the network callback fires.
    /// </summary>
    List<YGRankInfo> mYGrankinfo;

    protected override void Awake()
    {
        base.Awake();
        Transform trans = transform.Find("Content").transform;
        closeBtn = trans.Find("closeBtn").GetComponent<FUIButton>();
        title = trans.Find("tittleBg/title").GetComponent<FUILabel>();

        item = trans.Find("itemRoot/hurtAwardItem").gameObject;
        mFUIScroll = trans.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>(); 
    }

    protected override void Start()
    {
        base.Start();
        
        closeBtn.OnClickCallback = (g) =>
        {
            Close();
        };
        title.setText(Lang.get("YearGift0"));

        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, OnintRankAward);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdatRankAward);

        // The list must be stored before reLoad, because reLoad triggers row callbacks that index
        // into it.
        GameNetBase.getNet<YearGiftNet>().GetRank((g) =>
        {
            mYGrankinfo = g;
            mFUIScroll.cleanAll();
            mFUIScroll.reLoad(g.Count);
        });
     }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.Init, OnintRankAward);
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdatRankAward);
    }

    /// <summary>
    /// Handles the first build of a row: a fresh clone is made and registered in the scroll's node
    /// list at its index.
    /// </summary>
    void OnintRankAward(params object[] obj)
    {
        int index = (int)obj[0];
        GameObject go = itemShow(index, null);
        mFUIScroll.nodeList[index] = go;
    }

    /// <summary>
    /// Handles reuse: args carry the index and the existing row object to refill.
    /// </summary>
    void UpdatRankAward(params object[] args)
    {
        int index = (int)args[0];
        GameObject temp = (GameObject)args[1];
        itemShow(index, temp);
    }

    /// <summary>
    /// Builds a new row when obj is null, otherwise refills the given one; the same path serves
    /// both callbacks.
    /// </summary>
    GameObject itemShow(int index , GameObject obj)
    {
        if (obj == null)
        {
            obj = NGUITools.AddChild(mFUIScroll.gameObject, item);
        }

        obj.SetActive(true);

        var medal = obj.transform.Find("medal").GetComponent<UISprite>();
        // Hidden by default so recycled rows beyond the top three lose a stale medal.
        medal.gameObject.SetActive(false);

        // The top three indexes get gold, silver and bronze medal sprites.
        if (index == 0)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_gold";
        }
        if (index == 1)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_silver";
        }
        if (index == 2)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_bronze";
        }

        obj.transform.Find("name").GetComponent<FUILabel>().setText(mYGrankinfo[index].nickName);
        obj.transform.Find("index").GetComponent<FUILabel>().setText(Lang.get("YearGift_numnber", mYGrankinfo[index].sendCount));
        
        obj.transform.Find("VIPlv/index").GetComponent<FUILabel>().setText(mYGrankinfo[index].vip);

        obj.transform.Find("IconBG/LV").GetComponent<FUILabel>().setText(mYGrankinfo[index].lv);

        obj.transform.Find("IconBG/Texture").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(mYGrankinfo[index].icon));


        // Displayed rank is 1-based, so index 0 shows "1".
        obj.transform.Find("rank").GetComponent<FUILabel>().setText((index + 1).ToString());

        return obj;
    }
}
