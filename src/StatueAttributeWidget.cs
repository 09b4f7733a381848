/*
 * Runs a popup for buying and upgrading the parts of one statue. InitView stores the statue data,
 * selects the first part tab, labels and greys the tabs, and builds the pendant items. Selecting a
 * tab runs ChangePartEvent, which picks the part, decides the buy, upgrade or maxed layout,
 * refreshes mOperate and shows the cost. The commit button acts on mOperate. A purchase sends a
 * network request whose callback, OnBuyPartSucess, deducts currency locally, raises the part's
 * quality, dispatches refresh events, schedules a fight update and re-evaluates the view.
 * Currency-change events keep the cost display current while the popup is open.
 */
using System.Collections.Generic;
using UnityEngine;

//神像属性弹出界面
public class StatueAttributeWidget : BaseViewWidgets
{
    //关闭按钮   帮助按钮   购买按钮
    FUIButton mExitBtn, mHelpBtn, mCommitBtn;
    //提交按钮上的文本   当前总身价   当前总战斗力值
    FUILabel  mCommintLab, mMoneyLab, mFightValueLab;
    //选项卡
    UIToggle[] mToggleArr;
    UISprite mMoneySpr;
    //选项卡上的品质条
    Transform[] mQualityPoint;
    ////左侧严重区域   右侧预览区域    中间战斗力饰品条目
    Transform mTransform, mLeftPanel, mRightPanel, mDownShow, mTitle;

