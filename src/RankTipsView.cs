/*
 * Shows a two-tab ranking popup over one scroll view. rankOrAward picks the tab: 1 lists players
 * from _KlotskiRankInfo, and 2 lists reward tiers from m_KlotsRnak. Awake looks up the child
 * widgets and starts on tab 1. Start wires the buttons and calls Ass, which requests rank data
 * from the server; its callback fills the player's own rank labels and, on tab 1, reloads the
 * scroll. The scroll's Init and UpdateItem events run through InitAwardItem and UpdateAwardItem
 * into AwardItemShow, which reads rankOrAward again to choose the row template and the data
 * source.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankTipsView : BaseViewWidgets 
{
    #region 预制体生成

    private FUIButton closeBtn;

    private FUIButton rankBtn;

    private GameObject rankBteSele;

    private GameObject awawdBtbSel;

    private FUIButton award;

    private FUILabel tittle;

    private FUILabel m_rank;

    private FUILabel m_index;

    private FUILabel award_label;

    private FUILabel rank_label;

    private FUILabel Info_label;

    //物品列表item
    private GameObject award_Item;

    private GameObject rank_Item;


    //功能选择第List
    List<GameObject> award_ItemList;
    List<GameObject> rank_ItemList;

    FUIScrollView mFUIScroll;

    #endregion


    private KlotskiView m_KlotskiView;
    private KlotskiModel m_KlotskiModel;

    protected override void Awake()
    {
        base.Awake();
        var Content = transform.Find("Content");
        
        closeBtn = Content.Find("closeBtn").GetComponent<FUIButton>();
        rankBtn = Content.Find("tab/rankAward").GetComponent<FUIButton>();
        rankBteSele = Content.Find("tab/rankAward/selectBg").gameObject;
        award = Content.Find("tab/hurtAward").GetComponent<FUIButton>();
        awawdBtbSel = Content.Find("tab/hurtAward/selectBg").gameObject;
        tittle = Content.Find("tittleBg/tittle").GetComponent<FUILabel>();
        m_rank = Content.Find("rank").GetComponent<FUILabel>();
        m_index = Content.Find("index").GetComponent<FUILabel>();

        award_label = award.transform.Find("normalBg/label").GetComponent<FUILabel>();
        rank_label = rankBtn.transform.Find("normalBg/label").GetComponent<FUILabel>();

        mFUIScroll = Content.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        award_Item = Content.transform.Find("itemRoot/hurtAwardItem").gameObject;
        rank_Item = Content.transform.Find("itemRoot/rankAwardItem").gameObject;
        // Template cloned by InitAward for every reward icon in a row's grid.
        mCommonItem =ViewInfo.DicGet("CommonItemCommonItem").gameObject;

        
        //获取klotskiView
        m_KlotskiView = transform.parent.parent.transform.GetComponent<KlotskiView>();

        Info_label = Content.Find("info").GetComponent<FUILabel>();

        // Every tab highlight and normal background starts hidden; the tab handlers then switch on
        // the pair that fits.
        rankBteSele.SetActive(false);
        awawdBtbSel.SetActive(false);
        award.transform.Find("normalBg").gameObject.SetActive(false);
        rankBtn.transform.Find("normalBg").gameObject.SetActive(false);

        m_KlotskiModel = KlotskiModel.inst;


        // Tab 1 is set before Start so the first Ass callback fills the scroll with the player
        // list.
        rankOrAward = 1;//默认伤害奖励

    }

    protected override void Start()
    {
        base.Start();
        closeBtn.OnClickCallback = OnCloseClick;

        rankBtn.OnClickCallback = OnRanClick;

        award.OnClickCallback = OnAwardClick;


        award_label.setText(Lang.get("Klotski_13"));
        rank_label.setText(Lang.get("Klotski_7"));
        Info_label.setText(Lang.get("Klotski_10"));


        // Sends the first rank request; the labels and list fill in only when the server callback
        // runs.
        Ass();

        rank_ItemList = new List<GameObject>() { };
        award_ItemList = new List<GameObject>() { };
        // Init passes an index for a row that does not exist yet; UpdateItem passes an index plus
        // an existing row object to refill.
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitAwardScroll);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateAwardScroll);
    }


    /// <summary>
    /// The player tab fetches again from the server through Ass rather than reloading cached data.
    /// </summary>
    private void OnAwardClick(GameObject arg0)
    {
        rankOrAward = 1;
        Ass();
    }

    /// <summary>
    /// The tier tab reloads from the model's cached m_KlotsRnak without a request. Each selection
    /// object is switched twice. The final state shows rankBteSele and the award tab's normal
    /// background, and hides awawdBtbSel and the rank tab's normal background. cleanAll runs before
    /// reLoad because the two tabs use different row templates.
    /// </summary>
    private void OnRanClick(GameObject arg0)
    {
        rankOrAward = 2;
        rankBteSele.SetActive(false);
        awawdBtbSel.SetActive(true);
        Info_label.gameObject.SetActive(false);
        rankBteSele.transform.Find("label").GetComponent<FUILabel>().setText(Lang.get("Klotski_7"));
        rankBteSele.SetActive(true);
        awawdBtbSel.SetActive(false);
        award.transform.Find("normalBg").gameObject.SetActive(true);
        rankBtn.transform.Find("normalBg").gameObject.SetActive(false);
        tittle.setText(Lang.get("Klotski_7"));

        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(m_KlotskiModel.m_KlotsRnak.Count);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    private void OnCloseClick(GameObject arg0)
    {
        Close();
    }



    void OnInitAwardScroll(params object[] args)
    {
        
        // args[0] is a boxed int; passing null makes AwardItemShow create the row.
        int index = (int)args[0];
        InitAwardItem(index, null);
    }

    void UpdateAwardScroll(params object[] args)
    {
        int index = (int)args[0];
        // args[1] is the existing row, so AwardItemShow refills it instead of cloning.
        GameObject obj = (GameObject)args[1];
        UpdateAwardItem(index, obj);
    }

    void UpdateAwardItem(int index, GameObject obj)
    {
        if (rankOrAward == 1)
        {
            AwardItemShow(index, obj, award_Item);
        }
        else if(rankOrAward==2)
        {
            AwardItemShow(index, obj, rank_Item);
        }
    }

    void InitAwardItem(int index, GameObject obj)
    {
        if (rankOrAward == 1)
        {
            obj = AwardItemShow(index, obj, award_Item);
        }
        else if (rankOrAward == 2)
        {
            obj = AwardItemShow(index, obj, rank_Item);
        }
        // The new row is stored back into the scroll's node list; if rankOrAward is neither 1 nor
        // 2, null is stored.
        mFUIScroll.nodeList[index] = obj;
    }

    /// <summary>
    /// Clones the template under the scroll when obj is null, fills it for the current tab and
    /// returns it.
    /// </summary>
    GameObject AwardItemShow(int index, GameObject obj, GameObject item)
    {
        
        if (obj == null)
        {
            obj = NGUITools.AddChild(mFUIScroll.gameObject, item);
        }


        obj.SetActive(true);
        UIGrid grid = obj.transform.Find("grid").GetComponent<UIGrid>();
        if (rankOrAward == 2)
        {
            obj.transform.Find("medal").gameObject.SetActive(true);
            // A tier whose max equals mix covers one rank. Ranks 1, 2 and 3 get the gold, bronze
            // and silver sprites in that order, and other ranks hide the medal.
            if (m_KlotskiModel.m_KlotsRnak[index].max == m_KlotskiModel.m_KlotsRnak[index].mix)
            {
                InitAward(m_KlotskiModel.m_KlotsRnak[index].rankAwards, grid);
                obj.transform.Find("rank").GetComponent<FUILabel>().setText(m_KlotskiModel.m_KlotsRnak[index].max.ToString());
                if (m_KlotskiModel.m_KlotsRnak[index].max == 1)
                {
                    obj.transform.Find("medal").GetComponent<UISprite>().spriteName = "medal_gold";
                    obj.transform.Find("medal").gameObject.SetActive(true);
                    obj.transform.Find("rank").transform.localPosition = new Vector3(-227f, 0, 0);
                }
                else if (m_KlotskiModel.m_KlotsRnak[index].max == 2)
                {
                    obj.transform.Find("medal").GetComponent<UISprite>().spriteName = "medal_bronze";
                    obj.transform.Find("medal").gameObject.SetActive(true);
                    obj.transform.Find("rank").transform.localPosition = new Vector3(-227f, 0, 0);
                }

                else if (m_KlotskiModel.m_KlotsRnak[index].max == 3)
                {
                    obj.transform.Find("medal").GetComponent<UISprite>().spriteName = "medal_silver";
                    obj.transform.Find("medal").gameObject.SetActive(true);
                    obj.transform.Find("rank").transform.localPosition = new Vector3(-227f, 0, 0);
                }
                else
                {
                    obj.transform.Find("medal").gameObject.SetActive(false);
                    obj.transform.Find("rank").transform.localPosition = new Vector3(-227f, 0, 0);
                }

            }

            else
            {
                // A range tier shows "max-mix", for example max 4 and mix 10 give "4-10". The
                // label moves to x -363 and the medal is hidden.
                obj.transform.Find("rank").GetComponent<FUILabel>().setText(m_KlotskiModel.m_KlotsRnak[index].max + "-" + m_KlotskiModel.m_KlotsRnak[index].mix);
                obj.transform.Find("rank").transform.localPosition = new Vector3(-363, 0, 0);
                InitAward(m_KlotskiModel.m_KlotsRnak[index].rankAwards, grid);
                obj.transform.Find("medal").gameObject.SetActive(false);
            }

            grid.transform.localPosition = new Vector3(-40f, 0, 0);
            // The grid is placed first and then repositioned, so the reward icons are laid out
            // from their new origin.
            grid.Reposition();
        }
        else if(rankOrAward==1)
        {
            // Player rows show rank, name, the count after a localized prefix, VIP level and the
            // user icon.
            obj.transform.Find("rank").GetComponent<FUILabel>().setText(m_KlotskiModel._KlotskiRankInfo[index].rank.ToString());
            obj.transform.Find("name").GetComponent<FUILabel>().setText(m_KlotskiModel._KlotskiRankInfo[index].name.ToString());
            obj.transform.Find("index").GetComponent<FUILabel>().setText(Lang.get("Klotski_12") + m_KlotskiModel._KlotskiRankInfo[index].count.ToString());
            obj.transform.Find("VIPlv/index").GetComponent<FUILabel>().setText(m_KlotskiModel._KlotskiRankInfo[index].vip.ToString());
            obj.transform.Find("IconBG/Texture").GetComponent<FUITexture>().load(GameUtils.GetUserIcon( m_KlotskiModel._KlotskiRankInfo[index].icon));
            if (m_KlotskiModel._KlotskiRankInfo[index].rank == 1)
            {
                obj.transform.Find("medal").GetComponent<UISprite>().spriteName = "medal_gold";
                
                obj.transform.Find("medal").gameObject.SetActive(true);
                // Ranks 1 to 3 restore full scale because a reused row may have been shrunk for a
                // lower rank.
                obj.transform.Find("rank").GetComponent<FUILabel>().transform.localScale=Vector3.one;


            }
            else if (m_KlotskiModel._KlotskiRankInfo[index].rank == 2)
            {
                obj.transform.Find("medal").GetComponent<UISprite>().spriteName = "medal_bronze";
                obj.transform.Find("medal").gameObject.SetActive(true);
                obj.transform.Find("rank").GetComponent<FUILabel>().transform.localScale = Vector3.one;

            }

            else if (m_KlotskiModel._KlotskiRankInfo[index].rank == 3)
            {
                obj.transform.Find("medal").GetComponent<UISprite>().spriteName = "medal_silver";
                obj.transform.Find("medal").gameObject.SetActive(true);
                obj.transform.Find("rank").GetComponent<FUILabel>().transform.localScale = Vector3.one;

            }
            else if (m_KlotskiModel._KlotskiRankInfo[index].rank>3)
            {
                obj.transform.Find("medal").gameObject.SetActive(false);
                obj.transform.Find("rank").GetComponent<FUILabel>().transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            }

        }
        obj.SetActive(true);
        return obj;
    }



    /// <summary>
    /// The callback writes Ugrade into the "ranks" label under m_rank and Urank into the "index"
    /// label under m_index. When Urank is 0, the "ranks" label shows the not-on-rank text instead,
    /// and the index label switches to CurAllSteps if every level is passed.
    /// </summary>
    void Ass()
    {
        GameNetBase.getNet<KlotskiNet>().OnKlotskiRank(() =>
        {
            m_index.GetComponent<FUILabel>().setText(Lang.get("Klotski_1") + ":");
            m_rank.GetComponent<FUILabel>().setText(Lang.get("Klotski_2") + ":");

            m_rank.transform.Find("ranks").GetComponent<FUILabel>().setText(m_KlotskiModel.Ugrade.ToString());
            m_index.transform.Find("index").GetComponent<FUILabel>().setText(m_KlotskiModel.Urank.ToString());

            if (m_KlotskiModel.Urank == 0)
            {
                m_rank.transform.Find("ranks").GetComponent<FUILabel>().setText(Lang.get("Question_notOnRank"));

                if (KlotskiModel.inst.IsAllPass)
                {
                    m_index.transform.Find("index").GetComponent<FUILabel>().setText(m_KlotskiModel.CurAllSteps.ToString());
                }
            }

            // Only tab 1 rebuilds the scroll here, so if the tier tab is active when the reply
            // arrives, its list is left as is.
            if (rankOrAward == 1)
            {
                rankBteSele.SetActive(true);
                awawdBtbSel.SetActive(false);
                Info_label.gameObject.SetActive(true);
                awawdBtbSel.transform.Find("label").GetComponent<FUILabel>().setText(Lang.get("Klotski_13"));
                rankBteSele.SetActive(false);
                awawdBtbSel.SetActive(true);
                award.transform.Find("normalBg").gameObject.SetActive(false);
                rankBtn.transform.Find("normalBg").gameObject.SetActive(true);
                tittle.setText(Lang.get("Klotski_13"));
                mFUIScroll.cleanAll();
                mFUIScroll.reLoad(m_KlotskiModel._KlotskiRankInfo.Count);

            }
        });
    }
    /// <summary>
    /// Set to 1 in Awake; 1 means player list, 2 means reward tiers, and any other value leaves
    /// rows unfilled.
    /// </summary>
    private int rankOrAward = 0;
    List<string> rankType = new List<string>();
    List<int> rankNumber = new List<int>();





    GameObject mCommonItem;
    /// <summary>
    /// Clears the grid first, so a null award list leaves it empty. Each award clones the
    /// CommonItem template into the grid, and each item's load callback repositions the grid again.
    /// </summary>
    void InitAward(List<AwardData> awards, UIGrid grid)
    {
        Utils.clearChild(grid.transform);
        if (awards == null)
            return;

        for (int i = 0; i < awards.Count; i++)
        {
            var commItem = GetWidgets<CommonItem>(mCommonItem.transform, grid.transform);
            ItemUtils.LoadAwardItem(commItem, awards[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, (go, info) =>
            {
                grid.Reposition();                
            });
        }
    }
}
