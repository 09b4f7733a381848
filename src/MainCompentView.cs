/*
 * Main component view: a box with two states, the mKai group holding five function buttons and the
 * mGuan group holding a single button with a tip effect and a red point. Awake finds the widgets,
 * hides both groups and the panel, and builds the Icons table that pairs each button with its red
 * point and its module. Start reveals the panel, wires every click handler and subscribes to level
 * and task-tip events. OnBox switches between the two groups and records the state in
 * MainCompentModel. UpdateIcons collects the module red points into redPointState, which
 * CheckRedPoint then shows on the mGuan side.
 */
using UnityEngine;


public class MainCompentView : BaseView
{
    private FUIButton UI_RoleInfo;
    private FUIButton UI_BagTool;
    private FUIButton UI_Microcosm;
    private FUIButton m_taskSystemButton;
    private FUIButton stoleBtn;

    private FUIButton mKaiBtn;
    private FUIButton mGuanBtn;

    private MainUIView.IconInfo[] Icons;
    private Transform m_allBoxEffect;
    private GameObject m_boxRedPoint;

    private GameObject mKai;
    private GameObject mGuan;
    private GameObject m_content;

    private Transform boxTran;
    /// <summary>
    /// The order matters: the box groups and buttons are found first, then the Icons table, which
    /// needs those buttons.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_content = this.transform.Find("Content").gameObject;
        string tempStr = "Content/Box/";
        boxTran = base.transform.Find(tempStr);
        mKai = base.transform.Find(tempStr + "kai").gameObject;
        mGuan = base.transform.Find(tempStr + "guan").gameObject;

        mKaiBtn = Utils.FindObj<FUIButton>(mKai.transform, "baoxiang");
        mGuanBtn = Utils.FindObj<FUIButton>(mGuan.transform, "glow/xiangzi");
        UI_BagTool = Utils.FindObj<FUIButton>(mKai.transform, "glow/root/BagTool");
        UI_RoleInfo = mKai.transform.Find("glow/root/RoleInfo").GetComponent<FUIButton>();
        UI_Microcosm = mKai.transform.Find("glow/root/microcosm").GetComponent<FUIButton>();
        m_taskSystemButton = mKai.transform.Find("glow/root/TaskSystem").GetComponent<FUIButton>();
        stoleBtn = Utils.FindObj<FUIButton>(mKai.transform, "glow/root/Stole");
        m_allBoxEffect = mGuan.transform.Find("Boxtip");
        m_boxRedPoint = mGuan.transform.Find("point").gameObject;

        // Registers this view with MainUIModel so that other code can reach it.
        MainUIModel.s_instance.m_MainCompent = this;

        UIPanel p = this.gameObject.GetComponent<UIPanel>();
        // The panel stays invisible, with both box groups off, until Start decides which group to
        // show.
        p.AlphaVisible = false;
        mKai.gameObject.SetActive(false);
        mGuan.gameObject.SetActive(false);


