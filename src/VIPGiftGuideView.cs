/*
 * Displays the gift offer for one VIP level and lets the player recharge or buy it. Awake caches
 * widgets by fixed child paths and hides the panel. OnShow reads the level from the first show
 * argument and fills text, textures, stars, price and reward items from VipGiftGuideConfig,
 * VipConfig, RoleConfig and reward configs. Four asynchronous texture loads each raise
 * CurrentCount, and the panel becomes visible once all of them have finished. The charge button
 * either opens recharge or, after an RMB check, sends the purchase through BuyVipGift, which
 * updates VipModel and local currency and shows the awards before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPGiftGuideView : BaseView
{
    /// <summary>
    /// Set in OnShow when the first show argument parses to 1; OnCloseView then asks the main UI
    /// view to hide its notice before closing.
    /// </summary>
    private bool mIsCloseShowNotice = false;
    private Transform mTransform;
    private FUITexture m_viewTittle;
    private FUITexture m_viewDesc;
    private UILabel m_awardDesc;
    private FUITexture m_role;
    private FUITexture m_roleName;
    private UILabel m_roleDesc;
    private FUIButton mCloseBtn;
    private FUIButton mChargeBtn;
    private GameObject mRewardPanel;
    private UIGrid mRewardContainer;
    private UIGrid m_starGrid;
    private ItemTipsView mItemTipsView;
    private Transform m_content;
    private InspectorSetRenderQueue mRenderQueue;
    private Transform mGetAwardView;
    private Transform m_CommonItem;
    private GameObject m_starPrefab;

    /// <summary>
    /// Config for the shown level. giftCost[0] is displayed as the old price, and giftCost[1] as
    /// the current price; giftCost[1] is also the amount checked against RMB and deducted from it.
    /// giftProp supplies the rewards.
    /// </summary>
    private VipConfig m_vipConfig;

    private string m_vipLevel;
    private UIPanel m_UIPanel;
    /// <summary>
    /// Each entry is read as [type code, sid, amount]. Index 0 goes through GoodsResTool to pick
    /// the widget kind, index 1 selects configs, and index 2 is parsed as the count.
    /// </summary>
    private string[][] rewardList;
    private int m_currentCount=0;
    /// <summary>
    /// Counts finished texture loads from OnShow. The setter only turns the panel on, which it does
    /// once the count reaches MaxCount. Example: the title, description, role name and role image
    /// callbacks each add 1, and the fourth makes it 4, so the window appears only after all four
    /// images are ready.
    /// </summary>
    private int CurrentCount
    {
        get
        {
            return m_currentCount;
        }
        set
        {
            m_currentCount = value;
            if (m_currentCount >= MaxCount)
            {
                m_UIPanel.AlphaVisible = true;
            }
        }
    }
    /// <summary>
    /// Matches the four load callbacks in OnShow. If a load is added or removed there, this must
    /// change too, or the panel shows early or never.
    /// </summary>
    private const int MaxCount = 4;

    /// <summary>
    /// Child lookups use fixed paths under the prefab, so renaming a node makes Find return null
    /// and the following GetComponent call fail. The panel starts hidden, CloseCallBack is routed
    /// to OnCloseView, and a global ViewClose listener feeds OnLoginClose.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_content = mTransform.Find("Content");
        mCloseBtn = mTransform.Find("Content/WindowBackground/Close").GetComponent<FUIButton>();
        m_viewTittle = this.mTransform.Find("Content/WindowBackground/tittle").GetComponent<FUITexture>();
        m_viewDesc = this.mTransform.Find("Content/WindowBackground/tips2").GetComponent<FUITexture>();
        m_role = this.mTransform.Find("Content/role").GetComponent<FUITexture>();
        m_roleName = this.mTransform.Find("Content/RoleSkill/name").GetComponent<FUITexture>();
        m_roleDesc = this.mTransform.Find("Content/RoleSkill/des2").GetComponent<UILabel>();
        m_awardDesc = this.mTransform.Find("Content/Tittle/tittle4").GetComponent<UILabel>();
        mChargeBtn = mTransform.Find("Content/ChargeBtn").GetComponent<FUIButton>();
        mRewardContainer = this.mTransform.Find("Content/RewardView/RewardGrid").GetComponent<UIGrid>();
        m_starGrid = this.mTransform.Find("Content/RoleSkill/starRoot").GetComponent<UIGrid>();
        mRewardPanel = this.mTransform.Find("Content/RewardView").gameObject;
        mRenderQueue = GetComponent<InspectorSetRenderQueue>();
        // Templates for the award popup and reward items come from the shared ViewInfo.TransfDic
        // and are instantiated later with GetWidgets.
        mGetAwardView = ViewInfo.TransfDic["GetItemView"];
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];
        m_starPrefab = this.mTransform.Find("Content/starPrefab").gameObject;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewClose, OnLoginClose, false, false);
        m_UIPanel = transform.GetComponent<UIPanel>();
        m_UIPanel.AlphaVisible = false;
        CloseCallBack = OnCloseView;
    }
    protected override void OnShow()
    {
        base.OnShow();
        if (ShowArgs != null)
        {
            // The first argument serves as a flag here and as the VIP level id below, so showing
            // level 1 also enables the close notice.
            if (ShowArgs.Length > 0 && ShowArgs[0].ToString().ToInt() == 1)
            {
                mIsCloseShowNotice = true;
            }
        }
        mCloseBtn.OnClickCallback = OnCloseView;
        mChargeBtn.OnClickCallback = OnChargeClicked;

        string vipId = ShowArgs[0].ToString();
        m_vipLevel = vipId;
        VipGiftGuideConfig config = GameConfig.get<VipGiftGuideConfig>(vipId);
        // Each image load resizes the texture to its native pixel size in its callback and counts
        // toward CurrentCount.
        m_viewTittle.load(config.viewTittle, delegate ()
        {
            m_viewTittle.MakePixelPerfect();
            CurrentCount++ ;
        });
        m_viewDesc.load(config.viewDesc, delegate ()
        {
            m_viewDesc.MakePixelPerfect();
            CurrentCount++ ;
        });
        m_awardDesc.text = config.awardDesc;
        m_roleName.load(config.roleName, delegate ()
        {
            m_roleName.MakePixelPerfect();
            CurrentCount++ ;
        });
        int count = config.starCount;
        // Old stars are cleared first so reopening does not pile them up. Then starCount copies of
        // the star template are added and each one activated; a starCount of 0 leaves the grid
        // empty.
        Utils.clearChild(m_starGrid.transform);
        for (int i = 0; i < count; i++)
        {
            GameObject starTemp = NGUITools.AddChild(m_starGrid.gameObject, m_starPrefab);
            starTemp.SetActive(true);
        }
        // Layout of the new stars is deferred through DelayRun instead of running right after the
        // children are added.
        DelayRun(delegate() {
            m_starGrid.Reposition();
        });
        m_roleDesc.text = config.roleDesc;
        RoleConfig _roleConfig = GameConfig.get<RoleConfig>(config.roleSid);
        // Roles other than sid 1032 use this default art path. Sid 1032 uses its own iconShow and,
        // after loading, a fixed position and a 1.1 scale.
        string iconShow = @"Common/athena";
        if (_roleConfig.Sid.Equals("1032"))
        {
            iconShow = _roleConfig.iconShow;
        }
        m_role.load(iconShow, delegate()
        {
            CurrentCount++ ;
            m_role.MakePixelPerfect();
            if (_roleConfig.Sid.Equals("1032"))
            {
                m_role.transform.localPosition = new Vector3(-349.87f,174.0f,0);
                m_role.transform.localScale = Vector3.one*1.1f;
            }
        });
        // Looked up with the same first argument as vipId.
        m_vipConfig = GameConfig.get<VipConfig>(ShowArgs[0].ToString());
        FUILabel tipLabel = mTransform.Find("Content/TipRoot/Label").GetComponent<FUILabel>();
        GameObject priceRoot = mTransform.Find("Content/TipRoot/LabelRoot").gameObject; 
        // The price block is hidden unless the player's VIP already meets the gift level. Example:
        // a player at VIP 3 viewing level 5 gets a recharge label and a tip built from 3 and 5. A
        // player at VIP 5 or above gets a buy label, with giftCost[0] and giftCost[1] as old and
        // new price.
        priceRoot.SetActive(false);
        if (UserInfoModel.inst.vip < vipId.ToInt())
        {
            mChargeBtn.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("recharge");
            tipLabel.text = Lang.get("ScriptLang_549",UserInfoModel.inst.vip.ToString(),m_vipLevel);
        }
        else
        {
            mChargeBtn.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("buy");
            priceRoot.SetActive(true);
            FUILabel oldPrice = priceRoot.transform.Find("old/val").GetComponent<FUILabel>();
            FUILabel nowPrice = priceRoot.transform.Find("now/val").GetComponent<FUILabel>();
            oldPrice.text = m_vipConfig.giftCost[0].ToString();
            nowPrice.text = m_vipConfig.giftCost[1].ToString();
        }
        // Purchase state is looked up by userVipLevel; reward effects are shown only while the
        // gift is still unbought.
        bool isBuy = VipModel.Inst.CheckVipGiftIsBuy(m_vipConfig.userVipLevel);
        bool showEffect = !isBuy;//如果购买了就不显示特效
        rewardList = m_vipConfig.giftProp;
        // One CommonItem is created under the reward grid for each entry, and its effect path
        // comes from VipGiftGuideRewardConfig keyed by the entry's sid.
        for (int i = 0; i < rewardList.Length; i++)
        {
            string []item = rewardList[i];
            CommonItem commonItem = GetWidgets<CommonItem>(m_CommonItem, this.mRewardContainer.transform);
            string titemSid = rewardList[i][1].ToString();
            VipGiftGuideRewardConfig tVipGiftGuideRewardConfig = GameConfig.get<VipGiftGuideRewardConfig>(titemSid);
            string effectPath = tVipGiftGuideRewardConfig.effectPath;
            Def.GoodsResType itemType = GoodsResTool.ConfingTypeConvertGoodsResType(rewardList [i] [0].ToInt());
            // Role is tested in its own if, while money, rmb and item form a separate chain. A
            // type matching none of the four still gets a created widget, but InitCommonItem is
            // not called on it.
            if (itemType == Def.GoodsResType.role)
            {
                RoleConfig roleConfig = GameConfig.get<RoleConfig>(rewardList [i] [1]);
                commonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(roleConfig){C_IsClick=true,C_Scroll=true,C_Size=0.8f,C_ShowEffect =showEffect,C_EffectPath=effectPath});
            }
            if(Def.GoodsResType.money == itemType)
            {
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, 0)
                                      {C_IsClick=true,C_Scroll=true,C_Size=0.8f,Re_Num=Utils.StrToInt(rewardList [i] [2]),C_ShowEffect =showEffect, C_EffectPath =effectPath
                                      });
            }
            else if(Def.GoodsResType.rmb == itemType)
            {
                // Built the same way as money, but also sets Re_Stage to 5.
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, 0)
                                      {C_IsClick=true,C_Scroll=true,C_Size=0.8f,Re_Num=Utils.StrToInt(rewardList [i] [2]),Re_Stage=5,C_ShowEffect =showEffect, C_EffectPath = effectPath
                                      });
            }
            else if(Def.GoodsResType.item == itemType)
            {
                // Items read ItemConfig from the generic Config table by sid and pass the amount
                // as I_Num.
                ItemConfig itemConfig = (Config.getConfig("ItemConfig")[rewardList[i][1].ToString()]) as ItemConfig;
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig,0,"",false){C_IsClick=true,C_Scroll=true,C_Size=0.8f,C_ShowEffect =showEffect, C_EffectPath=effectPath,I_Num= Utils.StrToInt(rewardList [i] [2])});
            }
        }
        // Layout of the reward grid is deferred the same way as the stars.
        DelayRun(delegate() {
              this.mRewardContainer.Reposition();
        });
    }
    /// <summary>
    /// Checks run in order: recharge feature open, then VIP level, then RMB against giftCost[1].
    /// Example: at the gift level with 80 RMB and a price of 100, a message box opens. Button 0
    /// just closes the box; any other button opens recharge and closes this window. With 100 or
    /// more RMB, the purchase request is sent.
    /// </summary>
    void OnChargeClicked(GameObject go)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        if (UserInfoModel.inst.vip < m_vipLevel.ToInt())
        {
            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
            Close ();
        }
        else
        {
            if (UserInfoModel.inst.RMB < m_vipConfig.giftCost[1])
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                         {			
                              content = Lang.get("RMBNotEnough"),
                              btns = Lang.get("cancelOrRecharge"),
                              GodDepth = true,
                              callback = (int type, object[] args1) =>
                              {
                                   if(type == 0)
                                   {
                                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                   }
                                   else
                                   {
                                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                        Close ();
                                   }
                              }
                         });
                return;
            }
            else
            {
                BuyVipGift(m_vipConfig);
            }
        }
    }
    /// <summary>
    /// Buys the vip gift.
    /// </summary>
    /// <param name="vip">Vip.</param>
    void BuyVipGift(VipConfig vip)
    {
        // The level is sent as an int parsed from userVipLevel. Only an "r_ok" reply whose msg
        // value is an ErlArray has any effect. In that case the purchase is recorded in VipModel,
        // giftCost[1] RMB is deducted locally, the main UI refreshes and the awards are shown.
        // Other replies leave the window as it is.
        int viplv = Utils.StrToInt(vip.userVipLevel);
        GameNetBase.getNet<VipNet>().VipGiftBuy(viplv, delegate(ErlKVMessage msg)
                                                    {
             if(msg.Cmd.Equals("r_ok"))
             {
                 if(msg.getValue("msg") is ErlArray)
                 {
                     VipModel.Inst.AddBuyVipGift(vip.userVipLevel);
                     UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, vip.giftCost[1]);
                     if(BaseView.getView<MainUIView>())
                     {
                        BaseView.getView<MainUIView>().Refresh();
                     }
                     // Each element of the array is itself an ErlArray describing one award and
                     // becomes an AwardData.
                     ErlArray awardArrays = (ErlArray)msg.getValue("msg");
                     List<AwardData> tList = new List<AwardData>();
                     for (int iiii = 0; iiii < awardArrays.Value.Length; iiii++)
                     {
		                ErlArray itemArray = (ErlArray)awardArrays.Value [iiii];
                        tList.Add(new AwardData(itemArray));
                     }
                     // The award popup is created under this window, and dismissing it closes the
                     // window.
                     var CommonGetAwardView = this.GetWidgets<CommonGetAwardView>(mGetAwardView, transform);
                     CommonGetAwardView.ShowAwards(tList, ()=>
                     {
                        Close();
                     });
                 }
             }
        });
    }
    /// <summary>
    /// Shared by the close button and CloseCallBack, so both paths apply the notice handling.
    /// </summary>
    void OnCloseView(GameObject go)
    {
        if (mIsCloseShowNotice)
        {
            MainUIView mainUIView = Facade.getModuleView<MainUIController, MainUIView>();
            if (mainUIView != null)
                mainUIView.ShowNotice(false);
        }
        Close();
    }
    /// <summary>
    /// Raises this window's render queue when the login or scene-loading view closes, so it stays
    /// on top.
    /// </summary>
    void OnLoginClose(params object[] args)
    {
        if (args == null || args.Length <= 0) return;
        BaseView view = args[0] as BaseView;
        if (view != null && view.name == "LoginView(Clone)")
        {
            // The login close case applies only when the first show argument is 1 and uses offset
            // 500. The scene loading close case applies only when it is 2 and uses offset 100. Any
            // other combination leaves the render queue unchanged.
            if (mRenderQueue != null && ShowArgs != null && ShowArgs.Length > 0 && ShowArgs[0].ToString().ToInt() == 1)
            {
                mRenderQueue.IsAll = 1;
                mRenderQueue.Offset = 500;
                mRenderQueue.UpdateQueue();
            }
        }
        else if (view != null && view.name == "SceneLoadingView(Clone)")
        {
            if (mRenderQueue != null && ShowArgs != null && ShowArgs.Length > 0 && ShowArgs[0].ToString().ToInt() == 2)
            {
                mRenderQueue.IsAll = 1;
                mRenderQueue.Offset = 100;
                mRenderQueue.UpdateQueue();
            }
        }
    }
    protected override void OnDestroy()
    {
        // The reward grid and the reward widgets under it are destroyed immediately, before the
        // references are cleared and base teardown runs.
        DestroyImmediate(this.mRewardContainer.gameObject);
        mRewardContainer = null;
        rewardList = null;
        mTransform = null;
        base.OnDestroy();
    }
}
