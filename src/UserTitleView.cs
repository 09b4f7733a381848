/*
 * Shows the player's head, VIP level, gold, diamonds and energy at the top of the screen. Awake
 * resolves every widget by a fixed child path, and OnShow wires the click callbacks and currency
 * listeners. The controller then calls InitTitleData to fill all values. Change events update
 * single labels, either by tweening the number or by writing a shortened text. An energy notice
 * panel is refreshed once a second by showTime while ShowEnergyInfo keeps it open.
 */
using UnityEngine;

public class UserTitleView : BaseView {

	public Transform Head;
  public FUIButton vipBtn;
  public FUILabel goldCount;
  public FUIButton addGoldBtn;
  public FUIButton m_addGoldLabel;
  public FUILabel diamondCount;
  public FUIButton addDiamondBtn;
  FUIButton m_addDiamondLabel;
  public FUILabel energyCount;
  public FUIButton addEnergyBtn;
  public FUIButton m_addEnergyLabel;
  public GameObject m_noticePanel;
  public FUILabel m_energyInfo_1;
  public FUILabel m_energyInfo_2;
  public FUILabel m_energyInfo_3;
  public FUILabel m_energyInfo_4;
  public FUILabel m_energyInfo_5;
  public FUILabel m_energyInfo_6;
  public UISprite m_energyBg;
  public UITable m_energyTable;
  /// <summary>
  /// -1 means no tick has run yet. showTime compares it with the current total regeneration time to
  /// catch the step from positive to zero.
  /// </summary>
  private int lastAllPveTime = -1;



  protected override void Awake()
  {
      base.Awake();
      // Each path must exist under this view's transform, because the results are used without
      // null checks.
      Head             = this.transform.Find("Content/Head");
      vipBtn = Utils.FindObj<FUIButton>(transform, "Content/VipBtn");
      GameObject goldObj   = this.transform.Find("Content/Gold/LabelCount").gameObject;
      goldCount     = goldObj.transform.Find("Label").GetComponent<FUILabel>();
      addGoldBtn           = goldObj.transform.Find("AddBtn").GetComponent<FUIButton>();
      // The same "Label" child is read as a FUILabel for text and as a FUIButton so the number
      // itself is clickable. The null checks in OnShow allow that button component to be absent.
      m_addGoldLabel = goldObj.transform.Find("Label").GetComponent<FUIButton>();
      GameObject dienmondObj = this.transform.Find("Content/Diamond/LabelCount").gameObject;
      diamondCount  = dienmondObj.transform.Find("Label").GetComponent<FUILabel>();
      addDiamondBtn        = dienmondObj.transform.Find("AddBtn").GetComponent<FUIButton>();
      m_addDiamondLabel = dienmondObj.transform.Find("Label").GetComponent<FUIButton>();
      GameObject energyObj   = this.transform.Find("Content/Energy/LabelCount").gameObject;
      energyCount     = energyObj.transform.Find("Label").GetComponent<FUILabel>();
      addEnergyBtn           = energyObj.transform.Find("AddBtn").GetComponent<FUIButton>();
      m_addEnergyLabel = energyObj.transform.Find("Label").GetComponent<FUIButton>();
      m_noticePanel = transform.Find("Content/Energy/noticePanel").gameObject;
      m_energyBg = m_noticePanel.transform.Find("back").GetComponent<UISprite>();
      m_energyTable = m_noticePanel.transform.Find("text").GetComponent<UITable>();
      m_energyInfo_1 = transform.Find("Content/Energy/noticePanel/text/1/Label").GetComponent<FUILabel>();
      m_energyInfo_2 = transform.Find("Content/Energy/noticePanel/text/2/Label").GetComponent<FUILabel>();
      m_energyInfo_3 = transform.Find("Content/Energy/noticePanel/text/3/Label").GetComponent<FUILabel>();
      m_energyInfo_4 = transform.Find("Content/Energy/noticePanel/text/4/Label").GetComponent<FUILabel>();
      m_energyInfo_5 = transform.Find("Content/Energy/noticePanel/text/5").GetComponent<FUILabel>();
      m_energyInfo_6 = transform.Find("Content/Energy/noticePanel/text/6/Label").GetComponent<FUILabel>();
        // Works together with Finish() at the end of OnShow.
        SetManuallyFinish();
  }

