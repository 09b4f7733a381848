/*
 * Shows the returning-player gift popup. Awake finds the widgets and starts seven texture loads,
 * and each load's callback increments CurrentCount. Start builds one reward icon per configured
 * award row and then reveals the panel. The OK button requests the gift from the server; on the
 * reply, SetBackInfo finishes guide stages for newly unlocked functions, and a CommonGetAwardView
 * lists the rewards. Closing that popup closes this view and refreshes the main UI. OnLoginClose
 * raises the render queue when the login or scene-loading view closes, depending on ShowArgs[0].
 */
using UnityEngine;
using System.Collections.Generic;

public class BackGiftView : BaseView
{
	private Transform mTransform;
    private FUIButton mOkBtn;
    private GameObject mRewardPanel;

    private UIGrid mRewardContainer;
    private Transform mRewardItemPrefabs;


	private FUITexture backGround;
	private FUITexture title;
	private FUITexture titleBg;
	private FUITexture contentBg;
	private FUITexture flower1;
	private FUITexture flower2;
	private FUITexture tips;


	private ItemTipsView mItemTipsView;
	private Transform m_content;

	private InspectorSetRenderQueue mRenderQueue; 
	private bool mIsCloseShowNotice = false;

	/// <summary>
	/// Matches the number of texture loads started in Awake. The seventh completed load brings
	/// CurrentCount to this value.
	/// </summary>
	private const int MaxCount = 7;
	private string[][] rewardList;

	private int m_currentCount = 0;

	/// <summary>
	/// Each load callback increments through this setter, and the setter calls Finish once the
	/// count reaches MaxCount.
	/// </summary>
	private int CurrentCount{
		set{
			m_currentCount = value;
			if (m_currentCount >= MaxCount) {
				Finish ();
			}
		}

		get{
			return m_currentCount;
		}
	}

	protected override void Awake ()
	{
        base.Awake();
        
		mTransform = this.transform;
		m_content=mTransform.Find("Content");
        mOkBtn = mTransform.Find("Content/OkBtn").GetComponent<FUIButton>();
        mRewardItemPrefabs = ViewInfo.DicGet("CommonItem");
        mRewardContainer = mTransform.Find("Content/RewardView/RewardGrid").GetComponent<UIGrid>();
        mRewardPanel = mTransform.Find("Content/RewardView").gameObject;
        mRenderQueue = GetComponent<InspectorSetRenderQueue>();

		backGround = Utils.FindObj<FUITexture> (m_content, "WindowBackground");
		// The count is incremented before the null check, so a load still counts toward MaxCount
		// even if the field is null when the callback runs.
		backGround.load ("Activity/active_noticeBg", new CallBack (delegate() {
			CurrentCount++;
			if(backGround != null)
				backGround.MakePixelPerfect();
		}));

		title = Utils.FindObj<FUITexture> (m_content, "WindowBackground/tittle");
		title.load ("Regression/backTitle", new CallBack (delegate() {
			CurrentCount++;
			if(title != null)
				title.MakePixelPerfect();
		}));

		titleBg = Utils.FindObj<FUITexture> (m_content, "WindowBackground/tittle/bg");
		titleBg.load ("VIPGiftGuide/tiitleBack", new CallBack (delegate() {
			CurrentCount++;
			if(titleBg != null)
				titleBg.MakePixelPerfect();
		}));

		contentBg = Utils.FindObj<FUITexture> (m_content, "WindowBackground/bg");
		contentBg.load ("Activity/active_notice_descBg", new CallBack (delegate() {
			CurrentCount++;
			if(contentBg != null)
				contentBg.MakePixelPerfect();
		}));

		flower1 = Utils.FindObj<FUITexture> (m_content, "WindowBackground/huawen1");
		flower1.load ("Regression/caidai", new CallBack (delegate() {
			CurrentCount++;
			if(flower1 != null)
				flower1.MakePixelPerfect();
		}));

		flower2 = Utils.FindObj<FUITexture> (m_content, "WindowBackground/huawen2");
		flower2.load ("Regression/caidai", new CallBack (delegate() {
			CurrentCount++;
			if(flower2 != null)
				flower2.MakePixelPerfect();
		}));

		tips = Utils.FindObj<FUITexture> (m_content, "WindowBackground/tips2");
		tips.load ("Regression/backGiftInfo", new CallBack (delegate() {
			CurrentCount++;
			if(tips != null)
				tips.MakePixelPerfect();
		}));

        // Listens for every view-close event. OnLoginClose keeps only the login and scene-loading
        // views.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewClose, OnLoginClose);
	}

