/*
 * Drives one gift item slot in the hero liking panel. InitTool binds the item's icon, count,
 * quality frame and EXP value, and SetItemNumber greys the slot and shows the buy marker once the
 * count reaches zero. A tap feeds one item to the role, adds its EXP and plays a stage or level
 * effect if either rose. Holding the slot for more than half a second opens the quick level-up
 * widget instead: OnLongPressClick records the press in isPressed and currentTime, and Update
 * polls them. With no items left, both tap and hold call SendGradeUp and open the composite and
 * equipment view.
 */
using UnityEngine;

public class HeroLikingGiftItem : BaseViewWidgets
{
    public FUITexture tool;
    public FUILabel num;
    private FUILabel m_Des;
    /// <summary>
    /// Time the current press began; Update compares it with Time.time to detect a hold.
    /// </summary>
    private float currentTime;
    /// <summary>
    /// True from press-down until Update acts on the hold or the press is released.
    /// </summary>
    private bool isPressed = false;
    /// <summary>
    /// Count the player holds; a tap lowers it here so the label updates without reading the bag
    /// again.
    /// </summary>
    public int toolCount;
    private string toolId;
    private RoleData roleData;
    private UIGrid mGridParent;
    private UISprite m_bg;
    private UISprite m_bgStage;
    private FUIButton mSelfBtn;
    private GameObject Buy;
    private ItemConfig mItemCfg;
    public HeroLikingView mHeroLikingView;
    private HeroLikingQuickUpLevel vQuickUp;

    protected override void Start()
    {
        mSelfBtn = GetComponent<FUIButton>();
        mSelfBtn.OnClickCallback = OnSelfClick;
        mSelfBtn.onPressCallBack = OnLongPressClick;
    }

    public void OnSetRoleData(RoleData _roleData)
    {
        roleData = _roleData;
    }

    public void InitTool(ItemData toolInfo, RoleData roleData, UIGrid gridParent, HeroLikingView heroLikingView)
    {
        currentTime = Time.time;
        // InitTool can run before Start, so the button is fetched here too; SetItemNumber below
        // needs it.
        if (null == mSelfBtn) mSelfBtn = GetComponent<FUIButton>();
        this.mHeroLikingView = heroLikingView;
        mItemCfg = toolInfo.baseData;

        mGridParent = gridParent;

        toolId = toolInfo.sid;
        toolCount = toolInfo.count;
        this.roleData = roleData;

        tool = transform.GetComponent<FUITexture>();
        num = transform.Find("Label").GetComponent<FUILabel>();
        m_Des = transform.Find("Des").GetComponent<FUILabel>();
        this.toolId = toolInfo.sid;
        this.toolCount = toolInfo.count;
        m_bg = transform.Find("bg").GetComponent<UISprite>();
        m_bgStage = transform.Find("bg/stage").GetComponent<UISprite>();

        // 图片赋值
        tool.load(toolInfo.baseData.icon);

        // 文字赋值 数量
        num.text = toolInfo.count.ToString();
        //经验赋值
        m_Des.setText("EXP:+" + toolInfo.baseData.propValue[0][0]);
        // The item's quality picks both the frame sprite and the stage sprite.
        ItemSpriteInfo info = GameUtils.GetItemStage(toolInfo.baseData.quality);
        m_bg.spriteName = info.stage;
        m_bgStage.spriteName = info.bg;
        // The buy marker and the EXP caption start hidden; SetItemNumber then shows the marker
        // only for a count of zero or less.
        Buy = transform.Find("buy").gameObject;
        Buy.SetActive(false);
        m_Des.gameObject.SetActive(false);

        // 检查置灰
        SetItemNumber();
        mSelfBtn.OnClickCheckFunOpenCallback = null;
    }

    void OnBuy(GameObject go)
    {
        //打开购买界面
        HeroRoleView view = BaseView.getView<HeroRoleView>();
        RoleInfoUpgrade temp = view.GetShowedWidgets("RoleInfoUpgrade") as RoleInfoUpgrade;
        temp.Close();
        BaseView.getView<HeroRoleView>().BuyExpItemPanleShow(mItemCfg);

    }

    /// <summary>
    /// Only the stored count and its label change; grey state and callbacks stay as they were, so
    /// call SetItemNumber when the count may cross zero.
    /// </summary>
    public void SetCount(int count)
    {
        toolCount = count;
        num.text = toolCount.ToString();
    }