  protected override void OnShow()
  {
      base.OnShow();
      CloseAllViewButMe = true;

      vipBtn.OnClickCallback           = OnClickVip;
      addGoldBtn.OnClickCallback       = OnClickAddGold;
      addDiamondBtn.OnClickCallback    = OnClickAddDiamond;
      addEnergyBtn.OnClickCallback     = OnClickAddEnergy;
      if (null != m_addGoldLabel)     m_addGoldLabel.OnClickCallback = OnClickAddGold;
      // The energy label opens the buy panel at once. addEnergyBtn first loads the buy counts from
      // the server.
      if (null != m_addEnergyLabel)   m_addEnergyLabel.OnClickCallback = OpenBuyVitalityPlusWidgets;
      if (null != m_addDiamondLabel)  m_addDiamondLabel.OnClickCallback = OnClickAddDiamond;

      GlobalEvent.add(eEventName.AddGlod, AddGlod);
      GlobalEvent.add(eEventName.AddDiamond, AddDiamond);
      GlobalEvent.add(eEventName.UserRmbChange, OnUserDiamondChange);
      GlobalEvent.add(eEventName.UserGoldCoinChange, OnUserGoldChange);
      // Fight-value refreshes go to OnFightRefresh, which updates the head created by
      // InitTitleData.
      AddEventListenerTarget(GlobalEvent.inst, eEventName.MainUIFightReresh, OnFightRefresh);
        Finish();
  }

    protected override void OnDestroy() {
        // Removes the four GlobalEvent listeners that OnShow adds.
        base.OnDestroy();
        GlobalEvent.remove(eEventName.AddGlod, AddGlod);
        GlobalEvent.remove(eEventName.AddDiamond, AddDiamond);
        GlobalEvent.remove(eEventName.UserRmbChange, OnUserDiamondChange);
        GlobalEvent.remove(eEventName.UserGoldCoinChange, OnUserGoldChange);
    }

    public void InitTitleData()
    {
        // Each call hides the notice panel and rebuilds the head from scratch by clearing Head and
        // creating a new CommonUserHead. The new head is stored in mUserHead for later fight
        // refreshes.
        m_noticePanel.SetActive(false);
        Utils.clearChild(Head);
        CommonUserHead comUserHead = GetWidgets<CommonUserHead>(ViewInfo.TransfDic["UserHead"], Head);
        mUserHead = comUserHead;
        comUserHead.ShowUserHead(new UserInfo(UserInfoModel.inst.Nickname, UserInfoModel.inst.Lv) { C_IsClick = true, C_showExp = true }, OnClickHeadIcon);

        int num = BagModel.inst.GetAllFighing(false);
        comUserHead.OnShowFighting(true, num);

        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FirstRecharge, vipBtn.gameObject);