	protected override void Start ()
	{
		base.Start();
		mOkBtn.OnClickCallback = OnOkClicked;
		
		// Award rows come from the regression gift config for the current stage. Each row is read
		// as [0] type, [1] id and [2] amount, both here and in SetBackInfo.
		RegressionConfig regressionConfig=GameConfig.get<RegressionConfig>(RegressionModel.inst.CurLevelStageId);
		RegressionItemConfig regressionItemConfig=GameConfig.get<RegressionItemConfig>(regressionConfig.RegressionGiftId);
		rewardList=regressionItemConfig.Awards;
		foreach(string[] rewardItem in rewardList){
			CommonItem commonItem=GetWidgets<CommonItem>(mRewardItemPrefabs, mRewardContainer.transform);
			ItemRewardEffectConfig itemRewardEffectConfig=GameConfig.get<ItemRewardEffectConfig>(rewardItem[1]);
			// Names each icon "id/type", so row {"1","1001","5"} becomes "1001/1".
			commonItem.transform.name=rewardItem[1]+"/"+rewardItem[0];
			// Icons load asynchronously, so the grid is repositioned as each one finishes. The
			// mRewardContainer check makes late callbacks skip once OnDestroy has nulled it.
			ItemUtils.LoadAwardItem(commonItem,rewardItem,new GeneralCommonInfo{C_IsClick=true,C_Scroll=true,C_ShowEffect=true,C_EffectPath=itemRewardEffectConfig!=null?itemRewardEffectConfig.effectPath:""},
				new CallBack<UnityEngine.GameObject,CommonInfo>(
					delegate(UnityEngine.GameObject go,CommonInfo info){
				if (mRewardContainer)
					mRewardContainer.Reposition();
			}));	
		}
		// With an AsyncCombiner, the panel becomes visible only after its pending loads complete;
		// without one, it is revealed immediately.
		if(AsyncCombiner!=null){
			AsyncCombiner.AddCompletionCall(new CallBack(delegate() {
				UIPanel uiPanel=this.gameObject.GetComponent<UIPanel>();
				uiPanel.AlphaVisible=true;
			}));
		}else{
			UIPanel uiPanel=this.gameObject.GetComponent<UIPanel>();
			uiPanel.AlphaVisible=true;
		}
		mRewardContainer.Reposition();
	}

	protected override void OnShow ()
	{
		base.OnShow();
		if(ShowArgs!=null){
			// A first show argument of 1 sets mIsCloseShowNotice. OnLoginClose reads the same
			// argument.
			if(ShowArgs.Length>0&&ShowArgs[0].ToString().ToInt()==1){
				mIsCloseShowNotice=true;
			}
		}
    }

	private void OnOkClicked(GameObject go)
	{
		// Set before the request is sent. SetBackInfo sets it back to false when the exp award
		// opens no new function.
		RegressionModel.inst.ShowNewFunOpenView = true;
		GameNetBase.getNet<RegressionNet>().GetBackGift(                 
			(ErlArray array) =>
			{
             	SetBackInfo();
             	CommonGetAwardView commonGetAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAward"), transform);
				// Closing the award popup closes this view and records the gift as taken. It then
				// refreshes new-function markers on the main UI, but only if that view is active.
				commonGetAwardView.ShowAwards(rewardList , ()=>{Close(); RegressionModel.inst.GetBackGift = true;
					MainUIView _mainUIView = MainUIView.getView<MainUIView>();
					if(_mainUIView != null && _mainUIView.gameObject.activeInHierarchy)
						MainUIView.getView<MainUIView>().OnRefreshNewFunc();});
        	}
		);


	}
	
