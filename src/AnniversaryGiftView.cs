/*
 * Runs the anniversary gift screen. Awake finds the UI nodes and turns off auto-rotation. Start
 * wires the buttons and global-event listeners, then CheckArmyState either requests fresh activity
 * data or builds the tabs through InitView. Tabs 1–3 (system, army, buddy) each put one widget
 * under tWidgetsRoot, reusing it when a child with the matching name already exists. Rank, award,
 * record, send and show widgets open without clearing the root first. Rolling tips from events are
 * queued in lPmdContent and shown one at a time by Update; the close button and the activity-ended
 * path restore landscape rotation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

class AnniversaryGiftView : BaseView
{
    /// <summary>
    /// Cached singleton taken in Awake; some methods still go through AnniversaryGiftModel.inst
    /// directly, which reads the same instance.
    /// </summary>
    private AnniversaryGiftModel model;

    public const string LogPrePath = "YearGift/PacketmessageView";
    public const string PropuScrollPrePath = "YearGift/PropuScrollList";
    public const string AwardPrePath = "YearGift/YearGiftaward";
    public const string RankPrePath = "YearGift/YearGiftRankView";
    public const string GetGiftPrePath = "AnniversaryGift/AGGetGiftWidget";
    public const string GiftPrePath = "YearGift/YGGift";
    public const string SendGiftPrePath = "AnniversaryGift/AGSendGiftWidget";
    public const string ShowGiftPrePath = "AnniversaryGift/AGShowGiftWidget";
    public const string SystemPrePath = "AnniversaryGift/AGSystemWidget";

    public Transform tWidgetsRoot;

    public Transform tCommonTitle;
    public FUIButton bClose;
    public FUIButton bHelp;

    /// <summary>
    /// Set to false when ShowShowGift opens a gift and back to true by the completion callback in
    /// ShowCommonAwardWidget.
    /// </summary>
    public bool isNotGetGift = true;

    public FUILabel lPaoMaDeng;
    /// <summary>
    /// MoveAnim uses origin as the right edge of the marquee area and width as its span; Awake sets
    /// them to 385 and 770.
    /// </summary>
    public float origin;
    public float width;
    /// <summary>
    /// Marquee queue: index 0 is the entry on screen, and Update removes it after five seconds. It
    /// is created in Start, which Unity runs before the first Update.
    /// </summary>
    public List<string> lPmdContent;
    public AGRollingTipsFormatConfig cFormat;
    private GameObject mRollBg;

    public FUIButton bRank;
    public FUIButton bAward;

    public Transform tTabs;
    public UIGrid tTabsGrid;
    public List<Transform> lTabs; //1234页签 系统，部队，好友，记录

    public FUIButton bSystem;       //系统礼包
    public FUIButton bArmy;         //部队礼包
    public FUIButton bBuddy;        //好友礼包
    public FUIButton bRecord;       //赠送记录

    public UISprite sSystemPoint;   //红点
    public UISprite sArmyPoint;
    public UISprite sBuddyPoint;
    public UISprite sRecordPoint;

    public const string systemWidgetName = "systemWidget";
    public const string armyWidgetName = "armyWidget";
    public const string buddyWidgetName = "buddyWidget";

    /// <summary>
    /// Seconds the current marquee entry has been on screen; 0 means the next Update starts a new
    /// entry.
    /// </summary>
    private float time = 0f;
    /// <summary>
    /// Written only when a gift widget is newly created, not when an existing one is reused. It
    /// decides marquee visibility and which refresh events rebuild a widget.
    /// </summary>
    private GiftType mCurOpenGiftType;   //当前打开情况

    protected override void Awake()
    {
        base.Awake();
        this.model = AnniversaryGiftModel.inst;
        this.tWidgetsRoot = this.transform.Find("WidgetsRoot");
        Transform Content = this.transform.Find("Content");
        this.tCommonTitle = Content.Find("Common/UserTitle");
        this.bClose = this.find<FUIButton>( Content, "Common/closeBtn");
        this.bHelp = this.find<FUIButton>(Content, "Common/help");

        this.lPaoMaDeng = this.find<FUILabel>(Content, "Bg/PaoMaDeng/Content");
        this.origin = 385f;
        this.width = 770f;

        this.bRank = this.find<FUIButton>(Content, "Btns/Rank");
        this.bAward = this.find<FUIButton>(Content, "Btns/Award");

        this.tTabs = this.transform.Find("Content/Tabs");
        // Its repositionNow is set after tabs are shown or hidden, so the grid closes the gaps.
        this.tTabsGrid = this.transform.Find("Content/Tabs").GetComponent<UIGrid>();

        this.bSystem = this.find<FUIButton>(this.tTabs, "1");
        this.bArmy = this.find<FUIButton>(this.tTabs, "2");
        this.bBuddy = this.find<FUIButton>(this.tTabs, "3");
        this.bRecord = this.find<FUIButton>(this.tTabs, "4");

        this.sSystemPoint = this.find<UISprite>(this.tTabs, "1/Point");
        this.sArmyPoint = this.find<UISprite>(this.tTabs, "2/Point");
        this.sBuddyPoint = this.find<UISprite>(this.tTabs, "3/Point");
        this.sRecordPoint = this.find<UISprite>(this.tTabs, "4/Point");


        // Order matters: AdjustTabs treats list index t-1 as tab number t and matches tabs by
        // their names "1" to "4".
        this.lTabs = new List<Transform>();
        this.lTabs.Add(Content.Find("Tabs/1"));
        this.lTabs.Add(Content.Find("Tabs/2"));
        this.lTabs.Add(Content.Find("Tabs/3"));
        this.lTabs.Add(Content.Find("Tabs/4"));

        this.mRollBg = this.transform.Find("Content/Bg/rollBg").gameObject;

        // Locks the current orientation while the view is open; OpenSceneRotation undoes this on
        // close.
        this.CloseSceneRotation();
    }

    protected override void Start()
    {
        base.Start();
        this.lPmdContent = new List<string>();
        // Rotation is restored before the close call; TryFinish runs on the SyncUiEvent after the
        // close call has been given it.
        this.bClose.OnClickCallback = obj =>
        {
            this.OpenSceneRotation();
            SyncUiEvent syncUiEvent = new SyncUiEvent();
            this.CloseAndDispatchFullView(syncUiEvent);
            syncUiEvent.TryFinish();
        };

        this.GetWidgets<CommonUserTittle>(this.ViewInfo.TransfDic["UserTitle"], tCommonTitle);

        // The format string takes the sender name as {0} and the joined award text as {1}.
        this.cFormat = GameConfig.get<AGRollingTipsFormatConfig>("1");

        this.find<FUIButton>( this.transform, "Content/Common/help").OnClickCallback = go =>
        {
            var widget = this.GetWidgets<CommonRuleWidget>(this.ViewInfo.TransfDic["Help"], this.transform);
            Dictionary<string, ConfigData> source = Config.getConfig<AnniversaryGiftRuleConfig>();
            widget.SetData(source);
        };

        this.bRank.OnClickCallback = obj =>
        {
            this.ShowRank();
        };
        this.bAward.OnClickCallback = obj =>
        {
            this.ShowAward();
        };
        this.bSystem.OnClickCallback = obj =>
        {
            this.AdjustTabs(1);
        };
        this.bArmy.OnClickCallback = obj =>
        {
            this.AdjustTabs(2);
        };
        this.bBuddy.OnClickCallback = obj =>
        {
            this.AdjustTabs(3);
        };
        this.bRecord.OnClickCallback = obj =>
        {
            this.ShowLog();
        };

        // Both the receive-army and delete-army events go to the same handler, which rebuilds the
        // army widget only if that tab is current.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftReceiveArmyGift, this.RefreshArmyGift);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftReceiveBuddyGift, this.RefreshBuddyGift);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftDelArmyGift, this.RefreshArmyGift);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftReceiveRollingTips, this.ReceiveRollingTips);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftRefreshAwardRed, this.RefreshAwardRed);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftRefreshActivity, this.RefreshActivity);
        // The effect-refresh event rebuilds tabs and red points through InitView.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftRefreshEffect, this.RefreshModule);
        // Chooses between a network refresh and a direct InitView for the first build.
        this.CheckArmyState();

    }

    private void RefreshModule(object[] args)
    {
        this.InitView();
    }

    /// <summary>
    /// args[0] is the sender name and args[1] the award list. Entries are joined with "|". For
    /// example, an item "X" with count 3 plus 50 of the rmb type gives "X*3|" followed by the
    /// localized rmb name and "*50". An unmatched type logs an error but still gets its separator.
    /// </summary>
    private void ReceiveRollingTips(object[] args)
    {
        string name = (string)args[0];
        List<AwardData> lData = (List<AwardData>)args[1];
        StringBuilder content = new StringBuilder();
        
        for (int i = 0; i < lData.Count; i++)
        {
            if (lData[i].mGoodsType == Def.GoodsResType.item)
            {
                content.Append(lData[i].mItemData.baseData.name + "*" + lData[i].mItemData.count);
            }
            else if (lData[i].mGoodsType == Def.GoodsResType.rmb)
            {
                content.Append(Lang.get("goodsResTypeName4") + "*" + lData[i].mCount);
            }
            else if (lData[i].mGoodsType == Def.GoodsResType.money)
            {
                content.Append(Lang.get("goodsResTypeName3") + "*" + lData[i].mCount);
            }
            else
            {
                Log.error("跑马灯奖励类型匹配错误");
            }
            if (i < lData.Count - 1)
            {
                content.Append("|");
            }
            
        }
        // Only queues the text; Update displays it on a later frame.
        string cStr = string.Format(cFormat.format, name, content.ToString());
        AddToPaoMaDeng(cStr);
        // The roll background is switched on whatever tab is current.
        mRollBg.SetActive(true);
    }

    protected override void Update()
    {
        base.Update();
        //跑马灯
        if (lPmdContent.Count != 0)
        {
            // Starting an entry sets the text, shows the marquee parent only while the system gift
            // tab is current, and starts the scroll tween.
            if (time == 0)
            {
                this.lPaoMaDeng.text = lPmdContent[0];
                if ( mCurOpenGiftType == GiftType.SystemGift )
                    this.lPaoMaDeng.transform.parent.gameObject.SetActive(true);
                else
                    this.lPaoMaDeng.transform.parent.gameObject.SetActive(false);
                MoveAnim();
            }
            time += Time.deltaTime;
            // The tween lasts 4 seconds, so it finishes before the entry is dropped after more
            // than 5. The parent is hidden, and time 0 makes the next frame start the following
            // entry.
            if (time > 5f)
            {
                time = 0f;
                lPmdContent.RemoveAt(0);
                this.lPaoMaDeng.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            // Keeps the timer at 0 while idle, so a newly queued tip starts at once.
            time = 0f;
        }
    }

    private void MoveAnim()
    {
        // Starts the label with its left edge at origin. Text narrower than width scrolls to
        // centre 0. Wider text scrolls until its right edge reaches origin. For example, width 200
        // runs from 485 to 0, and width 1000 runs from 885 to -115.
        float txWidth = this.lPaoMaDeng.localSize.x;
        this.lPaoMaDeng.transform.localPosition = new Vector3(origin + txWidth / 2, this.lPaoMaDeng.transform.localPosition.y, this.lPaoMaDeng.transform.localPosition.z);
        float en = 0f;
        if (txWidth < width)
        {
            en = 0f;
        }
        else
        {
            en = origin - (txWidth / 2);
        }
        Vector3 des = new Vector3(en, this.lPaoMaDeng.transform.localPosition.y, this.lPaoMaDeng.transform.localPosition.z);
        TweenPosition.Begin(this.lPaoMaDeng.gameObject, 4f, des);
    }

    public void AddToPaoMaDeng(string content)
    {
        lPmdContent.Add(content);
    }

    /// <summary>
    /// 验证部队
    /// </summary>
    public void CheckArmyState()
    {
        // The local bools shadow the model field and mean "cached army name empty" and "current
        // sociaty name empty". When exactly one is empty, or both are set but differ, activity
        // data is fetched and InitView is not called here; otherwise InitView runs now.
        bool model = AnniversaryGiftModel.inst.armyName.IsNullOrEmpty();
        bool instance = SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty();
        if(!model & instance)
        {
            RefreshArmyGift();
        }
        else if(model && !instance)
        {  
            RefreshArmyGift();
        }
        else if(!model && !instance)
        {
            //都有
            if (!AnniversaryGiftModel.inst.armyName.Equals(SociatySystemModel.s_instance.m_sociatyName))
            {
                this.RefreshArmyGift();
            }
            else
            {
                InitView();
            }
        }
        else
        {
            //都没有
            InitView();
        }

    }

     
    public void RefreshArmyGift()
    {
        // When the request completes, the current sociaty name is stored as armyName, so the next
        // CheckArmyState finds them equal.
        GameNetBase.getNet<ActivityNet>().GetActivityMessage(AnniversaryGiftModel.inst.actSid, () => 
        { 
            AnniversaryGiftModel.inst.armyName = SociatySystemModel.s_instance.m_sociatyName; 
        });
    }

    public void RefreshActivity(object[] args)
    {
        // If the activity is still open the view is rebuilt; otherwise rotation is restored and
        // the view closes.
        if (AnniversaryGiftModel.inst.IsOpen())
            this.InitView();
        else
        {
            this.OpenSceneRotation();
            this.CloseAndDispatchFullView();
        }
    }

    public void InitView()
    {
        //init所有界面状态
        this.RefreshModuleHide();
        this.SetBuddyPoint();
        RefreshAwardRed();
    }

    public void RefreshModuleHide()
    {
        // Checked in the order buddy, army, system, with each visible tab overwriting the number,
        // so the leftmost visible tab is opened. For example, army and buddy visible with system
        // state 2 gives 2. With none visible it stays 0, which clears the widget root.
        int curShowTabNum = 0;
        if (model.CheckBuddyGiftState() == 1)
        {
            this.bBuddy.gameObject.SetActive(true);
            curShowTabNum = 3;
        }
        else
            this.bBuddy.gameObject.SetActive(false);

        if (model.CheckArmyGiftState() == 1)
        {
            this.bArmy.gameObject.SetActive(true);
            curShowTabNum = 2;
        }
        else
            this.bArmy.gameObject.SetActive(false);

        if (AnniversaryGiftModel.inst.CheckSystemGiftTimeState() == 2)
        {
            this.bSystem.gameObject.SetActive(false);
        }else{
            this.bSystem.gameObject.SetActive(true);
            curShowTabNum = 1;
        }

        this.tTabsGrid.repositionNow = true;
        AdjustTabs(curShowTabNum);
        
        
        
        // Rank and award buttons show only while the model reports the current time inside their
        // configured windows.
        this.bRank.gameObject.SetActive(this.model.CheckIsInTime(this.model.RankBtnLimitCfgs));
        this.bAward.gameObject.SetActive(this.model.CheckIsInTime(this.model.AwardBtnLimitCfgs));
    }

    public void ShowRank()
    {
        this.GetWidgets<AnniversaryGiftRankWidget>(RankPrePath, null, this.tWidgetsRoot,false);
    }

    public void ShowLog()
    {
        this.GetWidgets<AnniversaryGiftLogWidget>(LogPrePath, null, this.tWidgetsRoot, false);
    }

    public void ShowAward()
    {
        this.GetWidgets<AnniversaryGiftAwardWidget>(AwardPrePath, null, this.tWidgetsRoot, false);
    }
    /// <summary>
    /// isShowJuanZhou chooses ShowYGAwards, which takes the count and blessing, over the plain
    /// ShowAwards. Both completion callbacks set isNotGetGift back to true.
    /// </summary>
    public void ShowCommonAwardWidget(int num, string bless, List<AwardData> awards, bool isShowJuanZhou = true)
    {
        CommonGetAwardView view = this.GetWidgets<CommonGetAwardView>(this.ViewInfo.TransfDic["GAwards"], this.tWidgetsRoot);
        if(isShowJuanZhou)
        {
            view.ShowYGAwards(num, bless, awards,()=>
            {
                this.isNotGetGift = true;
            });
        }
        else
        {
            view.ShowAwards(awards, () => 
            {
                this.isNotGetGift = true;
            });
        }
    }

    public void ShowSytemGift()
    {
        // An existing widget named systemWidget is only asked to refresh its display. Otherwise
        // the root is cleared, the type is recorded and a new widget is created and renamed so
        // later lookups find it.
        Transform t = this.tWidgetsRoot.Find(AnniversaryGiftView.systemWidgetName);
        if (t != null)
        {
            AGSystemGiftWidget widget = t.GetComponent<AGSystemGiftWidget>();
            widget.AdjustSystemGiftShow();
        }
        else
        {
            Utils.clearChild(this.tWidgetsRoot);
            mCurOpenGiftType = GiftType.SystemGift;
            this.GetWidgets<AGSystemGiftWidget>(SystemPrePath, (widget) =>
            {
                widget.transform.name = AnniversaryGiftView.systemWidgetName;
            }, this.tWidgetsRoot, false);
        }   
        mRollBg.gameObject.SetActive(true);
    }

    public void ShowArmyGetGiftWidget()
    {
        // Same reuse-or-create pattern as the system tab. A new army widget also hides the marquee
        // parent, and InitView runs inside the load callback once the widget exists.
        Transform t = this.tWidgetsRoot.Find(AnniversaryGiftView.armyWidgetName);
        if (t != null)
        {
            AGGetGiftWidget widget = t.GetComponent<AGGetGiftWidget>();
            widget.InitView(GiftType.ArmyGift);
            mRollBg.gameObject.SetActive(true);
        }
        else
        {
            Utils.clearChild(this.tWidgetsRoot);
            mCurOpenGiftType = GiftType.ArmyGift;
            this.lPaoMaDeng.transform.parent.gameObject.SetActive(false);
            this.GetWidgets<AGGetGiftWidget>(GetGiftPrePath, (widget) =>
            {
                widget.transform.name = AnniversaryGiftView.armyWidgetName;
                widget.InitView(GiftType.ArmyGift);
                mRollBg.gameObject.SetActive(true);
            }, this.tWidgetsRoot, false);
        }

    }
    public void ShowBuddyGetGiftWidget()
    {
        // Buddy counterpart of ShowArmyGetGiftWidget, found by buddyWidgetName.
        Transform t = this.tWidgetsRoot.Find(AnniversaryGiftView.buddyWidgetName);
        if (t != null)
        {
            AGGetGiftWidget widget = t.GetComponent<AGGetGiftWidget>();
            widget.InitView(GiftType.BuddyGift);
            mRollBg.gameObject.SetActive(true);
        }
        else
        {
            Utils.clearChild(this.tWidgetsRoot);
            mCurOpenGiftType = GiftType.BuddyGift;
            this.lPaoMaDeng.transform.parent.gameObject.SetActive(false);
            this.GetWidgets<AGGetGiftWidget>(GetGiftPrePath, (widget) =>
            {
                widget.transform.name = AnniversaryGiftView.buddyWidgetName;
                widget.InitView(GiftType.BuddyGift);
                mRollBg.gameObject.SetActive(true);
            }, this.tWidgetsRoot, false);
        }
    }

    public void ShowSendGift(GiftType gType)
    {
        // The gift type reaches the new widget through ShowArgs, and the current tab widget stays
        // in place.
        this.GetWidgets<AGSendGiftWidget>(SendGiftPrePath, (widget) =>
        {
            widget.ShowArgs = new object[]{ gType };
        }, this.tWidgetsRoot, false);
    }

    public void ShowShowGift(GiftType showType,int num,string bless, List<AwardData> awards)
    {
        // Cleared before the widget opens; the award callback in ShowCommonAwardWidget sets it
        // again.
        this.isNotGetGift = false;
        this.GetWidgets<AGShowGiftWidget>(ShowGiftPrePath, (widget) =>
        {
            widget.InitData(showType, num, bless, awards);
        }, this.tWidgetsRoot, false);
    }

    public void AdjustTabs(int tab)
    {
        // Accepts 0–3 only, so the record tab "4" is rejected here. Tab 3 also needs the Friend
        // function to be open; otherwise a tip is shown and nothing changes.
        if (tab < 0 || tab > 3)
        {
            Log.error("err");
            return;
        }else if(tab == 3)
        {
            if (! FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Friend))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YG_fun_not_open")); //"好友未开放，快去升级打军功吧！"
                return;
            }
        }
        if (tab == 0) //关闭所有显示标签
        {
            // 0 means no tab is available, so every widget under the root is removed.
            Utils.clearChild(this.tWidgetsRoot);
        }
        else
        {
            // Enlarges the active tab named after the requested number, shrinks every other active
            // tab and skips hidden ones.
            for (int t = 1; t <= lTabs.Count; t++)
            {
                if( lTabs[t-1].gameObject.activeSelf )
                {
                    if(lTabs[t-1].name.Equals(tab.ToString()))
                    {
                        BigOrSmallTab(true, lTabs[t-1], t);
                    }
                    else
                    {
                        BigOrSmallTab(false, lTabs[t-1], t);
                    }
                }
                else
                {
                    continue;
                }
               
            }
            // Opens the matching widget; each Show method reuses or recreates its own widget.
            switch (tab)
            {
                case 1:
                    {
                        ShowSytemGift();
                        break;
                    }
                case 2:
                    {
                        ShowArmyGetGiftWidget();
                        break;
                    }
                case 3:
                    {
                        ShowBuddyGetGiftWidget();
                        break;
                    }
            }

            
                
        }
        
    }

    /// <summary>
    /// 设置tab按钮大小
    /// </summary>
    public void BigOrSmallTab(bool bigOrSmall ,Transform tab , int index = 0)
    {
        if(bigOrSmall)
        {
            // The selected tab is drawn at 1.2 scale with its "Light" child on; the others go back
            // to scale 1 with the light off.
            tab.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            tab.transform.Find("Light").gameObject.SetActive(true);
        }
        else
        {
            tab.transform.localScale = new Vector3(1f, 1f, 1f);
            tab.transform.Find("Light").gameObject.SetActive(false);
        }
        
    }


    public void RefreshBuddyGift(object[] args)
    {
        // Rebuilds only when the buddy tab is current, but refreshes the buddy red point every
        // time.
        if ( mCurOpenGiftType == GiftType.BuddyGift )
            ShowBuddyGetGiftWidget();
        SetBuddyPoint();
    }

    public void RefreshArmyGift(object[] args)
    {
        // Rebuilds only when the army tab is current.
        if ( mCurOpenGiftType == GiftType.ArmyGift )
            ShowArmyGetGiftWidget();
    }

    //红点设置
    public void SetSystemPoint()
    {
    }
    public void SetArmyPoint()
    {
        // Army red point follows the model's CheckArmyGift result.
        this.sArmyPoint.gameObject.SetActive(AnniversaryGiftModel.inst.CheckArmyGift());
    }
    public void SetBuddyPoint()
    {
        this.sBuddyPoint.gameObject.SetActive(AnniversaryGiftModel.inst.CheckBuddyGift());
    }
    public void SetRecordPoint()
    {
    }

    //一键领取
    private void RefreshAwardRed(params object[] args)
    {
        // params lets the same method serve as an event handler and be called with no arguments
        // from InitView.
        this.bAward.transform.Find("redpoint").gameObject.SetActive(AnniversaryGiftModel.inst.CheckAwardCanGet());
    }

    public void SetCloseSystemGift()
    {
        // Acts only when a system gift widget is showing. It closes that widget, hides the system
        // tab, repositions the grid and reselects a tab.
        BaseViewWidgets ss = GetShowedWidgets(typeof(AGSystemGiftWidget).Name, true);
        if(ss != null)
        {
            AGSystemGiftWidget agsys = (AGSystemGiftWidget)ss;
            if (agsys != null)
            {
                agsys.Close();
            }
            this.bSystem.gameObject.SetActive(false);
            this.tTabsGrid.repositionNow = true;
            AdjustShow();
        }
    }

    public void AdjustShow()
    {
        // Calls AdjustTabs for every active tab in list order, so the last active tab from 1 to 3
        // is the one left shown. For example, with tabs 2 and 3 active the buddy widget ends up
        // open. An active tab 4 is rejected by the range check.
        for (int i = 0; i < lTabs.Count; i++)
        {
            if(lTabs[i].gameObject.activeSelf)
            {
                int needShow = lTabs[i].name.ToInt();
                this.AdjustTabs(needShow);
            }
        }
    }

    private void OpenSceneRotation()
    {
        // Allows landscape-left, allows landscape-right only when IsIphoneX is false, and keeps
        // portrait off.
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = !Main.inst.IsIphoneX;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    private void CloseSceneRotation()
    {
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }
}