        // Each entry's module supplies GetIconShowTips, and GetRedPoint hides the button's
        // redPoint child and returns its sprite.
        Icons = new MainUIView.IconInfo[]{
            new MainUIView.IconInfo(){Btn = stoleBtn , TipsPoint = GetRedPoint(stoleBtn.gameObject), Module = ClothModel.Inst},
            new MainUIView.IconInfo(){Btn =UI_Microcosm, TipsPoint = GetRedPoint(UI_Microcosm.gameObject), Module = Facade.getModuleModel<MicrocosmController,MicrocosmModel>()},
            new MainUIView.IconInfo(){Btn = UI_BagTool , TipsPoint = GetRedPoint(UI_BagTool.gameObject), Module = Facade.getModuleModel<BagItemController ,BagModel>()},
            new MainUIView.IconInfo(){Btn = UI_RoleInfo , TipsPoint = GetRedPoint(UI_RoleInfo.gameObject), Module = Facade.getModuleModel<HeroRoleController,HeroRoleModel>()},
            new MainUIView.IconInfo(){Btn = m_taskSystemButton , TipsPoint = GetRedPoint(m_taskSystemButton.gameObject), Module = Facade.getModuleModel<TaskSystemController,TaskSystemModel>()},
        };
    }



    protected override void Start()
    {
        // With an async combiner, the panel is revealed and the saved box state applied only after
        // that loading completes; without one, the panel is shown at once with mKai active.
        if (null != base.AsyncCombiner)
        {
            base.AsyncCombiner.AddCompletionCall(()=>
            {
                UIPanel p = this.gameObject.GetComponent<UIPanel>();
                p.AlphaVisible = true;
                OnBox(MainCompentModel.inst.BoxState);
            });
        }
        else
        {
            UIPanel p = this.gameObject.GetComponent<UIPanel>();
            p.AlphaVisible = true;
            mKai.SetActive(true);
        }
        base.Start();
        SetMainBoxSize();
       
        UpdateIcons();
        SetBoxTipOnGuan(false);
        // Clicking the mKai box collapses it to mGuan, and clicking mGuan opens mKai; each click
        // also saves the new state under the model's current BoxOpenType.
        mKaiBtn.OnClickCallback = delegate(GameObject go) 
        {
            OnBox(false);
            SaveBoxState(false);
        };

        mGuanBtn.OnClickCallback = delegate(GameObject go)
        {
            OnBox(true);
            SaveBoxState(true);
        };
        
        // Toggles the hero background: it opens it when no HeroBgView exists and otherwise
        // dispatches the close event.
        UI_RoleInfo.OnClickCallback = delegate(GameObject _go)
        {
            if (Facade.getModuleView<HeroBgController, HeroBgView>() == null)
            {
                // The role button's collider is turned off before the show event is dispatched.
                UI_RoleInfo.GetComponent<Collider>().enabled = false;
                SyncUiEvent showEvent = new SyncUiEvent(new object[] { HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0, true, true });
                // The completion callback is registered before the dispatch and TryFinish is
                // called after it; on completion, the HeroBgView name is passed to closeAllView
                // and the level is exited.
                showEvent.Combiner.AddCompletionCall(() => 
                {
                    BaseView.closeAllView(typeof(HeroBgView).Name);
                    LevelModel.inst.ExitLevelBack();
                }
               );
                GlobalEvent.dispatch(eEventName.HeroBgShow, showEvent);
                showEvent.TryFinish();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.HeroBgClose);
            }      

        };
        // Same toggle pattern as the role button, but for the bag view and with no argument
        // payload.
        UI_BagTool.OnClickCallback = delegate(GameObject go)
        {
           
            if (Facade.getModuleView<BagItemController, BagItemView>() == null)
            {
                SyncUiEvent showEvent = new SyncUiEvent();
                showEvent.Combiner.AddCompletionCall(() => 
                {
                    BaseView.closeAllView(typeof(BagItemView).Name);
                    LevelModel.inst.ExitLevelBack();
                }
               );
                GlobalEvent.dispatch(eEventName.BagItemUIOpen, showEvent);
                showEvent.TryFinish();
            }
            else
                GlobalEvent.dispatch(eEventName.BagItemUIClose);
        };

        // Always dispatches the task show event; unlike the bag and role buttons, it has no close
        // branch.
        m_taskSystemButton.OnClickCallback = delegate(GameObject go)
        {
            SyncUiEvent showEvent = new SyncUiEvent();
            showEvent.Combiner.AddCompletionCall(() => 
            {
                BaseView.closeAllView(typeof(TaskSystemView).Name);
                LevelModel.inst.ExitLevelBack();
            }
            );
            GlobalEvent.dispatch(eEventName.TaskSystemShow, showEvent);
            showEvent.TryFinish();
           
        };

        // ExitLevelBack runs before the level check, so it runs even when the player is below
        // ClothLvLimit and nothing opens.
        stoleBtn.OnClickCallback = delegate(GameObject go) 
        {
            LevelModel.inst.ExitLevelBack();
            if (UserInfoModel.inst.Lv < MainCompentModel.inst.ClothLvLimit)
            {
                return;
            }
            SyncUiEvent showEvent = new SyncUiEvent(new object[] { HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2, true, false });
            showEvent.Combiner.AddCompletionCall(() =>
            {
                BaseView.closeAllView(typeof(HeroBgView).Name);
            }
            );
            GlobalEvent.dispatch(eEventName.HeroBgShow, showEvent);
            showEvent.TryFinish();
        
        };

        // Same flow as the stole button, gated by MicroLvLimit and opening the hero background at
        // the microcosm index.
        UI_Microcosm.OnClickCallback = delegate(GameObject go)
        {
            LevelModel.inst.ExitLevelBack();
            if (UserInfoModel.inst.Lv < MainCompentModel.inst.MicroLvLimit)
            {
                return;
            }
            SyncUiEvent showEvent = new SyncUiEvent(new object[] { HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3, true, false });
            showEvent.Combiner.AddCompletionCall(() =>
            {
                BaseView.closeAllView(typeof(HeroBgView).Name);
            }
            );
            GlobalEvent.dispatch(eEventName.HeroBgShow, showEvent);
            showEvent.TryFinish();  
        };

       
        // Button visibility and the unlock levels are set before CheckRedPoint reads redPointState
        // from the earlier UpdateIcons.
        OnSetBtnVisible();
        CheckRedPoint();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoLvChange, OnLvChange);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TaskSystemTip, UpdateIcons);
    }

    protected override void OnShow()
    {
        base.OnShow();
        GuideDoSomething();
    }

    /// <summary>
    /// Hides or shows the whole content and sets the box to the same state.
    /// </summary>
    public void OnShowOrHideElement(bool _flag)
    {
        m_content.SetActive(_flag);
        OnBox(_flag);
    }

    public void SetBox()
    {
		OnBox(MainCompentModel.inst.BoxState);
    }

    void OnLvChange(params object[] args)
    {
        OnSetBtnVisible();
        UpdateIcons();
    }

    /// <summary>
    /// Besides updating visibility, this stores the required userLv of the microcosm and cloth
    /// functions in the model for the click-time level checks.
    /// </summary>
    public void OnSetBtnVisible()
    {
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Hero, UI_RoleInfo.gameObject);
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Bag, UI_BagTool.gameObject);
        var data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Microcosmo, true, UI_Microcosm.gameObject);
        MainCompentModel.inst.MicroLvLimit = data.FunOpenConfig.userLv;
        var data2 = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Cloth, true, stoleBtn.gameObject);
        MainCompentModel.inst.ClothLvLimit = data2.FunOpenConfig.userLv;

        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Task, m_taskSystemButton.gameObject);
    }


    /// <summary>
    /// 更新玩法状态  
    /// </summary>
    public void UpdateShow()
    {
        OnSetBtnVisible();
        // 更新箱子状态
		OnBox(MainCompentModel.inst.BoxState);
    }

    /// <summary>
    /// 设置宝箱大小
    /// </summary>
    public void SetMainBoxSize()
    {
        // Applies the model's BoxSize uniformly, e.g. 0.8 gives a scale of (0.8, 0.8, 0.8).
        boxTran.localScale = new Vector3( MainCompentModel.inst.BoxSize, MainCompentModel.inst.BoxSize, MainCompentModel.inst.BoxSize);
    }

    #region 界面动画
    public override void HideEffect(){}
	public override void ShowEffect(){}
    #endregion

    /// <summary>
    /// Requires a redPoint child under each button; it is hidden here and the red points are shown
    /// later by UpdateIcons.
    /// </summary>
    UISprite GetRedPoint(GameObject _go)
    {
        GameObject go = _go.transform.Find("redPoint").gameObject;
        go.SetActive(false);
        return go.transform.GetComponent<UISprite>();
    }
    bool redPointState = false;
    /// <summary>
    /// true shows mKai and false shows mGuan. The model's BoxState is updated even when the visible
    /// group does not change.
    /// </summary>
    void OnBox(bool _state)
    {
        // Icons is cleared in OnDestroy, so calls after destruction do nothing.
        if (Icons == null)
            return;
		MainCompentModel.inst.BoxState = _state;
        
        if (_state)
        {
            // Returns early if the requested group is already visible, so the sound and the tip
            // changes are not repeated.
            if (mKai.activeSelf)
                return;
            SetBoxTipOnGuan(false);
            Audio.PlaySound("EffectUI/common_box_open", (int)Def.AudioSoundType.UI, null);
        }
        else
        {
            if (mGuan.activeSelf)
                return;
            // BoxState is already false here, so when the tip is shown, SetBoxTipOnGuan also shows
            // the box red point.
            CheckRedPoint();
        }

        mKai.SetActive(_state);
        mGuan.SetActive(!_state);

        // After 0.2 seconds, each button in mKai is turned off and on again, which reruns its
        // disable and enable handling; the null check uses Unity's destroyed-object comparison.
        SetTimeout.add(0.2f, () =>
        {
            if (null != this && mKai.activeSelf)
            {
                UI_BagTool.gameObject.SetActive(false);
                UI_BagTool.gameObject.SetActive(true);
                UI_RoleInfo.gameObject.SetActive(false);
                UI_RoleInfo.gameObject.SetActive(true);
                UI_Microcosm.gameObject.SetActive(false);
                UI_Microcosm.gameObject.SetActive(true);
                m_taskSystemButton.gameObject.SetActive(false);
                m_taskSystemButton.gameObject.SetActive(true);
                stoleBtn.gameObject.SetActive(false);
                stoleBtn.gameObject.SetActive(true);
            }
    },true);
        
    }
	
  
    /// <summary>
    /// Resets and recomputes redPointState; a button's red point shows when its module returns a
    /// status above 0, and buttons without a module always have their red point hidden.
    /// </summary>
    private  void UpdateIcons(params object[] args)
    {
        redPointState = false;
        if (Icons == null)
            return;
        for (int i = 0; i < Icons.Length; i++)
        {
            if (Icons[i].Module != null)
            {
                int status = Icons[i].Module.GetIconShowTips();
                // This uses Unity's object truth test, so a missing or destroyed sprite is
                // skipped.
                if (Icons[i].TipsPoint)
                {
                    Icons[i].TipsPoint.gameObject.SetActive(status > 0);
                }
                if (status >0)
                {
                    redPointState = true;
                }
            }
            else
            {
                if(Icons[i].TipsPoint)
                {
                    Icons[i].TipsPoint.gameObject.SetActive(false);
                }
            }          
        }
    }

    //游戏大厅界面相关的引导步骤
    void GuideDoSomething()
    {
       // Waits 0.5 seconds before telling the guide system that this view has loaded.
       DelayRun(0.5f, delegate(){
            GuideModel.inst.OnModulesLoadComplete(GuideEnum.MainCompentView);       //界面加载完成后 检测该界面是否有其他引导
        });
    }

    /// <summary>
    /// Only turns the tip on; it never turns it off, so hiding is left to SetBoxTipOnGuan(false) in
    /// OnBox and Start.
    /// </summary>
    void CheckRedPoint()
    {
        if (redPointState && m_allBoxEffect)
        {
            SetBoxTipOnGuan(true);
        }
    }

    /// <summary>
    /// false hides both the effect and the red point; true shows the effect, and shows the red
    /// point only while the box is in the mGuan state.
    /// </summary>
    void SetBoxTipOnGuan( bool flag)
    {
        if(!flag)
        {
            m_allBoxEffect.gameObject.SetActive(false);
            m_boxRedPoint.SetActive(false);
        }else
        {
            m_allBoxEffect.gameObject.SetActive(true);
            if (!MainCompentModel.inst.BoxState)
            {
                m_boxRedPoint.SetActive(true);
            }
            
        }
    }

    
    /// <summary>
    /// Stores the state under the type currently held in the model, with the same default key that
    /// BoxOpenStateBy reads.
    /// </summary>
    void SaveBoxState(bool b)
    {
        MainCompentModel.inst.SaveBoxOpenState(MainCompentModel.inst.BoxOpenType, b,"MainBoxState");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Icons = null;
    }
}
