/*
 * Drives the main trial screen: it lists chapter buttons found under a parent node, shows
 * remaining attempts, and opens the difficulty chooser, hero selection and the buy-attempts panel.
 * Awake caches nodes and keeps the panel transparent. Start reveals it once any async loading
 * finishes, wires the buttons, and gives every chapter missing from the model's record a default
 * difficulty of 1. Each time the screen is shown, it fetches challenge info from the server and,
 * in the reply, refreshes the counter and reopens widgets as the model's flags request. Starting a
 * fight dispatches a global event whose callback launches scene loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothTrialView : BaseView
{
	/// <summary>
	/// Chapter IDs are the names of the child objects under the chapter parent, in hierarchy order.
	/// </summary>
	public List<string> chapterID = new  List<string>();
	
    private Transform m_Transform;

    private List<Transform> btnsChapter = new List<Transform>();

    private ChooseRoleWigets chooseRole;

    // 返回
    private FUIButton m_mainReturnButton;
	//帮助
	private FUIButton questionButton;
    // 剩余试炼次数
    private FUILabel m_remainTrialtCount;
    //添加试炼次数按钮
    private FUIButton m_addTrialtCountButton;
    //关卡父节点
    private Transform chapterParent;
    //购买次数面板
    public GameObject m_BuyCountTipPanel;
    public CTBuyCountTipPanelView m_CTBuyCountTipPanelView;
	
	public ClothTrialDiffcultChoose		m_ClothTrialDiffcultChoose;

 

    protected override void Awake()
    {
        base.Awake();
        m_Transform = this.transform;
        this.m_mainReturnButton = this.m_Transform.Find("Content/Main/mainReturnButton").GetComponent<FUIButton>();
        this.m_remainTrialtCount = this.m_Transform.Find("Content/Main/remainTrialtCount").GetComponent<FUILabel>();
        this.m_addTrialtCountButton = this.m_Transform.Find("Content/Main/remainTrialtCount/addTrialtCountButton").GetComponent<FUIButton>();
        questionButton = m_Transform.Find("Content/Main/questionButton").GetComponent<FUIButton>();
        chapterParent = m_Transform.Find("Content/Main/ChapterParent");
        this.m_BuyCountTipPanel = this.m_Transform.Find("Content/buyCountTipPanel").gameObject;
        this.m_BuyCountTipPanel.SetActive(false);
  
		
        // Finish is called later, inside Show's server callback.
        SetManuallyFinish();
        var panel = this.gameObject.GetComponent<UIPanel>();
        // The panel stays transparent until Start makes it visible, either immediately or after
        // the async combiner completes.
        panel.AlphaVisible = false;
    }

    protected override void Start()
    {

        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(delegate ()
            {
                var panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            var panel = this.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

       base.Start();
        // ChooseRole sets this to ClothTrialShow just before a fight scene loads; it is cleared
        // here when the screen starts.
        MainUIController.onShowedDispatchEvent = eEventName.NULL;
        this.m_mainReturnButton.OnClickCallback = OnCleseClick;

        // Chapter buttons are collected once; each click handler reads the clicked object's own
        // name as the chapter ID.
        foreach (Transform tran in chapterParent)
        {
            btnsChapter.Add(tran);
        }

        for (int i = 0; i < btnsChapter.Count; i++)
        {
            chapterID.Add(btnsChapter[i].name);
            //赋值回调
            btnsChapter[i].GetComponent<FUIButton>().OnClickCallback = this.onDiffcultChoose;
        }

        for (int i = 0; i < chapterID.Count; i++)
        {

            // Only chapters missing from the record get the default difficulty 1, so values
            // already stored in the shared model are kept.
            if (!ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic.ContainsKey(chapterID[i]))
            {
                ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic.Add(chapterID[i], 1);
            }
        }


        this.m_addTrialtCountButton.OnClickCallback = (GameObject _go) =>
        {
            GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelShow);
        };

        questionButton.OnClickCallback = (GameObject go) =>
        {
            GetWidgets<ClothTrialQuestionView>(ViewInfo.TransfDic["question"], this.transform);
        };
        
        // The component is added at runtime to the panel that Awake deactivated, so its Awake and
        // OnEnable run only when the panel object is activated.
        m_CTBuyCountTipPanelView = this.m_BuyCountTipPanel.AddComponent<CTBuyCountTipPanelView>();
    }
    
    void OnCleseClick(GameObject arg0)
    {
        //返回上一界面
        var tmpEvent = new SyncUiEvent();
        CloseAndDispatchFullView(tmpEvent);
        tmpEvent.TryFinish();
    }

    protected override void OnShow()
    {
        base.OnShow();
        GlobalEvent.dispatch(eEventName.MainUIClose);
        Show();
        GuideDoSomething();
    }
    void Show()
    {
        GameNetBase.getNet<ClothTrialNet>().OnGetChallengeInfo(()=>
        {
            OnRefreshTittle();
            // Either flag reopens the difficulty chooser. showChoosePanel also opens hero
            // selection, and ChooseRole clears that flag so it takes effect once.
            if (ClothTrialModel.s_instance.showDiffcultPanel)
            {
                
                m_ClothTrialDiffcultChoose	= GetWidgets<ClothTrialDiffcultChoose>(ViewInfo.TransfDic["ClothTrialDiffcultView"], m_Transform);
            }
            if (ClothTrialModel.s_instance.showChoosePanel)
            {
                m_ClothTrialDiffcultChoose	= GetWidgets<ClothTrialDiffcultChoose>(ViewInfo.TransfDic["ClothTrialDiffcultView"], m_Transform);
                ChooseRole();
            }
            // Finish is reached only inside the server reply, after challenge info has arrived.
            Finish();
        });
    }

    // 新手引导
    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ClothTrialView);
    }


    /// <summary>
    /// 点击某一关卡 弹出难度选择面板
    /// </summary>
    /// <param name="go"></param>
    void onDiffcultChoose(GameObject go) {
        // Stores the clicked object's name as the current chapter ID, then opens the difficulty
        // chooser.
        ClothTrialModel.s_instance.m_currentChapterID = go.name;
        m_ClothTrialDiffcultChoose = GetWidgets<ClothTrialDiffcultChoose>(ViewInfo.TransfDic["ClothTrialDiffcultView"], m_Transform);
    }

    /// <summary>
    /// 外部调用刷新关卡选择等级
    /// </summary>
    public void ChooseChapter()
    {
        // Consumes a pending chapter request, and only for an ID present in the trial config. That
        // ID becomes current, the pending value is cleared so it applies once, and the chooser
        // opens. Otherwise nothing changes.
        if (ClothTrialModel.s_instance.m_CurChooseChapterID!=null&&GameConfig.contains<ClothTrialConfig>(ClothTrialModel.s_instance.m_CurChooseChapterID))
		 {
		     ClothTrialModel.s_instance.m_currentChapterID = ClothTrialModel.s_instance.m_CurChooseChapterID;
             ClothTrialModel.s_instance.m_CurChooseChapterID = null;
            
			 m_ClothTrialDiffcultChoose = GetWidgets<ClothTrialDiffcultChoose>(ViewInfo.TransfDic["ClothTrialDiffcultView"], m_Transform);
		 }
    }

    // 选择英雄
    public void ChooseRole()
    {
        // Cleared first so a later Show does not open hero selection again.
        ClothTrialModel.s_instance.showChoosePanel = false;
        chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRole"], transform);
        // The setup callback receives the hero selection root and binds its back and attack
        // buttons.
        chooseRole.InitData(Def.SrcType.CLOTHTRIAL, delegate(Transform trans)
        {
            FUIButton backBtn = trans.Find("Content/back").GetComponent<FUIButton>();
            FUIButton attackBtn = trans.Find("Content/attack").GetComponent<FUIButton>();

            backBtn.OnClickCallback = (GameObject go) =>
            {
                chooseRole.CloseWiget(true);
            };


            attackBtn.OnClickCallback = (GameObject arg0) =>
            {
                // With no remaining attempts, a tip is shown and the attack stops. With no heroes
                // chosen, a different tip is shown. Otherwise the chosen Sids are joined and sent
                // in the fight event with the chapter, difficulty and guard roles.
                if (ClothTrialModel.s_instance.m_remainTrialCount <= 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_funOpenTips4"), Vector3.zero);
                    return;
                }
                if (chooseRole.GetChooseRole().Count > 0)
                {
                    var sb = new System.Text.StringBuilder();
                    List<RoleData> list = new List<RoleData>();
                    foreach (var item in chooseRole.GetChooseRole())
                    {
                        list.Add(item.Value);
                        sb.Append(item.Value.Sid).Append(",");
                    }

                    // Count is above zero here, so there is a trailing comma to trim; for example,
                    // Sids 12 and 7 give "12,7," and then "12,7".
                    string roleStr = sb.ToString().Substring(0, sb.Length - 1);

                    // Receives the fight's server data. It marks ClothTrialShow as the main UI's
                    // show event and hides the title, level and main UI once loading runs. It then
                    // loads the level whose config key is the current chapter ID and disables both
                    // buttons so the widget takes no further input.
                    CallBack<object> fun = delegate(object erlList)
	                {
		                MainUIController.onShowedDispatchEvent = eEventName.ClothTrialShow;


		                // 隐藏特殊UI
		                SceneLoadingModel.inst.OnSetLoadingCallBack(delegate()
		                {
			                GlobalEvent.dispatch(eEventName.UserTitleClose);
			                GlobalEvent.dispatch(eEventName.LevelClose);
			                GlobalEvent.dispatch(eEventName.MainUIClose);
		                });


		                SceneLoadingController.dispatch(eEventName.SceneLoading,
			                GameConfig.get<LevelConfig>(ClothTrialModel.s_instance.m_currentChapterID),
			                (ErlArray) erlList);

		                backBtn.isEnabled = false;
		                attackBtn.isEnabled = false;
	                };
                    GlobalEvent.dispatch(eEventName.ClothTrialFight, Utils.StrToInt(ClothTrialModel.s_instance.m_currentChapterID), ClothTrialModel.s_instance.m_currentDifficultLevel, roleStr, chooseRole.GetGuardFighterRolesStr(), fun);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHero"));
                }
            };
        }
        ,Def.eSceneType.PVE);
    }

    //剩余试炼次数
    public void OnRefreshTittle()
    {
        // The counter reads remaining over total, e.g. "2/5".
        this.m_remainTrialtCount.setText(ClothTrialModel.s_instance.m_remainTrialCount + "/" + ClothTrialModel.s_instance.m_allTrialCount);
    }
}