    void OnSelfClick(GameObject go)
    {
        //升级
        var pre_exp = roleData.LikingData.BaseLikingExpConfig;
        int preLv = roleData.LikingData.BaseLikingExpConfig.lv.ToInt();
        int preStage = roleData.LikingData.BaseLikingStageConfig.id.ToInt();
        if (mHeroLikingView.GetIsMaxLv())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Liking_MAXLV"), Vector3.zero);
        }
        else if (toolCount == 0)
        {
            // With none left, the tap turns into getting more: SendGradeUp is called and the
            // composite view is opened for this item's config.
            HeroRoleModel.inst.SendGradeUp();
            if( mItemCfg == null)
                Log.l("the soul stone "+  GameConfig.get<RoleSummonConfig>( HeroRoleModel.inst.mRoleData.Sid).stoneId + " not exist.");
            HeroRoleModel.inst.SetMRoleEquipInfo(mItemCfg.id
                , 1, GameConfig.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid)
                , false, -1, null, true);
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);

        }
        else
        {
            // One item is consumed: it is queued for the role, removed from the bag, and the count
            // and grey state are refreshed; passing false means a slot that just hit zero only
            // changes colour, not button state.
            HeroRoleModel.inst.AddPropToList(roleData.Sid, toolId, 1);
            toolCount--;
            BagModel.inst.RemoveItem(toolId, 1);
            SetItemNumber(false);
            // EXP comes from the config's first property value, the same value shown in the EXP
            // caption.
            int tmp = Utils.StrToInt(GameConfig.get<ItemConfig>(toolId.ToString()).propValue[0][0]);
            roleData.AddLikingDataExp(tmp);
            mHeroLikingView.SetMax();
            HeroLikingModel.Inst.UpdateLikingProp(roleData);
            GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.Liking);
            //升星升阶
            if (preStage < roleData.LikingData.BaseLikingStageConfig.id.ToInt()){
                mHeroLikingView.OnShowRoleEffect(pre_exp,false);
            }else if(preLv < roleData.LikingData.BaseLikingExpConfig.lv.ToInt()){
                mHeroLikingView.OnShowRoleEffect(pre_exp,true);
            }
        }
    }

    protected override void Update()
    {
        // Fires once per hold, 0.5 s after press-down and only while no network tip is showing;
        // isPressed is cleared at once so later frames skip it.
        if (isPressed && Time.time - currentTime > 0.5f && !GameNetTipsController.IsGameNetTips)
        {
            isPressed = false;
            if (mHeroLikingView.GetIsMaxLv())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Liking_MAXLV"), Vector3.zero);
            }
            else if (toolCount == 0)
            {
                HeroRoleModel.inst.SendGradeUp();
                if (mItemCfg == null)
                    Log.l("the soul stone "+  GameConfig.get<RoleSummonConfig>( HeroRoleModel.inst.mRoleData.Sid).stoneId + " not exist.");
                HeroRoleModel.inst.SetMRoleEquipInfo(mItemCfg.id
                    , 1, GameConfig.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid)
                    , false, -1, null, true);
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);

            }
            
            else
            {
                // The quick level-up widget goes under the hero role view when that view is found,
                // and receives the current count, item config and role.
                isPressed = false;
                Transform tran = null;
                var item = Facade.getModuleView<HeroRoleController, HeroRoleView>();
                if (item != null)
                    tran = item.transform;
                GetWidgets<HeroLikingQuickUpLevel>(
                "HeroRoleWidgets/Liking/HeroLikingQuickUpLevel",
                cs =>
                {
                    vQuickUp = cs;
                    vQuickUp.InitUpgradeDat(toolCount, mItemCfg, roleData);
                }, tran);
            }
        }
    }

    private void OnDrag(Vector2 pos)
    {
    }


    public void SetGrey()
    {
        // Darkens the icon, button colours and frames and sets the label to zero; the collider is
        // switched off and back on around the change.
        GetComponent<Collider>().enabled = false;
        tool.color = Color.black;
        FUIButton btn = tool.GetComponent<FUIButton>();
        btn.defaultColor = Color.black;
        btn.disabledColor = Color.black;
        btn.hover = Color.black;
        btn.pressed = Color.black;
        num.text = "0";
        m_bg.color = Color.black;
        m_bgStage.color = Color.black;
        GetComponent<Collider>().enabled = true;
    }

    public void SetItemNumber(bool changState = true)
    {
        // A count of zero or less removes the long-press handler and clears any pending hold, so
        // Update cannot open the quick level-up widget for an empty slot.
        var noneItem = toolCount <= 0;
        if (!noneItem)
        {
            num.text = toolCount.ToString();
            mSelfBtn.onPressCallBack = OnLongPressClick;
        }
        else
        {
            mSelfBtn.onPressCallBack = null;
            isPressed = false;
        }
        SetGrey(noneItem, changState);
        Buy.SetActive(noneItem);
    }

    private void OnLongPressClick(GameObject go, bool b)
    {
        // Press-down starts a hold only if none is active; any other call, such as a release,
        // cancels it.
        if (b && isPressed == false)
        {
            currentTime = Time.time;
            isPressed = true;
        }
        else
        {
            isPressed = false;
        }
    }

    public void SetGrey(bool isGrey, bool changState = true)
    {
        // Greyed slots use black for the frames and the disabled colour; normal slots use white
        // frames and a grey disabled colour.
        Color c = isGrey ? Color.black : Color.white;
        m_bg.color = c;
        m_bgStage.color = c;
        Color disable = isGrey ? Color.black : Color.grey;
        mSelfBtn.disabledColor = disable;
        // The button is switched to Disabled or Normal only when changState is true.
        if (changState)
        {
            var state = isGrey ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;
            mSelfBtn.SetBttonDisableState(state, false);
        }
    }
}