        vipBtn.transform.Find("Label").GetComponent<FUILabel>().text = UserInfoModel.inst.vip.ToString();
        // The initial fill always uses UnitChange, while the change handlers below apply it only
        // at 10000000 and above.
        goldCount.text = Utils.UnitChange(UserInfoModel.inst.Gold);
        diamondCount.text = Utils.UnitChange(UserInfoModel.inst.RMB);
        // Shows current energy over the maximum from UserConfig, keyed by the level as a string.
        // For example, level 12 reads the entry "12" and shows something like "30/60".
        energyCount.text = UserInfoModel.inst.PvePoint + "/" + GameConfig.get<UserConfig>(UserInfoModel.inst.Lv.ToString()).pvePointMax;

    }

    CommonUserHead mUserHead = null;
    void OnFightRefresh(params object[] args) {
        // Stays null until InitTitleData runs, so earlier fight refreshes are ignored.
        if (null != mUserHead) {
            int num = BagModel.inst.GetAllFighing(false);
            mUserHead.OnShowFighting(true, num);
        }
    }

    private void OnUserGoldChange(params object[] obj)
    {
        // At 9999999 gold the label tweens to the new value; at 10000000 or more it gets the
        // shortened UnitChange text with no tween.
        if (UserInfoModel.inst.Gold < 10000000)
        {
            // The tween runs only while the label is active in the hierarchy; when hidden, the
            // label keeps its old text here.
            if (null != goldCount && goldCount.gameObject.activeInHierarchy) TweenLabelNumber.Begin(goldCount.gameObject, 1, UserInfoModel.inst.Gold);
        }
        else
        {
            goldCount.text = Utils.UnitChange(UserInfoModel.inst.Gold);
        }
    }

    private void OnUserDiamondChange(params object[] obj)
    {
        if (UserInfoModel.inst.RMB < 10000000)
        {
            // Below the threshold, diamonds are written directly as a plain number with no tween,
            // unlike AddDiamond.
            diamondCount.text = UserInfoModel.inst.RMB.ToString();
        }
        else
        {
            diamondCount.text = Utils.UnitChange(UserInfoModel.inst.RMB);
        }
    }

    void AddDiamond(params object[] args)
    {
        // Same threshold as the gold handlers. Below it the label tweens, and only while active.
        if (UserInfoModel.inst.RMB < 10000000)
        {
            if (diamondCount.gameObject.activeInHierarchy)
            {
                TweenLabelNumber.Begin(diamondCount.gameObject, 1, UserInfoModel.inst.RMB);
            }
        }
        else
        {
            diamondCount.text = Utils.UnitChange(UserInfoModel.inst.RMB);
        }
    }

    void AddGlod(params object[] args)
    {
        if (UserInfoModel.inst.Gold < 10000000)
        {
            if (goldCount.gameObject.activeInHierarchy) { 
                TweenLabelNumber.Begin(goldCount.gameObject, 1, UserInfoModel.inst.Gold);
            }
        }
        else
        {
            goldCount.text = Utils.UnitChange(UserInfoModel.inst.Gold);
        }
    }

    private void OnClickHeadIcon(GameObject arg0)
    {
        GlobalEvent.dispatch(eEventName.GameMessageShow);
    }

    private void OnClickVip(GameObject arg0)
    {
        // When recharge is closed, a tip is shown and the method returns before the BI step, so
        // the click is only recorded when recharge is open.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        SDKHandler.inst.SendBIStep(eBIStep.ff_CLICK_VIP, "0");
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
    }

    /// <summary>
    /// 弹出点金手界面
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickAddGold(GameObject arg0)
    {
        SDKHandler.inst.SendBIStep(eBIStep.ff_CLICK_BUY_GOLD, "0");
        GlobalEvent.dispatch(eEventName.GoldPointingShow);
    }

    private void OnClickAddDiamond(GameObject arg0)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        SDKHandler.inst.SendBIStep(eBIStep.ff_CLICK_BUY_RMB, "0");
        // The recharge count request is sent with no callback before the recharge view is shown.
        GameNetBase.getNet<ReChargeNet>().GetReChargeCount(null);
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);

    }

    private void OnClickAddEnergy(GameObject arg0) {
        SDKHandler.inst.SendBIStep(eBIStep.ff_CLICK_BUY_PV, "0");
        GameNetBase.getNet<BuyPveNet>().GetBuyPve((msg) => {
            // An empty reply leaves BuyPveModel unchanged and opens no panel.
            if (msg.Count<=0) {
                return;
            }
            // These counts feed the remaining/total line in ShowEnergyInfo.
            BuyPveModel.inst.totalNum = msg["totalNum"];
            BuyPveModel.inst.buyNum = msg["buyNum"];

            OpenBuyVitalityPlusWidgets(null);
        });
    }

    void ShowEnergyInfo(GameObject _go, bool _flag) {
        if (_flag == true) {
            m_noticePanel.SetActive(true);
            // b is true when no regeneration time remains. In that case rows 2–4 are hidden, row 5
            // is shown, the background shrinks from 180 to 120, and the table is repositioned for
            // the new set of rows.
            bool b = UserInfoModel.inst.OnAllPEVTime() <= 0;
            m_energyInfo_2.transform.parent.gameObject.SetActive(!b);
            m_energyInfo_3.transform.parent.gameObject.SetActive(!b);
            m_energyInfo_4.transform.parent.gameObject.SetActive(!b);
            m_energyInfo_5.gameObject.SetActive(b);
            if (b) {
                m_energyBg.height = 120;
            }else{
                m_energyBg.height = 180;
            }
            m_energyTable.Reposition();
            // Shows remaining over total buys. For example, totalNum 10 and buyNum 3 give "7/10".
            m_energyInfo_1.setText((BuyPveModel.inst.totalNum - BuyPveModel.inst.buyNum) + "/" + BuyPveModel.inst.totalNum);
            m_energyInfo_4.setText("6");// 每次加6点体力
            // Starts showTime right away and repeats it every second. It is found by name, so
            // renaming showTime stops the updates without any compile error.
            InvokeRepeating("showTime", 0, 1f);
        }else{
            m_noticePanel.SetActive(false);
            // Hiding the panel stops the per-second updates.
            CancelInvoke("showTime");
        }
    }

    void showTime() {
        int nextTime = UserInfoModel.inst.OnNextPEVTime();
        int allTime = UserInfoModel.inst.OnAllPEVTime();
        // Both countdowns are seconds formatted as h:m:s, and row 6 shows the current clock time.
        m_energyInfo_2.setText(Utils.SecondFormat(nextTime, "h:m:s"));
        m_energyInfo_3.setText(Utils.SecondFormat(allTime, "h:m:s"));
        m_energyInfo_6.setText(STime.getNowDateTime().ToString("HH:mm:ss"));
        // When the total time goes from positive to 0 while the panel is visible, the layout is
        // rebuilt in its zero-time form. For example, lastAllPveTime 1 followed by allTime 0
        // triggers it; the starting -1 keeps the first tick from triggering.
        if (lastAllPveTime > 0 && allTime == 0 && m_noticePanel.activeInHierarchy) {
            ShowEnergyInfo(null, true);
        }
        lastAllPveTime = allTime;
    }      

    private void OpenBuyVitalityPlusWidgets(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.BuyPveShow);
    }


}
