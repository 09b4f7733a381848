/*
 * Shows granted rewards. ShowAwards turns its argument into a list of AwardData; if heroes are
 * among the awards, a hero showcase widget plays first, and its callback then builds one item
 * widget per award in the table. An AsyncCombiner collects handles from the showcase, the item
 * pass and each item load, and the completion call registered on it makes the panel visible, since
 * Awake starts it hidden. ShowYGAwards and ShowGold prepare the YearGift or FlopEnd section before
 * calling ShowAwards, while ShowTitle fills the title section on its own. OnDestroy adds the
 * awards through ItemUtils.AddAwards when AutoAddAwards is set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CommonGetAwardView : BaseViewWidgets
{
    /// <summary>
    /// When true, OnDestroy passes Awards to ItemUtils.AddAwards, using whatever the last
    /// ShowAwards or ShowGold assigned.
    /// </summary>
    public bool AutoAddAwards = true;

    /// <summary>
    /// Set by ShowAwards or ShowGold; read by ShowAwardsItem and OnDestroy.
    /// </summary>
    private List<AwardData> Awards;

    private Transform Item;

    private Transform HeroAnim;

    private FUIButton ok;

    private UITable table;

    private GameObject mContent;

    private Transform HeroShowContent;

    private FUILabel mOtherTips;

    public CallBack CloseCallBack;
    private Transform EffectRoot;

    private Transform tYearGift;
    private FUILabel lBless;
    private Transform tJuanZhouBg;
    private UIPanel pJuanZhou;
    private Transform tJuanZhouEffect;


    //标题相关
    private Transform mTitleObj;
    private FUITexture mTitleBg1;
    private UISprite mTitleBg2;
    private FUILabel mTitle;
    private FUITexture mTitleIcon;
    private UIGrid mTitleGrid;
    private GameObject mTitlePropItem;

    //翻牌效果获取金币展示
    private Transform mFlopEnd;
    private FUILabel Gold_num;

    /// <summary>
    /// Hands out handles for the hero showcase and the item loads; ShowAwards registers the call
    /// that makes the panel visible.
    /// </summary>
    AsyncCombiner combiner = new AsyncCombiner();

    /// <summary>
    /// Resolves child nodes by fixed paths, so renaming any of them breaks these lookups. The Item
    /// and HeroAnim templates come from ViewInfo.TransfDic instead. The panel starts with
    /// AlphaVisible false and is revealed later by ShowAwards, SetProps or the combiner.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ok = Utils.FindObj<FUIButton>(transform, "Content/ok");
        table = Utils.FindObj<UITable>(transform, "Content/Scroll/Table");
        mContent = transform.Find("Content").gameObject;
        HeroShowContent = transform.Find("HeroShowContent");
        Item = ViewInfo.TransfDic["Item"];
        HeroAnim = ViewInfo.TransfDic["HeroAnim"];
        mOtherTips = Utils.FindObj<FUILabel>(transform, "Content/other/tips");
        mOtherTips.gameObject.SetActive(false);
        EffectRoot = Utils.FindObj<Transform>(mContent.transform, "title/Gongxihuode");

        mTitleObj = transform.Find("Content/titleObj");
        mTitleBg1 = mTitleObj.Find("titleBg").GetComponent<FUITexture>();
        mTitleBg2 = mTitleObj.Find("titleBg/bg").GetComponent<UISprite>();
        mTitle = mTitleObj.Find("titleBg/title").GetComponent<FUILabel>();
        mTitleIcon = mTitleObj.Find("titleBg/icon").GetComponent<FUITexture>();
        mTitleGrid = mTitleObj.Find("grid").GetComponent<UIGrid>();
        mTitlePropItem = mTitleObj.Find("item").gameObject;
        tYearGift = transform.Find("Content/YearGift");
        lBless = find<FUILabel>(tYearGift, "Bg/ContentPanel/Content");
        tJuanZhouBg = tYearGift.Find("Bg");
        pJuanZhou = find<UIPanel>(tYearGift, "Bg/ContentPanel");
        tJuanZhouEffect = tYearGift.Find("JuanZhouOpen");

        mFlopEnd = transform.Find("Content/FlopEnd");
        Gold_num = find<FUILabel>(mFlopEnd, "Num");

        SetManuallyFinish();
        var pan = gameObject.GetComponent<UIPanel>();
        pan.AlphaVisible = false;

        // Paired with EliminateRevertPointEffect, which OnDestroy dispatches.
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
    }

    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.GetAwardOkView);
    }

    protected override void Start()
    {
        base.Start();

        // Close runs before CloseCallBack, which each ShowAwards call replaces.
        ok.OnClickCallback = (go) =>
        {
            Close();
            if (CloseCallBack != null)
            {
                CloseCallBack();
            }
        };

        // A click on the Mask reuses the ok handler, so both paths close and call back the same
        // way.
        UIEventListener.Get(transform.Find("Mask").gameObject).onClick = (go) => 
        {
            Log.l("close ui");
            ok.OnClickCallback.Invoke(ok.gameObject);
        };
    }

    /// <summary>
    /// A List&lt;AwardData&gt; is used as is, while int[][] and string[][] go through Convert. A
    /// null argument only reveals the panel and returns, leaving Awards and CloseCallBack
    /// untouched. With one hero the showcase widget handles it here; with two or more, ShowHeroMore
    /// does; with none, the items are shown at once.
    /// </summary>
    public void ShowAwards(object awards, CallBack closeCall = null)
    {
        EffectRoot.gameObject.SetActive(true);
        if (awards == null)
        {
            var comPan = this.gameObject.GetComponent<UIPanel>();
            comPan.AlphaVisible = true;
            return;
        }
        if (awards is List<AwardData>)
        {
            Awards = (List<AwardData>)awards;
        }
        else
        {
            Awards = Convert(awards);
        }
        CloseCallBack = closeCall;


        var AwardHeroCount = GetAwardHero(Awards);
        // Registered before any handle is created below.
        combiner.AddCompletionCall(new CallBack(() => 
        {
            var comPan = this.gameObject.GetComponent<UIPanel>();
            comPan.AlphaVisible = true;
        }));

        if (AwardHeroCount.Count > 0)
        {

            mContent.SetActive(false);
            HeroShowContent.gameObject.SetActive(true);

            if(AwardHeroCount.Count > 1)
            {
                ShowHeroMore(AwardHeroCount);
                return;
            }

            var commonHeroShowAnim = GetWidgets<CommonHeroShowAnim>(HeroAnim, HeroShowContent);

            // Passes the hero, whether BagModel already holds a role with that sid, and the
            // showcase's own handle. The item pass's handle is created only when the showcase
            // calls back.
            commonHeroShowAnim.SetHeroInfoHaveStar(AwardHeroCount[0], BagModel.inst.GetRoleDataBySid(AwardHeroCount[0].sid) != null, () =>
            {
                ShowAwardsItem(combiner.CreateAsyncHandle());
            },combiner.CreateAsyncHandle());
        }
        else
        {
            ShowAwardsItem(combiner.CreateAsyncHandle());
        }
      
    }

    /// <summary>
    /// Collects the hero info of each hero-type award in order, duplicates included; ShowHeroMore
    /// later drops repeated sids.
    /// </summary>
    List<HeroModelInfo> GetAwardHero(List<AwardData> awadList)
    {
        var awardHeroList = new List<HeroModelInfo>();
        for (var i = 0; i < awadList.Count; i++)
        {
            if (awadList[i].mAwardType == AwardType.hero)
            {
                awardHeroList.Add(awadList[i].m_heroModelInfo);
            }
        }
        return awardHeroList;
    }

    /// <summary>
    /// A null bless hides the YearGift panel. Otherwise the JuanZhouOpen effect plays first and the
    /// Bg appears after 0.8 seconds, while ShowAwards proceeds at once.
    /// </summary>
    public void ShowYGAwards(int num,string bless, List<AwardData> awards,CallBack call)
    {
        if (bless == null)
        { 
            tYearGift.gameObject.SetActive(false); 
        }
        else
        {
            lBless.text = bless;
            tYearGift.gameObject.SetActive(true);
            tJuanZhouBg.gameObject.SetActive(false);
            tJuanZhouEffect.gameObject.SetActive(true);
            DelayRun(0.8f, () => 
            {
                tJuanZhouBg.gameObject.SetActive(true);
            });
        }
        ShowAwards(awards, call);
    }

    /// <summary>
    /// FlopEnd is enabled and the table's parent panel disabled before the null check, so a null
    /// reward keeps those changes and returns without calling ShowAwards. The counts of the
    /// converted awards are summed, so 100 and 250 show x350. The raw reward then goes to
    /// ShowAwards, which converts it again.
    /// </summary>
    public void ShowGold(object reward,CallBack call)
    {
        mFlopEnd.gameObject.SetActive(true);
        table.transform.parent.GetComponent<UIPanel>().enabled = false;
        long num = 0;
        if (reward == null)
            return;
        Awards = Convert(reward);
        for (int i = 0; i < Awards.Count; i++)
        {
            num += Awards[i].mCount;
        }
        Gold_num.text = "x" + num;
        ShowAwards(reward,call);
    }

    /// <summary>
    /// Swaps the effect played by the InspectorPlayUIEffect on the title effect node.
    /// </summary>
    public void ChangeEffect(string effectName)
    {
        EffectRoot.GetComponent<InspectorPlayUIEffect>().EffectName = effectName;
    }

    /// <summary>
    /// The tip label starts hidden in Awake and stays hidden until this sets its text and position.
    /// </summary>
    public void SetTips(string tip,Vector3 tipVec)
    {
        
        mOtherTips.setText(tip);
        mOtherTips.transform.localPosition = tipVec;
        mOtherTips.gameObject.SetActive(true);

    }

    /// <summary>
    /// effectColor is set only when an effect style is chosen, and the gradient colours only when
    /// grad is true; otherwise the label keeps its earlier values.
    /// </summary>
    public void ChangeTips(int fontSize,bool grad,UILabel.Effect type, Color mainColor, Color gradTop,Color gradDown,Color effColor)
    {

        mOtherTips.fontSize = fontSize;
        mOtherTips.applyGradient = grad;
        mOtherTips.effectStyle = type;
        if(type != UILabel.Effect.None)
            mOtherTips.effectColor = effColor;
        if (grad)
        {
            mOtherTips.gradientTop = gradTop;
            mOtherTips.gradientBottom = gradDown;
        }
        mOtherTips.color = mainColor;
    }


    /// <summary>
    /// Builds two maps keyed by sid: whether the bag already holds the role, and its star. The
    /// first occurrence of a sid wins, so the same hero awarded at stars 3 and 5 keeps 3. An empty
    /// list goes straight to the items.
    /// </summary>
    void ShowHeroMore(List<HeroModelInfo> heros)
    {
        if(heros.Count > 0)
        {
            var commonHeroShowAnim = GetWidgets<CommonHeroShowAnim>(HeroAnim, HeroShowContent);
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            Dictionary<string, int> dic2 = new Dictionary<string, int>();
            for(int i = 0; i < heros.Count; i++)
            {
                if(!dic.ContainsKey(heros[i].sid))
                {
                    dic.Add(heros[i].sid, BagModel.inst.GetRoleDataBySid(heros[i].sid) != null);
                    dic2.Add(heros[i].sid, heros[i].star);
                }
            }
            commonHeroShowAnim.SetHeroInfo(dic, dic2, () =>
            {
                ShowAwardsItem(combiner.CreateAsyncHandle());
            },combiner.CreateAsyncHandle());

        }
        else
        {
            ShowAwardsItem(combiner.CreateAsyncHandle());
        }
    }

    /// <summary>
    /// Replaces the hero showcase with the content. Each award gets a CommonItem cloned from the
    /// Item template under the table, loaded with click and scroll enabled.
    /// </summary>
    void ShowAwardsItem(AsyncCombiner.AsyncHandle handle)
    {
        mContent.SetActive(true);
        HeroShowContent.gameObject.SetActive(false);
        for (int i = 0; i < Awards.Count; i++)
        {
            AwardData data = Awards[i];
            Def.GoodsResType outResType = Def.GoodsResType.None;
            CommonItem common = GetWidgets<CommonItem>(Item, table.transform);
            // Each loaded item repositions the table and finishes its own handle.
            var itemHandle = combiner.CreateAsyncHandle();
            ItemUtils.LoadAwardItem(common,data,new GeneralCommonInfo(){C_IsClick = true,C_Scroll = true},(go,info)=>
            {
                table.repositionNow = true;
                itemHandle.Finish();
            });
        }
        // The shared handle is finished once every item handle exists, or at once for an empty list.
        handle.Finish();
        // Repositions at once; each item's load callback asks for another reposition through
        // repositionNow once its content is in.
        table.Reposition();

        // Tells the guide system that the award view is ready.
        GuideDoSomething();

    }


    /// <summary>
    /// Each row is read by index as type, arg1 and arg2, so a row shorter than three throws. Int
    /// rows are turned into strings so that both forms share ItemUtils.SetAward. Any other argument
    /// type yields an empty list.
    /// </summary>
    List<AwardData> Convert(object args)
    {
        List<AwardData> ls = new List<AwardData>();

        if (args is int[][])
        {
            int[][] temp = (int[][])args;
            for (int i = 0; i < temp.Length; i++)
            {
                int type = Utils.StrToInt(temp[i][0].ToString());
                string arg1 = temp[i][1].ToString();
                string arg2 = temp[i][2].ToString();

                ls.Add(ItemUtils.SetAward(type, arg1, arg2));
            }
        }
        else if (args is string[][])
        {
            var temp = (string[][])args;
            for (int i = 0; i < temp.Length; i++)
            {
                int type = Utils.StrToInt(temp[i][0]);
                var arg1 = temp[i][1];
                var arg2 = temp[i][2];

                ls.Add(ItemUtils.SetAward(type, arg1, arg2));
            }
        }
        return ls;
    }

    //显示标题
    public void ShowTitle(string id)
    {
        TitleConfig info = GameConfig.get<TitleConfig>(id);
        if (info == null)
        {
            return;
        }
        mTitleBg1.Set_LoadedAutoPixel = true;
        mTitleBg1.load(@"Achievement/" + info.color);
        mTitleBg2.spriteName = info.color + "1";
        mTitle.setText(info.name);
        GameUtils.SetTitleName(info.color, mTitle);
        mTitleIcon.load(info.icon);
        SetProps(mTitleGrid, mTitlePropItem, info.props, info.liking);
        GlobalEvent.dispatch(eEventName.AwardTitle);
    }

    /// <summary>
    /// Null props returns before the title object is shown or the panel revealed. Otherwise the
    /// grid is cleared, a liking row goes first when liking parses above zero, then one row per
    /// prop; a prop {"3","20"} shows the RoleProp_3 text with +20.
    /// </summary>
    private void SetProps(UIGrid grid, GameObject item, string[][] props, string liking)
    {
        if (props == null) return;
        mTitleObj.gameObject.SetActive(true);
        Utils.clearChild(grid.transform);
        if (!string.IsNullOrEmpty(liking) && ClassStaticEx.ToDouble(liking) > 0)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, item);
            go.SetActive(true);
            go.GetComponent<FUILabel>().setText(Lang.get("Achieve_tips16"));
            go.transform.Find("label").GetComponent<FUILabel>().setText("+" + liking);
        }
        for (int i = 0; i < props.Length; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, item);
            go.SetActive(true);
            go.GetComponent<FUILabel>().setText(Lang.get("RoleProp_" + props[i][0]));
            go.transform.Find("label").GetComponent<FUILabel>().setText("+" + props[i][1]);
        }
        grid.Reposition();
        var comPan = this.gameObject.GetComponent<UIPanel>();
        comPan.AlphaVisible = true;
    }

    /// <summary>
    /// Adds Awards before base teardown, only when AutoAddAwards is set.
    /// </summary>
    protected override void OnDestroy()
    {
        if (AutoAddAwards)
            ItemUtils.AddAwards(Awards);
        base.OnDestroy();
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);
    }
}
