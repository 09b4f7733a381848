/*
 * Runs a limited-time card summon screen and its draw log popup. LuckCardSummonView reads prices,
 * free draws, remaining draws and featured cards from LuckSummonModel. When a single or ten-draw
 * button is pressed it checks free draws, tickets and diamonds, then asks the server for the owned
 * card count. Where tickets must be bought it requests that purchase before the draw itself.
 * Results are split into cards and other items: cards are revealed one at a time by PlayAnim and
 * Next, then ShowOtherAward lays out all rewards in two rows. The record button fetches the server
 * log and passes it to LuckCardLogView, which fills a recycled scroll list through its Init and
 * UpdateItem events.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Lorbebex;
using RoleEquipCard;
/// <summary>
///  /// 幸运召唤抽卡
/// </summary>
public class LuckCardLogView : BaseViewWidgets
{
    /// <summary>
    /// Found by path under Container in Awake rather than bound by attribute, so Awake has to run
    /// before Start or InitView touch them; item is the hidden row template cloned for each log
    /// entry.
    /// </summary>
    FUIButton cloese;
    GameObject item;
 
    FUILabel title;
    [ViewComponentBind(AbsolutePath = "Container/MyToggle")]
    public FUIButton UI_MToggle;
    [ViewComponentBind(AbsolutePath = "Container/AllToggle")]
    public FUIButton UI_AToggle;

    FUIScrollView m_Scroll;
    /// <summary>
    /// Log entries of the current list, set by InitView and read by index in items, so every index
    /// the scroll view raises must stay below its Count.
    /// </summary>
    List<SummonLogData> infos;
    protected override void Awake()
    {
        base.Awake();
        Transform container = transform.Find("Container");

        cloese = container.Find("Cloes").GetComponent<FUIButton>();
        title = container.Find("Title_BG/Label").GetComponent<FUILabel>();
        item = container.Find("item").gameObject;
        m_Scroll = container.Find("Root/Container/Scroll View").GetComponent<FUIScrollView>(); 
    }
    protected override void Start()
    {

        base.Start();
        cloese.OnClickCallback = delegate(GameObject g)
        {
            this.Close();
        };

        // The scroll view raises Init to create a row and UpdateItem to refill an existing row;
        // both read infos, which InitView sets before calling reLoad.
        m_Scroll.AddEvent(eFUIScrollViewEvent.Init, itemShow);
        m_Scroll.AddEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
        // Both toggles are hidden, so this log shows one list without a mine/all switch.
        UI_MToggle.gameObject.SetActive(false);
        UI_AToggle.gameObject.SetActive(false);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes so the scroll view no longer calls into this destroyed view.
        m_Scroll.RemoveEvent(eFUIScrollViewEvent.Init, itemShow);
        m_Scroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
   }
    /// <summary>
    /// A null or empty title falls back to the localized default. cleanAll drops the existing rows
    /// before reLoad builds rows for the new count, so calling InitView again replaces the whole
    /// list.
    /// </summary>
    public void InitView( List<SummonLogData> logList,string titleName=null)
    {
        if (string.IsNullOrEmpty(titleName))
        {
            title.text = Lang.get("lottery_show_award");
        }
        else
        {
            title.text = titleName;
        }
        infos = logList;
        m_Scroll.cleanAll();
        m_Scroll.reLoad(infos.Count);
        m_Scroll.transform.parent.Find("Outline").gameObject.SetActive(false);
        m_Scroll.IsAsyncLoad = false;
    }
    /// <summary>
    /// obj[0] carries the row index; a fresh row is built from the template and stored in nodeList
    /// at that index so later UpdateItem calls can hand the same object back.
    /// </summary>
    void itemShow(params object[] obj)
    {
        int ID = (int)obj[0];
        GameObject SetGo = items(ID, null);
        m_Scroll.nodeList[ID] = SetGo;
    }
    /// <summary>
    /// obj[1] is an existing row object, refilled in place with the entry at index obj[0].
    /// </summary>
    void Updatitem(params object[] obj)
    {
        int ID = (int)obj[0];
        GameObject UpdateGo = (GameObject)obj[1];
        items(ID, UpdateGo);
    }
    /// <summary>
    /// Clones the item template under the scroll view when go is null, otherwise refills go. The
    /// stored time is converted by STime.ConvertLongDateTime and shown to the minute.
    /// </summary>
    GameObject items(int index, GameObject go)
    {
        if (go == null)
            go = NGUITools.AddChild(m_Scroll.gameObject, item);
        string info = "";
        go.transform.Find("time").GetComponent<FUILabel>().setText(
            STime.ConvertLongDateTime(infos[index].time).ToString("yyyy-MM-dd HH:mm"));
        SummonLogData data = infos[index];
        string name = "";
        name = GameUtils.GetItemAndResourceName(data.award);
        // Hero awards get the hero star count and the 星 suffix appended to the item name; the info
        // line then formats player name, award name and count through LuckSummon_Tips_1.
        if (data.award.mAwardType == AwardType.hero)
        {
            name += data.award.m_heroModelInfo.star + "星";
        }
            info = Lang.get("LuckSummon_Tips_1", data.name, name, data.award.mCount);
      
        go.transform.Find("info").GetComponent<FUILabel>().setText(info);
        
        return go;
    }
}

/// <summary>
/// Main summon screen, created through the view system and reused across draws; its per-draw state
/// lives in cardAward, propAward, awardCardIndex and type.
/// </summary>
public class LuckCardSummonView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/title")]
    public Transform UI_title;
    [ViewComponentBind(AbsolutePath = "Content/one")]
    public FUIButton OneBtn;
    [ViewComponentBind(AbsolutePath = "Content/one/Sprite/Label")]
    public FUILabel OneLabel;

    [ViewComponentBind(AbsolutePath = "Content/one/freeLabel")]
    public FUILabel freeLabel;
    [ViewComponentBind(AbsolutePath = "Content/one/Sprite")]
    public GameObject oneObj;

    [ViewComponentBind(AbsolutePath = "Content/ten")]
    public FUIButton TenBtn;
    [ViewComponentBind(AbsolutePath = "Content/ten/Sprite/Label")]
    public FUILabel TenLabel;

    [ViewComponentBind(AbsolutePath = "Content/awardPreview")]
    public FUIButton AwardsPreview;

    [ViewComponentBind(AbsolutePath = "Content/awardRecord")]
    public FUIButton UI_awardRecordBtn;

    [ViewComponentBind(AbsolutePath = "Content/ChildView")]
    public Transform UI_ChildView;

    [ViewComponentBind(AbsolutePath = "Content/forceBtn")]
    public FUIButton UI_forceBtn;

    [ViewComponentBind(AbsolutePath = "Content/Help")]
    public FUIButton UI_helpBtn; 

    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_Close;

    [ViewComponentBind(AbsolutePath = "Content/Card")]
    public Transform UI_Card;
    CommonUserTittle UserTittle;

    [ViewComponentBind(AbsolutePath = "AwardCardShow")]
    public Transform UI_AwardCardShow;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow")]
    public Transform UI_AwardOtherShow;  

    [ViewComponentBind(AbsolutePath = "Content")]
    public GameObject UI_Content;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/tips/item")]
    public FUITexture UI_TipsProp;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/AgainBtn/Label")]
    public FUILabel UI_AgainLabel;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/AgainCost/CostLabel")]
    public FUILabel UI_AgainCostLabel;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/tips")]
    public FUILabel UI_OtherTips;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/RewardItemContainer")]
    public Transform UI_AwardItemContent;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/cardItem")]
    public GameObject OtherCardItem;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/RewardItem")]
    public GameObject RewardItem;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/AgainBtn")]
    public FUIButton UI_AgainBtn;
    [ViewComponentBind(AbsolutePath = "AwardOtherShow/LotteryRewardContent/BackBtn")]
    public FUIButton UI_BackBtn;
    [ViewComponentBind(AbsolutePath = "AwardCardShow/mask")]
    public FUIButton UI_Mask;
    /// <summary>
    /// Filled from the latest draw result: force cards go to cardAward for the reveal sequence,
    /// every other reward to propAward. Both are cleared at the start of each result handler.
    /// </summary>
    List<RoleEquipCard.CardData> cardAward = new List<RoleEquipCard.CardData>();
    List<LotteryRewardData> propAward = new List<LotteryRewardData>();
    /// <summary>
    /// Index of the next card to reveal. PlayAnim increments it; Next sets it to -1 once every card
    /// is shown, which keeps a pending PlayAnim from calling Next again.
    /// </summary>
    int awardCardIndex = 0;
    /// <summary>
    /// Kept so the Again button repeats the same kind of draw and ShowOtherAward shows the matching
    /// price and label.
    /// </summary>
    bool type;//false  单抽  true 十连

    LuckSummonModel model;
    bool isFree;  //记录是否第一次免费

    [ViewComponentBind(AbsolutePath = "Content/time/Label")]
    public FUILabel UI_timeLabel;
    /// <summary>
    /// Starts at 1 so the first Update refreshes the countdown at once instead of after a full
    /// second.
    /// </summary>
    float t = 1;

    [ViewComponentBind(AbsolutePath = "Content/tips/Sprite/Label")]
    public FUILabel UpNumLabel;
    [ViewComponentBind(AbsolutePath = "Content/tips/Label2")]
    public FUILabel UpTipLabel;

    /// <summary>
    /// Bag entry of the summon ticket, looked up once in Start; each cost check treats a null entry
    /// as 0 tickets.
    /// </summary>
    ItemData roll;

    /// <summary>
    /// Card cap from config; a draw is refused when the server-reported card count is already at or
    /// above it.
    /// </summary>
    int maxCard;

    protected override void Start()
    {
        base.Start();
        model = LuckSummonModel.Inst;
        UserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UI_title);
        UserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money,Def.GoodsResType.CardCoin);
        AwardsPreview.OnClickCallback = OnAwardsPreviewBtn;
        UI_awardRecordBtn.OnClickCallback = OnAwardsListBtn;
        UI_forceBtn.OnClickCallback = OnForceBtn;
        UI_helpBtn.OnClickCallback = OnHelpBtn;
        OneBtn.OnClickCallback = OneOnClick;
        TenBtn.OnClickCallback = TenOnClick;
        UI_Close.OnClickCallback = (GameObject go) =>
        {
            Close();
            RootView.CloseAndDispatchFullView();
        };
        roll = BagModel.inst.GetItemBySid(model.CardRoll.ToString());
        maxCard=GameConfig.get<LimitorceSettingCfg>("maxCard").num;

        commonItem = ViewInfo.DicGet("CommonItem").gameObject;

        UpNumLabel.text = Lang.get("LuckSummon_Tips_3",model.CardUPNum);
        // The featured count is wrapped in NGUI colour markup, with [-] closing the colour.
        UpTipLabel.text = model.CardPanelTip+"[FF4932]"+model.CardUPNum + "[-]";


        //设置抽卡页面默认显示

        UI_AwardCardShow.gameObject.SetActive(false);
        // Hides both result panels and reruns the last draw through the same click handler, so
        // draw counts, free draws and costs are checked again.
        UI_AgainBtn.OnClickCallback = (GameObject go) =>
        {
            UI_AwardCardShow.gameObject.SetActive(false);
            UI_AwardOtherShow.gameObject.SetActive(false);
            if (type)
                TenOnClick(null);
            else
                OneOnClick(null);
        };
        UI_BackBtn.OnClickCallback = (GameObject go) =>
        {
            UI_AwardOtherShow.gameObject.SetActive(false);

        };
        // Skips the current card reveal: the running wait is stopped and Next advances at once.
        UI_Mask.OnClickCallback = (GameObject go) =>
        {
            StopAllCoroutines();
            StopCoroutine(PlayAnim());
            Next();

        };
        GetMainCard();
        OneLabel.text = Lang.get("buy_vitality_needCost",model.Cardrmb);
        TenLabel.text = Lang.get("buy_vitality_needCost",model.CardTenrmb);
        // A free draw left shows the free label in place of the diamond cost sprite; UpView
        // applies the same rule later.
        if (model.CardFree >= 1)
        {
            freeLabel.gameObject.SetActive(true);
            oneObj.SetActive(false);
        }
        else
        {
            freeLabel.gameObject.SetActive(false);
            oneObj.SetActive(true);
        }
        ShowRmbLabel();

        // Lets other code refresh the free-draw state through LuckViewUpShow; the listener is
        // removed in OnDestroy.
        GlobalEvent.add(eEventName.LuckViewUpShow,UpView);

    }


    /// <summary>
    /// Accumulates frame time and updates the countdown once per second.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        t += Time.deltaTime;
        if (t >= 1)
        {
            t = 0;
            UpdateTime();
        }
    }

    private void UpView(params object[] args) {
        
        if (model.CardFree >= 1){
            freeLabel.gameObject.SetActive(true);
            oneObj.SetActive(false);
        }
        else {
            freeLabel.gameObject.SetActive(false);
            oneObj.SetActive(true);
        }
    }
   

    

    /// <summary>
    /// 单抽
    /// </summary>
    /// <param name="go"></param>
    void OneOnClick(GameObject go)
    {
        // CardDrawNum is the number of draws left. It is decremented once the server answers the
        // draw.
        if (model.CardDrawNum < 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_LotteryCountLack"));
            return;
        }
        type = false;
        // Free draws skip the ticket and diamond checks and go through DrawAward(1). CardFree is
        // lowered here, right away rather than in the server callback, and the button switches to
        // the paid look when it reaches 0.
        if (LuckSummonModel.Inst.CardFree >= 1)
        {
            isFree = true;
            DrawAward(1);
            LuckSummonModel.Inst.CardFree--;
            if (LuckSummonModel.Inst.CardFree <= 0)
            {
                freeLabel.gameObject.SetActive(false);
                oneObj.SetActive(true);
                OneLabel.setText(Lang.get("LimitorceSummon_Tips8",model.Cardrmb));
            }
            
        }
        else
        {
            isFree = false;
            //钻石免费
            int ticketCount = roll == null ? 0 : roll.count;
            // Diamond cost is Cardrmb when no ticket is held and 0 otherwise; e.g. Cardrmb 300
            // with 0 tickets needs 300 diamonds, with 1 ticket none.
            if (UserInfoModel.inst.RMB < model.Cardrmb * (ticketCount >= 1 ? 0 : 1))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                return;
            }
            else
            {
                // need is how many tickets to buy: 1 minus held tickets, floored at 0, so 1
                // without a ticket and 0 with any.
                int need = 1;
                need = need - (ticketCount);
                if (need < 0)
                {
                    need = 0;
                }
                // The confirm widget appears only when diamonds will be spent and the player
                // setting asks for it; confirming runs the same DrawAward(need, 1) as the direct
                // branch.
                if (ticketCount < 1 && GameSetModel.inst.IsTipsRmbConsume)
                {
                    GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", (LotteryBuyHintWidget widget) =>
                    {
                        widget.InitView(model.Cardrmb, "3791", 1, () => { DrawAward(need, 1); });
                    }, transform);
                }
                else
                { DrawAward(need, 1); }
            }
        }
    }




    /// <summary>
    /// 十连抽
    /// </summary>
    /// <param name="go"></param>
    void TenOnClick(GameObject go)
    {
        if (model.CardDrawNum < 10) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_LotteryCountLack"));
            return;
        }
        isFree = false;
        type = true;
        //钻石免费
        int rolel = roll == null ? 0 : roll.count;

        // Diamonds must cover the tickets missing from CardRollNum; e.g. CardRollNum 10, 3 tickets
        // and Cardrmb 300 need 7 * 300 = 2100. With more tickets than CardRollNum the factor is 0.
        if (UserInfoModel.inst.RMB < model.Cardrmb * (rolel <= model.CardRollNum ? model.CardRollNum - rolel : 0))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
            return;
        }
        else
        {
            // need repeats that factor as the number of tickets to buy, floored at 0.
            int need = model.CardRollNum;
            need = need - (rolel);
            if (need < 0) { need = 0; }

            // The confirm widget shows the total Cardrmb * need and, on confirm, runs the same
            // ten-draw request as the direct branch.
            if (rolel < 10 && GameSetModel.inst.IsTipsRmbConsume)
            {
                GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", (LotteryBuyHintWidget widget) =>
                {
                    widget.InitView(model.Cardrmb * need, "3791", model.CardRollNum, () => { DrawAward(need, 10); });
                }, transform);
            }
            else
            { DrawAward(need, 10); }
        }
    }


    //单抽
    //传递参数为 1  是单抽
    void DrawAward(int type)
    {
        // Free draw path: first asks the server for the owned card count and stops with a tip at
        // maxCard, otherwise requests LuckyDraw for type draws of pool Cardid without touching
        // tickets or diamonds.
        GameNetBase.getNet<RoleEquipCardNet>().GetCardNum((int num)=> {

            if (num >= maxCard)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                return;
            }

            GameNetBase.getNet<LuckSummonNet>().LuckyDraw(() =>
            {
                // Remaining draws drop by the draw count, 1 or 10, only after the server answers.
                model.CardDrawNum -= type;
                cardAward.Clear();
                // Non-card rewards are taken from BaseAwardList at the same index, so the two
                // lists must line up entry for entry.
                propAward.Clear(); for (int i = 0; i < model.AwardList.Count; i++)
                {
                    if (model.AwardList[i].mAwardType == AwardType.force_card)
                    {
                        cardAward.Add(model.AwardList[i].mCardData);
                    }
                    else
                    {
                        propAward.Add(model.BaseAwardList[i]);
                    }
                }
                //显示动画
                if (cardAward.Count != 0)
                {
                    // With cards present the reveal restarts from the first card, and any running
                    // reveal is stopped first; with none the summary opens directly.
                    awardCardIndex = 0;
                    StopAllCoroutines();
                    StartCoroutine(PlayAnim());
                }
                else
                {
                    ShowOtherAward();
                }
                // Draw rewards and extra rewards are added to the local inventory after the
                // display has started.
                ItemUtils.AddAwards(model.AwardList);
                ItemUtils.AddAwards(model.extraAwardList);
            }, type, model.Cardid.ToInt());
        });



    }


    /// <summary>
    /// type 为 1  在 rmb 单抽 只有一
    /// </summary>
    /// <param name="count"></param>
    /// <param name="type"> 10  为 10 连抽   其他单抽</param>
    void DrawAward(int count, int type)
    {
        // Paid path with the same card-cap check. LCardLotteryRoll buys count tickets; its
        // callback mirrors the purchase locally by taking Cardrmb * count diamonds and adding
        // count tickets before the draw request runs.
        GameNetBase.getNet<RoleEquipCardNet>().GetCardNum((int num) =>
        {

            if (num >= maxCard)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                return;
            }


            GameNetBase.getNet<LuckSummonNet>().LCardLotteryRoll(2, count, () =>
            {
                UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, UserInfoModel.inst.RMB - model.Cardrmb * count);
                BagModel.inst.AddItem(model.CardRoll.ToString(), count);
                GameNetBase.getNet<LuckSummonNet>().LuckyDraw(() =>
                {
                    // Result handling matches the free path, plus a cost colour refresh and ticket
                    // removal.
                    model.CardDrawNum -= type;
                    cardAward.Clear();
                    propAward.Clear();
                    for (int i = 0; i < model.AwardList.Count; i++)
                    {
                        if (model.AwardList[i].mAwardType == AwardType.force_card)
                        {
                            cardAward.Add(model.AwardList[i].mCardData);
                        }
                        else
                        {
                            propAward.Add(model.BaseAwardList[i]);
                        }
                    }
                    //显示动画
                    if (cardAward.Count != 0)
                    {
                        awardCardIndex = 0;
                        StopAllCoroutines();
                        StartCoroutine(PlayAnim());
                    }
                    else
                    {
                        ShowOtherAward();
                    }
                    ShowRmbLabel();
                    ItemUtils.AddAwards(model.AwardList);
                    ItemUtils.AddAwards(model.extraAwardList);
                    // Removes the tickets used: CardRollNum for a ten draw, 1 otherwise; e.g. 3
                    // held plus 7 bought minus 10 leaves 0.
                    if (type == 10)
                    {
                        BagModel.inst.RemoveItem(model.CardRoll.ToString(), model.CardRollNum);
                    }
                    else
                        BagModel.inst.RemoveItem(model.CardRoll.ToString(), 1);
                }, type, model.Cardid.ToInt());
            });
        });


    }

    void UpdateTime()
    {
        // leftTime is in seconds; e.g. 90061 gives 1 day, 1 hour, 1 minute, 1 second. At or past
        // CardEndTime the view shows the end text, stops reveals and closes the same way as the
        // close button.
        long leftTime = model.CardEndTime - STime.getNowUnixTime();
        if (leftTime > 0)
        {
            int day = (int)leftTime / (60 * 60 * 24);
            if (day < 0)
                day = 0;
            int hour = ((int)leftTime / (60 * 60)) % 24;
            int min = ((int)leftTime / 60) % 60;
            int sec = ((int)leftTime) % 60;
            UI_timeLabel.setText(Lang.get("LimitorceSummon_Tips5",day,hour,min,sec));
        }
        else
        {
            UI_timeLabel.setText(Lang.get("ArmyBoss_activityEnd"));
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"));
            StopAllCoroutines();
            Close();
            RootView.CloseAndDispatchFullView();
        }
    }


    /// <summary>
    /// Fills one UI_Card child per featured card id, so UI_Card needs at least CardUPcard.Count
    /// children; the level label is fixed at 1.
    /// </summary>
    void GetMainCard()
    {
        for (int i = 0; i < model.CardUPcard.Count; i++)
        {
            var cardData = new RoleEquipCard.CardData(model.CardUPcard[i].ToString(),model.CardUPcard[i].ToString(), 0, 1);
            GameObject go = UI_Card.GetChild(i).gameObject;
            go.transform.Find("cardItem/Enabled/Bg").GetComponent<FUITexture>().load ("RoleEquipCard/CardBorder/" + cardData.DB.Quality);
            go.transform.Find("cardItem/Enabled/Tex").GetComponent<FUITexture>().load(cardData.DB.Icon);
            go.transform.Find("cardItem/Enabled/Name").GetComponent<FUILabel>().text = cardData.DB.Name;
            go.transform.Find("cardItem/Enabled/Lv").GetComponent<FUILabel>().text = 1.ToString();
            var stars = go.transform.Find("cardItem/Enabled/Stars").gameObject;
            // Stars are fitted to cardData.Star: extras from index Star upward are destroyed, then
            // clones of the first star are added until the count reaches Star. Unity destroys at
            // end of frame, so childCount still counts destroyed stars and the add loop runs only
            // when there were too few.
            for (int j = cardData.Star; j < stars.transform.childCount; j++)
            {
                UnityEngine.Object.Destroy(stars.transform.GetChild(j).gameObject);
            }
            Transform star = stars.transform.GetChild(0);
            for (int j = stars.transform.childCount; j < cardData.Star; j++)
            {
                GameUtils.AddChild(star.gameObject, stars.transform);
            }
            stars.transform.GetComponent<UIGrid>().repositionNow = true;

        }



    }

    /// <summary>
    /// Opens the reward preview inside UI_ChildView.
    /// </summary>
    void OnAwardsPreviewBtn(GameObject go)
    {
        var awardsPrePanel = GetWidgets<LuckAwardsPreView>(ViewInfo.DicGet("AwardsPrePanel"), UI_ChildView);
        awardsPrePanel.SetType(2);
    }

    /// <summary>
    /// 显示钻石不足颜色
    /// </summary>
    void ShowRmbLabel()
    {
        //钻石不足
        int ticketCount = roll == null ? 0 : roll.count;
        
        // Same cost rules as the click handlers, so a red label matches a click that would be
        // refused for lack of diamonds.
        if (UserInfoModel.inst.RMB < model.Cardrmb * (ticketCount >= 1 ? 0 : 1))
        {
            OneLabel.color = Color.red;
        }
        else
        {
            OneLabel.color = Color.white;
        }

        if (UserInfoModel.inst.RMB < model.Cardrmb * (ticketCount <= model.CardRollNum ? model.CardRollNum - ticketCount : 0))
        {
            TenLabel.color = Color.red;
        }
        else
        {
            TenLabel.color = Color.white;
        }
    }

    /// <summary>
    /// Fetches this pool's log from the server and builds the log view only in the callback.
    /// </summary>
    void OnAwardsListBtn(GameObject go)
    {
        GameNetBase.getNet<LuckSummonNet>().GetLog((List<SummonLogData> infos) =>
        {
            var logPanel = GetWidgets<LuckCardLogView>(ViewInfo.DicGet("CardLogPanel"), UI_ChildView);
            logPanel.InitView(infos);
        }, model.Cardid.ToInt());
    }

    /// <summary>
    /// Opens the card store through a global event; TryFinish is called after the dispatch, and the
    /// completion call does nothing.
    /// </summary>
    void OnForceBtn(GameObject go)
    {
        SyncUiEvent sync = new SyncUiEvent(StoreType.CardStore);
        sync.Combiner.AddCompletionCall(() =>
        {
        });
        GlobalEvent.dispatch(eEventName.StoreNormalShow, sync);
        sync.TryFinish();
    }

    void OnHelpBtn(GameObject go)
    {
        var helpPanel = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"),UI_ChildView);
        helpPanel.SetData(Config.getConfig<LuckSummonCardConfig>());
    }

    /// <summary>
    /// Hides the main content and summary, then fills the reveal panel with one card's quality
    /// border, icon, name and stars, fitted as in GetMainCard.
    /// </summary>
    void ShowCardAward(RoleEquipCard.CardData data)
    {
        UI_Content.SetActive(false);
        UI_AwardOtherShow.gameObject.SetActive(false);
        UI_AwardCardShow.gameObject.SetActive(true);
        UI_AwardCardShow.Find(@"texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Bg")
            .GetComponent<FUITexture>()
            .load("RoleEquipCard/CardBorder/" + data.DB.Quality);
        
        UI_AwardCardShow.Find(@"texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Tex")
            .GetComponent<FUITexture>()
            .load(data.DB.Icon);
        UI_AwardCardShow.Find(@"texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Name")
            .GetComponent<FUILabel>().text = data.DB.Name;
        var stars = UI_AwardCardShow.Find(@"texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Stars");
        for (int j = data.Star; j < stars.childCount; j++)
        {
            UnityEngine.Object.Destroy(stars.GetChild(j).gameObject);
        }
        Transform star = stars.GetChild(0);
        for (int j = stars.childCount; j < data.Star; j++)
        {
            GameUtils.AddChild(star.gameObject, stars);
        }
        stars.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Shows the current card, advances the index and after 4 seconds moves on through Next unless
    /// the sequence has ended; a mask click cuts the wait short.
    /// </summary>
    IEnumerator<WaitForSeconds> PlayAnim()
    {
        ShowCardAward(cardAward[awardCardIndex]);
        awardCardIndex++;
        yield return new WaitForSeconds(4f);
        if (awardCardIndex >= 0)
            Next();
    }
    /// <summary>
    /// When every card has been revealed the main content returns, the index becomes -1 and the
    /// summary opens; otherwise the next card's reveal replaces any running one.
    /// </summary>
    void Next()
    {
        if (awardCardIndex >= cardAward.Count)
        {
            UI_Content.SetActive(true);

            UI_AwardCardShow.gameObject.SetActive(false);
            awardCardIndex = -1;
            ShowOtherAward();
        }
        else
        {
            UI_AwardCardShow.gameObject.SetActive(false);
            StopAllCoroutines();
            StartCoroutine(PlayAnim());
        }
    }
    /// <summary>
    /// Reads extraAwardList[0] for the extra item's icon and count, so every draw result must carry
    /// at least one extra award; price and button text follow type.
    /// </summary>
    void ShowOtherAward()
    {
        //奖励重复的道具
        UI_TipsProp.load(GameConfig.get<ItemConfig>(model.extraAwardList[0].mItemData.sid).icon);
        if (type)
        {
            UI_AgainCostLabel.text = model.CardTenrmb.ToString();
            UI_AgainLabel.text = Lang.get("LotteryView_tips10");
            UI_OtherTips.text = Lang.get("ScriptLang_361") + model.extraAwardList[0].mItemData.count + Lang.get("ScriptLang_362");
        }
        else
        {
            UI_AgainCostLabel.text = model.Cardrmb.ToString();
            UI_AgainLabel.text = Lang.get("ScriptLang_532");
            UI_OtherTips.text = Lang.get("ScriptLang_361") + model.extraAwardList[0].mItemData.count + Lang.get("ScriptLang_362");
        }
        UI_AwardOtherShow.gameObject.SetActive(true);
        // Old entries are destroyed, then cards are created first and props after them with
        // indices offset by cardAward.Count, so positions run on across both lists.
        for (int i = 0; i < UI_AwardItemContent.childCount; i++)
        {
            UnityEngine.Object.Destroy(UI_AwardItemContent.GetChild(i).gameObject);
        }
        for (int i = 0; i < cardAward.Count; i++)
        {
            CreateProp(cardAward[i], null, i);
        }
        for (int i = 0; i < propAward.Count; i++)
        {
            CreateProp(null, propAward[i], i + cardAward.Count);
        }
        //暂时这样发个事件刷新奖励里面的卡币
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin,0);
    }
    /// <summary>
    /// index alone picks the template: below cardAward.Count a card tile filled from card,
    /// otherwise a reward tile whose LotteryRewardItemView gets data and the commonItem prefab.
    /// </summary>
    private void CreateProp(RoleEquipCard.CardData card, LotteryRewardData data,int index)
    {
        if (index < cardAward.Count)
        {
            GameObject go = GameUtils.AddChild(OtherCardItem, UI_AwardItemContent);
            go.transform.localPosition = GetItemPos(index, propAward.Count + cardAward.Count);
            go.SetActive(true);
            SetSmallCard(card, go);
        }
        else
        {
            GameObject go =GameUtils.AddChild(RewardItem, UI_AwardItemContent);
            go.transform.localPosition = GetItemPos(index, propAward.Count + cardAward.Count);
            go.SetActive(true);

            LotteryRewardItemView itemView =go.AddScript<LotteryRewardItemView>();
            itemView.SetData(data, commonItem);
        }
    }
    /// <summary>
    /// Uses the -small border and icon, colours the name by quality, fits stars as in GetMainCard
    /// and opens CardDetailView for this card on click.
    /// </summary>
    private void SetSmallCard(RoleEquipCard.CardData data, GameObject go)
    {
        go.transform.Find("Size/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + data.DB.Quality + "-small");
        go.transform.Find("Size/Tex").GetComponent<FUITexture>().load(data.DB.Icon + "-small");
        go.transform.Find("Name").GetComponent<FUILabel>().text = GameUtils.GetItemStageColor(data.DB.Quality) + data.DB.Name + "[-]";

        var stars = go.transform.Find("Size/Stars");
        for (int j = data.Star; j < stars.childCount; j++)
        {
            UnityEngine.Object.Destroy(stars.GetChild(j).gameObject);
        }
        Transform star = stars.GetChild(0);
        for (int j = stars.childCount; j < data.Star; j++)
        {
            GameUtils.AddChild(star.gameObject, stars);
        }
        stars.GetComponent<UIGrid>().repositionNow = true;

        go.GetComponent<FUIButton>().OnClickCallback = (GameObject g) =>
        {
            GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView",(RoleEquipCard.CardDetailView v)=> {
                v.InitData(data);
            }, transform);
        };
    }

    /// <summary>
    /// Lays items in two rows 170 apart, top at y 90, bottom at y -90, the top row taking the first
    /// half rounded up. allcount 10: half 5, start x -340, indices 0 to 4 at -340 to 340 on top, 5
    /// to 9 below. allcount 4: half 2, start x -85, two per row at -85 and 85.
    /// </summary>
    Vector3 GetItemPos(int index, int allcount)
    {
        if (allcount == 1)
            return Vector3.zero;
        // 1 2 3
        // 1 2 3 4
        // 1 2 4 5
        // 1 2 3 4 5
        // 1 2 4 5 6
        int half = (allcount + 1) / 2;
        int maxline = half / 2;
        Vector3 begenPos;
        if (half % 2 == 0) // 4 个格子以上
        {
            begenPos = new Vector3(-allcount1 * (half - 1) / 2f, 90f, 0f);
        }
        else
        {

            begenPos = new Vector3(-allcount1 * maxline, 90f, 0f);
        }
        Vector3 pos;
        if (index < half)
            pos = begenPos + new Vector3(allcount1 * index, 0f, 0f);
        else
            pos = begenPos + new Vector3(allcount1 * (index - half), -180f, 0f);
        return pos;
    }

    /// <summary>
    /// Prefab taken from ViewInfo in Start and handed to every reward tile.
    /// </summary>
    public GameObject commonItem;
     /// <summary>
     /// Horizontal spacing between reward tiles in GetItemPos.
     /// </summary>
     const int allcount1 = 170;

    /// <summary>
    /// Removes the global listener and stops reveal coroutines before the base teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.LuckViewUpShow,UpView);
        StopAllCoroutines();
        base.OnDestroy();
    }
    
}
