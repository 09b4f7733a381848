/*
 * Pre-sweep dialog for the Athena guard mode: it shows how many waves the model allows to sweep,
 * lets the player toggle quick sweep, and offers sweep, fight or a help page. Sweeping asks the
 * server through GuardAthenaNet, credits the returned gold and Athena currency, and opens
 * AthenaSweepView. Fighting hands over to role selection in the root GuardAthenaView. With quick
 * sweep on, either action first stores the sweep state on the server and continues only in its
 * callback. Awake caches the widgets, Start binds the buttons and Init fills the texts.
 */
using System;
using UnityEngine;

public class AthenaSweepPreView:BaseViewWidgets
{
    private Transform mTrans;
    private GameObject mSweepPanel;//扫荡界面
    private FUILabel mSweepTittle;//扫荡标题
    private FUILabel mTip1;//提示1
    private FUILabel mTip2;//提示2
    private FUIButton mUseSpeepBtn;//是否使用快速扫荡
    private FUIButton mSweepBtn;//扫荡
    private FUILabel mSweepBtnLabel;
    private FUIButton mFightBtn;//战斗
    private FUILabel mFightBtnLabel;
    private FUIButton mSweepCloseBtn;//关闭
    private FUIButton mHelpBtn;//说明按钮
    private GameObject mHelpPanel;//帮助界面
    private UITable mTable;//说明表格
    private GameObject mHelpItem;//说明表格项
    private FUIButton mHelpCloseBtn;//关闭
    private FUILabel mHelpTips;
    /// <summary>
    /// Toggled by the quick-sweep button and reset to false on every Init.
    /// </summary>
    private bool m_bSweep;//是否使用快速扫荡

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mSweepPanel = mTrans.Find("Content/sweepPanel").gameObject;
        mSweepTittle = mTrans.Find("Content/sweepPanel/tittle").GetComponent<FUILabel>();
        mTip1 = mTrans.Find("Content/sweepPanel/tip1").GetComponent<FUILabel>();
        mTip2 = mTrans.Find("Content/sweepPanel/tip2").GetComponent<FUILabel>();
        mUseSpeepBtn = mTrans.Find("Content/sweepPanel/useSweepBtn").GetComponent<FUIButton>();
        mSweepBtn = mTrans.Find("Content/sweepPanel/sweepBtn").GetComponent<FUIButton>();
        mFightBtn = mTrans.Find("Content/sweepPanel/fightBtn").GetComponent<FUIButton>();
        mSweepBtnLabel = mTrans.Find("Content/sweepPanel/sweepBtn/label").GetComponent<FUILabel>();
        mFightBtnLabel = mTrans.Find("Content/sweepPanel/fightBtn/label").GetComponent<FUILabel>();
        mHelpBtn = mTrans.Find("Content/sweepPanel/helpBtn").GetComponent<FUIButton>();
        mSweepCloseBtn = mTrans.Find("Content/sweepPanel/closeBtn").GetComponent<FUIButton>();
        mHelpPanel = mTrans.Find("Content/helpPanel").gameObject;
        mTable = mTrans.Find("Content/helpPanel/scroll/table").GetComponent<UITable>();
        mHelpItem = mTrans.Find("Content/helpPanel/item").gameObject;
        mHelpCloseBtn = mTrans.Find("Content/helpPanel/closeBtn").GetComponent<FUIButton>();
        mHelpTips = mTrans.Find("Content/helpPanel/tip").GetComponent<FUILabel>(); 
    }
    protected override void Start()
    {
        base.Start();
        mHelpCloseBtn.OnClickCallback = OnHelpCloseClick;
        mSweepBtn.OnClickCallback = OnSweepClick;
        mUseSpeepBtn.OnClickCallback = OnUseSweepClick;
        mHelpBtn.OnClickCallback = OnHelpClick;
        mFightBtn.OnClickCallback = OnFightClick;
        mSweepCloseBtn.OnClickCallback = OnCloseClick;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitData();
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    private void InitData()
    {
        m_bSweep = false;
        mSweepTittle.text = Lang.get("guardAthena_sweepPreTittle");
        int wave = GuardAthenaModel.inst.GetCanSweepWave();
        mTip1.text = Lang.get("guardAthena_sweepPreTip1",wave.ToString());
        mTip2.text = Lang.get("guardAthena_sweepNoSweep");
        mSweepBtnLabel.text = Lang.get("guardAthena_sweepPreLabel");
        mFightBtnLabel.text = Lang.get("guardAthena_sweepPrefight");
        mHelpTips.text = Lang.get("guardAthena_helpTip");
        // Child 0 of the toggle button is the indicator that mirrors m_bSweep, so after the reset
        // above it starts hidden.
        if(m_bSweep)
        {
            mUseSpeepBtn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            mUseSpeepBtn.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 关闭帮助按钮点击
    /// </summary>
    /// <param name="go"></param>
    private void OnHelpCloseClick(GameObject go)
    {
        mHelpPanel.SetActive(false);
        mSweepPanel.SetActive(true);
    }
    /// <summary>
    /// 扫荡按钮点击
    /// </summary>
    /// <param name="go"></param>
    private void OnSweepClick(GameObject go)
    {
        if(m_bSweep)
        {
            // The sweep request is sent only after the server confirms the state change and the
            // model's SweepState has been set to 1.
            GameNetBase.getNet<GuardAthenaNet>().SetSweepState(() => 
            {
                GuardAthenaModel.inst.SweepState = 1;                         
                GameNetBase.getNet<GuardAthenaNet>().SweepDown(ParseSweepData);
            });
        }
        else
        {
            GameNetBase.getNet<GuardAthenaNet>().SweepDown(ParseSweepData);
        }   
    }
    /// <summary>
    /// 是否使用快速扫荡按钮点击
    /// </summary>
    /// <param name="go"></param>
    private void OnUseSweepClick(GameObject go)
    {
        m_bSweep = !m_bSweep;
        if(m_bSweep)
        {
            mUseSpeepBtn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            mUseSpeepBtn.transform.GetChild(0).gameObject.SetActive(false);
        }
        // Lets the root view redraw its fight label after each toggle.
        GuardAthenaView view = RootView as GuardAthenaView;
        if (view != null)
            view.SetFightLabel();
    }
    /// <summary>
    /// 说明
    /// </summary>
    /// <param name="go"></param>
    private void OnHelpClick(GameObject go)
    {
        SetHelpData();
    }
    /// <summary>
    /// 战斗
    /// </summary>
    /// <param name="go"></param>
    private void OnFightClick(GameObject go)
    {
        if(m_bSweep)
        {
            // With quick sweep on, the dialog stays open until the state call returns; otherwise
            // it switches to role selection and closes at once.
            GameNetBase.getNet<GuardAthenaNet>().SetSweepState(() =>
            {
                GuardAthenaModel.inst.SweepState = 1;
                GuardAthenaView view = RootView as GuardAthenaView;
                if(view != null)
                {
                    view.SetFightLabel();
                    view.TurnToSelectRolePanel();
                }
                Close();
            });
        }
        else
        {
            GuardAthenaView view = RootView as GuardAthenaView;
            if (view != null)
            {
                view.SetFightLabel();
                view.TurnToSelectRolePanel();
            }
            Close();
        }
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    private void OnCloseClick(GameObject go)
    {
        Close();
    }
    /// <summary>
    /// 解析扫荡数据
    /// </summary>
    /// <param name="msg"></param>
    private void ParseSweepData(ErlKVMessage msg)
    {
        // Any reply other than r_ok, or a payload that is not an array, is ignored and leaves the
        // dialog open.
        if (msg.Cmd != "r_ok") return;
        ErlType data = msg.getValue("msg");
        if (data is ErlArray)
        {
            int MaxAthenaWave = GuardAthenaModel.inst.GetCanSweepWave();
            // The pass achievement fires when the sweepable wave count reaches the number of bound
            // entries, e.g. 30 of 30.
            if (MaxAthenaWave >= GuardAthenaModel.inst.GetAllBoundData().Count)
                GlobalEvent.dispatch(eEventName.AchieveAthenaPass);
            // Payload read here: element 0 holds two award arrays, with gold taken from the first
            // and guard money from the second; element 1 is the pass count as a string.
            ErlArray array = data as ErlArray;
            ErlArray arr1 = array.Value[0] as ErlArray;
            ErlArray arr2 = arr1.Value[0] as ErlArray;
            AwardData temp = new AwardData(arr2);
            var golds = temp.m_gold;
            arr2 = arr1.Value[1] as ErlArray;
            temp = new AwardData(arr2);
            var athenaGolds = temp.m_guard_money;
            var passTime = Utils.StrToInt(array.Value[1].getValueString());
            // Both amounts go into the local user model before the result dialog opens with them,
            // using the pass count as its wave.
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, golds);
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinAthena, athenaGolds);          
            AthenaSweepView view = GetWidgets<AthenaSweepView>(RootView.ViewInfo.DicGet("AthenaSweepView"), RootView.transform);
            view.SetData(golds, athenaGolds, passTime);
            Close();
        }
    }
    /// <summary>
    /// 设置帮助数据
    /// </summary>
    private void SetHelpData()
    {
        mSweepPanel.SetActive(false);
        mHelpPanel.SetActive(true);
        // Items are built only on the first open; later opens just switch panels.
        if (mTable.transform.childCount > 0) return;
        // Rules come from sweep rule config entry "1", one cloned label per line; a missing entry
        // or rule list leaves the table empty.
        var helpCfg = GameConfig.get<AthenaSweepRuleConfig>("1");
        if (helpCfg == null || helpCfg.rules == null) return;
        for (int i = 0; i < helpCfg.rules.Length; i++)
        {         
            GameObject go = NGUITools.AddChild(mTable.gameObject, mHelpItem);
            go.SetActive(true);
            go.GetComponent<FUILabel>().text = helpCfg.rules[i];
        }
        mTable.Reposition();
    }
}
