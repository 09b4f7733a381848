/*
 * Shows the cost and the returned items for one reborn type of the current role, and runs that
 * reborn when the player confirms. SetData stores the type in ReBornModel and has the model fill
 * its recovery lists. InitResource then reads the ReBornConfig row for the type and fills the cost
 * labels, and the scroll view builds one cell per entry of mRecoveryItemList. The perfect toggle
 * swaps that list and the stone entry used by the labels. The confirm button opens a cost message
 * box, and accepting it leads to OnRebornClick, which checks stones and RMB, calls RebornNet and,
 * in its completion, deducts costs, refreshes ReBornView and closes. mIsPerfectReborn,
 * mRecoveryItemList and mRebornConfig are shared by all these steps, so SetData has to run before
 * the toggle or confirm is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReBornPreView : BaseViewWidgets {

    
    private Transform mTrans;
    private Transform mContent;


    private FUILabel mTittle;
    private FUILabel mTip1;
    private FUILabel mTip2;

    private FUILabel mNotPerfectLabel;
    private FUILabel mPerfectLabel;

    private FUITexture mResIcon1;
    private FUITexture mResIcon2;
    private FUIButton mIsPerfectBtn;
    private GameObject mIsPerfectSelect;

    private FUIButton mRebornBtn;
    private FUILabel mRebornLabel;

    

    private FUIScrollView mScroll;
    

    private FUIButton mCLoseBtn;

    /// <summary>
    /// Normal (false) or perfect (true) mode; SetPerfectRebornBtnState changes it together with the
    /// select marker.
    /// </summary>
    bool mIsPerfectReborn = false;
    


    /// <summary>
    /// Read once at construction; SetData and OnIsPerfectClick replace it with the model's current
    /// normal or perfect list.
    /// </summary>
    List<AwardData> mRecoveryItemList = ReBornModel.inst.mRecoveryItemList;
    
    /// <summary>
    /// Widget prefab looked up in SetData under "CommonItem"; GetWidgets builds each cell's
    /// CommonItem from it.
    /// </summary>
    private Transform mCommonItem;
    /// <summary>
    /// Hidden "item" template that InitOneItem clones for every scroll cell.
    /// </summary>
    private Transform mItem;
    private RebornType mRebornType;
    /// <summary>
    /// Row for the current type, set in InitResource and read later by the toggle, the confirm box
    /// and the cost deduction.
    /// </summary>
    private ReBornConfig mRebornConfig;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;
        // All lookups below are relative to "Content", so these child paths must match the prefab
        // hierarchy.
        mContent                        = mTrans.Find("Content");
        this.mTittle                    = this.mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        this.mTip1                      = this.mContent.Find("tip/tip1").GetComponent<FUILabel>();
        this.mTip2                      = this.mContent.Find("tip/tip1/tip2").GetComponent<FUILabel>();

        this.mNotPerfectLabel           = this.mContent.Find("needResource/notPerfectLabel").GetComponent<FUILabel>();
        this.mPerfectLabel              = this.mContent.Find("needResource/PerfectLabel").GetComponent<FUILabel>();

        this.mResIcon1                  = this.mContent.Find("needResource/resIcon1").GetComponent<FUITexture>();
        this.mResIcon2                  = this.mContent.Find("needResource/resIcon2").GetComponent<FUITexture>();
        this.mIsPerfectBtn              = this.mContent.Find("needResource/isPerfectBtn").GetComponent<FUIButton>();
        this.mIsPerfectSelect           = this.mContent.Find("needResource/isPerfectBtn/select").gameObject;
        

        this.mRebornBtn                 = this.mContent.Find("sureBtn").GetComponent<FUIButton>();
        this.mRebornLabel               = this.mContent.Find("sureBtn/label").GetComponent<FUILabel>();

        this.mScroll                    = this.mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        this.mCLoseBtn                  = this.mContent.Find("closeBtn").GetComponent<FUIButton>();
        this.mItem                      = this.mContent.Find("item");
    }


    protected override void Start()
    {
        base.Start();
        // The scroll view raises Init for a new cell and UpdateItem for a reused one; both are
        // resolved by index into mRecoveryItemList.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mCLoseBtn.OnClickCallback = (GameObject go) => { Close(); };
        mIsPerfectBtn.OnClickCallback = OnIsPerfectClick;
        mRebornBtn.OnClickCallback = OnSureReBorn;
        // Keeps the perfect-cost label colored correctly when the player's RMB changes while this
        // view is open.
        AddEventListenerTarget(GlobalEvent.inst,eEventName.UserRmbChange, OnRmbChange);
    }

    public void  SetData(RebornType _type)
    {
        this.mRebornType = _type;//标记当前是什么突破
        ReBornModel.inst.mCurRebornType = _type;//同步给model，因为model还要提供数据
        // Makes the model prepare the recovery lists for this type; a type not listed here leaves
        // the model's lists as they were.
        switch(_type)
        {           
            case RebornType.stage:
                ReBornModel.inst.SetStageRebornResource();
                break;
            case RebornType.skill:
                ReBornModel.inst.SetSkillRebornResource();
                break;
            case RebornType.cloth:
                ReBornModel.inst.SetStoleRebornResource();
                break;
            case RebornType.micro:
                ReBornModel.inst.SetMicroRebornResource();
                break;
            case RebornType.roleLv:
                ReBornModel.inst.SetRoleLvRebornResources();
                break;
            case RebornType.linking:
                ReBornModel.inst.SetRoleLinkingRebornResources();
                break;
        }

        // Re-read because the Set...Resource call may have replaced the model's list object.
        mRecoveryItemList = ReBornModel.inst.mRecoveryItemList;//数据现在用的是model的，因为要改, 初始化界面需要
        mCommonItem = this.RootView.ViewInfo.DicGet("CommonItem");
        InitResource();
        // Cells are then requested through OnInitItem and OnUpdateItem with indexes below this
        // count.
        mScroll.reLoad(mRecoveryItemList.Count);
}
    private void InitResource()
    { 
        // An enum's GetHashCode returns its underlying integer value, so the config key is the
        // type's number, for example "3" for a value of 3.
        string rebornId = mRebornType.GetHashCode().ToString();
        ReBornConfig con = GameConfig.get<ReBornConfig>(rebornId);//ReBornConfig
        mRebornConfig = con;
        // The percent is shown as a whole percentage: 0.25 becomes "25".
        ShowTips(Lang.get("Reborn_desc"+this.mRebornType.GetHashCode().ToString(), (this.mRebornConfig.percent * 100).ToString()));
        if (con != null && con.needRebornStone != null&&con.perfectRebornStone != null)
        {
            // Stone arrays hold the item sid at index 1 and the count at index 2, so both need at
            // least three entries.
            if( (con.needRebornStone.Length < 3) || (con.perfectRebornStone.Length < 3) ){return;}
            string sid = con.needRebornStone[1].ToString();
            ItemConfig itemCon = GameConfig.get<ItemConfig>(sid);
            ItemData itemData = BagModel.inst.GetItemBySid(con.needRebornStone[1].ToString());
            if (itemCon == null)
                return;
            this.mTittle.text = con.name;
            mResIcon1.load(itemCon.icon);
            mResIcon2.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb, ""));
            
            int neednumber = con.needRebornStone[2]; 
            int perfectNeedNumber  = ReBornModel.inst.mPerfectRebornRmb;
            // An item missing from the bag counts as zero owned.
            int haveRebornStoneNumber = itemData == null ? 0 : itemData.count;
            
            // When stones are short, the needed number is wrapped in the NGUI color tag
            // [E63831]...[-]; for example, needing 5 with 3 owned shows "[E63831]5[-]".
            if (neednumber > haveRebornStoneNumber)
                mNotPerfectLabel.text = Lang.get("Reborn_needTip1", itemCon.name,  "[E63831]" +neednumber.ToString() + "[-]" , haveRebornStoneNumber.ToString());
            else
                mNotPerfectLabel.text = Lang.get("Reborn_needTip1", itemCon.name, neednumber.ToString(), haveRebornStoneNumber.ToString());

            // The perfect cost is the model's RMB amount, not a stone count, and it is compared
            // with the player's RMB.
            if (perfectNeedNumber > UserInfoModel.inst.RMB)
                this.mPerfectLabel.text = Lang.get("Reborn_needTip2", "[E63831]" + perfectNeedNumber.ToString()+"[-]");
            else
                this.mPerfectLabel.text = Lang.get("Reborn_needTip2", perfectNeedNumber.ToString());
            mRebornLabel.text                       = Lang.get("Reborn_rebornLabel");
            // Each load starts in normal mode with the select marker hidden.
            SetPerfectRebornBtnState(false);
            Log.l("需要钻石",ReBornModel.inst.mPerfectRebornRmb);
        }
    }

    void OnRmbChange(params object[] args)
    {
        // Only the perfect-cost label depends on RMB, so only it is rebuilt here, with the same
        // red-tag rule as InitResource.
        int perfectNeedNumber = ReBornModel.inst.mPerfectRebornRmb;
        if (perfectNeedNumber > UserInfoModel.inst.RMB)
            this.mPerfectLabel.text = Lang.get("Reborn_needTip2", "[E63831]" + perfectNeedNumber.ToString() + "[-]");
        else
            this.mPerfectLabel.text = Lang.get("Reborn_needTip2", perfectNeedNumber.ToString());
    
    }


    void OnInitItem(params object[] args)
    {
        // args[0] is the cell index; an index beyond the list logs an error and leaves
        // nodeList[index] unset.
        int index = (int)args[0];
        if (index >= mRecoveryItemList.Count)
        { 
            Log.error("item错误"); 
            return; 
        }
        AwardData  data = mRecoveryItemList[index];
        GameObject go = InitOneItem(data);
        // Registers the new cell with the scroll view so that later UpdateItem calls can pass it
        // back as args[1].
        mScroll.nodeList[index] = go;
    }
    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRecoveryItemList.Count)
        {
            Log.error("item错误");
            return;
        }
        AwardData data = mRecoveryItemList[index];
        // args[1] is the existing cell object, which is rebuilt in place rather than recreated.
        GameObject go = (GameObject)args[1];
        RefreshOneItem(data, go.transform);
        
    }

    GameObject InitOneItem(AwardData data)
    {
        // Clones the template under the scroll view and activates the clone, since the template
        // itself is kept hidden.
        Transform item = NGUITools.AddChild(mScroll.gameObject, mItem.gameObject).transform;
        item.gameObject.SetActive(true);
        CommonItem commonReward = this.GetWidgets<CommonItem>(mCommonItem, item);
        // Gold maps to a money resource, m_money to RMB, a prop to an item cell with its count as
        // text, and nebula to the role's star soul; any other award type leaves the cell's
        // CommonItem uninitialized.
        switch (data.mAwardType)
        {
            case AwardType.role_money:
               commonReward.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, data.m_gold, true, 1) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.rmb:
                commonReward.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, data.m_money, true, 1) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.prop:
                commonReward.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = data.mItemData.baseData, I_Percent_Num = data.mItemData.count.ToString(), C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.nebula:
                commonReward.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.starSoul, data.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Scroll = true });
                break;
      }       
        return item.gameObject;
    }
    void RefreshOneItem(AwardData data, Transform item)
    {
        // Removes the previous CommonItem so that a reused cell does not stack two widgets.
        Utils.clearChild(item);
        CommonItem commonReward = this.GetWidgets<CommonItem>(mCommonItem, item);
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                commonReward.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, data.m_gold, true, 1) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.rmb:
                commonReward.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, data.m_money, true, 1) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.prop:
                commonReward.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = data.mItemData.baseData, I_Percent_Num = data.mItemData.count.ToString(), C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.nebula:
                commonReward.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.starSoul, data.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Scroll = true });
                break;
        }
    }

    void SetPerfectRebornBtnState(bool isperfect)
    {
        mIsPerfectSelect.SetActive(isperfect);
        mIsPerfectReborn = isperfect;
    }

    void OnIsPerfectClick(GameObject go)
    {
        // The flag is flipped first, so the branch below follows the newly chosen mode.
        SetPerfectRebornBtnState(!mIsPerfectReborn);
        ItemData itemData =null;
        int needNumber =0;
         int currentNumber =0;
        string sid ="";
        ItemConfig itemCon;
        if (mIsPerfectReborn)
        {
            // Perfect mode shows the model's perfect recovery list and the perfect stone
            // requirement.
            mRecoveryItemList = ReBornModel.inst.mPerfectRecoveryItemList;
            itemData = BagModel.inst.GetItemBySid(mRebornConfig.perfectRebornStone[1].ToString());
            sid = mRebornConfig.perfectRebornStone[1].ToString();//拿刷新显示的name
            needNumber = mRebornConfig.perfectRebornStone[2];
            currentNumber = itemData == null ? 0 : itemData.count;
            ShowTips(Lang.get("Reborn_perfectDesc" + this.mRebornType.GetHashCode().ToString()));
        }
        else
        {
            mRecoveryItemList = ReBornModel.inst.mRecoveryItemList;
            itemData = BagModel.inst.GetItemBySid(mRebornConfig.needRebornStone[1].ToString());
            sid = mRebornConfig.needRebornStone[1].ToString();//拿刷新显示的name
            needNumber = mRebornConfig.needRebornStone[2];
            currentNumber = itemData == null ? 0 : itemData.count;
            string str =  (this.mRebornConfig.percent* 100).ToString();
            ShowTips(Lang.get("Reborn_desc" + this.mRebornType.GetHashCode().ToString(),str));
        }
        // Item name comes from the stone sid of the chosen mode, so the stone label switches items
        // as well as counts.
        itemCon = GameConfig.get<ItemConfig>(sid);
        if (needNumber > currentNumber)
            mNotPerfectLabel.text = Lang.get("Reborn_needTip1", itemCon.name, "[E63831]" + needNumber.ToString() + "[-]", currentNumber.ToString());
        else
            mNotPerfectLabel.text = Lang.get("Reborn_needTip1", itemCon.name, needNumber.ToString(), currentNumber.ToString());
        // The old cells are cleared and rebuilt, because the new list may differ in both content
        // and length.
        mScroll.cleanAll();
        mScroll.reLoad(mRecoveryItemList.Count);
    }

    void OnSureReBorn(GameObject go)
    { 
        List<AwardData> _list = new List<AwardData>();
        string str = (this.mRebornConfig.percent * 100).ToString();
        // Title and tip texts depend on the mode; the title includes the current role's name
        // looked up by ReBornModel.mCurRoleId.
        MessageBoxInfo _Info = new MessageBoxInfo()
        { 
            title = mIsPerfectReborn ? Lang.get("Reborn_perfectDescEn" + this.mRebornType.GetHashCode().ToString(), BagModel.inst.GetRoleDataBySid(ReBornModel.inst.mCurRoleId).baseData.name) : Lang.get("Reborn_DescEn" + this.mRebornType.GetHashCode().ToString(), BagModel.inst.GetRoleDataBySid(ReBornModel.inst.mCurRoleId).baseData.name, str),
            PositionForTittle = new float[3] { 0, 110, 0 },
            PositionForContent = new float[3] { -218f, -31.7f, 0 },
            tittleIsChangeColor = true,
            tip = mIsPerfectReborn ? Lang.get("Reborn_perfect") : Lang.get("Reborn_normal"), 
            content = Lang.get("HeroUpStarNeedGold"),
            btns = Lang.get("cancelOrSure"),
            DefaultDepth = 3000,
            callback = (int types, object[] args1) => 
            {
                // Button 0 (cancel) only closes the box; any other button proceeds to the server
                // request.
                if (types == 0)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxIconClose);
                }
                else
                {
                    OnRebornClick(go);
                }
            },
        };
        // The first cost entry is the stone of the chosen mode, as OnRebornClick takes it.
        int[] stone = mIsPerfectReborn ? mRebornConfig.perfectRebornStone : mRebornConfig.needRebornStone;
        // NeedItems lists the costs shown in the box: the stone entry, followed in perfect mode by
        // the RMB entry.
        AwardData awardData = new AwardData(  AwardType.prop);
        awardData.mItemData = new ItemData(stone[1].ToString());
        awardData.mItemData.count = stone[2];
        _list.Add(awardData);
        if (mIsPerfectReborn)
        {
            AwardData awardList = new AwardData(AwardType.rmb);
            awardList.m_money = ReBornModel.inst.mPerfectRebornRmb;
            _list.Add(awardList);
        }
        _Info.NeedItems = _list;


        // The box is shown through an event, so OnRebornClick runs only from its callback.
        GlobalEvent.dispatch(eEventName.MessageBoxReBornShow, _Info);
    }

    void OnRebornClick(GameObject go)
    {
        // Passed to RebornNet.OnReborn as its completion; it shows the returned items, deducts the
        // local RMB and stones for the current mode, refreshes ReBornView if that view is open,
        // and closes this preview.
        CallBack reBornOpera = new CallBack(() =>
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Reborn_curccess") );
            CommonGetAwardView commonGetAward = this.GetWidgets<CommonGetAwardView>(this.RootView.ViewInfo.DicGet("CommonGetAwardView"), this.RootView.transform);  
         //播放奖励刷新界面
            if (mIsPerfectReborn)
            {
                commonGetAward.ShowAwards(ReBornModel.inst.mPerfectRecoveryItemList);
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, ReBornModel.inst.mPerfectRebornRmb);
                BagModel.inst.RemoveItem(mRebornConfig.perfectRebornStone[1].ToString(), mRebornConfig.perfectRebornStone[2]);
            }
            else
            {
                commonGetAward.ShowAwards(ReBornModel.inst.mRecoveryItemList); 
                BagModel.inst.RemoveItem(mRebornConfig.needRebornStone[1].ToString(), mRebornConfig.needRebornStone[2]);
            }
            if(Facade.getModuleView<ReBornController,ReBornView>())
            {
                Facade.getModuleView<ReBornController,ReBornView>().RefershView();
            }
            

            Close();
        });

        // Owned stones counted by the sid of needRebornStone, zero when absent from the bag.
        ItemData itemData = BagModel.inst.GetItemBySid(mRebornConfig.needRebornStone[1].ToString());
        int currentNumber = itemData == null ? 0 : itemData.count;

        // In perfect mode, stones are checked first and then RMB; a lack of RMB opens a recharge
        // prompt instead of a shortage tip.
        if (mIsPerfectReborn)
        {
            if (currentNumber >= mRebornConfig.perfectRebornStone[2])
            {
                if (UserInfoModel.inst.RMB >= ReBornModel.inst.mPerfectRebornRmb)
                {
                    GameNetBase.getNet<RebornNet>().OnReborn(ReBornModel.inst.mCurRoleId, this.mRebornType, mIsPerfectReborn, reBornOpera);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrRecharge"),
                        content = Lang.get("storeNotEnoughRMB3"),
                        callback = (int type, object[] arg) =>
                        {
                            // Button 1 opens recharge when that function is unlocked, and
                            // otherwise shows a tip saying it is not open.
                            if (type == 1)
                            {
                                if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                else                                
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                        }
                    });
                }
            }
            else
            {
                // The shortage tip text is chosen per type by appending the type number to the
                // key.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Reborn_stoneNotEnough" + this.mRebornType.GetHashCode()));
            }
        }
        else
        {
            if (currentNumber >= mRebornConfig.needRebornStone[2])
                GameNetBase.getNet<RebornNet>().OnReborn(ReBornModel.inst.mCurRoleId, this.mRebornType, mIsPerfectReborn, reBornOpera);
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Reborn_stoneNotEnough" + this.mRebornType.GetHashCode()));
            }
        }


    }

    #region 文字说明
    /// <summary>
    /// Only mTip1 is set; the mode-specific description always goes there.
    /// </summary>
    void ShowTips(string tips3)
    {
        this.mTip1.text = tips3;
    }
    /// <summary>
    /// Sums the glyph widths of showStr at the label's font size and style, and returns 0 for a
    /// null label or an empty string.
    /// </summary>
    float GetTargetWidth(UILabel lab,string showStr)
    {
        float tragetW = 0;
        if (lab != null && !string.IsNullOrEmpty(showStr))
        {
            CharacterInfo ch;
            Font font = lab.trueTypeFont;
            // Glyphs must be requested into the font texture before GetCharacterInfo can report
            // their sizes.
            font.RequestCharactersInTexture(showStr, lab.fontSize, lab.fontStyle);
            for (int i = 0; i < showStr.Length; i++)
            {
                font.GetCharacterInfo(showStr[i], out ch, lab.fontSize);
                tragetW += ch.width;
            }
        }

        return tragetW;
    }
    /// <summary>
    /// Builds hint[0], then enough spaces to cover hint[1]'s width in mTip2's font, then hint[2];
    /// hint needs at least three entries. Example: with a width of 60 and a space width of 8,
    /// CeilToInt(7.5) gives 8 spaces.
    /// </summary>
    string GetStr(string[] hint)
    { 
        // Appending to a null string in C# treats it as empty, so the first += yields hint[0].
        string str = null;

        float tip1Width = GetTargetWidth(this.mTip2, hint[1]);

        float spaceWidth = GetTargetWidth(this.mTip1, " ");

        str += hint[0];

        int number = Mathf.CeilToInt(tip1Width / spaceWidth);

        for (int i = 0; i < number; i++)
        {
            str += " ";
        }
        str += hint[2];

        return str;
    }
    #endregion
}
