/*
 * Drives the stole-making progress strip in the cloth screen. UpdateData collects which of the six
 * stole pieces for the role's quality tier can still be made, along with their summed gold cost.
 * It then makes sure there is one ClothZhiZuo entry per step: six fixed slots plus one cloned item
 * per condition id. Finally it picks display state 1, 2 or 3 from the model's stole data, and
 * SetShow paints the entries, the slider and the target label for that state. The button handler
 * branches on mCanMake and mState to choose its action, and it reads the lists and config that
 * UpdateData filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothZhiZuoView:BaseViewWidgets
{
    /// <summary>
    /// Number of fixed piece slots P1..P6 under Progress. Step keys above this are condition steps
    /// cloned from the "P" template.
    /// </summary>
    private static int mSmallLen=6;

    private GameObject mProgress;
    private UIGrid mProGrid;
    private GameObject mProItem;
    private FUIButton mBtn;
    private UILabel mMuBiao;
    private UISlider mSlider;
    private GameObject mBtnEfect;
    /// <summary>
    /// Becomes true only in state 3, once every condition step has been fought. It switches the
    /// button from the challenge or one-key paths to the make-up request.
    /// </summary>
    private bool mCanMake = false;
    
    private ClothModel mModel;

    /// <summary>
    /// Keyed from 1 up to mLen. Entries persist across UpdateData calls, so each key is built once
    /// and is reused or hidden afterwards.
    /// </summary>
    Dictionary<int, ClothZhiZuo> mClothZhiZuoDic;
    /// <summary>
    /// Last state passed to SetShow (1, 2 or 3). OnBtnClick uses 3 to route clicks to the condition
    /// tip.
    /// </summary>
    private int mState;
    /// <summary>
    /// Total step count, equal to the number of condition ids plus mSmallLen. For example, 4
    /// condition ids gives 10.
    /// </summary>
    private int mLen;
    ClothView mClothView;

    private ClothOneKeyMakeView mClothOneKeyMakeView;

    List<string> mStolePieceIdList; //所有未激活的piece的Ｉd列表 
    int mStolePieceNeedGolds = 0; //自动激活需要的钻石
    /// <summary>
    /// Config of the current unfought condition step, set only by SetShow state 3. UpdateData
    /// resets it to null, so states 1 and 2 leave it empty.
    /// </summary>
    StoleOpenConditionConfig mStoleOpenConditionConfig;
    /// <summary>
    /// Index of that step in conditionId, where step mSmallLen+1 maps to index 0.
    /// </summary>
    int mStoleOpenConditionConfigIndex;

    /// <summary>
    /// Caches child widgets by path, so each of Progress, Progress/Grid, Progress/P, Btn,
    /// Btn/effect, MuBiao and Slider must exist in the prefab.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mProgress = transform.Find("Progress").gameObject;

        mProGrid = Utils.FindObj<UIGrid>(mProgress.transform,"Grid");

        mProItem = mProgress.transform.Find("P").gameObject;

        mBtn = Utils.FindObj<FUIButton>(transform, "Btn");

        mMuBiao = Utils.FindObj<UILabel>(transform, "MuBiao");

        mSlider = Utils.FindObj<UISlider>(transform,"Slider");

        mBtnEfect = transform.Find("Btn/effect").gameObject;

        this.mModel = ClothModel.Inst;

        mClothZhiZuoDic = new Dictionary<int, ClothZhiZuo>();

        mStolePieceIdList = new List<string>();
    }

    protected override void Start()
    {
        base.Start();
        // Every button click is routed through OnBtnClick.
        mBtn.OnClickCallback = OnBtnClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// Must be called with the owning ClothView before any click. It resets the effect, the make
    /// flag and the condition config so nothing from a previous call carries over.
    /// </summary>
    public void UpdateData(ClothView clothView)
    {
        this.mClothView = clothView;
        mCanMake = false;
        mBtnEfect.SetActive(mCanMake);

        mStoleOpenConditionConfig = null;

        //检查自动激活剩余的未激活部位的信息
        mStolePieceIdList.Clear();
        mStolePieceNeedGolds = 0;
        // When the role is not found, quality stays 0 and the first row of partIds is used.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(ClothModel.Inst.mRoleID);
        int quality = 0;
        if (roleData != null)
            quality = roleData.AddQualifications;

        // Walks the six pieces with a 1-based i, indexing partIds at i-1. Pieces that can be made
        // now and pieces only short of gold are both collected, and their goldCount values are
        // summed. For example, two such pieces costing 50 and 30 give a list of two ids and 80.
        for (int i = 1; i <= 6; i++)
		{
            string pieceId = mModel.MStoleConfig().partIds[quality][i - 1];

            ClothPieceMakeType liType = ClothModel.Inst.CheckStolePiecesIsCanMakeUp(ClothModel.Inst.mRoleID, pieceId);
            if (liType == ClothPieceMakeType.CanMake || liType == ClothPieceMakeType.NoMake_NotGold)
            {
                mStolePieceIdList.Add(pieceId);

                StolePieceConfig pieceCfg = Config.get<StolePieceConfig>(pieceId);
                mStolePieceNeedGolds += pieceCfg.goldCount;
            } 

		}


        // Example: 4 condition ids plus 6 fixed slots gives mLen = 10.
        mLen = mModel.MStoleConfig().conditionId.Length + mSmallLen;
       
        // The first six entries bind to the existing P1..P6 children rather than to clones.
        for (int i = 1; i <= mSmallLen; i++) 
        {
            if (!mClothZhiZuoDic.ContainsKey(i))
            {
                ClothZhiZuo zhiZ = new ClothZhiZuo(mClothView);
                zhiZ.GetObj(mProgress.transform.Find("P"+ i));
                mClothZhiZuoDic[i] = zhiZ;
            }
        }

        // If an earlier call built more steps than this stole needs, the extra entries above mLen
        // are hidden.
        if (mLen < mClothZhiZuoDic.Count)
        {
            for (int i = mLen + 1 ; i <= mClothZhiZuoDic.Count; i++)
            {
                mClothZhiZuoDic[i].mTrans.gameObject.SetActive(false);
            }
        }

        // Condition steps are cloned from the P template into the Grid. Position and scale are
        // reset after parenting so that the grid's Reposition controls placement.
        for (int i = mSmallLen +1; i<= mLen ; i++)
        {
            if (!mClothZhiZuoDic.ContainsKey(i))
            {
                GameObject go = GameObject.Instantiate(mProItem.gameObject);
                go.transform.parent = mProGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.gameObject.SetActive(true);

                ClothZhiZuo zhiZ = new ClothZhiZuo(mClothView);
                zhiZ.GetObj(go.transform);
                mClothZhiZuoDic[i] = zhiZ;
            }
        }


        // Repositioning is deferred by a timer. The null check covers the grid having been
        // destroyed before the timer fires.
        SetTimeout.add(0.1f, new CallBack(()=>
            {
                //为避免冲突, 使它们之间错开0.1s

                if (null != mProGrid) {
                    mProGrid.Reposition();
                }
            }), true, true);

        //如果武器 存在， 情况2. -- 6
        if (mModel.MStoleData() != null )
        {
            if (mModel.MStoleData().IsActiveAllPart())
            {
                //引导判断是否需要
                GuideDoSomething(false);

                //所有部位激活完成
                //按照阶梯表里面的配置，申请每个阶梯的条件， 3 4 判断出来条件通过是显示情况3 还是挑战
                mModel.ReqGetMakeOrUpStarConditon(
                        ClothModel.Inst.MStoleID,
                    new CallBack<System.Object>(
                        (System.Object obj) =>
                            {
                               // "Condition": [ {"opId",true}, {"2",true}, {"3",false}, {"4",false} ]
                                ClothModel.Inst.CurrentStoleCondition = obj as Dictionary<string, bool>;

                                SetShow(3);

                                //引导判断是否需要
                                GuideDoSomething(true);
                            }
                        
                ));

            }
            else
            {
                SetShow(2);

                // The glow effect and the can-make event fire only when some piece of the role can
                // be made.
                if (ClothModel.Inst.CheckStolePiecesIsCanMakeUp(ClothModel.Inst.mRoleID))
                {
                    mBtnEfect.SetActive(true);
                    GlobalEvent.dispatch(eEventName.ClothViewPieceCanMake, ClothModel.Inst.mRoleID);
                }
                else
                {
                    mBtnEfect.SetActive(false);
                }
            }            
        }
        else
        {
            SetShow(1);
            if (ClothModel.Inst.CheckStolePiecesIsCanMakeUp(ClothModel.Inst.mRoleID))
            {
                mBtnEfect.SetActive(true);
                GlobalEvent.dispatch(eEventName.ClothViewPieceCanMake, ClothModel.Inst.mRoleID);
            }
            else
            {
                mBtnEfect.SetActive(false);
            }
        }
           
    }

    /// <summary>
    /// 引导判断做某事件
    /// </summary>
    void GuideDoSomething(bool make)
    {
        if (make)
        {
            //套装部位可以进阶(激活)
            if (ClothModel.Inst.CheckRoleStoleIsCanMakeUp(ClothModel.Inst.mRoleID)
                &&
                ClothModel.Inst.mRoleID.Equals("1000")) //第一个人物
            {
                GlobalEvent.dispatch(eEventName.GuideForCanClothMake);
                return;
            }  
        }
        else
        {
            //所有套装部位都已经激活 （引导）
            if (mModel.MStoleData() != null && mModel.MStoleData().IsActiveAllPart() )
            {
                GlobalEvent.dispatch(eEventName.ClothViewPieceMakeOver, mModel.mRoleID);
                return;
            }
        }
    }

    /// <summary>
    /// 0心机 (不用)
    /// 1小碎片合成
    /// 2大碎片合成 
    /// 3关卡开启
    /// 4 可能升级
    /// </summary>
    /// <param name="state"></param>
    void SetShow(int state)
    {
       
        mBtn.gameObject.SetActive(true);
        Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StoleOneMake");

        mState = state;
        switch (state)
        {
            case 1:
                // State 1: every entry gets a true first flag and only step 1 is marked current.
                // Every connector is set to 0, and the last step gets a false first slider flag.
                for (int i = 1; i<= mLen ; i++)
                {
                    ClothZhiZuo zhiZ = mClothZhiZuoDic[i];
                    zhiZ.UpdateData(true, (i <= mSmallLen), i, (i == 1));
                    zhiZ.SetSlider((i<mLen), 0);
                }

                mSlider.value = 0;
                mMuBiao.text = Lang.get("ScriptLang_248");  //解锁其他部分可提高战力
                break;
            case 2:
                // State 2 with n active parts: entries after n get a true first flag and step n+1
                // is marked current.
                int activeCount = mModel.MStoleData().GetActivePartNum();
                for (int i =1; i<= mLen ; i++)
                {
                    ClothZhiZuo zhiZ = mClothZhiZuoDic[i];
                    zhiZ.UpdateData(i > activeCount, (i <= mSmallLen), i, (i == (activeCount + 1)));
                    zhiZ.SetSlider((i < mLen), 0);
                }
                // The slider is computed in integers before dividing by 10. For example, n=3 gives
                // 4/10 = 0.4, and n=6 gives 1.0.
                mSlider.value = (activeCount*2-2)/10.0f;
                mMuBiao.text = Lang.get("ScriptLang_249") + (activeCount + 1) + Lang.get("ScriptLang_244");  //解锁第X部分可提高战力
                break;
            case 3:
                
                for (int i = 1; i <= mLen; i++)
                {
                    ClothZhiZuo zhiZ = mClothZhiZuoDic[i];

                    // With F fights done, steps from mSmallLen+1+F onward are flagged and exactly
                    // that step is current. For example, F=1 makes step 8 current, which maps to
                    // conditionId[1].
                    bool yanS = i >= (mSmallLen +1 + mModel.GetHasFightNums(mModel.mRoleID));
                    bool Isshi = i == (mSmallLen + 1 + mModel.GetHasFightNums(mModel.mRoleID));

                    //-mSmallLen - 1 等于武器的索引值
                    int weaponChallengeNum = i - mSmallLen - 1;

                    if (Isshi)
                    {
                        mStoleOpenConditionConfigIndex = weaponChallengeNum;
                        // When F equals the condition count, the current index is past the end. No
                        // config is loaded, and the click then falls through to the generic tip.
                        if (mStoleOpenConditionConfigIndex > -1 && mStoleOpenConditionConfigIndex < mModel.MStoleConfig().conditionId.Length)
                        {
                            mStoleOpenConditionConfig = Config.get<StoleOpenConditionConfig>(mModel.MStoleConfig().conditionId[mStoleOpenConditionConfigIndex]);
                        }
                    }

                    zhiZ.UpdateData(yanS, (i <= mSmallLen), i, Isshi);
                    //判断进度条是否点亮
                    zhiZ.SetSlider((i < mLen) , (mSmallLen + mModel.GetHasFightNums(mModel.mRoleID) > i) ? 1 : 0);
                }
                mSlider.value = 1;
                // While conditions remain, the button offers the next challenge. Once all have
                // been fought, mCanMake is set and the button offers making.
                if (mModel.GetHasFightNums(mModel.mRoleID) < mModel.MStoleConfig().conditionId.Length)
                {
                    mMuBiao.text = Lang.get("ScriptLang_245") + (mModel.GetHasFightNums(mModel.mRoleID) + 1)  + Lang.get("ScriptLang_246");  //战胜第X关 可开启第X关
                    Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StoleChallent");
                    mBtnEfect.SetActive(true);
                }
                else
                {
                    mMuBiao.text = "";
                    mCanMake = true;
                    mBtnEfect.SetActive(mCanMake);
                    Utils.FindObj<UILabel>(mBtn.transform, "Label").text = Lang.get("StoleMake");
                }
                break;
        }
    }

    /// <summary>
    /// 激活碎片响应函数
    /// </summary>
    /// <param name="obj"></param>
    void OnBtnClick(GameObject obj)
    {
   
        if (!mCanMake)
        {
            //不可见能激活激活 
            if (3 == mState)
            {
                OnConditionClick();
            }
            else
            {
                OnClickPiece();
            }
              
        }
        else
        {   //可能激活
            //得用stole类型指定Ｉd来进阶 
            mModel.ReqStoleMakeUp(ClothModel.Inst.MStoleID
                , ClothModel.Inst.mRoleID, 
                new CallBack(() =>
            {
                mModel.MStoleData().IsMakeUp = true;

                int newFightValue = mModel.UpdateRolesFight(mModel.MStoleConfig().type, mModel.mRoleID);

                GlobalEvent.dispatch(eEventName.FightTipsShow, newFightValue);

                mClothView.ShowTX(new CallBack(mClothView.RefreshData));
                Audio.PlaySound("EffectUI/common_stole_get", (int)Def.AudioSoundType.UI, null);


                //引导时是否需要  查看红点消失
                GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
            }));
        }        
    }

    /// <summary>
    /// Opens the challenge tip for the current condition step. If SetShow found no config, a
    /// generic small tip is shown instead.
    /// </summary>
    private void OnConditionClick()
    {
        if (mStoleOpenConditionConfig != null)
        {
            mClothView.ShowClothFightTipView(mStoleOpenConditionConfig,mStoleOpenConditionConfigIndex);
        }
        else
        {
            //后端表没填东西
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_challengeTip"), Vector3.zero);
        }
    }

    /// <summary>
    /// When pieces were collected, the one-key view is created once under the ClothView and then
    /// reused with fresh data.
    /// </summary>
    void OnClickPiece()
    {
        if (mStolePieceIdList.Count > 0)
        {
            if (null == mClothOneKeyMakeView)
            {
                mClothOneKeyMakeView = RootView.GetWidgets<ClothOneKeyMakeView>(ViewInfo.TransfDic["oneKeyMakeView"], mClothView.transform, null);
            }

            mClothOneKeyMakeView.UpdateData(mStolePieceIdList, mStolePieceNeedGolds, mClothView);
        }
        else
        {
            // Otherwise this rescans the six pieces and opens the activation view for the first
            // piece lacking items. It stores that piece id and its zero-based index in the model,
            // and does nothing if no piece matches.
            RoleData roleData = BagModel.inst.GetRoleDataBySid(ClothModel.Inst.mRoleID);
            int quality = 0;
            if (roleData != null)
                quality = roleData.AddQualifications;

            for (int i = 1; i <= 6; i++)
            {
                string pieceId = mModel.MStoleConfig().partIds[quality][i - 1];

                ClothPieceMakeType liType = ClothModel.Inst.CheckStolePiecesIsCanMakeUp(ClothModel.Inst.mRoleID, pieceId);
                if (liType == ClothPieceMakeType.NoMake_NotItems)
                {
                    StolePieceConfig pieceCfg = Config.get<StolePieceConfig>(pieceId);
                    mClothView.ShowClothActiveView(pieceCfg);
                    ClothModel.Inst.m_curStolePieceId = pieceId;
                    ClothModel.Inst.CurrentCallBackIndex = i-1;
                    break;
                }
            }
        }


   
    }
}
