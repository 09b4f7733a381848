/*
 * Runs the screen for a time-limited topic lottery activity: single and ten-draw purchases, a
 * scrolling strip of featured heroes, a row of milestone chests unlocked by total draw count, and
 * a summon animation that reveals the rewards. Start wires the buttons, loads the summon effect
 * and builds the view from TopicLotteryModel. A draw is checked against the daily limit, free
 * draws and the player's currency, then sent to TopicLotteryNet. Its callback charges locally
 * through SetPlayerConsume, stores the results in rewards and runs PlayAnim, which ends in
 * CreateAwardProp. Fields such as isTen, rewards, boxType and isSkip carry state between these
 * steps, and RefreshView re-runs whenever currency or daily data changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TopicLotteryView : BaseView
{
    [ViewComponentBind(AbsolutePath = "Content")]
    public GameObject UI_Content;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_TopicName;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;
    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UI_UserTitle;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_LogBtn;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_One;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Ten;
    [ViewComponentBind(ParentPath = "Content/One/")]
    public FUILabel UI_PriceOne;
    [ViewComponentBind(ParentPath = "Content/One/PriceOne/")]
    public FUITexture UI_rollOne;
    [ViewComponentBind(ParentPath = "Content/Ten/")]
    public FUILabel UI_PriceTen;
    [ViewComponentBind(ParentPath = "Content/Ten/PriceTen/")]
    public FUITexture UI_rollTen;
    [ViewComponentBind(ParentPath = "Content/TimeBG/")]
    public FUILabel UI_Time;
    [ViewComponentBind(ParentPath = "Content/AwardBox/")]
    public GameObject UI_BoxItem;
    [ViewComponentBind(ParentPath = "Content/AwardBox/")]
    public Transform UI_BoxGrid;
    [ViewComponentBind(ParentPath = "Content/AwardBox/")]
    public FUIProgress UI_Progress;

    [ViewComponentBind(ParentPath = "Content/AwardShow/")]
    public Transform UI_PropView;
    [ViewComponentBind(ParentPath = "Content/RoleShow/RoleView/")]
    public UIGrid UI_RoleGrid;
    [ViewComponentBind(ParentPath = "Content/RoleShow/")]
    public GameObject UI_RoleTex;


    [ViewComponentBind(AbsolutePath = "BoxInfo")]
    public GameObject UI_BoxInfo;
    [ViewComponentBind(AbsolutePath = "BoxInfo/sv/grid")]
    public Transform UI_BoxInfoGrid;
    [ViewComponentBind(AbsolutePath = "BoxInfo/sv")]
    public GameObject UI_BoxInfoSv;
    [ViewComponentBind(AbsolutePath = "BoxInfo/Mask")]
    public GameObject UI_BoxMask;
    [ViewComponentBind(AbsolutePath = "BoxInfo/get")]
    public FUIButton UI_get;
    [ViewComponentBind(AbsolutePath = "BoxInfo/get/getLab")]
    public FUILabel UI_getLab;
    [ViewComponentBind(AbsolutePath = "BoxInfo/getted")]
    public GameObject UI_getted;
    [ViewComponentBind(AbsolutePath = "BoxInfo/desTop")]
    public FUILabel UI_desTop;


    [ViewComponentBind(AbsolutePath = "AwardShow")]
    public GameObject UI_AwardShow;
    [ViewComponentBind(AbsolutePath = "AwardShow/HeroShow/Zhaohuan_jinka")]
    public GameObject UI_EffectRoot;
    [ViewComponentBind(AbsolutePath = "AwardShow/SkipPanel")]
    public GameObject UI_SkipPanel;
    [ViewComponentBind(AbsolutePath = "AwardShow/SkipPanel/mask")]
    public FUIButton UI_SkipMask;

    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent")]
    public GameObject UI_rewardContent;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/BackBtn")]
    public FUIButton UI_BackBtn;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/AgainBtn")]
    public FUIButton UI_AgainBtn;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/AgainBtn/Label")]
    public FUILabel UI_AgainLabel;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/AgainCost/CostLabel")]
    public FUILabel UI_CostLabel;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/AgainCost/StoneIcon")]
    public FUITexture UI_CostIcon;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/tips")]
    public FUILabel UI_AwardTips;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/RewardItem")]
    public GameObject UI_RewardItem;
    [ViewComponentBind(AbsolutePath = "AwardShow/LotteryRewardContent/RewardItemContainer")]
    public GameObject UI_RewardContainer;

    /// <summary>
    /// Item template taken from ViewInfo; used to build award icons in the shown-awards grid and in
    /// the chest detail popup, and passed to each reward item.
    /// </summary>
    GameObject commonItem;
    /// <summary>
    /// UI root camera; disabled while the summon effect plays and re-enabled when the rewards
    /// appear.
    /// </summary>
    Camera mMainCam;

    public const float SCREEN_H = 720f;
    /// <summary>
    /// Aspect-ratio threshold for ThisInspectorStretch; 1.77778 is about 16/9.
    /// </summary>
    public const float DEFAULT_SCREEN_RATE = 1.77778f;
    /// <summary>
    /// Mode of the most recent draw request. SetPlayerConsume, CreateAwardProp and the again button
    /// all branch on it, so it must be set before the network call.
    /// </summary>
    bool isTen = false;
    /// <summary>
    /// Chest state: none means the threshold is not reached, get means it is reached and can be
    /// claimed, getted means it has already been claimed.
    /// </summary>
    enum eBoxType
    {
        none=0,
        get,
        getted,
    }
    /// <summary>
    /// Parallel to model.BoxCount by index. InitBox rebuilds it, and a successful claim updates it.
    /// </summary>
    eBoxType[] boxType;
    /// <summary>
    /// Results of the last draw. CreateAwardProp and CreateItem read it by index.
    /// </summary>
    List<LotteryRewardData> rewards;
    GameObject mCommonHeroShow;
    TopicLotteryModel model;
    /// <summary>
    /// Used as the effect load path suffix, the loaded instance name, a segment of the animator
    /// path in SkipAnim and the animator state name, so all four must stay the same.
    /// </summary>
    string effectName = "Zhaohuan_jinka";
    /// <summary>
    /// Counted in frames, not seconds: Update adds 1 per frame and recycles a hero icon at 260.
    /// </summary>
    float delayTime = 0.0f;
    /// <summary>
    /// Next child of the hero strip that Update will move to the end.
    /// </summary>
    int index = 0;
    ItemData roll = null;
    /// <summary>
    /// Caches the model, the UI camera and two prefab templates. It also subscribes to the daily
    /// five o'clock event so the activity data is reloaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        model = TopicLotteryModel.inst;
        mMainCam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        commonItem = ViewInfo.TransfDic["CommonItem"].gameObject;
        mCommonHeroShow = ViewInfo.DicGet("CommonHeroShowAnim").gameObject;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, new GameEventHandler(OnRefreshData), false, false);
    }
    
    /// <summary>
    /// Asks the server to reload activity data and only refreshes the price area once that data has
    /// arrived.
    /// </summary>
    void OnRefreshData(params object[] args)
    {
        GameNetBase.getNet<ActivityNet>().InitActivityData(() =>
        {
            RefreshView();
        });
    }

    /// <summary>
    /// Wires every button, starts loading the summon effect and builds the view. It closes again at
    /// once if the activity is not open.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Log.l("目前限制可以抽取{0}次", model.Nowadayslimitnum);
        UI_One.OnClickCallback = LotteryOne;
        UI_Ten.OnClickCallback = LotteryTen;
        UI_Close.OnClickCallback = (go) =>
        {
            var uievent = new SyncUiEvent();
            CloseAndDispatchFullView(uievent);
            uievent.TryFinish();
        };
        UI_Help.OnClickCallback = (go) =>
        {
            var commonRuleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), transform);
            var dic = Config.getConfig<TopicLotteryHelpCfg>();
            commonRuleWidget.SetData(dic);
        };
        UI_LogBtn.OnClickCallback = LookLog;
        UIEventListener.Get(UI_BoxMask).onClick = (go) =>
        {
            UI_BoxInfo.SetActive(false);
        };
        UI_SkipMask.OnClickCallback = SkipAnim;
        // Returns from the reward display to the main panel. It rebuilds the hero strip and the
        // chests because the draw count may have changed.
        UI_BackBtn.OnClickCallback = (go) =>
        {
            UI_Content.SetActive(true);
            RefreshView();
            Reposition();
            InitBox();
            UI_AwardShow.SetActive(false);
        };
        // Repeats the same kind of draw as last time. PlayAnim turns the effect root back on if
        // the request succeeds.
        UI_AgainBtn.OnClickCallback = (go) =>
        {
            UI_EffectRoot.SetActive(false);
            if (isTen)
                LotteryTen(null);
            else
                LotteryOne(null);
        };
        // Finish runs only after the handle below completes, which happens once the summon effect
        // has loaded.
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        var handle = mCombiner.CreateAsyncHandle();
        // Loads with active false, so InitEffect hides UI_EffectRoot. The callback also hides the
        // award overlay until a draw shows it.
        InitEffect("zhaohuan_chouka/" + effectName, effectName, false, Vector3.zero, UI_EffectRoot, () =>
        {
            handle.Finish();
            UI_AwardShow.SetActive(false);
        });
        GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTitle"), UI_UserTitle);
        InitView();
        // The 0.2 s delay lets Start finish before the tip is shown and the view closes. When the
        // activity is open, the countdown on UI_Time starts instead.
        if (!model.IsOpen)
        {
            DelayRun(0.2f, () =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TopicLottery_Tips4"));
                CloseAndDispatchFullView();
            });
        }else
        SetSurplusTime();
        // Currency listeners; OnDestroy removes them.
        GlobalEvent.add(eEventName.AddGlod, OnGlodChange, false);
        GlobalEvent.add(eEventName.AddDiamond, OnDiamondChange, false);
    }

    /// <summary>
    /// Refreshes only when one of the two draw prices is paid in this currency.
    /// </summary>
    void OnGlodChange(params object[] args)
    {
        if (model.OneCostType == Def.GoodsResType.money || model.TenCostType == Def.GoodsResType.money)
        {
            RefreshView();
        }
    }

    void OnDiamondChange(params object[] args)
    {
        if (model.OneCostType == Def.GoodsResType.rmb || model.TenCostType == Def.GoodsResType.rmb)
        {
            RefreshView();
        }
    }

    /// <summary>
    /// One-shot guard for the 5:00 check in Update. Nothing shown resets it, so that refresh fires
    /// at most once per view instance.
    /// </summary>
    bool once = false;
    protected override void Update()
    {
        base.Update();
        DateTime time = STime.getNowDateTime();
        // Fires within the 05:00:08–05:00:10 window. The guard stops repeated refreshes on every
        // frame inside those three seconds.
        if (time.Hour == 5 && time.Minute == 0 && (time.Second >= 8 && time.Second <= 10) && once == false)
        {
            once = !once;
            RefreshView();
        }
        // Scrolls the hero strip left by one unit per frame and pins y at 70.
        UI_RoleGrid.transform.localPosition = new Vector3(UI_RoleGrid.transform.localPosition.x - 1, 70, 0);
        delayTime++;
        // Every 260 frames the strip has moved 260 units, and one icon is recycled to the right
        // end. The icon at index goes 260*(index+1) past the last child: with the last child at
        // x=1040 and index 2, it lands at 1820. The index wraps to 0 once it reaches the child
        // count.
        if (delayTime >= 260)
        {
            if (index >= UI_RoleGrid.transform.childCount)
            {
                index = 0;
            }
            delayTime = 0;
            var ls = UI_RoleGrid.GetChildList();
            ls[index].localPosition = new Vector3(ls[ls.Count - 1].localPosition.x + 260 * (index + 1), 0, 0);
            index++;
        }
    }

    /// <summary>
    /// Applies a confirmed draw to local state without waiting for a server refresh. It subtracts
    /// the price from the matching currency and adds the draws to LotteryCountNow.
    /// </summary>
    void SetPlayerConsume()
    {
        int luckyStoneNum = roll != null ? roll.count : 0;
        if (isTen)
        {
            UserInfoModel.inst.SetMoneyByType(model.TenCostType, (UserInfoModel.inst.GetMoneyByType(model.TenCostType)) - model.TenCost);
            model.LotteryCountNow += model.TenLotter;
        }
        else
        {
            // A single draw spends a free draw before currency. In both branches the draw still
            // counts toward LotteryCountNow.
            if (model.FreeTime <= 0)
            {
                UserInfoModel.inst.SetMoneyByType(model.OneCostType, (UserInfoModel.inst.GetMoneyByType(model.OneCostType)) - model.OneCost);
                model.LotteryCountNow += model.OneLotter;
            }else
            {
                if (model.FreeTime > 0)
                    model.FreeTime--;
                model.LotteryCountNow += model.OneLotter;
            }
        }
    }

    /// <summary>
    /// Ten-draw request; free draws never apply here. On success, the callback charges the player,
    /// stores the results and starts the animation.
    /// </summary>
    void LotteryTen(GameObject arg0)
    {
        isTen = true;
        // A limit of -1 means there is no daily limit.
        if (model.Nowadayslimitnum != -1)
        {
            // The draw is rejected if the count is already past the limit or fewer than TenLotter
            // draws remain. For example, with a limit of 50, a count of 45 and TenLotter 10, only
            // 5 remain, so the draw is rejected.
            if (model.LotteryCountNow > model.Nowadayslimitnum || model.Nowadayslimitnum - model.LotteryCountNow < model.TenLotter)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TopicLottery_LimitNum"));
                return;
            }
        }
        if (UserInfoModel.inst.GetMoneyByType(model.TenCostType) < model.TenCost)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_15"));
        }else if (GameSetModel.inst.IsTipsRmbConsume && model.TenCostType == Def.GoodsResType.rmb)
        {
            GameUtils.RmbConsumeDoubleTips(model.TenCost, () =>
            {
                GameNetBase.getNet<TopicLotteryNet>().TopicLottery(model.ActData.id, model.TenLotter, (lotteryAward, awards) =>
                {
                    SetPlayerConsume();
                    rewards = lotteryAward;
                    ItemUtils.AddAwards(awards);
                    PlayAnim();
                });
            });
        } 
        else
        {
            GameNetBase.getNet<TopicLotteryNet>().TopicLottery(model.ActData.id, model.TenLotter, (lotteryAward, awards) =>
            {
                SetPlayerConsume();
                rewards = lotteryAward;
                ItemUtils.AddAwards(awards);
                PlayAnim();
            });
        }
    }

    /// <summary>
    /// Single-draw request. The limit, currency and confirmation checks apply only when no free
    /// draw is left, so free draws skip all three.
    /// </summary>
    void LotteryOne(GameObject arg0)
    {
        isTen = false;
        if (model.Nowadayslimitnum != -1)
        {
            if (model.LotteryCountNow >= model.Nowadayslimitnum&&model.FreeTime <= 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TopicLottery_LimitNum"));
                return;
            }
        }
        if (UserInfoModel.inst.GetMoneyByType(model.OneCostType) < model.OneCost && model.FreeTime <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_15"));
        }else if(model.FreeTime <= 0 && GameSetModel.inst.IsTipsRmbConsume && model.OneCostType == Def.GoodsResType.rmb)
        {
            GameUtils.RmbConsumeDoubleTips(model.OneCost, () =>
            {
                GameNetBase.getNet<TopicLotteryNet>().TopicLottery(model.ActData.id, model.OneLotter, (lotteryAward, awards) =>
                {
                    SetPlayerConsume();
                    rewards = lotteryAward;
                    ItemUtils.AddAwards(awards);
                    PlayAnim();
                });
            });
        }
        else
        {
            // Captured before the request. A paid draw runs SetPlayerConsume in the callback; a
            // draw made while free draws remained skips it.
            bool isspade = (model.FreeTime > 0 ? false : true);
            GameNetBase.getNet<TopicLotteryNet>().TopicLottery(model.ActData.id, model.OneLotter, (lotteryAward, awards) =>
            {
                if (isspade)
                    SetPlayerConsume();
                rewards = lotteryAward;
                ItemUtils.AddAwards(awards);
                PlayAnim();
            });
        }
    }

    /// <summary>
    /// Starts the summon presentation. The UI camera is turned off while the effect plays, and the
    /// reward panel stays hidden until the delayed step or SkipAnim reveals it.
    /// </summary>
    void PlayAnim()
    {
        // Cleared so CreateAwardProp plays hero animations unless the player skips this particular
        // draw.
        isSkip = false;
        UI_AwardShow.SetActive(true);
        UI_rewardContent.SetActive(false);
        UI_SkipPanel.SetActive(true);
        mMainCam.enabled = false;
        UI_EffectRoot.SetActive(true);
        UI_Content.SetActive(false);
        DelayRun(0.3f, () =>
        {
            Audio.PlaySound("EffectUI/common_summon_light");
        });
        // After 4.875 s the skip panel closes, the UI camera returns and the rewards are built.
        float time = 4.875f;
        DelayRun(time, () =>
        {
            UI_SkipPanel.SetActive(false);
            mMainCam.enabled = true;
            UI_rewardContent.SetActive(true);
            CreateAwardProp();
        });
    }

    /// <summary>
    /// Ends the summon early: it stops the view's coroutines, jumps the animator to normalized time
    /// 1 (the end of the clip) and reveals the rewards at once.
    /// </summary>
    void SkipAnim(GameObject arg0)
    {
        isSkip = true;
        StopAllCoroutines();
        // The path relies on InitEffect renaming the loaded effect to effectName.
        var anim = UI_EffectRoot.transform.Find(effectName + "/" + effectName + "(Clone)/" + effectName).GetComponent<Animator>();
        if (anim != null)
            anim.Play(effectName, 0, 1f);
        UI_SkipPanel.SetActive(false);
        mMainCam.enabled = true;
        UI_rewardContent.SetActive(true);
        CreateAwardProp();
    }

    /// <summary>
    /// Fills the reward panel for the last draw. It sets the cost of the again button for the same
    /// mode, in red when the player can no longer afford it. Then it creates one item per result.
    /// </summary>
    void CreateAwardProp()
    {
        GameUtils.TransfClearChilds(UI_RewardContainer.transform);
        if (isTen)
        {
            if (UserInfoModel.inst.GetMoneyByType(model.TenCostType) < model.TenCost)
                UI_CostLabel.color = Color.red;
            else
                UI_CostLabel.color = Color.white;
            UI_CostLabel.text = "X" + model.TenCost;
            UI_CostIcon.load(GetCostIconWithType(model.TenCostType));
            UI_AgainLabel.text = Lang.get("LotteryView_tips10");
            UI_AwardTips.text = Lang.get("ScriptLang_531") + "            X10";
            UI_AwardTips.transform.Find("item").GetComponent<FUITexture>().load(GameConfig.get<ItemConfig>("3501").icon);
        }            
        else
        {
            if (UserInfoModel.inst.GetMoneyByType(model.OneCostType) < model.OneCost)
                UI_CostLabel.color = Color.red;
            else
                UI_CostLabel.color = Color.white;
            UI_CostLabel.text = "X" + model.OneCost;
            UI_CostIcon.load(GetCostIconWithType(model.OneCostType));
            UI_AgainLabel.text = Lang.get("ScriptLang_532");
            UI_AwardTips.text = Lang.get("ScriptLang_531") + "            X1";
            UI_AwardTips.transform.Find("item").GetComponent<FUITexture>().load(GameConfig.get<ItemConfig>("3501").icon);
        }
        for (var i = 0; i < rewards.Count; i++) {
            LotteryRewardData rewardData = rewards[i];
            // Rewards that are a hero, or that carry a ChangeHeroSID, get a hero showcase first,
            // and their item is created when the showcase calls back.
            if (rewardData.goodsResType == Def.GoodsResType.role || !string.IsNullOrEmpty(rewardData.ChangeHeroSID)) {
                // Copies the loop variable so each callback keeps its own position, because the
                // lambda would otherwise capture the shared i.
                var index = i;
                string heroid;
                bool showstar = true;
                // A direct hero reward uses its own id without stars; a converted reward uses
                // ChangeHeroSID with stars.
                if (rewardData.goodsResType == Def.GoodsResType.role) {
                    heroid = rewardData.GoodResID;
                    showstar = false;
                }else
                    heroid = rewardData.ChangeHeroSID;
                // When skipping, only converted rewards lose their showcase. Direct hero rewards
                // still play it.
                if (isSkip && showstar)
                    CreateItem(index);
                else
                {
                    Log.l("英雄id", heroid, showstar);
                    var obj = NGUITools.AddChild(UI_rewardContent, mCommonHeroShow);
                    obj.SetActive(true);
                    var anim = obj.AddComponent<CommonHeroShowAnim>();
                    anim.SetHeroInfo(heroid, showstar, () =>
                    {
                        CreateItem(index);
                    });
                }
            }
            else
                CreateItem(i);
        }
    } 
        
	/// <summary>
	/// Places one reward item at its grid slot and binds it to the matching result and the shared
	/// item template.
	/// </summary>
	void CreateItem(int index)
	{
		var obj = NGUITools.AddChild(UI_RewardContainer, UI_RewardItem);
        obj.transform.localPosition = GetItemPos(index, rewards.Count);
		obj.SetActive(true);
		var rewardItem = GameUtils.AddScript<LotteryRewardItemView>(obj);
		rewardItem.SetData(rewards[index], commonItem);
	}

    /// <summary>
    /// Lays out rewards in two rows 170 apart, with the top row at y 90 and the bottom at y -90.
    /// The top row holds ceil(allcount/2) items, centred on x 0. For 10 items the top row has 5 at
    /// x -340 to 340, and indexes 5–9 repeat those x values lower down. For 4 items the top row is
    /// -85 and 85, and index 2 sits at (-85, -90). A single item goes to the centre.
    /// </summary>
    Vector3 GetItemPos(int index,int allcount)
    {
        if (allcount == 1)
            return Vector3.zero;
        int hang = (allcount + 1) / 2;
        int zhong = hang / 2;
        Vector3 vec;
        if (hang % 2 == 0)
        {
            vec = new Vector3(-170 * (hang - 1) / 2f, 90, 0);
        }else
        {
            vec = new Vector3(-170 * zhong, 90, 0);
        }
        Vector3 returnvec;
        if (index < hang)
            returnvec = vec + new Vector3(170 * index, 0, 0);
        else
            returnvec = vec + new Vector3(170 * (index - hang), -180, 0);
        return returnvec;
    }

    void InitView()
    {
        // The end time is the activity start plus its operation time, converted from a Unix
        // timestamp.
        UI_Time.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(model.ActData.startTime+model.ActData.operationTime));
        int i;
        for (i = 0; i < model.ShowAward.Count; i++)
        {
            var item = GetWidgets<CommonItem>(commonItem.transform, UI_PropView);
            ItemUtils.LoadAwardItem(item, model.ShowAward[i], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true
            }, (go, info2) =>
            {
            });
        }
        UI_PropView.GetComponent<UIGrid>().repositionNow = true;
        // Spaces out the title's characters: even positions append char+space and odd positions
        // append space+char, so "ABCD" becomes "A  BC  D".
        var ch = model.ActData.desc.ToCharArray();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (i = 0; i < ch.Length; i++)
        {
            if (i % 2 == 0)
                builder.Append(ch[i] + " ");
            else
                builder.Append(" " + ch[i]);
        }
        UI_TopicName.text = builder.ToString ();
        Reposition();
        InitBox();
        RefreshView();
    }

    /// <summary>
    /// Rebuilds the hero strip from model.HeroId and resets the offset and recycle counters, so the
    /// scrolling in Update starts again from a clean layout.
    /// </summary>
    void Reposition()
    {
        UI_RoleGrid.transform.localPosition = new Vector3(-400, 70, 0);
        GameUtils.TransfClearChilds(UI_RoleGrid.transform);
        for (var i = 0; i < model.HeroId.Count; i++)
        {
            string idd = GameConfig.get<RoleConfig>(model.HeroId[i]).iconShow;
            GameObject go = GameUtils.AddChild(UI_RoleTex, UI_RoleGrid.transform);
            go.SetActive(true);
            go.GetComponent<FUITexture>().load(idd);

        }
        UI_RoleGrid.repositionNow = true;
        delayTime = 0;
        index = 0;
    }

    /// <summary>
    /// Redraws both price buttons from the current currencies and free-draw count.
    /// </summary>
    void RefreshView()
    {
        UI_rollOne.gameObject.SetActive(true);
        UI_rollOne.load(GetCostIconWithType(model.OneCostType));
        UI_PriceOne.text = "X" + model.OneCost;
        UI_rollTen.load(GetCostIconWithType(model.TenCostType));
        UI_PriceTen.text = "X" + model.TenCost;
        // When the single price is unaffordable, both labels turn red without checking the
        // ten-draw price. Otherwise each price is checked on its own.
        if (UserInfoModel.inst.GetMoneyByType(model.OneCostType) < model.OneCost)
        {
            UI_PriceOne.color = Color.red;
            UI_PriceTen.color = Color.red;
        }else{
            UI_PriceOne.color = Color.white;
        if (UserInfoModel.inst.GetMoneyByType(model.TenCostType) < model.TenCost)
            UI_PriceTen.color = Color.red;
        else
            UI_PriceTen.color = Color.white;
        }
        UI_PriceOne.transform.localPosition = new Vector3(0, 55, 0);
        // While free draws remain, the single price shows the free text in white. Its currency
        // icon is hidden and the label shifts 26 units left to fill the gap.
        if (model.FreeTime > 0) {
            UI_PriceOne.color = Color.white;
            UI_PriceOne.text = Lang.get("tips_free");
            UI_rollOne.gameObject.SetActive(false);
            UI_PriceOne.transform.localPosition = new Vector3(-26, 55, 0);
        }
    }

    /// <summary>
    /// Rebuilds every chest from the thresholds in model.BoxCount and stacks them upward in a
    /// 520-unit column.
    /// </summary>
    void InitBox()
    {
        GameUtils.TransfClearChilds(UI_BoxGrid);
        boxType = new eBoxType[model.BoxCount.Count];
        // Integer division happens before the float assignment. Four chests give 130, placed at
        // 130, 260, 390 and 520; three chests give 173, placed at 173, 346 and 519.
        float height = 520 / model.BoxCount.Count;
        for (var i = 0; i < model.BoxCount.Count; i++)
        {
            // A claimed threshold takes precedence. Otherwise a reached threshold is claimable,
            // and anything else stays locked.
            if (model.GettedCount.Contains(model.BoxCount[i]))
                boxType[i] = eBoxType.getted;
            else if (model.LotteryCount >= model.BoxCount[i])
                boxType[i] = eBoxType.get;
            else
                boxType[i] = eBoxType.none;
            GameObject go = GameUtils.AddChild(UI_BoxItem, UI_BoxGrid);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(0,height*(i+1),0);
            SetBoxState(go, i);
        }
    }
    /// <summary>
    /// 已达到抽取次数的宝箱数
    /// </summary>
    /// <returns></returns>
    int SetProgress()
    {
        // Counts reached thresholds whether or not they have been claimed. With a LotteryCount of
        // 25 and thresholds 10, 20 and 30, it returns 2.
        var count = 0;
        for (var i = 0; i < model.BoxCount.Count; i++)
        {
            if (model.LotteryCount >= model.BoxCount[i])
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Shows the closed or opened chest and the red or green counter for the chest's state. Locked
    /// and claimable chests look the same except for the Tx marker on claimable ones.
    /// </summary>
    void SetBoxState(GameObject box,int index)
    {
        #region
        switch (boxType[index])
        {
            case eBoxType.none:
                box.transform.Find("BoxGuan").gameObject.SetActive(true);
                box.transform.Find("BoxKai").gameObject.SetActive(false);
                box.transform.Find("LotteryNum/red").gameObject.SetActive(true);
                box.transform.Find("LotteryNum/green").gameObject.SetActive(false);
                box.transform.Find("Tx").gameObject.SetActive(false);
                break;
            case eBoxType.get:
                box.transform.Find("BoxGuan").gameObject.SetActive(true);
                box.transform.Find("BoxKai").gameObject.SetActive(false);
                box.transform.Find("LotteryNum/red").gameObject.SetActive(true);
                box.transform.Find("LotteryNum/green").gameObject.SetActive(false);
                box.transform.Find("Tx").gameObject.SetActive(true);
                break;
            case eBoxType.getted:
                box.transform.Find("BoxGuan").gameObject.SetActive(false);
                box.transform.Find("BoxKai").gameObject.SetActive(true);
                box.transform.Find("LotteryNum/red").gameObject.SetActive(false);
                box.transform.Find("LotteryNum/green").gameObject.SetActive(true);
                box.transform.Find("Tx").gameObject.SetActive(false);
                break;
            default:
                break;
        } 
        #endregion
        box.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            ShowBoxInfo(index);
        };
        box.transform.Find("LotteryNum").GetComponent<FUILabel>().text = Lang.get("galaxtBattleNum", model.BoxCount[index]);
        // The progress bar's maximum is the number of chests and its value is the count of reached
        // thresholds. It is reset on each call, so the last chest built sets the final value.
        UI_Progress.SetMaxValue(model.BoxCount.Count);
        UI_Progress.SetValue(SetProgress());
    }

    /// <summary>
    /// Opens the detail popup for one chest. The button's action depends on the chest's state, and
    /// the rewards listed come from BoxAward at the same index.
    /// </summary>
    void ShowBoxInfo(int index)
    {
        var boxtype = boxType[index];
        UI_BoxInfo.SetActive(true);
        switch (boxtype)
        {
            case eBoxType.none:
                UI_getted.SetActive(false);
                UI_get.gameObject.SetActive(true);
                UI_getLab.text = Lang.get("ClothTrialView_tips11");
                UI_get.OnClickCallback = (go) =>
                {
                    UI_BoxInfo.SetActive(false);
                };
                break;
            case eBoxType.get:
                UI_getted.SetActive(false);
                UI_get.gameObject.SetActive(true);
                UI_getLab.text = Lang.get("PlayerCall_get");
                UI_get.OnClickCallback = (go) =>
                {
                    // A claim records the threshold as collected, shows and grants the items, then
                    // rebuilds all chests so their visuals and the progress bar update.
                    GameNetBase.getNet<TopicLotteryNet>().GetAward(model.ActData.id, model.BoxCount[index], (awards) =>
                    {
                        model.GettedCount.Add(model.BoxCount[index]);
                        ShowAwards(awards);
                        ItemUtils.AddAwards(awards);
                        boxType[index] = eBoxType.getted;
                        UI_BoxInfo.SetActive(false);
                        InitBox();
                    });
                };
                break;
            case eBoxType.getted:
                UI_getted.SetActive(true);
                UI_get.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        UI_desTop.text = Lang.get("TopicLottery_Tips2", model.LotteryCount,model.BoxCount[index]);
        // Springs the reward scroll view back to its start position before it is refilled.
        SpringPanel.Begin(UI_BoxInfoSv, new Vector3(2, -17, 0), 8f);
        GameUtils.TransfClearChilds(UI_BoxInfoGrid);
        var award = model.BoxAward[index];
        for (var j = 0; j < award.Count; j++)
        {
            var item = GetWidgets<CommonItem>(commonItem.transform, UI_BoxInfoGrid);
            ItemUtils.LoadAwardItem(item, award[j], new GeneralCommonInfo
            {
                C_IsClick = true,
                C_Scroll = true
            }, (go, info2) =>
            {
            });
        }
        UI_BoxInfoGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// AutoAddAwards is turned off because the claim callback adds the items itself through
    /// ItemUtils.AddAwards. RefreshView is passed as the callback.
    /// </summary>
    void ShowAwards(List<AwardData> awardList)
    {
		CommonGetAwardView c_ui = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["AwardsShow"], transform);
		c_ui.AutoAddAwards = false;
		c_ui.ShowAwards(awardList, RefreshView);
    }

    /// <summary>
    /// Removes only the two currency listeners added in Start.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.AddGlod, OnGlodChange);
        GlobalEvent.remove(eEventName.AddDiamond, OnDiamondChange);
    }

    /// <summary>
    /// Fetches the draw log for this activity and hands it to ShowLogWidget.
    /// </summary>
    void LookLog(GameObject arg0)
    {
        GameNetBase.getNet<TopicLotteryNet>().LotteryLog(model.ActData.id, ShowLogWidget);
    }

    /// <summary>
    /// Countdown component added to UI_Time the first time it is needed and reused afterwards.
    /// </summary>
    MissYarnRestTime mOver;
    /// <summary>
    /// Reuses the log widget if it is already on screen. Otherwise it loads the widget and fills it
    /// once loading completes.
    /// </summary>
    void ShowLogWidget(List<AwardLogInfo> infos)
    {
        var widget = (LotteryLogWidget)GetShowedWidgets(typeof(LotteryLogWidget).Name, false);
        if (widget == null)
            GetWidgets<LotteryLogWidget>("YearGift/PacketmessageView", (widget2) =>
            {
                
                widget2.InitView(infos, null);
            }, transform,false);
        else
        {
            widget.InitView(infos,null);
        }
    }

    /// <summary>
    /// Remaining time is the start plus the operation time minus the current Unix time. An activity
    /// that has already ended closes immediately; otherwise the countdown calls CloseShow when it
    /// runs out.
    /// </summary>
    void SetSurplusTime()
    {
        double time = model.ActData.startTime + model.ActData.operationTime - STime.getNowUnixTime();
        if (time <= 0)
        {
            CloseShow();
        }
        else
        {
            if (mOver == null)
                mOver = UI_Time.gameObject.AddComponent<MissYarnRestTime>();
            mOver.CheckRest(time, null, () => CloseShow(), 1);
        }
    }

    void CloseShow()
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TopicLottery_Tips4"));
        CloseAndDispatchFullView();
    }

    AsyncCombiner mCombiner;
    bool isSkip = false;

    /// <summary>
    /// Loads a UI effect under parent and resets its position, scale and rotation. It renames the
    /// effect so later Find paths work, and hides parent when active is false. The first camera
    /// found gets depth 0, the nested effect camera gets the wide-screen adjustment, and the
    /// callback runs last.
    /// </summary>
    void InitEffect(string path, string name, bool active, Vector3 vec, GameObject parent, CallBack callback = null)
    {
        Loader.getUIEffect(path, parent.transform, (effect) =>
        {
            effect.transform.GetComponentInChildren<Camera>().depth = 0;
            effect.name = name;
            effect.gameObject.SetActive(true);
            effect.transform.localPosition = vec;
            if (!active)
            {
                parent.SetActive(false);
            }
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
            var child0 = effect.transform.GetChild(0);
            Transform child1 = null;
            if (child0 != null)
                child1 = child0.GetChild(0);
            Camera camera = null;
            if (child1 != null)
                camera = child1.Find("Main Camera/Camera").GetComponent<Camera>();
            if (camera != null)
                ThisInspectorStretch(camera);
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Maps a currency type to its icon path. Types without a case return an empty string.
    /// </summary>
    string GetCostIconWithType(Def.GoodsResType type)
    {
        switch (type)
        {
            case Def.GoodsResType.money:
                return "ItemIcon/3";
            case Def.GoodsResType.rmb:
                return "ItemIcon/4";
            case Def.GoodsResType.coinAthena:
                return "ItemIcon/5";
            case Def.GoodsResType.coinArena:
                return "ItemIcon/6";
            case Def.GoodsResType.starSoul:
                return "ItemIcon/8";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Sets field of view to 52 only on screens wider than about 16:9; for example, 2340x1080 gives
    /// 2.17. Narrower screens keep the camera's own value.
    /// </summary>
    void ThisInspectorStretch(Camera camera)
    {
        float hStretch = Screen.width / (float)Screen.height;
        if (hStretch > DEFAULT_SCREEN_RATE)
        {
            camera.fieldOfView = 52.0f;          
        }  
    }
}