    //饰品条目预设体  帮助界面预设体
    Transform mAccPrefab , mHelpPrefab;
    //提升成功界面预设
    GameObject mUpLevelPrefab;
    //购买  升级 下标
    public StatueType mOperate;
    //神像数据
    private FeteStatueData mStatueData;
    //当前神像部件数据
    private FeteStatuePartData mStatuePartData;
    //当前神像部件质数据
   private FeteStatuePartQualityConfig mStatuePartQuality;
    //左侧界面 显示部件
    private StatuePartItem mNowStatuePart;
    //右侧界面 显示部件
    private StatuePartItem mNextStatuePart;
    //神像基础部件条目
    private StatuePartAccItem[] mStatuePartFunArr;
    //提升成功界面
    private StatueUpLevelSuccess mUpLevelSuccess;
    private List<string> mSaveFiles;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        //界面上层区域  神像选择
        Transform top = mTransform.Find("Content/TopShow");
        //选项卡
        Transform toggles = top.Find("ToggleGroup");
        //左侧界面 右侧界面
        mLeftPanel = top.Find("Left");
        mRightPanel = top.Find("Right");
        //下方常驻区域
        mDownShow = mTransform.Find("Content/DownShow");
        mExitBtn = Utils.FindObj<FUIButton>(mTransform, "Content/ExitBtn");
        mHelpBtn = Utils.FindObj<FUIButton>(mTransform, "Content/HelpBtn");
        mCommitBtn = Utils.FindObj<FUIButton>(top, "ChangeBtn");
        //提交按钮上的文本
        mCommintLab = Utils.FindObj<FUILabel>(mCommitBtn.transform, "Label");
        //当前总身价
        mMoneyLab = Utils.FindObj<FUILabel>(top, "Money/Label");
        ////当前总战斗力值
        mFightValueLab = Utils.FindObj<FUILabel>(top, "FightValueLab");
        mToggleArr = toggles.GetComponentsInChildren<UIToggle>();
        // mQualityPoint[i] is the quality child of mToggleArr[i]. ToggleQualityShow relies on the
        // two arrays sharing the same indices.
        mQualityPoint = new Transform[mToggleArr.Length];
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            mQualityPoint[i] = mToggleArr[i].transform.Find("quality");
        }
        //货币Icon
        mMoneySpr = Utils.FindObj<UISprite>(top, "Money/Icon");

        mTitle = mTransform.Find("Content/Title");
       
        // These prefabs come from this view's TransfDic, so the keys AccPrefab, HelpPrefab and
        // UpLevel must be present in it.
        mAccPrefab = ViewInfo.TransfDic["AccPrefab"];
        mHelpPrefab = ViewInfo.TransfDic["HelpPrefab"];
        mUpLevelPrefab = ViewInfo.TransfDic["UpLevel"].gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = ExitThisUiEvent;
        mHelpBtn.OnClickCallback = HelpTxtShowEvent;
        mCommitBtn.OnClickCallback = CommintOnClickEvent;
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            UIToggle tge = mToggleArr[i];
            // The index is copied on each pass, so each onChange lambda keeps its own tab index
            // instead of the loop's final value.
            int index = i;
            EventDelegate.Add(tge.onChange, () => { ChangePartEvent(tge, index); });
        }


        // Adds an instance of the parent view's UserTitle prefab under Content/Title and gives it
        // a CommonUserTittle component.
        GameObject obj = NGUITools.AddChild(mTitle.gameObject, ParentView.ViewInfo.TransfDic["UserTitle"].gameObject);
        obj.AddComponent<CommonUserTittle>();

        // A gold or rmb change reruns ChangeCostDisplay, so the cost color follows what the user
        // can currently pay. OnDestroy removes both listeners.
        GlobalEvent.add(eEventName.UserGoldCoinChange, RefreshAllRedPoint);
        GlobalEvent.add(eEventName.UserRmbChange, RefreshAllRedPoint);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        //界面关闭的时候刷新一次战斗力
        if (SetTimeout.contains(UpDateRolesFight))
        {
            // OnBuyPartSucess schedules UpDateRolesFight for half a second later. If that call is
            // still pending when the view is destroyed, it runs here and is unscheduled, so the
            // fight refresh is not lost.
            UpDateRolesFight();
            SetTimeout.remove(UpDateRolesFight, false);
        }
        GlobalEvent.remove(eEventName.UserGoldCoinChange, RefreshAllRedPoint);
        GlobalEvent.remove(eEventName.UserRmbChange, RefreshAllRedPoint);
    }

    public void InitView(FeteStatueData date)
    {
        mStatueData = date;
        // ChangePartEvent returns at once unless the toggle's value is true, so this selection of
        // part 0 depends on the first toggle already being on. mStatueData must be set first,
        // because every later step reads it.
        ChangePartEvent(mToggleArr[0], 0);
        InitToggleTitle();
        CheckToggleGrey();
        CalculateFightValue();
        InitStatueAcc();
        //读取饰品锁存储数据
        if (FeteGodModel.inst.showAccPanel)
        {
            // If the model says the pendant panel was showing, this reopens it with the stored
            // statue data and pendant id.
            GlobalEvent.dispatch(eEventName.FeteStatuePendantWidgetsShow, FeteGodModel.inst.showStatueData, FeteGodModel.inst.accItemId);
        }
    }

    public void StatueTextureShow(FUITexture target, string quality = "1")
    {
        // The texture path is the statue's icon with the quality string appended directly. The
        // load callback checks this, so a widget destroyed during loading is not touched.
        string path = mStatueData.BaseData.icon + quality;
        target.load(path, () =>
        {
            if (this)
                target.MakePixelPerfect();
        });
    }

    public StatuePendantItem GetAccItem(Transform parent)
    {
        return GetWidgets<StatuePendantItem>(mAccPrefab, parent, null);
    }

    /// <summary>
    /// 设置神像饰品解锁后显示
    /// </summary>
    /// <param name="accId">Acc identifier.</param>
    public void UpdateAcc(string accId)
    {
        CalculateFightValue();
        // The items and BasePendantDataList share indices. Only the item whose pendant Sid matches
        // accId is re-initialised, and an unknown id changes nothing.
        for (int i = 0; i < mStatuePartFunArr.Length; i++)
        {
            if (mStatueData.BasePendantDataList[i].Sid == accId)
            {
                mStatuePartFunArr[i].InitAcc(mStatueData, mStatueData.BasePendantDataList[i], this);
                return;
            }
        }
    }

    //检查当前神像部件的状态
    private void CheckOperateType()
    {
        //购买状态
        if (mStatuePartData.Quality <= 0)
        {
            // The layout depends on the part's Quality. At 0 or below it is a buy, using the
            // quality-1 config, and only the left panel shows. Below qualityArr.Length it is an
            // upgrade to Quality + 1, with the current and next panels shown. Otherwise the part
            // is maxed, the current config is used, and the button and cost row are hidden. For
            // example, with five qualities, Quality 3 upgrades to 4 and Quality 5 is maxed.
            mStatuePartQuality = mStatuePartData.GetQualityConfig(mStatuePartData.Quality + 1);
            mCommintLab.text = Lang.get("buy");
            OtherInitPanel();
            mRightPanel.gameObject.SetActive(false);
            mCommitBtn.gameObject.SetActive(true);
            mMoneyLab.transform.parent.gameObject.SetActive(true);
        }
        //升级状态
        else if (mStatuePartData.BasePartData.qualityArr.Length > mStatuePartData.Quality)
        {
            mStatuePartQuality = mStatuePartData.GetQualityConfig(mStatuePartData.Quality + 1);
            mCommintLab.text = Lang.get("upgrade");
            LevelUpInitPanel();
            mRightPanel.gameObject.SetActive(true);
            mCommitBtn.gameObject.SetActive(true);
            mMoneyLab.transform.parent.gameObject.SetActive(true);
        }
        //满级时调用(显示的值是顶级属性  且总消耗的值是升级-购买)
        else
        {
            mStatuePartQuality = mStatuePartData.BasePartQualityData;
            OtherInitPanel();
            mRightPanel.gameObject.SetActive(false);
            mCommitBtn.gameObject.SetActive(false);
            mMoneyLab.transform.parent.gameObject.SetActive(false);
        }
        //重新判断 购买或升级状态  第二次检查是因为升级过程中有时会存在先判断总价格 而不是再判定转态
        mOperate = FeteGodModel.inst.CheckStatuePartBuyOrLevelUp3(mStatuePartData, mStatueData.BaseData.roleId);
        ChangeToggleRedPoint();
    }

    //消耗显示(包括纠错)
    int need = 0;

    private void ChangeCostDisplay()
    {
        // consume[0] holds the resource type and consume[2] the amount. Only money and rmb set the
        // icon; for other types the icon keeps whatever it showed before.
        switch ((Def.GoodsResType)mStatuePartQuality.consume[0])
        {
            case Def.GoodsResType.item:
                break;
            case Def.GoodsResType.coinArena:
                break;
            case Def.GoodsResType.exp:
                break;
            case Def.GoodsResType.money:
                mMoneySpr.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                mMoneySpr.MakePixelPerfect();
                // The money icon ends at 0.8 times, and the rmb icon at 0.7 times, the scale left
                // after MakePixelPerfect.
                mMoneySpr.transform.localScale *= 0.8f;
                break;
            case Def.GoodsResType.rmb:
                mMoneySpr.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                mMoneySpr.MakePixelPerfect();
                mMoneySpr.transform.localScale *= 0.7f;
                break;
        }
        // need is kept for CommintOnClickEvent, which passes it to the rmb confirmation before an
        // upgrade.
        need = mStatuePartQuality.consume[2];
        bool isRNotEnough;
        FeteGodModel.inst.GetMoneyAndCost(mStatuePartQuality.consume, out isRNotEnough);
        // The amount gets the red tag when GetMoneyAndCost reports the user can't pay, and the
        // normal tag otherwise. The icon-and-amount row is then recentred, because the text width
        // may have changed.
        mMoneyLab.text = isRNotEnough ? string.Format("[d91d1d]{0}[-]", need) : string.Format("[efdf9e]{0}[-]", need);
        ByAlignCenter(mMoneySpr.transform.parent);
    }
    private void RefreshAllRedPoint(params object[] msg)
    {
        ChangeCostDisplay();
    }


    /// <summary>
    /// Lays the children out left to right, centred on the parent's origin, and every child must
    /// carry a UIWidget. For example, widths 40 and 60 give a total of 100. The first child goes to
    /// x = -50 + 20 = -30 and the second to -50 + 40 + 30 = 20. With mandatoryCenterDisplay, the
    /// parent's own x is also set to 0.
    /// </summary>
    private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int index = 0;
        float currentWidth = 0;
        UIWidget[] arrWidgets = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            arrWidgets[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }

        if (mandatoryCenterDisplay)
        {
            Vector3 pos = parentTran.localPosition;
            if (pos.x != 0)
            {
                pos.x = 0;
                parentTran.localPosition = pos;
            }
        }
        while (index < arrWidgets.Length)
        {
            currentWidth += arrWidgets[index].width;
            index++;
        }

        for (int i = 0; i < arrWidgets.Length; i++)
        {
            Vector3 pos = arrWidgets[i].transform.localPosition;
            pos.x = -currentWidth / 2 + GetBeforeWidth(arrWidgets, i);
            arrWidgets[i].transform.localPosition = pos;
        }
    }


    /// <summary>
    /// Returns the widths of all earlier children plus half of this child's width. width is an int,
    /// so the half uses integer division; a width of 41 counts as 20.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float before = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                before += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                before += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return before;
    }
    private void LevelUpInitPanel()
    {
        // Both StatuePartItem components are added on first use and reused afterwards. The left
        // and right items get the same part data and differ only in the third argument.
        if (mNowStatuePart == null)
            mNowStatuePart = mLeftPanel.gameObject.AddComponent<StatuePartItem>();
        mNowStatuePart.InitStatuePart(mStatuePartData, this, false, true);

        if (mNextStatuePart == null)
            mNextStatuePart = mRightPanel.gameObject.AddComponent<StatuePartItem>();
        mNextStatuePart.InitStatuePart(mStatuePartData, this, true, true);

        mRightPanel.gameObject.SetActive(true);
    }
    private void OtherInitPanel()
    {
        if (mNowStatuePart == null)
        {
            mNowStatuePart = mLeftPanel.gameObject.AddComponent<StatuePartItem>();
        }
        mNowStatuePart.InitStatuePart(mStatuePartData, this, false, true);
        mRightPanel.gameObject.SetActive(false);
    }

    private void CalculateFightValue()
    {
    }

    private void InitToggleTitle()
    {
        FeteStatuePartConfig baseData;
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            // Toggle i reads BasePartDataList[i] with no bounds check, so the part list needs at
            // least as many entries as there are toggles.
            baseData = mStatueData.BasePartDataList[i].BasePartData;
            // Unlocked parts show their name on both the bg1 and bg2 labels. Locked parts get a
            // greyed bg1 label showing the required user level.
            if (baseData.needUserLv <= UserInfoModel.inst.Lv)
            {
                ((mToggleArr[i].transform.Find("bg1/Label")).GetComponent<FUILabel>()).text = baseData.name;
                ((mToggleArr[i].transform.Find("bg2/Label")).GetComponent<FUILabel>()).text = baseData.name;
            }
            else
            {
                (mToggleArr[i].transform.Find("bg1/Label").GetComponent<FUILabel>()).color = new Color(217f / 255, 217f / 255, 217f / 255);
                (mToggleArr[i].transform.Find("bg1/Label").GetComponent<FUILabel>()).effectColor = new Color(44f / 255, 44f / 255, 44f / 255);
                (mToggleArr[i].transform.Find("bg1/Label").GetComponent<FUILabel>()).text = Lang.get("ScriptLang_257",baseData.needUserLv.ToString());
            }
        }
    }

    private void CheckToggleGrey()
    {
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            if (mStatueData.BasePartDataList[i].BasePartData.needUserLv <= UserInfoModel.inst.Lv)
            {
                SetGrey(mToggleArr[i], false);
            }
            else
            {
                SetGrey(mToggleArr[i], true);
            }
        }
    }
    /// <summary>
    /// 头像上可操作红点添加
    /// </summary>
    private void ChangeToggleRedPoint()
    {
        bool visible;
        // This local variable shadows the mOperate field, so the loop leaves the field that
        // CheckOperateType just set unchanged.
        StatueType mOperate;
        for (int i = 0; i < mToggleArr.Length; i++)
        {
            mOperate = FeteGodModel.inst.CheckStatuePartBuyOrLevelUp3(mStatueData.BasePartDataList[i], mStatueData.BaseData.roleId);
            // A tab's red dot shows when its state is not NotPalyerLv and ContainsNotHavePart
            // still reports the part's Sid.
            visible = mOperate != StatueType.NotPalyerLv;
            if (visible)
                visible = FeteGodModel.inst.ContainsNotHavePart(mStatueData.BasePartDataList[i].Sid);
            mToggleArr[i].transform.Find("red").gameObject.SetActive(visible);
        }

    }

    private void SetGrey(UIToggle tge, bool grey)
    {
        var tran = tge.transform;
        tran.Find("bg1").GetComponent<UISprite>().color = (grey ? Color.black : Color.white);
        // Greying also disables the UIToggle component itself, not just the bg1 tint.
        tge.enabled = !grey;
    }
    //品质条的显示控制
    private void ToggleQualityShow()
    {
        FeteStatuePartData temp;
        for (int i = 0; i < mQualityPoint.Length; i++)
        {
            // Child j of a tab's quality row is active when Quality > j, so Quality 3 lights the
            // first three. Tabs past the end of the part list keep their dots as they are but are
            // still repositioned.
            if (i < mStatueData.BasePartDataList.Count)
            {
                for (int j = 0; j < mQualityPoint[i].childCount; j++)
                {
                    temp = mStatueData.BasePartDataList[i];
                    mQualityPoint[i].GetChild(j).gameObject.SetActive(temp.Quality > j);
                }
            }
            // The selected tab places its quality row at x 0, and every other tab at -9.3.
            mQualityPoint[i].transform.localPosition = new Vector3((mToggleArr[i].value ? 0f : -9.3f), 1, 0f);
        }
    }

    //前往购买金币界面
    private void OpenBuyGoldView()
    {
        //添加一个回调
        GlobalEvent.add(eEventName.GoldPointingClose, (object[] msg) =>
        {
            // When the gold screen closes, the state and cost are recomputed, because the
            // shortfall that led here may have been covered.
            CheckOperateType();
            ChangeCostDisplay();
        }, true);
        GameUtils.ShowCoinGetPath(true);
    }

    private void OpenBuyRmbPanel()
    {
        var mbi = new MessageBoxInfo();
        mbi.btns = Lang.get("cancelOrRecharge");
        mbi.content = Lang.get("RMBNotEnough");
        mbi.PositionForContent = new float[] { 0, 73, 0 };
        mbi.callback = (type, param) =>
        {
            // Button type 1 opens recharge, and closing the recharge screen runs the same
            // recompute of state and cost.
            if (type == 1)
            {
                GlobalEvent.add(eEventName.ReChargeClose, (object[] msg) =>
                {
                    CheckOperateType();
                    ChangeCostDisplay();
                }, true);
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
            }
        };
        GlobalEvent.dispatch(eEventName.MessageBoxShow, mbi);
    }
    //神像操作成功
    private void OnBuyPartSucess()
    {
        //扣除玩家身上的钱
        switch ((Def.GoodsResType)mStatuePartQuality.consume[0])
        {
            // The amount deducted locally is the same consume[2] that ChangeCostDisplay showed.
            // Item, arena-coin and exp costs are not deducted here.
            case Def.GoodsResType.item:
                break;
            case Def.GoodsResType.coinArena:
                break;
            case Def.GoodsResType.exp:
                break;
            case Def.GoodsResType.money:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mStatuePartQuality.consume[2]);
                break;
            case Def.GoodsResType.rmb:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mStatuePartQuality.consume[2]);
                break;
        }

        //修改神像部件数据内容
        mStatueData.SetPartData(mStatuePartData.Sid, (mStatuePartData.Quality + 1),true);
        // mOperate still holds the state from before this purchase, because CheckOperateType only
        // reruns further down. Only LevelUp shows the success popup.
        switch (mOperate)
        {
            case StatueType.Buy:
                break;
            case StatueType.LevelUp:
                LevelUpSuccess();
                break;
        }
        //刷新属性   界面刷新
        FeteGodModel.inst.UpdatePropInfo();
        FeteGodModel.inst.FeteTempData = FeteGodModel.inst.GetTempleData(mStatueData.TempleSid);
        GlobalEvent.dispatch(eEventName.FeteGodViewRefresh);
        GlobalEvent.dispatch(eEventName.FeteTempleWidgetsRefresh, FeteGodModel.inst.FeteTempData);

        // The role fight refresh is deferred by 0.5 seconds, and OnDestroy runs it early if the
        // view closes first.
        SetTimeout.add(0.5f, UpDateRolesFight, true, true);
        //操作完界面刷新并不关闭
        CheckOperateType();
        // The view stays open. Together with CheckOperateType above, these calls show the part at
        // its new quality, so the next upgrade or the maxed state appears at once.
        ChangeCostDisplay();
        ToggleQualityShow();
        CalculateFightValue();
    }

    void UpDateRolesFight()
    {
        Log.l("==============>>刷新英雄战斗力");
        FeteGodModel.inst.UpdateRolesFight(FeteGodModel.inst.FeteTempData);
    }

    //实例化饰品条目
    private void InitStatueAcc()
    {
        // The first call adds a StatuePartAccItem to every child of mDownShow, pairing child i
        // with BasePendantDataList[i], and later calls reuse those items. The pendant list needs
        // at least as many entries as mDownShow has children.
        if (mStatuePartFunArr == null)
        {
            int count = mDownShow.childCount;
            mStatuePartFunArr = new StatuePartAccItem[count];
            for (int i = 0; i < count; i++)
            {
                mStatuePartFunArr[i] = mDownShow.GetChild(i).gameObject.AddComponent<StatuePartAccItem>();
                mStatuePartFunArr[i].InitAcc(mStatueData, mStatueData.BasePendantDataList[i], this);
            }
        }
        else
        {
            for (int i = 0; i < mStatuePartFunArr.Length; i++)
            {
                mStatuePartFunArr[i].InitAcc(mStatueData, mStatueData.BasePendantDataList[i], this);
            }
        }
    }

    //关闭
    private void ExitThisUiEvent(GameObject go)
    {
        //刷新神像属性
        GlobalEvent.dispatch(eEventName.FeteGodViewRefresh);
        // The refresh events are dispatched before Close, so the temple views and the main-screen
        // red dots reflect changes made in this popup.
        FeteGodModel.inst.FeteTempData = FeteGodModel.inst.GetTempleData(mStatueData.TempleSid);
        GlobalEvent.dispatch(eEventName.FeteTempleWidgetsRefresh, FeteGodModel.inst.FeteTempData);
        //刷新主界面可操作提示    
        GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
        Close();
    }
    //规则
    private void HelpTxtShowEvent(GameObject go)
    {
        RootView.GetWidgets<FeteRuleWidgetsView>(mHelpPrefab, mTransform, null);
    }
    //确认按钮
    private void CommintOnClickEvent(GameObject go)
    {
        // Buy and LevelUp send the same request, with 0 or 1 as the fourth argument. LevelUp first
        // goes through RmbConsumeDoubleTips with need. The gold and rmb shortfall states open a
        // top-up path, and any other state shows a tip.
        switch (mOperate)
        {
            case StatueType.Buy:
                GameNetBase.getNet<FeteBuyPartNet>().RequsetBuyPart(mStatueData.TempleSid, mStatueData.Sid, mStatuePartData.Sid, 0, OnBuyPartSucess);
                break;
            case StatueType.LevelUp:
                GameUtils.RmbConsumeDoubleTips(need, () =>
                {
                    GameNetBase.getNet<FeteBuyPartNet>().RequsetBuyPart(mStatueData.TempleSid, mStatueData.Sid, mStatuePartData.Sid, 1, OnBuyPartSucess);
                });
                break;
            case StatueType.NotGold:
                OpenBuyGoldView();
                break;
            case StatueType.NotRmb:
                OpenBuyRmbPanel();
                break;
            default:
                //弹出提示  NotPalyerLv   AllMove  NotStatueLv   NotTemple
                FeteGodModel.inst.ShowTips(mOperate,mStatueData.BaseData.roleId);
                break;
        }
    }

    //切换详细部件信息显示
    private void ChangePartEvent(UIToggle tge, int index)
    {
        // onChange also fires for the toggle being switched off, so only the newly selected toggle
        // continues. An index past the end of the part list is ignored.
        if (!tge.value) return;
        if (index < mStatueData.BasePartDataList.Count)
        {
            mStatuePartData = mStatueData.BasePartDataList[index];
            // AddPartToSave records the viewed part's Sid in the model before the state and red
            // dots are recomputed.
            FeteGodModel.inst.AddPartToSave(mStatuePartData.Sid);
            CheckOperateType();
            ChangeCostDisplay();
            ToggleQualityShow();
        }
    }

    private void LevelUpSuccess()
    {
        // The success popup is created once as a child of this widget and reused; Show reactivates
        // it each time.
        if (mUpLevelSuccess == null)
        {
            GameObject obj = NGUITools.AddChild(gameObject, mUpLevelPrefab);
            mUpLevelSuccess = obj.AddComponent<StatueUpLevelSuccess>();
        }
        mUpLevelSuccess.Show(mStatuePartData, this);
    }
}
