/*
 * Drives a limited-time card summon screen: single and ten draws, a countdown to the model's end
 * time, a points progress bar with reward boxes, a top-three ranking, and a scrolling feed of
 * other players' rewards. Start wires the buttons and asks the network layer for rank and log
 * data, then InitView fills the static labels from LimitorceSummonModel.Inst. A draw first checks
 * the player's card count against maxCard, then requests LuckyDraw. Won cards are shown one at a
 * time by the PlayAnim/Next coroutine loop before ShowOtherAward lists every reward and refreshes
 * points, rank and the feed. Update ticks the countdown each second and scrolls the feed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


/// <summary>
/// 限时抽卡数据
/// </summary>
public class LimitorceSummonView : BaseView
{
    [ViewComponentBind(AbsolutePath = "Content/userTittle/root")]
    public Transform UI_userTittle;
    [ViewComponentBind(AbsolutePath = "Content/commonBtns/helpBtn")]
    public FUIButton UI_helpBtn;
    [ViewComponentBind(AbsolutePath = "Content/commonBtns/backBtn")]
    public FUIButton UI_backBtn;
    [ViewComponentBind(AbsolutePath = "Content/commonBtns/exchangeBtn")]
    public FUIButton UI_exchangeBtn;
    [ViewComponentBind(AbsolutePath = "Content/commonBtns/forceBtn")]
    public FUIButton UI_forceBtn;

    [ViewComponentBind(AbsolutePath = "Content/Card")]
    public Transform UI_Card;
    [ViewComponentBind(AbsolutePath = "Content/rollingBg/text")]
    public FUILabel UI_timeLabel;

    [ViewComponentBind(AbsolutePath = "Content/AwardsPreview")]
    public FUIButton UI_AwardsPreview;
    [ViewComponentBind(AbsolutePath = "Content/Nameranking/IntegralLabel")]
    public FUILabel UI_IntegralLabel;
    [ViewComponentBind(AbsolutePath = "Content/Nameranking/RankingLabel")]
    public FUILabel UI_RankingLabel;
    [ViewComponentBind(AbsolutePath = "Content/One/OneBtn")]
    public FUIButton UI_oneBtn;
    [ViewComponentBind(AbsolutePath = "Content/Ten/TenBtn")]
    public FUIButton UI_tenBtn;
    [ViewComponentBind(AbsolutePath = "Content/One/Diamond/Label")]
    public FUILabel UI_oneMoneyLabel;
    [ViewComponentBind(AbsolutePath = "Content/One/DiamondLabel")]
    public FUILabel UI_MoneyLabel;
    [ViewComponentBind(AbsolutePath = "Content/One/Diamond")]
    public GameObject UI_oneSprite;
    [ViewComponentBind(AbsolutePath = "Content/One/Label")]
    public FUILabel UI_oneIntegralLabel;
    [ViewComponentBind(AbsolutePath = "Content/Ten/Diamond/Label")]
    public FUILabel UI_tenMoneyLabel;
    [ViewComponentBind(AbsolutePath = "Content/Ten/Label")]
    public FUILabel UI_tenIntegralLabel;

    [ViewComponentBind(AbsolutePath = "Content/RankingList")]
    public Transform UI_RankingList;
    [ViewComponentBind(AbsolutePath = "Content/RankingList/Btn")]
    public FUIButton UI_RankBtn;

    [ViewComponentBind(AbsolutePath = "Content/AwardsList/AwardPanel")]
    public Transform UI_AwardsListItem;
    [ViewComponentBind(AbsolutePath = "Content/AwardsList/Btn")]
    public FUIButton UI_AwardsListBtn;

    [ViewComponentBind(AbsolutePath = "Content/barPoint/progressbarBG")]
    public Transform UI_IntegralAward;
    [ViewComponentBind(AbsolutePath = "Content/barPoint/progressbarBG/item")]
    public GameObject UI_item;

    [ViewComponentBind(AbsolutePath = "Content/ChildView")]
    public Transform UI_ChildView;

    /// <summary>
    /// AwardCardShow and AwardOtherShow sit beside Content, so they can be shown while Content is
    /// hidden; ShowCardAward hides Content and Next restores it.
    /// </summary>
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
    /// Non-card rewards from the last LuckyDraw response; ShowOtherAward places them after the
    /// cards in the result grid.
    /// </summary>
    List<LotteryRewardData> propAward;
    /// <summary>
    /// True when the last draw started was a ten draw and false for a single draw; the Again
    /// button, ShowOtherAward and RefreshResource branch on it.
    /// </summary>
    bool type;
    /// <summary>
    /// Index of the next card PlayAnim will show; Next sets it to -1 once every card has been
    /// shown, and PlayAnim then stops without calling Next again.
    /// </summary>
    int awardCardIndex;
    /// <summary>
    /// Cards won by the last LuckyDraw; PlayAnim steps through them and CreateProp uses its Count
    /// to tell card slots from prop slots.
    /// </summary>
    List<RoleEquipCard.CardData> cardAward;
    /// <summary>
    /// Set by OnOneBtn (true on the free path) and cleared by OnTenBtn; RefreshResource reads it.
    /// </summary>
    bool isFree;
    int id;
    public GameObject commonItem;
    LimitorceSummonModel model;
    DateTime time;
    /// <summary>
    /// Card-count cap read from the "maxCard" setting; both DrawAward overloads refuse to draw once
    /// RoleEquipCardNet reports at least this many cards.
    /// </summary>
    int maxCard;
    CommonUserTittle UserTittle;

    protected override void  Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        model = LimitorceSummonModel.Inst;

        // Back closes this view through CloseAndDispatchFullView, the same call UpdateTime makes
        // when the event has ended.
        UI_backBtn.OnClickCallback= (go) =>
              {
                  this.CloseAndDispatchFullView();
              };

        UI_helpBtn.OnClickCallback = OnHelpBtn;

        UI_AwardsPreview.OnClickCallback = OnAwardsPreviewBtn;

        UI_RankBtn.OnClickCallback = OnRankBtn;

        UI_AwardsListBtn.OnClickCallback = OnAwardsListBtn;
        UI_oneBtn.OnClickCallback = OnOneBtn;
        UI_tenBtn.OnClickCallback = OnTenBtn;
        UI_exchangeBtn.OnClickCallback = OnExchangeBtn;
        UI_forceBtn.OnClickCallback = OnForceBtn;


        // Again hides both result panels and repeats the last kind of draw, with the same money
        // checks and confirmation prompt as the main buttons.
        UI_AgainBtn.OnClickCallback = (go) =>
          {
              UI_AwardCardShow.gameObject.SetActive(false);
              UI_AwardOtherShow.gameObject.SetActive(false);
              if (type) OnTenBtn(null);
              else OnOneBtn(null);
          };
        UI_BackBtn.OnClickCallback =(go)=>
        {
            UI_AwardOtherShow.gameObject.SetActive(false);
        };

        // Clicking the card mask skips the four-second wait: running coroutines are stopped and
        // Next is called at once, which shows the next card or the summary.
        UI_Mask.OnClickCallback = (go) =>
          {
              StopAllCoroutines();
              StopCoroutine(PlayAnim());
              Next();
          };
        UI_AwardCardShow.gameObject.SetActive(false);

        // Fills the four feed slots from whatever log the model already holds, before any network
        // reply arrives.
        ShowAward();
        // Rank, points and the top-three list are filled only when the GetRank reply comes in; a
        // model rank of 0 shows the not-ranked text.
        GameNetBase.getNet<LimitorceSummonNet>().GetRank(() =>
        {
            UpdataRank();
            UI_IntegralLabel.setText(Lang.get("LimitorceSummon_Tips3",model.mIntegral));
            if (model.mRank == 0)
                UI_RankingLabel.setText(Lang.get("TimeLimit_curNotInRank"));
            else
                UI_RankingLabel.setText(Lang.get("LimitorceSummon_Tips4", model.mRank));
        });

        InitView();

        // These three registrations must stay paired with the removals in OnDestroy.
        GlobalEvent.add(eYKNetEvent.Disconnect, Disconnect);
        GlobalEvent.add(eYKNetEvent.Reconnect, Reconnect);
        GlobalNet.addEvent("r_timeOut", R_TIMEOUT_CMD);
    }

    /// <summary>
    /// isCanNet only gates the GetLog request that UpdataAward issues when the feed wraps;
    /// disconnecting or a timeout turns it off and a reconnect turns it back on.
    /// </summary>
    void Disconnect(params object[] obj)
    {
        isCanNet = false;
    }

    void Reconnect(params object[] obj)
    {
        isCanNet = true;
    }

    void R_TIMEOUT_CMD(ErlKVMessage msg, Connect conn)
    {
        isCanNet = false;
    }

    protected override void Update()
    {
        base.Update();
        // t is reset only when it reaches one second, so UpdateTime runs about once a second
        // rather than every frame.
        t += Time.deltaTime;
        if (t >= 1.0f)
        {
            t = 0;
            UpdateTime();
        }
        // ti is never reset here. Once it reaches two seconds, UpdataAward runs every frame until
        // a feed slot wraps and sets ti back to 0, so the feed scrolls in bursts with a two-second
        // pause after each wrap.
        ti += Time.deltaTime;
        if(ti>=2.0f)
        {
            UpdataAward();
        }
    }

    /// <summary>
    /// Splits the seconds left until model.EndTime into days, hours, minutes and seconds. For
    /// example, 90061 seconds left gives 1 day, 1 hour, 1 minute and 1 second. When no time is
    /// left, it shows the ended text and closes the view.
    /// </summary>
    void UpdateTime()
    {
        long time = model.EndTime-STime.getNowUnixTime();
        if (time>0)
        {
            // The cast applies to time before the divisions, so integer division is used
            // throughout.
            int day = (int)time/60/60/24;
            if (day < 0)
            {
                day = 0;
            }
            int hour = (int)time/60/60%24;
            int minute = (int)time/60%60;
            int second = (int)time%60;
            UI_timeLabel.setText(Lang.get("LimitorceSummon_Tips5", day, hour, minute, second));
        }
        else
        {
            UI_timeLabel.setText(Lang.get("ArmyBoss_activityEnd"));
            this.CloseAndDispatchFullView();
        }
    }


    /// <summary>
    /// Reads the draw settings, sets up the user title bar with three currencies, and fills the
    /// cost and points labels. The single-draw cost slot shows either the free text or the diamond
    /// price, depending on the model's isFree count.
    /// </summary>
    void InitView()
    {
        id = GameConfig.get<LimitorceSettingCfg>("roll").num;
        maxCard= GameConfig.get<LimitorceSettingCfg>("maxCard").num;

        UserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UI_userTittle);
        UserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.CardCoin);

        commonItem = ViewInfo.DicGet("CommonItem").gameObject;

        UI_oneIntegralLabel.setText(Lang.get("LimitorceSummon_Tips6", model.oneIntegral));
        // The ten-draw points label is the single-draw points multiplied by 10, not a separate
        // model value.
        UI_tenIntegralLabel.setText(Lang.get("LimitorceSummon_Tips6", model.oneIntegral * 10));
        UI_tenMoneyLabel.setText(Lang.get("LimitorceSummon_Tips8", model.tenData.money));
        if(LimitorceSummonModel.Inst.isFree>0)
        {
            UI_MoneyLabel.setText(Lang.get("LimitorceSummon_Tips7"));
            UI_oneSprite.SetActive(false);
        }
        else
        {
            UI_MoneyLabel.gameObject.SetActive(false);
            UI_oneSprite.SetActive(true);
            UI_oneMoneyLabel.setText(Lang.get("LimitorceSummon_Tips8", model.oneData.money));
        }

        // Runs the countdown and the points bar once right away, so they are filled before the
        // first Update tick.
        UpdateTime();
        ShowIntegralRaward();
        GetMainCard();
    }

    /// <summary>
    /// Fills the showcase card slots under UI_Card, one child per entry in model.showCards and in
    /// the same order, so UI_Card needs at least as many children as there are show cards.
    /// </summary>
    void GetMainCard()
    {
        for(int i=0;i<model.showCards.Count;i++)
        {
            RoleEquipCard.CardData data = new RoleEquipCard.CardData(model.showCards[i].id, model.showCards[i].id, 0, model.showCards[i].star);
            GameObject item = UI_Card.GetChild(i).gameObject;
            item.transform.Find("cardItem/Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + data.DB.Quality);
            item.transform.Find("cardItem/Enabled/Tex").GetComponent<FUITexture>().load(data.DB.Icon);
            item.transform.Find("cardItem/Enabled/Name").GetComponent<FUILabel>().text = data.DB.Name;
            item.transform.Find("cardItem/Enabled/Lv").GetComponent<FUILabel>().text = "1";
            GameObject star = item.transform.Find("cardItem/Enabled/Stars").gameObject;
            // Star icons are trimmed or cloned from the first star until their count matches the
            // card's star value. Destroy only takes effect at the end of the frame, so childCount
            // still includes destroyed stars during this call, and cloning only happens when the
            // star value is above the current count.
            for (int j = data.Star; j < star.transform.childCount; j++)
            {
                UnityEngine.Object.Destroy(star.transform.GetChild(j).gameObject);
            }
            Transform starInit = star.transform.GetChild(0);
            for (int j = star.transform.childCount; j < data.Star; j++)
            {
                GameUtils.AddChild(starInit.gameObject, star.transform);
            }
            // repositionNow makes the UIGrid lay out the changed star children again.
            star.transform.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Same refresh as the GetRank callback in Start, used after a draw so points and rank reflect
    /// the new result.
    /// </summary>
    void UpDateMyRank()
    {
        GameNetBase.getNet<LimitorceSummonNet>().GetRank(() =>
        {
            UI_IntegralLabel.setText(Lang.get("LimitorceSummon_Tips3",model.mIntegral));
            if (model.mRank == 0)
                UI_RankingLabel.setText(Lang.get("TimeLimit_curNotInRank"));
            else
                UI_RankingLabel.setText(Lang.get("LimitorceSummon_Tips4", model.mRank));
            UpdataRank();
        });
    }

    /// <summary>
    /// 规则
    /// </summary>
    /// <param name="go"></param>
    void OnHelpBtn(GameObject go)
    {
        // Opens the shared rule widget under UI_ChildView, fed with LimitorceSummonConfig.
        CommonRuleWidget CommonRuleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), UI_ChildView);
        CommonRuleWidget.SetData(Config.getConfig<LimitorceSummonConfig>());
    }

    /// <summary>
    /// 奖励预览
    /// </summary>
    /// <param name="go"></param>
    void OnAwardsPreviewBtn(GameObject go)
    {
        LimitorceAwardsPreView Panel = GetWidgets<LimitorceAwardsPreView>(ViewInfo.DicGet("AwardsPrePanel"), UI_ChildView);
    }

    /// <summary>
    /// 积分奖励
    /// </summary>
    void DrawRawardPoints()
    {
        LimitorceAwardView AwardPanel = GetWidgets<LimitorceAwardView>(ViewInfo.DicGet("AwardPanel"), UI_ChildView);
    }

    /// <summary>
    /// Rebuilds the points bar. Old box markers are destroyed from the last child backwards, open
    /// flags are synced from alreadyAwardBox, and one marker is placed per integralAwardList entry.
    /// </summary>
    public void ShowIntegralRaward()
    {
        for (int i = UI_IntegralAward.Find("grid").childCount; i > 0; i--)
        {
            UnityEngine.Object.Destroy(UI_IntegralAward.Find("grid").GetChild(i - 1).gameObject);
        }
        UpdateBoxData();
        float sum = 700f;
        int no = model.integralAwardList.Count;
        FUIProgress FUIProgress = UI_IntegralAward.GetComponent<FUIProgress>();
        for (int i = 0; i < no; i++)
        {
            GameObject item =Utils.addChild(UI_item, UI_IntegralAward.Find("grid"));
            item.gameObject.SetActive(true);
            // Markers are spaced evenly across a 700-unit bar whose left edge is at -350. With 4
            // boxes they land at x = -175, 0, 175 and 350, so the last box sits at the right end.
            item.transform.localPosition = new Vector3(-350 + sum / no * (i + 1), 0, 0);
            GetBoxAward(model.integralAwardList[i], item, i);
            // The bar value is set for each threshold the player's points reach, and the last
            // reached entry in list order decides the final value. For example, reaching the
            // second of four boxes gives 50%.
            if (model.mIntegral>=model.integralAwardList[i].integral)
            {
                FUIProgress.TextTemplate = "{V}%/{MaxV}% ";
                FUIProgress.SetMaxValue(100f);
                FUIProgress.SetValue(100f * (i + 1) / no);
            }
        }
    }

    /// <summary>
    /// Marks a box as open when its points threshold equals any value in alreadyAwardBox, compared
    /// after ToInt. Flags are only ever set to true here, never cleared.
    /// </summary>
    void UpdateBoxData()
    {
        for(int i=0;i< model.integralAwardList.Count;i++)
        {
            for(int j=0;j< model.alreadyAwardBox.Count;j++)
            {
                if (model.integralAwardList[i].integral == model.alreadyAwardBox[j].ToInt())
                {
                    model.integralAwardList[i].isOpen = true;
                }
            }
        }
    }

    /// <summary>
    /// Sets up one box marker. Opened boxes show the open sprite and get no click handler. Unopened
    /// boxes light up once the player's points reach the threshold, and clicking one opens
    /// LimitorceAwardView with this box's data and its index in integralAwardList.
    /// </summary>
    void GetBoxAward(LimitorceSummonModel.treasureBox data,GameObject go,int count)
    {
        go.transform.Find("Label").GetComponent<FUILabel>().setText(data.integral.ToString());
        if (data.isOpen)
        {
            go.transform.Find("open").gameObject.SetActive(true);
            go.transform.Find("box").gameObject.SetActive(false);
            go.transform.Find("light").gameObject.SetActive(false);
        }
        else
        {
            if (model.mIntegral>=data.integral )
            {
                go.transform.Find("light").gameObject.SetActive(true);
            }
            go.transform.Find("box").GetComponent<FUIButton>().OnClickCallback=(btn)=>
            {
                LimitorceAwardView AwardPanel = GetWidgets<LimitorceAwardView>(ViewInfo.DicGet("AwardPanel"), UI_ChildView);
                AwardPanel.GetData(data,count);
            };
        }
    }

    /// <summary>
    /// 排行榜
    /// </summary>
    /// <param name="go"></param>
    void OnRankBtn(GameObject go)
    {
        // The rank button is disabled and shows a countdown label while RankLabel runs, which
        // limits rank refreshes to one every five seconds.
        UI_RankBtn.transform.Find("Sprite").gameObject.SetActive(false);
        UI_RankBtn.transform.Find("Label").gameObject.SetActive(true);
        UI_RankBtn.GetComponent<BoxCollider>().enabled = false;
        GameNetBase.getNet<LimitorceSummonNet>().GetRank(() =>
        {
            UpdataRank();
        });
        StartCoroutine(RankLabel());
    }

    /// <summary>
    /// Counts down 5, 4, 3, 2, 1 at one-second steps, then restores the button sprite, hides the
    /// label and re-enables the collider.
    /// </summary>
    IEnumerator RankLabel()
    {
        int i = 5;
        while(i>0)
        {
            UI_RankBtn.transform.Find("Label").GetComponent<FUILabel>().setText(i + "");
            yield return new WaitForSeconds(1);
            i--;
        }
        UI_RankBtn.transform.Find("Sprite").gameObject.SetActive(true);
        UI_RankBtn.transform.Find("Label").gameObject.SetActive(false);
        UI_RankBtn.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Fills the three fixed rank slots, named "0", "1" and "2" under UI_RankingList. Slots beyond
    /// the length of model.RankList are hidden and their text cleared, so a list of two leaves slot
    /// "2" empty.
    /// </summary>
    void UpdataRank()
    {
        int rankead = model.RankList.Count;
        for(int i=0;i<3;i++)
        {
            FUILabel label = UI_RankingList.Find(i+"/Label").GetComponent<FUILabel>();
            if (i<rankead)
            {
                UI_RankingList.Find(i+"").gameObject.SetActive(true);
                label.text = Lang.get("LimitorceSummon_Tips1",model.RankList[i].name, model.RankList[i].integral);
            }
            else
            {
                UI_RankingList.Find(i+"").gameObject.SetActive(false);
                label.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// 奖励播报
    /// </summary>
    /// <param name="go"></param>
    void OnAwardsListBtn(GameObject go)
    {
        // Fetches the reward log first and opens the log panel only in the callback, passing the
        // received entries.
        GameNetBase.getNet<LimitorceSummonNet>().GetLog(infos =>
        {
            LimitorceCardLogView panel = GetWidgets<LimitorceCardLogView>(ViewInfo.DicGet("CardLogPanel"), UI_ChildView);
            panel.InitView(infos, null);
        });
    }

    /// <summary>
    /// speed is the feed's scroll rate in local units per second. modelNum is the index in
    /// sAwardLists of the next entry to show when a slot wraps; it starts at 4 because ShowAward
    /// has already placed entries 0–3. listCount is the list length last seen by UpdataAward.
    /// </summary>
    float speed = 28f;
    int modelNum = 4;
    int listCount = 4;
    /// <summary>
    /// Writes the first four log entries into the four feed slots and clears any slot with no
    /// entry. An entry whose server is "none" uses the text format without a server name.
    /// </summary>
    void ShowAward()
    {
        int roll = model.sAwardLists.Count;
        for (int i=0;i<4;i++)
        {
            FUILabel label = UI_AwardsListItem.Find("item"+i+"/Label").GetComponent<FUILabel>();
            if (i<roll)
            {
                label.gameObject.SetActive(true);
                LimitorceSummonModel.GlobalAward info = model.sAwardLists[i];
                AwardData data = new AwardData(info.id);
                string itemname = GameUtils.GetItemAndResourceName(data);
                string name;
                if (info.server == "none")
                {
                    name = Lang.get("Limitorce_log_6",info.name, itemname, info.num);
                }
                else
                {
                    name = Lang.get("Limitorce_log_5", info.server, info.name, itemname, info.num);
                }
                label.setText(name);
            }
            else
            {
                label.setText("");
            }
        }
    }

    float t = 0;
    float ti = 0;
    bool isCanNet = true;
    /// <summary>
    /// Scrolls the four feed slots upward and recycles each one that passes y = 45. The feed does
    /// nothing until the log has at least four entries.
    /// </summary>
    void UpdataAward()
    {
        if(model.sAwardLists.Count<4)
        {
            return;
        }
        // When the log length differs from the last seen length and every entry has been shown, a
        // new log is requested, and listCount is updated only when it arrives.
        if(listCount!= model.sAwardLists.Count)
        {
            if(modelNum >=listCount)
            {
                GameNetBase.getNet<LimitorceSummonNet>().GetLog(go =>
                {
                    listCount = model.sAwardLists.Count;
                });
            }
        }

        for(int i=0;i<4;i++)
        {
            Transform item = UI_AwardsListItem.Find("item" + i);
            item.localPosition += Vector3.up * Time.deltaTime * speed;
            if (item.localPosition.y >= 45)
            {
                ti = 0;
                // A slot that passes the top drops to y = -135, which is 180 units lower (4 slots
                // × 45), keeping the loop seamless.
                item.localPosition = new Vector3(0, -135, 0);
                // Once every entry has been shown, modelNum wraps to 0 and a log refresh is
                // requested if the network is marked usable, so the feed loops through the list
                // again.
                if (modelNum + 1 > model.sAwardLists.Count)
                {
                    if(isCanNet)
                    {
                        GameNetBase.getNet<LimitorceSummonNet>().GetLog(null);
                    }
                    modelNum = 0;
                }
                LimitorceSummonModel.GlobalAward info = model.sAwardLists[modelNum];
                modelNum++;
                AwardData data = new AwardData(info.id);
                string itemname = GameUtils.GetItemAndResourceName(data);
                string name;
                if(info.server=="none")
                {
                    name = Lang.get("Limitorce_log_6",info.name, itemname, info.num);
                }
                else
                {
                    name = Lang.get("Limitorce_log_5", info.server, info.name, itemname, info.num);
                }
                item.Find("Label").GetComponent<FUILabel>().setText(name);
            }
        }
    }

    /// <summary>
    /// Single draw. It uses the free draw if the model has one, and clears the local free count
    /// straight away. Otherwise it checks diamonds, opens the top-up tips when short, and asks for
    /// confirmation first when the consume-tips setting is on.
    /// </summary>
    void OnOneBtn(GameObject go)
    {
        type = false;
        if(LimitorceSummonModel.Inst.isFree>0)
        {
            isFree = true;
            DrawAward(1);
            LimitorceSummonModel.Inst.isFree = 0;
        }
        else
        {
            isFree = false;
            if (UserInfoModel.inst.RMB < model.oneData.money)
            {
                GetWidgets<TopUpTipsView>(ViewInfo.DicGet("TipsPanel"), UI_ChildView);
            }
            else
            {
                // The cost count is clamped to zero when the model's num is negative.
                int count = model.oneData.num;
                if (count < 0)
                {
                    count = 0;
                }
                if (GameSetModel.inst.IsTipsRmbConsume == true)
                {
                    GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", (widget) => widget.CardLotteryTips(
                        model.oneData.money, "一", () => DrawAward(count, 1)), transform);
                }
                else
                {
                    DrawAward(count, 1);
                }
            }
        }
    }

    /// <summary>
    /// Ten draw, following the same checks as the paid single draw but using tenData. It always
    /// clears isFree so RefreshResource adds 10.
    /// </summary>
    void OnTenBtn(GameObject go)
    {
        isFree = false;
        type = true;
        if (UserInfoModel.inst.RMB < model.tenData.money)
        {
            GetWidgets<TopUpTipsView>(ViewInfo.DicGet("TipsPanel"), UI_ChildView);
        }
        else
        {
            int count = model.tenData.num;
            if (count < 0)
            {
                count = 0;
            }
            if (GameSetModel.inst.IsTipsRmbConsume == true)
            {
                GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", (widget) => widget.CardLotteryTips(
                    model.tenData.money, "十", () => DrawAward(count, 10)), transform);
            }
            else
            {
                DrawAward(count, 10);
            }
        }
    }

    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="go"></param>
    void DrawAward(int count, int type)
    {
        GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(num =>
        {
            if (num >= maxCard)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                return;
            }
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, UserInfoModel.inst.RMB - (type == 1 ? model.oneData.money : model.tenData.money));
            GameNetBase.getNet<LimitorceSummonNet>().LuckyDraw(type, (cards, data, other) =>
            {
                this.cardAward = cards;
                this.propAward = data;
                // With at least one card, the card reveal sequence starts from index 0, and
                // ShowOtherAward runs after the last card. Without cards, the summary opens at
                // once.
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

                // The other award list from the reply is passed to ItemUtils.AddAwards after the
                // display has been set up.
                ItemUtils.AddAwards(other, null);
            });
        });

    }


    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="go"></param>
    void DrawAward(int type)
    {
        GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(num =>
        {
            if (num >= maxCard)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                return;
            }
            GameNetBase.getNet<LimitorceSummonNet>().LuckyDraw(type, (List<RoleEquipCard.CardData> cards,
            List<LotteryRewardData> data, List<AwardData> other) =>
             {
                 cardAward = cards;
                 this.propAward = data;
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

                 UI_MoneyLabel.gameObject.SetActive(false);
                 UI_oneSprite.SetActive(true);
                 UI_oneMoneyLabel.setText(Lang.get("LimitorceSummon_Tips8", model.oneData.money));

                 ItemUtils.AddAwards(other, null);
             });
        });
    }

    /// <summary>
    /// 积分兑换
    /// </summary>
    /// <param name="go"></param>
    void OnExchangeBtn(GameObject go)
    {
        // The rank view opens only after the GetRank reply, so it can read fresh rank data from
        // the model.
        GameNetBase.getNet<LimitorceSummonNet>().GetRank(() =>
        {
            LimitorceRankView LimitorceRankView = GetWidgets<LimitorceRankView>(ViewInfo.DicGet("RankPanel"), UI_ChildView);
        });
        
    }

    /// <summary>
    /// 卡牌强化
    /// </summary>
    /// <param name="go"></param>
    void OnForceBtn(GameObject go)
    {
        // Dispatches a store-open event for the card store. Its completion call runs
        // BaseView.closeAllView with "GameStoreView", and TryFinish is called right after
        // dispatch.
        var e = new SyncUiEvent(StoreType.CardStore);
        e.Combiner.AddCompletionCall(() =>
        {
            BaseView.closeAllView("GameStoreView");
        });
        GlobalEvent.dispatch(eEventName.StoreNormalShow, e);
        e.TryFinish();
    }

    /// <summary>
    /// Shows one won card on the reveal panel with Content hidden, filling the border by quality,
    /// the icon, the name and the stars in the same way as GetMainCard.
    /// </summary>
    void ShowCardAward(RoleEquipCard.CardData data)
    {
        UI_Content.SetActive(false);
        UI_AwardOtherShow.gameObject.SetActive(false);
        UI_AwardCardShow.gameObject.SetActive(true);

        UI_AwardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Bg").GetComponent<FUITexture>().load(
            "RoleEquipCard/CardBorder/" + data.DB.Quality);
        UI_AwardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Tex").GetComponent<FUITexture>().load(
            data.DB.Icon);
        UI_AwardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Name").GetComponent<FUILabel>().text = data.DB.Name;
        Transform star = UI_AwardCardShow.Find("texiao/kapaitexiao_fanpai(Clone)/root/kapai01/Stars");
        for (int i = data.Star; i < star.childCount; i++)
        {
            UnityEngine.Object.Destroy(star.GetChild(i).gameObject);
        }
        Transform starInit = star.GetChild(0);
        for (int i = star.childCount; i < data.Star; i++)
        {
            GameUtils.AddChild(starInit.gameObject, star);
        }
        star.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Shows the current card, moves the index forward and waits four seconds. If Next has since
    /// set the index to -1, it stops; otherwise it calls Next. The mask click can cut the wait
    /// short.
    /// </summary>
    IEnumerator PlayAnim()
    {
        ShowCardAward(cardAward[awardCardIndex]);
        ++awardCardIndex;
        yield return new WaitForSeconds(4);

        if (awardCardIndex < 0)
            yield break;
        Next();
    }

    /// <summary>
    /// Goes on to the next card, or, once the index has passed the last card, restores Content,
    /// marks the sequence finished with -1 and opens the summary.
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
    /// Builds the summary panel. The Again button's cost and text follow the type field. The panel
    /// then lists cards before props, adds the local card coins, and refreshes the points bar, rank
    /// and reward log.
    /// </summary>
    void ShowOtherAward()
    {
        UI_TipsProp.load(GameConfig.get<ItemConfig>("3892").icon);
        if (type)
        {
            UI_AgainCostLabel.text = model.tenData.money.ToString();
            UI_AgainLabel.text = Lang.get("LotteryView_tips10");
            UI_OtherTips.text = Lang.get("ScriptLang_361") + 10 + Lang.get("ScriptLang_362");
        }
        else
        {
            UI_AgainCostLabel.text = model.oneData.money.ToString();
            UI_AgainLabel.text = Lang.get("ScriptLang_532");
            UI_OtherTips.text = Lang.get("ScriptLang_361") + 1 + Lang.get("ScriptLang_362");
        }
        UI_AwardOtherShow.gameObject.SetActive(true);
        // Destroy is deferred to the end of the frame, so walking the children forward by index
        // still reaches every old result item.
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
            // Prop indices are offset by the card count, so CreateProp can tell from the index
            // alone which template to use and where to place the item.
            CreateProp(null, propAward[i], i + cardAward.Count);
        }
        RefreshResource();
        ShowIntegralRaward();
        UpDateMyRank();
        // After the log refresh, the four feed slots are rewritten only when the log has at most
        // four entries; longer logs are left to the scrolling in UpdataAward.
        GameNetBase.getNet<LimitorceSummonNet>().GetLog(data =>
        {
            if (model.sAwardLists.Count > 4)
            {
                return;
            }
            ShowAward();
        });
    }

    /// <summary>
    /// 刷新资源
    /// </summary>
    void RefreshResource()
    {
        // Adds card coins to the local balance: 1 for a free or paid single draw, and 10 for a ten
        // draw.
        if (isFree)
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin, 1);
        else if (type)
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin, 10);
        else
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CardCoin, 1);
    }

    /// <summary>
    /// Indices below the card count clone the card template and get a click handler for card
    /// details; the rest clone the reward template with a LotteryRewardItemView. Both are placed by
    /// GetItemPos over the total item count.
    /// </summary>
    void CreateProp(RoleEquipCard.CardData card, LotteryRewardData data, int index)
    {
        if (index < cardAward.Count)
        {
            GameObject item = GameUtils.AddChild(OtherCardItem, UI_AwardItemContent);
            item.transform.localPosition = GetItemPos(index, propAward.Count + cardAward.Count);
            item.SetActive(true);
            SetSmallCard(card, item);
        }
        else
        {
            GameObject item = GameUtils.AddChild(RewardItem, UI_AwardItemContent);
            item.transform.localPosition = GetItemPos(index, propAward.Count + cardAward.Count);
            item.SetActive(true);
            LotteryRewardItemView view = GameUtils.AddScript<LotteryRewardItemView>(item);
            view.SetData(data, commonItem, false);
        }
    }

    /// <summary>
    /// Fills a small result card using the "-small" border and icon textures and a quality-colored
    /// name. The stars are adjusted as in ShowCardAward, and clicking opens the card detail view.
    /// </summary>
    void SetSmallCard(RoleEquipCard.CardData data, GameObject go)
    {
        go.transform.Find("Size/Bg").GetComponent<FUITexture>().load(
            "RoleEquipCard/CardBorder/" + data.DB.Quality + "-small");
        go.transform.Find("Size/Tex").GetComponent<FUITexture>().load(
            data.DB.Icon + "-small");
        go.transform.Find("Name").GetComponent<FUILabel>().text = GameUtils.GetItemStageColor(data.DB.Quality) + data.DB.Name + "[-]";
        Transform star = go.transform.Find("Size/Stars");
        for (int i = data.Star; i < star.childCount; i++)
        {
            UnityEngine.Object.Destroy(star.GetChild(i).gameObject);
        }
        Transform starInit = star.GetChild(0);
        for (int i = star.childCount; i < data.Star; i++)
        {
            GameUtils.AddChild(starInit.gameObject, star);
        }
        star.GetComponent<UIGrid>().repositionNow = true;

        // 添加单击事件
        go.GetComponent<FUIButton>().OnClickCallback = (GameObject btn) =>
        {
            // 卡牌详细信息界面
            GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView",
                view => view.InitData(data), transform);
        };
    }

    /// <summary>
    /// Lays out up to two rows, 170 units apart horizontally, with half the items (rounded up) on
    /// the top row at y = 90 and the rest at y = -90. For 5 items, the top row is x = -170, 0, 170
    /// and the bottom row is -170, 0. For 4 items, both rows are at x = -85 and 85. A single item
    /// is centered at zero.
    /// </summary>
    Vector3 GetItemPos(int index, int allcount)
    {
        if (allcount == 1)
            return Vector3.zero;
        int row = (allcount + 1) / 2;
        int half = row / 2;
        Vector3 pos;
        if (row % 2 == 0)
        {
            pos = new Vector3(-170 * (row - 1) / 2, 90, 0);
        }
        else
        {
            pos = new Vector3(-170 * half, 90, 0);
        }
        Vector3 posResult;
        if (index < row)
            posResult = pos + new Vector3(170 * index, 0, 0);
        else
            posResult = pos + new Vector3(170 * (index - row), -180, 0);
        return posResult;
    }


    protected override void OnDestroy()
    {
        // Coroutines are stopped and the handlers added in Start are removed, so no callbacks
        // reach this view after it is destroyed.
        StopAllCoroutines();
        base.OnDestroy();
        GlobalEvent.remove(eYKNetEvent.Disconnect, Disconnect);
        GlobalEvent.remove(eYKNetEvent.Reconnect, Reconnect);
        GlobalNet.removeEvent("r_timeOut", R_TIMEOUT_CMD);
    }
}
