/*
 * Drives the star-up panel for the current garment: a row of slots (six piece stages, one slot per
 * upgrade condition of the current star, and a final star-up slot), plus a progress bar, a target
 * label and one action button. UpdateData must run after Awake; it reads the star and piece counts
 * from ClothModel, builds or hides ClothUpStar slots, and picks a display state that SetShow
 * renders. State 3 first waits for a server request that fills mConditionDic, which
 * GetHasFightNums then counts. The button routes through OnBtnClick to the piece views, a
 * condition tip, or a cost dialog that ends in ReqStoleUpStar.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 衣帽间升星
/// </summary>
public class ClothUpStarView : BaseViewWidgets
{
//控件
    GameObject mProgress;
    UIGrid mProGrid;
    GameObject mProItem;
    FUIButton mBtn;
    UILabel mMuBiao;
    UISlider mSlider;
    GameObject mBtnEfect;
    Transform mIconContent;

    ClothModel mModel;
    Dictionary<int, ClothUpStar> mClothUpStarDic;
    /// <summary>
    /// Condition results from ReqGetMakeOrUpStarConditon, keyed by level id with true for a passed
    /// level; it is null until that reply arrives, so GetHasFightNums counts zero before then.
    /// </summary>
    Dictionary<string, bool> mConditionDic;
    /// <summary>
    /// Number of slots shown; UpdateData overwrites this initial value before any slot loop reads
    /// it.
    /// </summary>
    int mLen = (ClothUpStarView.mSmallLen + 3);
    /// <summary>
    /// Piece slots come first, so condition slots start at index mSmallLen + 1.
    /// </summary>
    static int mSmallLen = 6;//碎片合成数
    /// <summary>
    /// Last state passed to SetShow; OnBtnClick uses state 3 to send clicks to the condition tip.
    /// </summary>
    int mState;//按钮状态 
    /// <summary>
    /// Set true only in state 3, once every condition of the current star is passed, which switches
    /// the button to the star-up cost flow.
    /// </summary>
    bool mCanMake = false;

    ClothView mClothView;

    /// <summary>
    /// Read from GetNumsAllPiecesToStar; below five stars, 0 selects state 1, 1 to 5 selects state
    /// 2, and 6 or more selects state 3.
    /// </summary>
    int mCount;         //已经合成碎片数
    int mCurrentStar;
    /// <summary>
    /// Condition of the slot marked as the next target in state 3, paired with its index into the
    /// current star's condition ids; OnConditionClick opens the fight tip for it, or shows a hint
    /// tip when it is null.
    /// </summary>
    StoleOpenConditionConfig mStoleOpenConditionConfig = null;
    int mStoleOpenConditionConfigIndex = 0;

    

    /// <summary>
    /// Caches child widgets by hierarchy path once; the slot dictionary created here outlives every
    /// UpdateData call, so slots built by one refresh stay available to later ones.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mProgress = this.transform.Find("Progress").gameObject;
        mProGrid = Utils.FindObj<UIGrid>(mProgress.transform, "Grid");
        mProItem = mProgress.transform.Find("P").gameObject;
        mBtn = Utils.FindObj<FUIButton>(this.transform, "Btn");
        mMuBiao = Utils.FindObj<UILabel>(this.transform, "MuBiao");
        mSlider = Utils.FindObj<UISlider>(this.transform, "Slider");
        mBtnEfect = this.transform.Find("Btn/effect").gameObject;
        mIconContent = Utils.FindObj<Transform>(this.transform, "IconContent");
        mModel = ClothModel.Inst;
        mClothUpStarDic = new Dictionary<int, ClothUpStar>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnShow()
    {
        base.OnShow();
    }
    /// <summary>
    /// 更新数据
    /// </summary>
    public void UpdateData(ClothView clothView)
    {
        // Resets the per-refresh display: the cost icon stays hidden unless state 3 shows it
        // through DoConsumeShow(true), and the button glow stays off until a state turns it on.
        mIconContent.gameObject.SetActive(false);
        mClothView = clothView;
        mCanMake = false;
        mBtnEfect.SetActive(mCanMake);
        mStoleOpenConditionConfig = null; 
        // Without stole data the panel renders as zero stars and zero pieces, which leads to state
        // 1.
        if (mModel.MStoleData() != null)
        {
            //刷新已解锁星级的值
            mCurrentStar = mModel.MStoleData().CurrentStar;
            mCount = mModel.MStoleData().GetNumsAllPiecesToStar();
        }
        else
        {
            mCurrentStar = 0;
            mCount = 0;
        }
        HeroRoleModel.inst.SetMRoleCoinInfo(-1, new object[] { 3 });
        // One slot per piece stage, one per condition of the current star, and one final slot.
        // With three condition ids, mLen is 3 + 6 + 1 = 10: slots 7 to 9 are conditions and slot
        // 10 is the star-up.
        mLen = mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar).Length + ClothUpStarView.mSmallLen + 1;
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothUpStar, mBtn.gameObject, null);
        mBtn.OnClickCallback = OnBtnClick;
        //前N个先用，实例化
        for (int i = 1; i <= ClothUpStarView.mSmallLen; i++)
        {
            // Slots 1 to 6 wrap existing children P1 to P6 under the progress root instead of
            // being cloned.
            if (!mClothUpStarDic.ContainsKey(i))
            {
                ClothUpStar v = new ClothUpStar(mClothView);
                v.GetObj(mProgress.transform.Find("P" + i));
                mClothUpStarDic[i] = v;
            }
        }
        //下边的多余的隐藏
        if (mLen < mClothUpStarDic.Count)
        {
            // Keys run without gaps from 1, so slots past the new mLen are hidden but stay in the
            // dictionary; SetShow loops only up to mLen.
            for (int i = mLen + 1; i <= mClothUpStarDic.Count; i++)
            {
                mClothUpStarDic[i].mTrans.gameObject.SetActive(false);
            }
        }
        //从第N+1个，动态加载需要的数量
        for (int i = ClothUpStarView.mSmallLen + 1; i <= mLen; i++)
        {
            if (!mClothUpStarDic.ContainsKey(i))
            {
                // Slots beyond the piece stages that do not exist yet are cloned from template P
                // under the grid, with local position and scale reset after reparenting.
                GameObject go = GameObject.Instantiate(mProItem.gameObject);
                go.transform.parent = mProGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.gameObject.SetActive(true);
                ClothUpStar v = new ClothUpStar(mClothView);
                v.GetObj(go.transform);
                mClothUpStarDic[i] = v;
            }
        }
        // Repositions the grid after a 0.1 second delay so newly cloned slots get laid out; the
        // check on this skips the call if the panel was destroyed in the meantime.
        SetTimeout.@add(0.1f, delegate()
        {
            if (this)
                mProGrid.Reposition();
        }, true, true);
        //未满星
        if (mCurrentStar < 5)
        {
            //无碎片状态
            if (mCount <= 0)
            {
                SetShow(1);
            }
            else
            {
                // Six or more pieces means the piece stages are done, so SetShow(3) runs only
                // inside the server callback, after mConditionDic is filled.
                if (mCount >= ClothUpStarView.mSmallLen)
                {
                    //请求升星条件
                    mModel.ReqGetMakeOrUpStarConditon(mModel.MStoleID, delegate(object obj)
                    {
                        mConditionDic = obj as Dictionary<string, bool>;
                        SetShow(3);
                    });

                }
                else
                {
                    SetShow(2);
                }
            }
        }
        else
        {
            //满星
            SetShow(4);
        }
    }
    /// <summary>
    /// 刷新升星界面
    /// state-1.无碎片  2.碎片合成中  3.升星条件  4.满星
    /// </summary>
    void SetShow(int state)
    {
        // Renders one of four states over slots 1 to mLen; every one of those keys must already be
        // in mClothUpStarDic, which UpdateData ensures.
        mState = state;
        switch (state)
        {
            case 1:
                for (int i = 1; i <= mLen; i++)
                {
                    ClothUpStar s = mClothUpStarDic[i];
                    // Every slot is locked, with only the first marked as the next target; the
                    // last flag marks slot mLen.
                    s.UpdateData(true, i <= ClothUpStarView.mSmallLen, i, i == 1, i == mLen);
                    s.SetSlider(i < mLen, 0);
                }
                mSlider.value = 0;
                mMuBiao.text = Lang.get("ScriptLang_242");
                Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StolePieceEvolution");// "进化";

                // The glow is lit only when the role's pieces already allow a star-up.
                if (mModel.CheckRoleStolePiecesIsCanUpStar(mModel.mRoleID))//判断碎片是否满足合成需求
                {
                    mBtnEfect.SetActive(true);
                }
                break;
            case 2:
                for (int i = 1; i <= mLen; i++)
                {
                    ClothUpStar s = mClothUpStarDic[i];
                    // Slots up to mCount are unlocked and slot mCount + 1 is marked as the next
                    // target; with mCount 3, slots 1 to 3 are open and slot 4 is marked.
                    s.UpdateData(i > this.mCount, i <= ClothUpStarView.mSmallLen, i, i == this.mCount + 1, i == mLen);
                    s.SetSlider(i < mLen, 0);
                }
                // With mCount 3 the bar reads (6 - 2) / 10 = 0.4; with mCount 1 it reads 0.
                mSlider.value = (this.mCount * 2 - 2) / 10f;
                // The label names the next piece stage, mCount + 1.
                mMuBiao.text = Lang.get("ScriptLang_243") + (this.mCount + 1) + Lang.get("ScriptLang_244");
                Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StolePieceEvolution"); // "进化";
                if (mModel.CheckRoleStolePiecesIsCanUpStar(mModel.mRoleID))//判断碎片是否满足合成需求
                {
                    mBtnEfect.SetActive(true);
                }
                break;
            case 3:
                for (int i = 1; i <= mLen; i++)
                {
                    ClothUpStar s = mClothUpStarDic[i];
                    //是否锁住
                    bool b = !(i < ClothUpStarView.mSmallLen + 1 + GetHasFightNums());
                    // The first locked slot is the next target, slot 8 in that example. When all
                    // conditions are passed, the target index is 7 + condition count, which equals
                    // mLen, the final slot.
                    bool bIsLock = i == (ClothUpStarView.mSmallLen + 1 + GetHasFightNums());
                    if (i == mLen)
                    {
                        // The final slot becomes the locked target once every condition is passed.
                        if (GetHasFightNums() == mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar).Length)
                        {
                            b = false;
                            bIsLock = true;
                        }
                    }
                    if (bIsLock)
                    {
                        // Converts the slot to a condition index: slot 8 gives 8 - 1 - 6 = 1, the
                        // second condition id. For the final slot the index equals the condition
                        // count, so it fails the range check and the config stays null.
                        mStoleOpenConditionConfigIndex = i - 1 - ClothUpStarView.mSmallLen;
                        if (mStoleOpenConditionConfigIndex > -1 && mStoleOpenConditionConfigIndex < mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar).Length)
                        {
                            mStoleOpenConditionConfig = GameConfig.get<StoleOpenConditionConfig>(mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar)[mStoleOpenConditionConfigIndex]);
                        }
                    }
                    s.UpdateData(b, i <= ClothUpStarView.mSmallLen, i, bIsLock, i == mLen);
                    // Links up to slot 6 + passed count are filled; with one condition passed, the
                    // links of slots 1 to 6 are filled.
                    s.SetSlider(i < mLen, ((ClothUpStarView.mSmallLen + GetHasFightNums()) > i) ? 1 : 0);
                    // Once every condition is passed, the link into the final slot fills only if
                    // the first consume entry is affordable; DoConsumeShow(true) also makes the
                    // cost icon visible.
                    if (i == mLen - 1 && GetHasFightNums() == mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar).Length)
                    {
                        s.SetSlider(i < mLen, (DoConsumeShow(true)) ? 1 : 0);
                    }
                    else
                    {
                        s.SetSlider(i < mLen, ((ClothUpStarView.mSmallLen + GetHasFightNums()) > i) ? 1 : 0);
                    }
                }
                mSlider.value = 1;
                // With all conditions passed, the button becomes star-up: mCanMake is set, the
                // glow is lit only when the cost is affordable, and otherwise FunOpenManager gives
                // the button its disabled look.
                if (GetHasFightNums() >= mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar).Length)
                {
                    Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StoleUpStarTitle");
                    mMuBiao.text = "";
                    mCanMake = true;
                    bool bIsCanUpStar = DoConsumeShow(false);
                    mBtnEfect.SetActive(bIsCanUpStar);
                    if (!bIsCanUpStar)
                    {
                        FunOpenManager.GetInstance().SetBtn(this.mBtn.gameObject, eFunOpenButtonState.Disable, "");
                    }
                    //引导事件
                    GlobalEvent.dispatch(eEventName.ClothViewCanUpStar, mModel.mRoleID);
                }
                else
                {
                    Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StoleChallent");
                    // Otherwise the button opens the next condition, and the label names condition
                    // number passed count + 1.
                    mMuBiao.text = Lang.get("ScriptLang_245") + (GetHasFightNums() + 1) + Lang.get("ScriptLang_246");
                    mBtnEfect.SetActive(true);
                }
                break;
            case 4:
                for (int i = 1; i <= mLen; i++)
                {
                    ClothUpStar s = mClothUpStarDic[i];
                    s.UpdateData(false, i <= ClothUpStarView.mSmallLen, i, false, i == mLen);
                }
                mSlider.value = 1;
                // At full star no action remains, so the button is hidden.
                mBtn.gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// 是否资源足够并显示相关icon
    /// </summary>
    /// <returns><c>true</c>, if show was doed, <c>false</c> otherwise.</returns>
    private bool DoConsumeShow(bool isShowIcon = true)
    {
        // Checks only the first consume entry of the current star's config against what the player
        // holds, loads its icon, and writes held/needed into the Num label. It returns true when
        // held is at least needed; isShowIcon only decides whether the icon block is made visible.
        bool isCanUpStar = false;
        if (isShowIcon)
            mIconContent.gameObject.SetActive(true);
        // The config key is the stole id and the current star joined as text; for example, id 1001
        // at star 2 gives "10012".
        string key = mModel.MStoleData().StoleId + "" + mModel.MStoleData().CurrentStar;
        StoleUpStarConfig config = GameConfig.get<StoleUpStarConfig>(key);
        long hasCount = 0;
        string icon = "";
        // Item counts come from the bag, and money and rmb from user info; any other resource type
        // keeps a count of 0 and an empty icon path.
        switch ((Def.GoodsResType)config.consume[0][0])
        {
            case Def.GoodsResType.item:
                var itemData = BagModel.inst.GetItemBySid(config.consume[0][1].ToString());
                if (itemData != null)
                    hasCount = itemData.count;
                ItemConfig _config = GameConfig.get<ItemConfig>(config.consume[0][1].ToString());
                icon = _config.icon;
                break;
            case Def.GoodsResType.money:
                hasCount = UserInfoModel.inst.Gold;
                icon = "ItemIcon/3";
                break;
            case Def.GoodsResType.rmb:
                hasCount = UserInfoModel.inst.RMB;
                icon = "ItemIcon/4";
                break;
        }
        mIconContent.Find("Icon").GetComponent<FUITexture>().load(icon);
        if (hasCount >= config.consume[0][2])
        {
            isCanUpStar = true;
            mIconContent.Find("Num").GetComponent<FUILabel>().text = "[efdf9e]" + hasCount + "/" + config.consume[0][2] + "[-]";
        }
        else
        {
            // When short, the held count gets its own color tag, separate from the needed amount.
            mIconContent.Find("Num").GetComponent<FUILabel>().text = "[f12929]" + hasCount + "[-][efdf9e]/" + config.consume[0][2] + "[-]";
        }
        return  isCanUpStar;
    }
	
    /// <summary>
    /// 按钮回调
    /// </summary>
    void OnBtnClick(GameObject obj)
    {
        // mCanMake is set only in state 3 after all conditions pass, so states 1 and 2 always go
        // to the piece views.
        if (!mCanMake)
        {
            //条件升星
            if (3 == mState)
            {
                OnConditionClick();
            }
            //碎片合成
            else
            {
                OnClickPiece();
            }
        }
        else
        {
            OnUpStoleStar();
        }
    }
    /// <summary>
    /// 衣服升星
    /// </summary>
    void ReqStoleUpStar()
    {
        mModel.ReqStoleUpStar(mModel.MStoleID, delegate() {

            // Fighting power is read before the star changes, so ShowClothUpStarView receives the
            // value from before the upgrade.
            int fighting = mModel.MRoleData().Fighting;
            int starLevel = mModel.MStoleData().CurrentStar;
            // Deducts costs locally using the star before the increment, which is the same config
            // key that OnUpStoleStar and DoConsumeShow read.
            DoUpStarConsume(starLevel);
            // The local star is raised only after the server reply; the view refresh and the
            // events follow.
            mModel.MStoleData().CurrentStar++;
            mClothView.ShowClothUpStarView(fighting);
            Audio.PlaySound("EffectUI/common_stole_up", (int)Def.AudioSoundType.UI, null);
            mClothView.RefreshData();
            mClothView.ShowStarTx();
            GlobalEvent.dispatch(eEventName.AchieveStoleUpStar);
            GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
        });
    }
    /// <summary>
    /// 衣服星级条件全部满足，触发衣服升星
    /// </summary>
    void OnUpStoleStar()
    {
        // Same key as DoConsumeShow: the star being left.
        string key = mModel.MStoleData().StoleId + "" + mModel.MStoleData().CurrentStar;
        StoleUpStarConfig config = GameConfig.get<StoleUpStarConfig>(key);

        //检查资源是否足够
        if (!DoConsumeShow(false))
        {
            // When short, gold's sources open for gold, as the garb's other gold costs do; otherwise
            // the item source view opens for the first consume entry.
            if ((Def.GoodsResType)config.consume[0][0] == Def.GoodsResType.money)
            {
                // A gold shortage opens the gold sources and stops here.
                GameUtils.ShowCoinGetPath(true);
                return;
            }
            RoleConfig roleconfig = Config.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid);
            // For an item shortage, the first consume entry's item id goes to the hero role model,
            // and the composite/equipment view event is raised to show where that item comes from.
            HeroRoleModel.inst.SetMRoleEquipInfo(config.consume[0][1].ToString(), 0, roleconfig, false, -1, new object[] { 3 }, true);
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
        }
        else
        {
            // The loop below fills this list after the dialog info is built; the confirm callback
            // reads the same list, so it holds every consume entry by the time the player answers.
            List<AwardData> needItems = new List<AwardData>();
            //显示原材料的消耗
            MessageBoxInfo info = new MessageBoxInfo() {
                title = Lang.get("StoleUpStarConsume"),
                content = Lang.get("HeroUpStarNeedGold"),
                btns = Lang.get("cancelOrSure"),
                DefaultDepth = 3000,
                callback = delegate (int types, object[] args1)
                {
                    // Button 0 closes the dialog; any other button rechecks gold before sending
                    // the request.
                    if (types == 0)
                    {
                        //关闭
                        GlobalEvent.dispatch(eEventName.MessageBoxIconClose);
                    }
                    else
                    {
                        // A nonempty result means gold is short, so the gold sources open instead
                        // of the request.
                        string rs = CheckResEnough(needItems);
                        if (!rs.IsNullOrEmpty())
                        {
                            GameUtils.ShowCoinGetPath(true);
                        }
                        else
                        {
                            //合成请求
                            ReqStoleUpStar();
                        }
                    }
                } 
            };

            // Unlike DoConsumeShow, every consume entry is listed, so the dialog shows the full
            // cost.
            for (int i = 0; i < config.consume.Length; i++)
            {
                switch ((Def.GoodsResType)config.consume[i][0])
                {
                    case Def.GoodsResType.item:
                        needItems.Add(new AwardData(AwardType.prop) { mItemData = new ItemData(config.consume[i][1].ToString()) { count = config.consume[i][2] } });
                        break;
                    case Def.GoodsResType.money:
                        needItems.Add(new AwardData(AwardType.role_money) { m_gold = config.consume[i][2] });
                        break;
                    case Def.GoodsResType.rmb:
                        needItems.Add(new AwardData(AwardType.rmb) { m_money = config.consume[i][2] });
                        break;
                }
            }
            info.NeedItems = needItems;
            GlobalEvent.dispatch(eEventName.MessageBoxIconShow, info);
        }
    }
    /// <summary>
    /// 检查升星所需资源是否足够
    /// </summary>
    /// <returns>The res enough.</returns>
    string CheckResEnough(List<AwardData> awardDatas)
    {
        // Returns an empty string when resources are enough. Only gold entries are checked, and
        // the first short one returns a localized message, so item and rmb entries never fail
        // here.
        string ret = "";
        for (int i = 0; i < awardDatas.Count; i++)
        {
            AwardData data = awardDatas[i];
            AwardType type = data.mAwardType;
            switch (type)
            {
                //检查身上金币是否足够
                case AwardType.role_money:
                    if (UserInfoModel.inst.Gold < data.m_gold) 
                    {
                        ret = Lang.get("Cloth_DonateLimitByGold");
                        return ret;
                    }
                    break;
            }

        }
        return ret;
    }
    /// <summary>
    /// 点击升星后扣除对应消耗的资源
    /// </summary>
    /// <param name="currentStar">Current star.</param>
    private void DoUpStarConsume(int currentStar)
    {
        // The key is built from the star passed in, so the caller must pass the star from before
        // the increase.
        string key = mModel.MStoleData().StoleId + "" + currentStar;
        StoleUpStarConfig config = GameConfig.get<StoleUpStarConfig>(key);
        for (int i = 0, list_Count = config.consume.Length; i < list_Count; i++)
        {
            switch ((Def.GoodsResType)config.consume[i][0])
            {
                case Def.GoodsResType.item:
                    // Each entry is removed from the bag or deducted from user money according to
                    // its type, by the configured amount.
                    BagModel.inst.RemoveItems(config.consume[i][1].ToString(), config.consume[i][2]);
                    break;
                case Def.GoodsResType.money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money,config.consume[i][2]);
                    break;
                case Def.GoodsResType.rmb:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, config.consume[i][2]);
                    break;
            }
        }
    }
    /// <summary>
    /// 衣服解锁，关卡通关数量
    /// </summary>
    /// <returns>The has fight nums.</returns>
    int GetHasFightNums()
    {
        // Counts the current star's condition ids whose config exists and whose level id is marked
        // true in mConditionDic; ids with no config, no entry or a false value add nothing. For
        // three ids with results true, false and missing, the count is 1.
        int passedCount = 0;
        var t = mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar);
        foreach (var v in t)
        {
            StoleOpenConditionConfig conditonConfig = GameConfig.get<StoleOpenConditionConfig>(v);
            if (conditonConfig != null)
            {
                if (mConditionDic != null && mConditionDic.ContainsKey(conditonConfig.LevelId))
                {
                    if (mConditionDic[conditonConfig.LevelId])
                    {
                        passedCount++;
                    }
                }
            }
        }
        return passedCount;
    }
    /// <summary>
    /// 升星条件
    /// </summary>
    void OnConditionClick()
    {
        if (mStoleOpenConditionConfig != null)
        {
            mClothView.ShowClothFightTipView(mStoleOpenConditionConfig, mStoleOpenConditionConfigIndex);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_challengeTip"), Vector3.zero);
        }
    }
	
    /// <summary>
    /// 碎片收集
    /// </summary>
    void OnClickPiece()
    {
        // Opens the first of six parts whose piece is below the star required by the next star's
        // config; when no part qualifies, nothing opens.
        RoleData data = mModel.MRoleData();
        int qualifications = 0;
        if (data != null)
            qualifications = data.AddQualifications;
        //查询六个部件，是否还有可升星的碎片
        for (int i = 1; i <= 6; i++)
        {
            // partIds is indexed first by the role's qualification value (0 without role data),
            // then by part, 0 to 5.
            string key = mModel.MStoleConfig().partIds[qualifications][i - 1];
            StolePieceConfig pieceConfig = Config.get<StolePieceConfig>(key);
            if (mModel.MStoleData() != null)
            {
                StolePiece p = mModel.MStoleData().GetStolePiece(key);
                if (p != null)
                {
                    // The target star is one above the current one; at star 2 the config key is
                    // the stole id followed by "3".
                    int current = mModel.MStoleData().CurrentStar + 1;
                    string sKey = mModel.MStoleData().StoleId + "" + current;
                    StoleUpStarConfig uConfig = Config.get<StoleUpStarConfig>(sKey);
                    if (p.star < uConfig.star)
                    {
                        ClothModel.Inst.m_curStolePieceId = key;
                        // Records the chosen piece id in the model, then the model decides between
                        // the evolution view and the strength view.
                        if (ClothModel.Inst.CheckStolePieceIsShowEvlotion(p))
                        {
                            mClothView.ShowClothEvolutionView(p, true, false);
                        }
                        else
                        {
                            mClothView.ShowClothStrengthView(p, true, false);
                        }
                        // Stores the zero-based part index in the model after the view opens.
                        ClothModel.Inst.CurrentCallBackIndex = i - 1;
                        return;
                    }
                }
            }
        }
    }
}
