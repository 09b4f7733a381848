/*
 * Runs the gashapon draw screen, showing the costs, the last three draw logs, egg descriptions on
 * press and the activity end time, then playing a draw and granting its rewards. Awake finds every
 * part and requests the log, Start wires the buttons and loads the textures, and Update recolors
 * the costs and reloads the log every 20 seconds. A draw runs ClickStartBtn, DoSomething, the
 * server reply, PlayAnim, Coroutine, ShowEgg, the open button, EggAnim, Show and ShowAwards, in
 * that order. isCool blocks repeat draws until the egg is opened, and isRefreshReward makes
 * OnDisable grant rewards whose award panel has not yet called back.
 */
using static Def;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HappyGashaponView : BaseView
{
    /// <summary>
    /// Number of log rows and egg buttons; the arrays below and the mes1 to mes3 and egg1 to egg3
    /// paths all assume 3.
    /// </summary>
    int count = 3;
    /// <summary>
    /// Cost label color used when the player can afford the cost; Update switches to red otherwise.
    /// </summary>
    Color defaultColor = new Color(247 / 255f, 239 / 255f, 216 / 255f, 1);
	FUILabel[] mes;
	FUILabel[] eggLabel;
	FUILabel[] getLabel;
	FUILabel mDescription;
	UISprite mDiamond;
	UISprite mGahsaponCoin;
	FUILabel mDiamondNum;
	FUILabel mGahsaponCoinNum;
	
	FUILabel timeBG;
	
	FUIButton helpBtn;
	FUIButton loginBtn;
	FUIButton closeBtn;
	FUIButton startBtn;

	Transform tTitle;
    Transform tAward;
    
    FUIButton openEggBtn;
	GameObject eggP;
	FUITexture hero;
	GameObject[] egg;
	FUITexture awardEgg;
	FUITexture bgMain;
	
	UISprite awardTxt;
	GameObject description;
	FUILabel rangeLabel;
	UISprite eggSprite;
	FUILabel nameLabel;
    GameObject showIdel;
    GameObject shouBao;
    GameObject tongEgg;
    GameObject yinEgg;
    GameObject jinEgg;

    HappyGashaponModel happyGashaponModel;
    /// <summary>
    /// Seconds since the last log reload; Update reloads when this reaches refreshTime and then
    /// resets it to 0.
    /// </summary>
    float initTime = 0;
    float refreshTime = 20;

    /// <summary>
    /// Set when a draw starts and cleared by the open-egg button, so the start button is ignored in
    /// between.
    /// </summary>
    bool isCool = false;

    /// <summary>
    /// Countdown component added to the time label once and reused by SetSurplusTime.
    /// </summary>
    private MissYarnRestTime mOver;
    protected override void Awake()
    {
        base.Awake();
        
		timeBG = transform.Find("Content/TimeBG/TimeLabel").GetComponent<FUILabel>();
		closeBtn = transform.Find("Content/Close").GetComponent<FUIButton>();
		startBtn = transform.Find("Content/startBtn").GetComponent<FUIButton>();
        helpBtn = transform.Find("Content/helpBtn").GetComponent<FUIButton>();
        loginBtn = transform.Find("Content/Message/loginBtn").GetComponent<FUIButton>();

        mDiamond = transform.Find("Content/startBtn/Diamond").GetComponent<UISprite>();
        mGahsaponCoin = transform.Find("Content/startBtn/GashaponCoin").GetComponent<UISprite>();
        mGahsaponCoinNum = transform.Find("Content/startBtn/GashaponCoin/Label").GetComponent<FUILabel>();
        mDiamondNum = transform.Find("Content/startBtn/Diamond/Label").GetComponent<FUILabel>();

        showIdel = transform.Find("Content/ShowIdel").gameObject;
        shouBao = transform.Find("Content/ShowBao").gameObject;

        tongEgg = transform.Find("Content/openTong").gameObject;
        yinEgg = transform.Find("Content/openYin").gameObject;
        jinEgg = transform.Find("Content/openJin").gameObject;

        mes = new FUILabel[count];
        eggLabel = new FUILabel[count];
        getLabel = new FUILabel[count];

        for (int i = 0; i < count; i++)
        {
            // Rows start hidden; Three shows one row per log entry returned.
            mes[i] = transform.Find("Content/Message/mes" + (i + 1)).GetComponent<FUILabel>();
            mes[i].gameObject.SetActive(false);
            eggLabel[i] = mes[i].transform.Find("egg").GetComponent<FUILabel>();
            getLabel[i] = mes[i].transform.Find("rmb").GetComponent<FUILabel>();
        }

        awardTxt = transform.Find("CenterView/Panel/getted/egg").GetComponent<UISprite>();

        egg = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            egg[i] = transform.Find("Content/Presentation/egg" + (i + 1)).gameObject;
        }

		mDescription = transform.Find("Content/Presentation/Title/Label").GetComponent<FUILabel>();
        description = transform.Find("Description").gameObject;
        rangeLabel = description.transform.Find("Label").GetComponent<FUILabel>();
        eggSprite = description.transform.Find("egg").GetComponent<UISprite>();
        nameLabel = description.transform.Find("egg/name").GetComponent<FUILabel>();
        
		tTitle = transform.Find("Content/UserTitle");
        tAward = transform.Find("Content/AwardsShow");
        
		eggP = transform.Find("CenterView").gameObject;
		awardEgg = transform.Find("CenterView/egg").GetComponent<FUITexture>();
		openEggBtn = eggP.transform.Find("open").GetComponent<FUIButton>();

		hero = transform.Find("Content/hero").GetComponent<FUITexture>();
		bgMain = transform.Find("Content/Background/bgMain").GetComponent<FUITexture>();

        happyGashaponModel = HappyGashaponModel.inst;

        // Called before Start, whose two texture loads each call Finish.
        SetManuallyFinish();
        // Requests the draw log at once; Three fills the message rows with the reply.
        GameNetBase.getNet<HappyGashaponNet>().Login(Three);
    }
	
    protected override void Start()
    {
        base.Start();
        // type2 picks the cost icon: rmb uses the rmb sprite, role_money the gold sprite, and any
        // other value keeps the prefab's sprite.
        if (happyGashaponModel.type2 == "rmb")
        {
            mDiamond.spriteName = "rmb";
        }
        if (happyGashaponModel.type2 == "role_money")
        {
            mDiamond.spriteName = "gold";
        }
        mGahsaponCoin.spriteName = "coin_45";
		mDescription.text = happyGashaponModel.description;
        // Both cost labels use the same text key, filled with the model's cost values.
        mGahsaponCoinNum.text = Lang.get("ScriptLang_6144", happyGashaponModel.gashaponCoinConsume);
		mDiamondNum.text = Lang.get("ScriptLang_6144", happyGashaponModel.diamondConsume);
      
      	closeBtn.OnClickCallback = ClickCloseBtn; 
        startBtn.OnClickCallback = ClickStartBtn;
		loginBtn.OnClickCallback = ClickLoginBtn;
        helpBtn.OnClickCallback = ClickHelpBtn;

        openEggBtn.OnClickCallback = ClickOpenEgg;
		
        hero.load("HappyEgg/role", () => { Finish(); }, true);
        bgMain.load("BgTexture/tex_1", () => { Finish(); }, true);


       CommonUserTittle item = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], tTitle, null);
       item.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.HappyGashapon);
       item.OnSetItemPosition(new Vector3(-288.23f, 0f, 0f), new Vector3(-42.3f, 0f, 0f), new Vector3(187.8f, 0f, 0f));

        for (int i = 0; i < count;i++)
        {
            // Each egg shows its description while held, through OnPress.
            UIEventListener.Get(egg[i]).onPress = OnPress;
        }
        showIdel.SetActive(true);
        // Starts the end-time countdown, or closes the view if the activity has already ended.
        SetSurplusTime();
    }

    void Call(CallBack call)
    {
        showIdel.SetActive(true);
    }

    protected override void Update()
    {
        
        // Recomputed every frame so the cost colors follow balance changes; the coin check reads
        // the model's count, which CheckRed and DoSomething update.
        if (UserInfoModel.inst.RMB < happyGashaponModel.diamondConsume)
            mDiamondNum.color = Color.red;
        else
            mDiamondNum.color = defaultColor;

        if (happyGashaponModel.count < happyGashaponModel.gashaponCoinConsume)
            mGahsaponCoinNum.color = Color.red;
        else
            mGahsaponCoinNum.color = defaultColor;
        base.Update();
        initTime += Time.deltaTime;
        // With refreshTime 20 the log reloads about every 20 seconds of frame time; after 20.01 s,
        // for example, the counter resets to 0.
        if (initTime >= refreshTime)
        { 
            Refresh();
            initTime = 0f;
        }
    }

    void ClickCloseBtn(GameObject btn)
    {
        // The SyncUiEvent is passed to the close call, and TryFinish is then called on it.
        var SyncEvent = new SyncUiEvent();
        CloseAndDispatchFullView(SyncEvent);
        SyncEvent.TryFinish();
    }

    void ClickHelpBtn(GameObject btn)
    {
		CommonRuleWidget help = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), transform);
        // The help widget is given the whole HappyEggConfig table.
        Dictionary<string, ConfigData> mSingleTypeConfigs = Config.getConfig<HappyEggConfig>();
        help.SetData(mSingleTypeConfigs);
    }

    void Three(List<AwardLogInfo> infos)
    {
        // Fills up to count rows: with two entries row three is hidden, and entries past the third
        // are not shown.
        for (int i = 0; i < count; i++)
        {
            if (i < infos.Count)
            {
                mes[i].gameObject.SetActive(true);
                mes[i].text = Lang.get("ScriptLang_6122", infos[i].name);
                getLabel[i].text = Lang.get("ScriptLang_6133", infos[i].arg2);
                eggLabel[i].text = infos[i].eggs;
                // Log type 3 gets the bronze gradient, type 4 the silver one, and any other value
                // the gold one.
                if (infos[i].type == 3)
                    ColorTong(eggLabel[i]);
                else if (infos[i].type == 4)
                    ColorYin(eggLabel[i]);
                else
                    ColorJin(eggLabel[i]);
            }
            else
                mes[i].gameObject.SetActive(false);
        }
    }

	void OnPress(GameObject obj, bool b)
	{
        // The description panel stays visible only while the egg is held.
        if (b)
        {
            description.SetActive(true);
        }
        else
        {
            description.SetActive(false);
        }
        // egg1 to egg3 read range[0] to range[2], so range needs at least three entries; any other
        // name leaves the panel text as it was.
        switch (obj.name)
        {
            case "egg1":
                rangeLabel.text = Lang.get("ScriptLang_6099", happyGashaponModel.range[0]);
                eggSprite.spriteName = "tongdanxiao";
                nameLabel.text = Lang.get("Gashapon1");
                ColorTong(nameLabel);
                break;
            case "egg2":
                rangeLabel.text = Lang.get("ScriptLang_6099", happyGashaponModel.range[1]);
                eggSprite.spriteName = "yindanxiao";
                nameLabel.text = Lang.get("Gashapon2");
                ColorYin(nameLabel);
                break;
            case "egg3":
                rangeLabel.text = Lang.get("ScriptLang_6099", happyGashaponModel.range[2]);
                eggSprite.spriteName = "jindanxiao";
                nameLabel.text = Lang.get("Gashapon3");
                ColorJin(nameLabel);
                break;
        }
	}

    void ClickOpenEgg(GameObject g)
    {
        // Clears the draw lock, so a new draw can start once the egg is opened.
        isCool = false;
        EggAnim();
        // Hides the egg panel that ShowEgg opened.
        eggP.SetActive(false);
    }

    void Refresh()
    {
        // Reloads the log into the message rows.
        GameNetBase.getNet<HappyGashaponNet>().Login(Three);        
    }

    void ClickLoginBtn(GameObject btn)
    {
        // Reloads the log and shows it in the full log widget instead of the rows.
        GameNetBase.getNet<HappyGashaponNet>().Login(ShowLogWidget);
    }

    void ShowLogWidget(List<AwardLogInfo> infos)
    {
        // Reuses a log widget that is already shown; otherwise it loads one and fills it in its
        // load callback.
        LotteryLogWidget _LotteryLogWidget = (LotteryLogWidget)GetShowedWidgets(typeof(LotteryLogWidget).Name,false);
        if (_LotteryLogWidget == null)
        {
            GetWidgets<LotteryLogWidget>( "YearGift/PacketmessageView",  (widget) =>
            {
                widget.InitView(infos);
            }, transform, false);
        }
        else
        {
           _LotteryLogWidget.InitView(infos); 
        }
    }

    void ClickStartBtn(GameObject btn)
    {
        // While the draw lock is set the click does nothing; diamonds are checked before coins,
        // and each shortfall shows its own tip.
        if (isCool == false)
        {
            if (UserInfoModel.inst.RMB < happyGashaponModel.diamondConsume)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("storeNotEnoughRMB"));
            }
            else if (happyGashaponModel.count < happyGashaponModel.gashaponCoinConsume)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_6088"));
            }
            else
            {
                // When spend confirmation is on, only the message box event is sent; neither the
                // lock nor the draw is started here.
                if (GameSetModel.inst.IsTipsRmbConsume)
                    GlobalEvent.dispatch(eEventName.MessageBoxDiamondShow);
                else
                {
                    isCool = true;
                    DoSomething();
                }
            }
        }
    }
    
    public List<AwardData> ReadAwards(ErlArray awards)
    {
        List<AwardData> lst = new List<AwardData>();
        // Each element of awards is read as an ErlArray and turned into one AwardData, keeping the
        // order.
        for (int i = 0; i < awards.Value.Length; i++)
        {
            ErlArray arr = awards.Value[i] as ErlArray;
            lst.Add(new AwardData(arr));
        }
        return lst;
    }

    public void ShowEgg()
    {
        eggP.SetActive(true);
        // awardTypes 1, 2 and 3 pick the bronze, silver and gold egg art; any other value leaves
        // the sprite and texture as they were.
        switch (happyGashaponModel.awardTypes)
        {
            case 1:
                awardTxt.spriteName = "qingtong";
                awardEgg.load("HappyEgg/_0004_tongdan");
                break;
            case 2:
                awardTxt.spriteName = "baiyin";
                awardEgg.load("HappyEgg/_0002_yindan");
                break;
            case 3:
                awardTxt.spriteName = "huangjin";
                awardEgg.load("HappyEgg/_0000_jindan");
                break;
        }
    }

    void SetSurplusTime()
    {
        // Seconds left until overTime: 90 s left starts a countdown, while 0 or less closes the
        // view.
        double surplusTime = (happyGashaponModel.overTime - STime.getNowDateTime()).TotalSeconds;
        if (surplusTime <= 0)
        {
            CloseShow();
        }
        else
        {
            // The countdown component is added only once and reused on later calls.
            if (mOver == null)
                mOver = timeBG.gameObject.AddComponent<MissYarnRestTime>();
            mOver.CheckRest(surplusTime, SurplusTimeCallBack, CloseShow, 1);
        }
    }

    void CloseShow()
    {
        CloseAndDispatchFullView();
    }

    void SurplusTimeCallBack(long time)
    {
        // Ignores the tick value and shows the fixed end time, formatted to the minute.
        timeBG.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(happyGashaponModel.overTime, "yyyy-MM-dd HH:mm");
    }
   
    string GetFormat(long v)
    {
        // Pads to at least two digits, e.g. 5 becomes 05 and 123 stays 123.
        return string.Format("{0:D2}", v);

    }

    /// <summary>
    /// Each color helper sets a top and bottom gradient on the label and returns the same label;
    /// this one is used for egg1 and log type 3.
    /// </summary>
    FUILabel ColorTong( FUILabel label)
    {
        Color c1 = new Color(199f / 255, 1f, 192f / 255);
        Color c2 = new Color(0, 1 * 249f / 255f, 152f / 255f);
        label.gradientTop = c1;
        label.gradientBottom = c2;
        return label;
    }

    /// <summary>
    /// Silver gradient, used for egg2 and log type 4.
    /// </summary>
    FUILabel ColorYin(FUILabel label)
    {
        Color c1 = new Color(1,1,1);
        Color c2 = new Color(4f / 255f, 197f / 255f, 220f / 255f, 1);
        label.gradientTop = c1;
        label.gradientBottom = c2;
        return label;
    }

    /// <summary>
    /// Gold gradient, used for egg3 and any log type other than 3 or 4.
    /// </summary>
    FUILabel ColorJin(FUILabel label)
    {
        Color c1 = new Color(1, 247f / 255f, 118f / 255f);
        Color c2 = new Color(212f / 255f, 15f / 255f, 0);
        label.gradientTop = c1;
        label.gradientBottom = c2;
        return label;
    }


    public void PlayAnim()
    {
        // Swaps the idle figure for the reveal animation; Coroutine swaps back after 2.4 seconds
        // and then shows the egg panel.
        shouBao.SetActive(true);
        showIdel.SetActive(false);
        StartCoroutine(Coroutine());
    }

    void EggAnim()
    {
        // Shows the opening animation for the won egg type and reloads the log; Show then hides
        // the animation after 1.4 seconds and opens the award panel.
        switch (happyGashaponModel.awardTypes)
        {
            case 1:
                tongEgg.SetActive(true);
                break;
            case 2:
                yinEgg.SetActive(true);
                break;
            case 3:
                jinEgg.SetActive(true);
                break;
        }
        Refresh();
        StartCoroutine(Show());
    }
    IEnumerator Show()
    {
        yield return new WaitForSeconds(1.4f);
        switch (happyGashaponModel.awardTypes)
        {
            case 1:
                tongEgg.SetActive(false);
                break;
            case 2:
                yinEgg.SetActive(false);
                break;
            case 3:
                jinEgg.SetActive(false);
                break;
        }
        ShowAwards();
    }

    IEnumerator Coroutine()
    {
        yield return new WaitForSeconds(2.4f);
        showIdel.SetActive(true);
        shouBao.SetActive(false);
        ShowEgg();
    }

    #region 开始扭蛋 抽奖
    public void DoSomething()
    {
        // Costs are taken locally before the server answers: RMB 100 with diamondConsume 20 leaves
        // 80, and the coin item, the model count and the HappyGashapon balance each drop by
        // gashaponCoinConsume.
        UserInfoModel.inst.SetMoneyByType(GoodsResType.rmb, UserInfoModel.inst.RMB - HappyGashaponModel.inst.diamondConsume);
        BagModel.inst.RemoveItem(HappyGashaponModel.inst.propId, HappyGashaponModel.inst.gashaponCoinConsume);
        HappyGashaponModel.inst.count -= HappyGashaponModel.inst.gashaponCoinConsume;
        UserInfoModel.inst.SetMoneyByType(GoodsResType.HappyGashapon, UserInfoModel.inst.HappyGashapon - HappyGashaponModel.inst.gashaponCoinConsume);
        GameNetBase.getNet<HappyGashaponNet>().Begin(arr =>
        {
            // The reply holds the award list at index 1 and the egg type at index 2.
            HappyGashaponModel.inst.award = ReadAwards((ErlArray)arr.Value[1]);
            HappyGashaponModel.inst.awardTypes = arr.Value[2].getValueString().ToInt();
            // Marks the rewards as pending, so closing the view before the award panel
            // finishes still grants them; a view already closed grants them at once.
            if (this != null && isActiveAndEnabled)
                isRefreshReward = true;
            else
                ItemUtils.AddAwards(HappyGashaponModel.inst.award);
            // Starts the reveal sequence that ends in ShowAwards.
            PlayAnim();
        });
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    void ShowAwards()
    {
        CommonGetAwardView item = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["AwardsShow"], tAward, null);
        // RefreshReward runs when the award panel calls back, clearing the pending flag so
        // OnDisable does not grant the rewards again.
        item.ShowAwards(happyGashaponModel.award, RefreshReward);
    }

    #region 销毁时 领取物品
    /// <summary>
    /// True between the server reply and the award panel's callback; while it is set, OnDisable
    /// grants happyGashaponModel.award.
    /// </summary>
    bool isRefreshReward;

    void RefreshReward()
    {
        isRefreshReward = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Grants rewards still pending when the view is hidden, so closing mid-animation still
        // gives them.
        if (isRefreshReward)
        {
            ItemUtils.AddAwards(happyGashaponModel.award);
        }
    }
    #endregion

    #endregion
}