	//更新数据
	private void SetBackInfo()
	{
		// Only the first exp row is examined, since the loop breaks after it. Its amount is added
		// to current exp to predict the new level. For example, going from level 10 to 12 collects
		// every function opening between those levels and finishes each of their required guide
		// stages.
		int len = rewardList.Length;
		bool isLevelup = false;
		for(int i = 0; i < len; i++)
		{
			//更新经验值
			Def.GoodsResType type = (Def.GoodsResType)StringKit.toInt(rewardList[i][0]);
			if(type == Def.GoodsResType.exp)
			{
				long nowExp = UserInfoModel.inst.Exp;
				nowExp += StringKit.toInt(rewardList[i][2]);
                int currentLv = UserInfoModel.inst.Lv;
                int newLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), nowExp);
                //设置功能开启
                if (newLv > currentLv)
                {
                    List<FunOpenConfig> c = FunOpenManager.GetInstance().GetAllNewOpenFunConfig(currentLv, newLv);
                    bool hasConfig = c.Count > 0;
                    if (hasConfig)
                    {
                        isLevelup = true;
                        int fConfigCount = c.Count;
						string FunOpenID="";
						List<string> FunOpenIDList=new List<string>();
                        for (int j = 0; j < fConfigCount; j++)
                        {
                            FunOpenConfig config = c[j];
                            if (config.needFinishGuideID != null && config.needFinishGuideID.Length > 0)
                            {
                                for (int k = 0; k < config.needFinishGuideID.Length; k++)
                                {   
									// FunOpenIDList makes sure a guide id shared by several
									// functions is finished only once. FunOpenID accumulates the
									// same ids as a comma-joined string.
									if(!FunOpenIDList.Contains(config.needFinishGuideID[k])){
										if(ClassStaticEx.IsNullOrEmpty(FunOpenID)){
											FunOpenID+=config.needFinishGuideID[k];
										}else{
											FunOpenID+=","+config.needFinishGuideID[k];
										}
										FunOpenIDList.Add(config.needFinishGuideID[k]);
										GuideModel.inst.FinishGuideStage(config.needFinishGuideID[k]);
									}
                                }
                            }
                        }
                    }
                
                }
                break;
            }
        }

        // isLevelup is true only if the predicted level is higher and at least one function opens.
        // Otherwise, guide stages are finished for every function open between level 0 and the
        // offline level, and ShowNewFunOpenView is reset.
        if (!isLevelup)
        {
            List<FunOpenConfig> c = FunOpenManager.GetInstance().GetAllNewOpenFunConfig(0, RegressionModel.inst.OffineLevel);

			int fConfigCount = c.Count;
			string FunOpenID="";
			List<string> FunOpenIDList=new List<string>();
            for (int j = 0; j < fConfigCount; j++)
            {
                FunOpenConfig config = c[j];
                if (config.needFinishGuideID != null && config.needFinishGuideID.Length > 0)
                {
                    for (int k = 0; k < config.needFinishGuideID.Length; k++)
                    {   
						if(!FunOpenIDList.Contains(config.needFinishGuideID[k])){
							if(ClassStaticEx.IsNullOrEmpty(FunOpenID)){
								FunOpenID+=config.needFinishGuideID[k];
							}else{
								FunOpenID+=","+config.needFinishGuideID[k];
							}
							FunOpenIDList.Add(config.needFinishGuideID[k]);
							GuideModel.inst.FinishGuideStage(config.needFinishGuideID[k]);
						}
                    }
                }
            }
            RegressionModel.inst.ShowNewFunOpenView = false;
        }
    }

	private void OnLoginClose(params object[] args)
	{
		if (args == null || args.Length < 1)
			return;
		
		// args[0] is the view that just closed; its clone name identifies it.
		BaseView view = args[0] as BaseView;
		if (view != null && view.name == "LoginView(Clone)")
		{
			// Acts only when this view was shown with argument 1. After the login view closes, it
			// sets IsAll to 1 and an offset of 500, then reapplies the queue.
			if (mRenderQueue != null && ShowArgs != null && ShowArgs.Length > 0 && ShowArgs[0].ToString().ToInt() == 1)
			{
				mRenderQueue.IsAll = 1;
				mRenderQueue.Offset = 500;
				mRenderQueue.UpdateQueue();
			}
		}
		else if (view != null && view.name == "SceneLoadingView(Clone)")
		{
			// Same adjustment for argument 2 after scene loading, with an offset of 100.
			if (mRenderQueue != null && ShowArgs != null && ShowArgs.Length > 0 && ShowArgs[0].ToString().ToInt() == 2)
			{
				mRenderQueue.IsAll = 1;
				mRenderQueue.Offset = 100;
				mRenderQueue.UpdateQueue();
			}
		}
	}

	/// <summary>
	/// Drops references before base cleanup. The nulled reward container also makes pending
	/// reposition callbacks skip.
	/// </summary>
	protected override void OnDestroy ()
	{
		mRewardItemPrefabs = null;
		mRewardContainer = null;
		rewardList = null;
        mTransform = null;
		base.OnDestroy();
	}
}
