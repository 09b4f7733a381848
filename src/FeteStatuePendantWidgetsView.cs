/*
 * Drives one statue pendant panel: it shows the pendant at its next quality, the current and next
 * property bonus, and either a cost row or a requirement hint, with one action button. Awake
 * caches every UI node. OnRefresh must run before any button is pressed, because it sets
 * mStatueData, mData, mNextCfg, mStatueType and mBuyType. CheckAccStage then picks the button
 * label and click handler from the state that FeteGodModel reports. A buy or upgrade goes through
 * SendNetMessage, and its success callback deducts currency, opens the buy-success or upgrade
 * panel based on mBuyType, raises the pendant's quality, broadcasts refresh events and schedules a
 * fight-power update that OnDestroy flushes.
 */
using System;
using UnityEngine;

public class FeteStatuePendantWidgetsView : BaseViewWidgets
{
	#region 成员
	//公共成员
	private Transform mTrans;
	private FUIButton mCloseBtn;
	
	//前半部分
	private FUIButton mBtn;
	private FUILabel mBtnLabel;
	private GameObject mConsumeContent;
	private UISprite mConsumeIcon;
	private FUILabel mConsumeNum;
	private UISprite mItemStage;
	private UISprite mItemBg;
	private UISprite mItemFrame;
	private FUILabel mItemName;
	private FUITexture mItemIcon;
	private FUILabel mCurrentProp;
	private FUILabel mNextProp;
	private FUILabel mBuyHint;
	
	//升级信息
	private GameObject upgradePanel;
	private FUIButton upgradeSure;
	private FUILabel upgradeCurrentProp;
	private FUILabel upgradeNextProp;
	private UISprite upgradeCurrentStage;
	private UISprite upgradeNextStage;
	private UISprite upgradeCurrentBg;
	private UISprite upgradeNextBg;
	private UISprite upgradeCurrentFrame;
	private UISprite upgradeNextFrame;
	private FUILabel upgradeCurrentName;
	private FUILabel upgradeNextName;
	private FUITexture upgradeCurrentIcon;
	private FUITexture upgradeNextIcon;

	//购买成功信息
	private GameObject buySucPanel;
	private UISprite buySucStage;
	private UISprite buySucBg;
	private UISprite buySucFrame;
	private FUITexture buySucIcon;
	private FUILabel buySucName;
	private FUILabel buySucProp;
	private FUIButton buySucSureBtn;

	//购买类型
	private int mBuyType = 0;

	/// <summary>
	/// Statue whose pendant is shown; OnRefresh replaces it and click handlers read it for temple,
	/// statue and role ids.
	/// </summary>
	private FeteStatueData mStatueData;
	/// <summary>
	/// Pendant being shown, looked up from mStatueData by id in OnRefresh; OnBuyPendantSucess
	/// changes its Quality and IsActive in place.
	/// </summary>
	private FeteStatuePendantData mData;
	/// <summary>
	/// Quality config the next purchase or upgrade leads to; at max quality it is the pendant's
	/// current config, so the item display and cost still have data.
	/// </summary>
	private FeteStatuePendantQualityConfig mNextCfg;
	#endregion

	#region 初始化
	//初始化不能放在Start中，因为逻辑在BaseViewWidgets OnRefresh(_uiEvent) 判断时先执行，数据来不及初始化
	protected override void Awake()
	{
		//按标准流程执行
		base.Awake();
		// Every lookup below uses this transform; the Find(...).gameObject and GetComponent chains
		// throw if a node path is missing from the prefab.
		mTrans = this.transform;

		string prefix = "Content/";

		//公共成员
		mCloseBtn = Utils.FindObj<FUIButton>(mTrans,prefix + "CloseBtn");

		//前半部分
		mBtn = Utils.FindObj<FUIButton>(mTrans,prefix + "Btn");
		mBtnLabel = Utils.FindObj<FUILabel>(mTrans,prefix + "Btn/Label");
		// The Consume node's GameObject is toggled as a whole, and ByAlignCenter lays out its
		// children.
		mConsumeContent = Utils.FindObj<Transform>(mTrans,prefix + "Consume").gameObject;
		mConsumeIcon = Utils.FindObj<UISprite>(mTrans,prefix + "Consume/Icon");
		mConsumeNum = Utils.FindObj<FUILabel>(mTrans,prefix + "Consume/Num");
		mBuyHint = Utils.FindObj<FUILabel>(mTrans,prefix + "BuyHint");
		
		mItemStage = Utils.FindObj<UISprite>(mTrans,prefix + "Item/Stage");
		mItemBg = Utils.FindObj<UISprite>(mTrans,prefix + "Item/Bg");
		mItemFrame = Utils.FindObj<UISprite>(mTrans,prefix + "Item/Frame");
		mItemName = Utils.FindObj<FUILabel>(mTrans,prefix + "Item/Name");
		mItemIcon = Utils.FindObj<FUITexture>(mTrans,prefix + "Item/Icon");

		mCurrentProp = Utils.FindObj<FUILabel>(mTrans,prefix + "PropInfo/CurrentInfo/Prop");
		mNextProp = Utils.FindObj<FUILabel>(mTrans,prefix + "PropInfo/NextInfo/Prop");

		//升级成功面板
		upgradePanel = mTrans.Find("Content/upgradePanel").gameObject;
		upgradeSure = mTrans.Find("Content/upgradePanel/sureBtn").GetComponent<FUIButton>();
		// The confirm buttons of both result panels only hide their panel, so they are wired once
		// here rather than per refresh.
		upgradeSure.OnClickCallback = ClickUpgradeSure;
		upgradeCurrentProp = mTrans.Find("Content/upgradePanel/Left/attribute/ScrillView/desc").GetComponent<FUILabel>();
		upgradeNextProp = mTrans.Find("Content/upgradePanel/Right/attribute/ScrillView/desc").GetComponent<FUILabel>();
		upgradeCurrentStage = mTrans.Find("Content/upgradePanel/Left/Item/Stage").GetComponent<UISprite>();
		upgradeNextStage = mTrans.Find("Content/upgradePanel/Right/Item/Stage").GetComponent<UISprite>();
		upgradeCurrentBg = mTrans.Find("Content/upgradePanel/Left/Item/Bg").GetComponent<UISprite>();
		upgradeNextBg = mTrans.Find("Content/upgradePanel/Right/Item/Bg").GetComponent<UISprite>();
		upgradeCurrentFrame = mTrans.Find("Content/upgradePanel/Left/Item/Frame").GetComponent<UISprite>();
		upgradeNextFrame = mTrans.Find("Content/upgradePanel/Right/Item/Frame").GetComponent<UISprite>();
		upgradeCurrentName = mTrans.Find("Content/upgradePanel/Left/Item/Name").GetComponent<FUILabel>();
		upgradeNextName = mTrans.Find("Content/upgradePanel/Right/Item/Name").GetComponent<FUILabel>();
		upgradeCurrentIcon = mTrans.Find("Content/upgradePanel/Left/Item/Icon").GetComponent<FUITexture>();
		upgradeNextIcon = mTrans.Find("Content/upgradePanel/Right/Item/Icon").GetComponent<FUITexture>();

		//购买成功面板
		buySucPanel = mTrans.Find("Content/buySuccessPanel").gameObject;
		buySucStage = mTrans.Find("Content/buySuccessPanel/Left/Item/Stage").GetComponent<UISprite>();
		buySucBg = mTrans.Find("Content/buySuccessPanel/Left/Item/Bg").GetComponent<UISprite>();
		buySucFrame = mTrans.Find("Content/buySuccessPanel/Left/Item/Frame").GetComponent<UISprite>();
		buySucIcon = mTrans.Find("Content/buySuccessPanel/Left/Item/Icon").GetComponent<FUITexture>();
		buySucName = mTrans.Find("Content/buySuccessPanel/Left/Item/Name").GetComponent<FUILabel>();
		buySucProp = mTrans.Find("Content/buySuccessPanel/Left/attribute/ScrillView/desc").GetComponent<FUILabel>();
		buySucSureBtn = mTrans.Find("Content/buySuccessPanel/sureBtn").GetComponent<FUIButton>();
		buySucSureBtn.OnClickCallback = CloseBuySucPanel;
	}

	//点击升级确定
	private void ClickUpgradeSure(GameObject obj){
		// Only hides the overlay; the main panel was already refreshed by the purchase flow.
		upgradePanel.SetActive(false);
	}

	public void initUpgradePanel(FeteStatueData feteStatueData,string pendantId){

		FeteStatuePendantData statueData = feteStatueData.GetPendantData(pendantId);
		// An inactive pendant (quality 0 or below) has no current bonus to compare, so the panel
		// keeps whatever it showed before.
		if (statueData.Quality <= 0) {
			return;
		}
		//当前属性赋值
		FeteStatuePendantQualityConfig curConfig = statueData.BasePendantQualityData;
		//下一属性赋值
		FeteStatuePendantQualityConfig nextConfig;
		int nextQuality = statueData.Quality + 1;
		// Same rule as GetNextQualityConfig: past the last entry of qualityArr the current config
		// stands in for the next, so both sides show the same item.
		if (nextQuality > statueData.BasePendantData.qualityArr.Length) {
			nextConfig = statueData.BasePendantQualityData;
		} else {
			// The lookup key is the pendant Sid followed by the next quality number, for example
			// Sid "p" and quality 3 give "p3".
			nextConfig = statueData.GetQualityBaseData(statueData.Sid + nextQuality);
		}


		ItemSpriteInfo itemInfo;

		//处理下一属性
		itemInfo = GameUtils.GetItemStage(nextConfig.quality);
		upgradeNextBg.spriteName = itemInfo.bg;
		upgradeNextFrame.spriteName = itemInfo.frame;
		upgradeNextStage.spriteName = itemInfo.stage;
		upgradeNextName.text = statueData.BasePendantData.name;
		
		upgradeNextIcon.load(nextConfig.icon, null, true);
		SetFUILabelPropByStage(nextConfig.quality, upgradeNextName);
		upgradeNextIcon.load(nextConfig.icon, null, true);
		//处理当前属性
		itemInfo = GameUtils.GetItemStage(curConfig.quality);
		upgradeCurrentBg.spriteName = itemInfo.bg;
		upgradeCurrentFrame.spriteName = itemInfo.frame;
		upgradeCurrentStage.spriteName = itemInfo.stage;
		upgradeCurrentName.text = statueData.BasePendantData.name;
		SetFUILabelPropByStage(curConfig.quality, upgradeCurrentName);
		upgradeCurrentIcon.load(curConfig.icon, null, true);

		//属性描述
		string curKey = statueData.BasePendantQualityData.percentProp[0][0];//统一用数组第一个默认做显示。初始化时不会出错，因为出错会即刻修改为可识别字符
		string curProp = statueData.BasePendantQualityData.percentProp[0][1];
		
		curKey = FeteGodModel.inst.OnPropNameModify(curKey);
		
		// The bracketed hex codes are inline label colour tags, each closed by [-]; the line reads
		// as temple label, property name, then a green +value.
		upgradeCurrentProp.text = "[F7EFD8]" + Lang.get("FeteGod_Temple") + Lang.get(curKey) + "[-]" + "[67F04E]+" + curProp + "[-]";

		string nextKey = nextConfig.percentProp[0][0];//统一用数组第一个默认做显示。初始化时不会出错，因为出错会即刻修改为可识别字符
		string nextProp = nextConfig.percentProp[0][1];
		
		nextKey = FeteGodModel.inst.OnPropNameModify(nextKey);

		upgradeNextProp.text = "[F7EFD8]" + Lang.get("FeteGod_Temple") + Lang.get(nextKey) + "[-]" + "[67F04E]+" + nextProp + "[-]";
	}

	void OpenUpgradePanel () {
		// Called from OnBuyPendantSucess before mData.Quality is incremented there.
		initUpgradePanel (mStatueData, mData.Sid);
		upgradePanel.SetActive(true);
	}

	//初始化购买成功面板
	private void InitBuySucPanel(){
		ItemSpriteInfo itemInfo;
		
		//处理下一属性
		itemInfo = GameUtils.GetItemStage(mNextCfg.quality);
		buySucBg.spriteName = itemInfo.bg;
		buySucFrame.spriteName = itemInfo.frame;
		buySucStage.spriteName = itemInfo.stage;
		buySucName.text = mData.BasePendantData.name;
		SetFUILabelPropByStage(mNextCfg.quality, buySucName);
		buySucIcon.load(mNextCfg.icon, null, true);
		
		//属性描述
		string key = mNextCfg.percentProp[0][0];//统一用数组第一个默认做显示。初始化时不会出错，因为出错会即刻修改为可识别字符
		string prop = mNextCfg.percentProp[0][1];

		key = FeteGodModel.inst.OnPropNameModify(key);

		buySucProp.text = "[F7EFD8]" + Lang.get("FeteGod_Temple") + Lang.get(key) + "[-]" + "[67F04E]+" + prop + "[-]";
	}

	void OpenBuySucPanel () {
		// Must fill the panel before activating it so the old item does not flash.
		InitBuySucPanel ();
		buySucPanel.SetActive(true);
	}

	//关闭购买成功面板
	private void CloseBuySucPanel(GameObject obj){
		// Hiding is all that is needed; the data refresh already happened in OnBuyPendantSucess.
		buySucPanel.SetActive(false);
	}

	//初始化不能放在Start中，因为逻辑在BaseViewWidgets OnRefresh(_uiEvent) 判断时先执行，数据来不及初始化
	protected override void Start()
	{
		//按标准流程执行
		base.Start();
		
		//注册按钮事件
		mCloseBtn.OnClickCallback = OnCloseClick;
	}

	public void onReconnect(params object[] args) {
		// The two requests are nested, so pendant data is requested only after the resource info
		// returns and the refresh events fire only after both.
		UserInfoNet net = GameNetBase.getNet<UserInfoNet>();
		net.GetUserResourceInfo(delegate() {
			FeteGodNet net1 = GameNetBase.getNet<FeteGodNet>();
			net1.RequestFeteGodInfo(delegate() {
				//1.刷新雕像挂饰页
				GlobalEvent.dispatch(eEventName.FeteStatuePendantWidgetsRefresh, mStatueData, mData.Sid);
				//2.刷新主页属性信息
				//这里注意mData需要新使用的，引用已经改变
				FeteTempleData feteTempData = FeteGodModel.inst.GetTempleData(mStatueData.TempleSid);
				//3.刷新神座
				GlobalEvent.dispatch(eEventName.FeteGodViewRefresh);
				//4.刷新神殿是否开启
				GlobalEvent.dispatch(eEventName.FeteTempleWidgetsRefresh,feteTempData);
			});
		});
	}
	
	/// <summary>
	/// 更新显示
	/// </summary>
	public void OnRefresh(FeteStatueData feteStatueData, string pendantId, bool isRefresh = false)
	{
		// Both fields are overwritten on every refresh; handlers bound earlier read the new values
		// when clicked.
		mStatueData = feteStatueData;
		mData = mStatueData.GetPartAccWidthID(pendantId);

		// mNextCfg must be set before the item display, CheckAccStage and ShowNowAndNextAttribute,
		// which all read it.
		GetNextQualityConfig();
		
		ItemSpriteInfo itemInfo = GameUtils.GetItemStage(mNextCfg.quality);
		mItemBg.spriteName = itemInfo.bg;
		mItemFrame.spriteName = itemInfo.frame;
		mItemStage.spriteName = itemInfo.stage;
		mItemName.text = mData.BasePendantData.name;
		
		mItemIcon.load(mNextCfg.icon, null, true);

		// Sets the button and cost or hint row first; ShowNowAndNextAttribute then sets mBuyType
		// and may switch the button to disabled at max quality.
		CheckAccStage();//检查按钮后面显示
		ShowNowAndNextAttribute();//属性描述显示
	}

	void OnBuyPendantSucess() {
		// consume holds the resource type at index 0 and the amount at index 2; only money and rmb
		// are deducted locally, and other types leave local balances untouched.
		switch ((Def.GoodsResType)mNextCfg.consume[0]) {
		case Def.GoodsResType.item:
			break;
		case Def.GoodsResType.coinArena:
			break;
		case Def.GoodsResType.exp:
			break;
		case Def.GoodsResType.money:
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mNextCfg.consume[2]);
			break;
		case Def.GoodsResType.rmb:
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mNextCfg.consume[2]);
			break;
		}

		//在这里弹出激活或升级成功
		if (mBuyType == 1) {
			OpenUpgradePanel ();
		} else if (mBuyType == 0) {
			OpenBuySucPanel ();
		}

		// Raised after the panels open, so they still see the quality from before the purchase.
		mData.Quality++;
		if (!mData.IsActive) {
			mData.IsActive = true;
		}
		//这里注意mData需要新使用的，引用已经改变
		FeteGodModel.inst.UpdatePropInfo();
		//1.刷新雕像挂饰页
		GlobalEvent.dispatch(eEventName.FeteStatuePendantWidgetsRefresh, mStatueData, mData.Sid);
		//2.刷新主页属性信息
		//这里注意mData需要新使用的，引用已经改变
		FeteGodModel.inst.FeteTempData = FeteGodModel.inst.GetTempleData(mStatueData.TempleSid);
		//3.刷新神座
		GlobalEvent.dispatch(eEventName.FeteGodViewRefresh);
		//4.刷新神殿是否开启
		GlobalEvent.dispatch(eEventName.FeteTempleWidgetsRefresh,FeteGodModel.inst.FeteTempData);
		//5.刷新右上角属性页
		BaseViewWidgets widget = BaseView.getView<FeteGodView>().GetShowedWidgets("StatueAttributeWidget", false);
		// The attribute widget is updated only when it is currently shown in FeteGodView.
		if (widget != null) {
			(widget as StatueAttributeWidget).UpdateAcc(mData.Sid);
		}
		//6.刷新战斗力
		SetTimeout.add(0.5f, UpDateRolesFight);
		// Re-evaluates the button for the raised quality, for example switching to the max state
		// after the last upgrade.
		CheckAccStage();
	}

	private void UpDateRolesFight() {
		// Uses the temple data stored in FeteGodModel by OnBuyPendantSucess.
		FeteGodModel.inst.UpdateRolesFight(FeteGodModel.inst.FeteTempData);
	}

	/// <summary>
	/// 获得下一颜色品质配置
	/// </summary>
	private void GetNextQualityConfig() {
		// Example: qualityArr length 3 and Quality 3 give nextQuality 4, past the end, so the
		// current config is reused; Quality 2 gives the config for quality 3.
		int nextQuality = mData.Quality + 1;
		if (nextQuality > mData.BasePendantData.qualityArr.Length) {
			mNextCfg = mData.BasePendantQualityData;
		} else {
			mNextCfg = mData.GetQualityBaseData(mData.Sid + nextQuality);
		}
	}

	/// <summary>
	/// 获得显示文本
	/// </summary>
	private void GetNextHint() {
		mBuyHint.text = GetTips();
	}

	/// <summary>
	/// 获得提示文本
	/// </summary>
	private string GetTips() {
		// An empty result means the next quality has no star, quality or level requirement.
		string content = "";
		
		//内容
		RoleConfig baseData = GameConfig.get<RoleConfig>(mStatueData.BaseData.roleId);
		//先获得角色的最新信息,界面内保存的信息是假数据
		//获得角色的职业和星级
		int star = 0;
		int stage = 0;
		//判断等级显示
		int roleLevel = 0;
		// If the player does not own the role, star, stage and level all stay 0, so any positive
		// requirement shows as unmet.
		RoleData roleData = BagModel.inst.GetRoleDataBySid(mStatueData.BaseData.roleId);
		if (roleData != null) {
			stage = roleData.Stage;
			star = roleData.Star;
			roleLevel = roleData.Lv;
		}

		// Shared by every branch so the hint says buy for an inactive pendant and upgrade for an
		// active one.
		string buyOrLevelUp = GetBuyOrLevelUp();
		// Branches are checked in order and only the first match is reported; once a star
		// requirement exists, met or not, the quality and level requirements are never shown.
		if (star < mNextCfg.limitRoleStar) {
			content = string.Format("[9b1212]{0}",mNextCfg.limitRoleStar);
			content = string.Format("[9b1212]{0}[-] {1}", mStatueData.BaseData.name, Lang.get("statue_acc_starlimint", content,buyOrLevelUp));
			return string.Format("[5f330d]{0}[-]",content);
		} else if (mNextCfg.limitRoleStar > 0) {
			content = string.Format("[249b00]{0}",mNextCfg.limitRoleStar);
			content = string.Format("{0} {1}", mStatueData.BaseData.name, Lang.get("statue_acc_starlimint", content,buyOrLevelUp));
			return string.Format("[5f330d]{0}[-]",content);
		} else if (stage < mNextCfg.limitRoleQuality) {
			// Passing true turns the whole quality text red to mark it as unmet.
			content = GetStageDescAddValue(mNextCfg.limitRoleQuality,true);
			content = string.Format("[9b1212]{0}[-] {1}", mStatueData.BaseData.name,Lang.get("statue_acc_qualitylimint", content,buyOrLevelUp));
			return string.Format("[5f330d]{0}[-]",content);
		} else if (mNextCfg.limitRoleQuality > 0) {
			content = GetStageDescAddValue(mNextCfg.limitRoleQuality);
			content = string.Format("{0} {1}", mStatueData.BaseData.name, Lang.get("statue_acc_qualitylimint", content,buyOrLevelUp));
			return string.Format("[5f330d]{0}[-]",content);
		} else if(roleLevel < mNextCfg.limitRoleLv) {
			content = string.Format("[9b1212]{0}[-]",mNextCfg.limitRoleLv);
			content = string.Format("[9b1212]{0}[-] {1}", mStatueData.BaseData.name, Lang.get("statue_acc_levellimint", content,buyOrLevelUp));
			return string.Format("[5f330d]{0}[-]",content);
		} else if (mNextCfg.limitRoleLv > 0) {
			content = string.Format("[249b00]{0}[-]",mNextCfg.limitRoleLv);
			content = string.Format("{0} {1}", mStatueData.BaseData.name,Lang.get("statue_acc_levellimint", content,buyOrLevelUp));
			return string.Format("[5f330d]{0}[-]",content);
		} else {
			return content;
		}
	}

	/// <summary>
	/// Turns a stage number into a tier name plus a step, for example stage 7 falls in 5 to 8 and
	/// gives the statue_heroQuality_3 text with "+2", and stage 2 gives the tier name with no
	/// suffix.
	/// </summary>
	private string GetStageDescAddValue(int stage, bool redColor = false){
		
		System.Text.StringBuilder descBuidler = new System.Text.StringBuilder();
		descBuidler.Append("");

		// Stages below 1 or above 19 match no range and produce an empty string.
		if (stage == 1) {
			descBuidler.Append(redColor?"[9b1212]":"[ffffff]");
			descBuidler.Append(Lang.get ("statue_heroQuality_1"));
			descBuidler.Append("[-]");
		} else if (stage >= 2 && stage <= 4) {
			descBuidler.Append(redColor?"[9b1212]":"[0fdf00]");
			descBuidler.Append(Lang.get ("statue_heroQuality_2"));

			if (stage - 2 > 0) {
				descBuidler.Append ("+");
				descBuidler.Append (stage - 2);
			}
			descBuidler.Append("[-]");
		} else if (stage >= 5 && stage <= 8) {
			descBuidler.Append(redColor?"[9b1212]":"[20bffa]");
			descBuidler.Append(Lang.get ("statue_heroQuality_3"));

			if (stage - 5 > 0) {
				descBuidler.Append ("+");
				descBuidler.Append (stage - 5);
			}
			descBuidler.Append("[-]");
		} else if (stage >= 9 && stage <= 14) {
			descBuidler.Append(redColor?"[9b1212]":"[d173fa]");
			descBuidler.Append(Lang.get ("statue_heroQuality_4"));

			if (stage - 9 > 0) {
				descBuidler.Append ("+");
				descBuidler.Append (stage - 9);
			}
			descBuidler.Append("[-]");
		} else if (stage >= 15 && stage <= 19) {
			descBuidler.Append(redColor?"[9b1212]":"[e8a900]");
			descBuidler.Append(Lang.get ("statue_heroQuality_5"));

			if (stage - 15 > 0) {
				descBuidler.Append ("+");
				descBuidler.Append (stage - 15);
			}
			descBuidler.Append("[-]");
		}
		return descBuidler.ToString();
	}

	/// <summary>
	/// 检查花费是否为金币并现实消耗
	/// </summary>
	private void CheckCostMoney(bool show = true){
		if (show) {
			bool isCost;
			// GetMoneyAndCost returns the currency sprite name at index 0 and the amount text at
			// index 1.
			string[] content = FeteGodModel.inst.GetMoneyAndCost (mNextCfg.consume, out isCost);
			mConsumeIcon.spriteName = content [0];
			mConsumeNum.text = content [1];
			// Re-centres icon and number after the text change, since the number's width varies
			// with the amount.
			ByAlignCenter (mConsumeContent.transform ,false);
		}

		// The row is hidden when show is false, which is how ChangeGoldOrHint swaps it for the
		// hint.
		mConsumeContent.gameObject.SetActive (show);
	}

	/// <summary>
	/// The cost row and the requirement hint share one spot; true shows the cost and hides the
	/// hint, false does the opposite.
	/// </summary>
	private void ChangeGoldOrHint(bool showGold){
		if (!showGold) {
			GetNextHint ();
		}

		mBuyHint.gameObject.SetActive(!showGold);
		CheckCostMoney (showGold);
	}

	/// <summary>
	/// State last returned by CheckStatueAccBuyOrLevelUp3; SendNetMessage and GotoRoleMessage
	/// branch on it when the button is clicked.
	/// </summary>
	private StatueType mStatueType;

	private void CheckAccStage(){
		// The button is reshown each refresh; states not listed below keep the previous label and
		// callback.
		mBtn.gameObject.SetActive(true);
		mStatueType = FeteGodModel.inst.CheckStatueAccBuyOrLevelUp3 (mData,mStatueData.BaseData.roleId);
		switch (mStatueType) {
		case StatueType.Buy:
			ChangeGoldOrHint(true);
			mBtnLabel.text = Lang.get("activityBuy");
			// Buy and LevelUp share one handler, which sends type 0 or 1 based on mStatueType.
			mBtn.OnClickCallback = SendNetMessage;
			break;
		case StatueType.LevelUp:
			ChangeGoldOrHint(true);
			mBtnLabel.text = Lang.get("go_uplevel");
			mBtn.OnClickCallback = SendNetMessage;
			break;
		case StatueType.Max:
			// At max the cost row is replaced by the hint; the click only shows a tip.
			ChangeGoldOrHint(false);
			mBtnLabel.text = Lang.get("go_uplevel");
			mBtn.OnClickCallback = ShowMaxMessage;
			break;
		case StatueType.NotGold:
			// Short of gold or rmb, the cost is still shown and the button opens the matching
			// top-up flow.
			ChangeGoldOrHint(true);
			mBtnLabel.text = GetBuyOrLevelUp();
			mBtn.OnClickCallback = GotoBuyGold;
			break;
		case StatueType.NotRmb:
			ChangeGoldOrHint(true);
			mBtnLabel.text = GetBuyOrLevelUp();
			mBtn.OnClickCallback = GotoBuyRmb;
			break;
		case StatueType.NotRole:
			ChangeGoldOrHint(false);
			mBtnLabel.text = GetBuyOrLevelUp();
			mBtn.OnClickCallback = NotHaveRole;
			break;
		case StatueType.GoStarUp:
			// The three Go states all route to GotoRoleMessage, which picks the hero sub-panel
			// from mStatueType.
			ChangeGoldOrHint(false);
			mBtnLabel.text = Lang.get("go_upstar");
			mBtn.OnClickCallback = GotoRoleMessage;
			break;
		case StatueType.GoStageUp:
			ChangeGoldOrHint(false);
			mBtnLabel.text = Lang.get("go_upstage");
			mBtn.OnClickCallback = GotoRoleMessage;
			break;
		case StatueType.GoLevelUp:
			ChangeGoldOrHint(false);
			mBtnLabel.text = Lang.get("goUpLevel");
			mBtn.OnClickCallback = GotoRoleMessage;
			break;
		}
	}

	private string GetBuyOrLevelUp(){
		// Active means the pendant was bought before, so the next step is an upgrade.
		if (mData.IsActive) {
			return Lang.get("go_uplevel");
		} else {
			return Lang.get("activityBuy");
		}
	}

	private void ShowNowAndNextAttribute(){
		//第二行分别描述当前和下一个吧
		string key= "";
		string prop = "";

		int nextQuality = mData.Quality + 1;

		//当前
		if (mData.Quality <= 0) {
			// Quality 0 or below means the pendant was never bought, so there is no current bonus.
			mCurrentProp.text = "[5f330d]" + Lang.get("noLockedFuncation") + "[-]";//未激活时标无
			mBuyType = 0;//购买
		} else {
			mBuyType = 1;//升级
			key = mData.BasePendantQualityData.percentProp[0][0];//统一用数组第一个默认做显示。初始化时不会出错，因为出错会即刻修改为可识别字符
			prop = mData.BasePendantQualityData.percentProp[0][1];

			key = FeteGodModel.inst.OnPropNameModify(key);
			mCurrentProp.text = string.Format(" [5f330d]{0}{1}[-][004aa5] +{2}[-]",Lang.get("FeteGod_Temple"),Lang.get(key),prop);
		}

		//判断这个品质颜色，只有一种品质,几乎已经满了启用
		if (nextQuality > mData.BasePendantData.qualityArr.Length) {
			mNextProp.text = string.Format("[5f330d]{0}[-]",Lang.get("statue_null"));
			FunOpenManager.GetInstance().SetBtn(mBtn.gameObject, eFunOpenButtonState.Disable, "");
		} else {
			// Reset to Normal so a button disabled on an earlier, maxed pendant is usable again.
			FunOpenManager.GetInstance().SetBtn(mBtn.gameObject, eFunOpenButtonState.Normal, "");
			key = mNextCfg.percentProp[0][0];
			prop = mNextCfg.percentProp[0][1];

			key = FeteGodModel.inst.OnPropNameModify(key);
			mNextProp.text = string.Format(" [5f330d]{0}{1}[-][004aa5] +{2}[-]",Lang.get("FeteGod_Temple"),Lang.get(key),prop);
		}
	}

	/// <summary>
	/// 调整控件对齐方式
	/// </summary>
	/// <param name="parentTran">Parent tran.</param>
	/// <param name="mandatoryCenterDisplay">If set to <c>true</c> 强制将容器的锚点调为中央.</param>
	private void ByAlignCenter(Transform parentTran,bool mandatoryCenterDisplay = false){
		// Centres the children in a row around the parent's origin; for example widths 40 and 60
		// total 100, giving x values -50+20=-30 and -50+40+30=20.
		int i = 0;
		float widgetSize = 0;
		
		UIWidget[] arr = new UIWidget[parentTran.childCount];
		for (int j = 0; j < parentTran.childCount; j++) {
			// Each child is expected to carry a UIWidget, since its width is read below.
			arr[j] = parentTran.GetChild(j).GetComponent<UIWidget>();
		}
		
		if (mandatoryCenterDisplay) {
			Vector3 tempV = parentTran.localPosition;
			// Only touches the parent when forced; CheckCostMoney passes false, so the row keeps
			// its prefab position.
			if (tempV.x != 0) {
				tempV.x = 0;
				parentTran.localPosition = tempV;
			}
		}
		while (i < arr.Length) {
			widgetSize += arr[i].width;
			i++;
		}
		
		for (int j = 0; j < arr.Length; j++) {
			Vector3 tempP = arr[j].transform.localPosition;
			float gbw = GetBeforeWidth (arr, j);
			tempP.x = -(widgetSize/2) + GetBeforeWidth (arr,j);
			arr [j].transform.localPosition = tempP;
		}
	}
	
	/// <summary>
	/// 获得之前宽度
	/// </summary>
	/// <returns>The before width.</returns>
	/// <param name="arr">Arr.</param>
	/// <param name="index">Index.</param>
	private float GetBeforeWidth(UIWidget[] arr,int index){
		
		// Returns the widths of all children before index plus half the width of the child at
		// index, which is the offset of that child's midpoint from the row's left edge.
		float beforeWidth = 0;
		
		for (int i = 0; i < arr.Length; i++) {
			if (i == index) {
				beforeWidth += arr [i].width /2;
				break;
			} else if (i < index) {
				beforeWidth += arr[i].width;
			} else {
				break;
			}
		}
		
		return beforeWidth;
	}

	/// <summary>
	/// 发送购买/升级的协议
	/// </summary>
	/// <param name="go">Go.</param>
	private void SendNetMessage(GameObject go) {
		// None means the model found no valid state.
		if (mStatueType == StatueType.None) {
			Log.l("======================>>错误的雕像挂件状态");
		} else if (mStatueType == StatueType.Buy) {
			// The fourth argument is 0 for a first purchase and 1 for an upgrade; both calls share
			// OnBuyPendantSucess as the success callback.
			GameNetBase.getNet<FeteBuyPendantNet>().RequsetBuyPendant(mStatueData.TempleSid, mStatueData.Sid, mData.Sid, 0,OnBuyPendantSucess);
		} else {
			GameNetBase.getNet<FeteBuyPendantNet>().RequsetBuyPendant(mStatueData.TempleSid, mStatueData.Sid, mData.Sid, 1,OnBuyPendantSucess);
		}
	}

	/// <summary>
	/// 显示最大等级的消息
	/// </summary>
	/// <param name="go">Go.</param>
	private void ShowMaxMessage(GameObject go) {
		GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("tips_maxlevelhint"), Vector3.zero);
	}

	/// <summary>
	/// 确认或取消购买rmb消息
	/// </summary>
	/// <param name="go">Go.</param>
	private void GotoBuyRmb(GameObject go) {
		GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{ 
			content = Lang.get ("storeNotEnoughRMB2"), 
			btns = Lang.get ("cancelOrRecharge"), 
			callback = delegate(int type, object[] args) {
				// type 1 is the answer that leads to recharge; any other answer just closes the
				// box.
				if (type == 1) {
					if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
					} else {
						GlobalEvent.add(eEventName.ReChargeClose, delegate(object[] msg) {
							// Refreshes only the cost row after recharge; the button keeps this
							// handler until the next CheckAccStage.
							CheckCostMoney();//充值返回之后检查并显示
						}, true);
						GlobalEvent.dispatch(eEventName.ReChargeShow);
					}		
				}
			}
		});
	}

	/// <summary>
	/// 前往购买金币界面
	/// </summary>
	/// <param name="go">Go.</param>
	private void GotoBuyGold(GameObject go) {
		// If recharge is not open yet, only a tip is shown.
		if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
		} else {
			GlobalEvent.add(eEventName.GoldPointingClose, delegate(object[] msg) {
				CheckCostMoney();//充值返回之后检查并显示
			}, true);//购买返回之后检查并显示
			// The cost row is refreshed when the gold view raises GoldPointingClose.
			GameUtils.ShowCoinGetPath(true);
		}
	}

	/// <summary>
	/// 不拥有角色
	/// </summary>
	/// <param name="go">Go.</param>
	private void NotHaveRole(GameObject go) {
		// The tip includes the statue's role name.
		GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("statue_notrole", mStatueData.BaseData.name), Vector3.zero);
	}

	/// <summary>
	/// 跳转到进阶升星界面
	/// </summary>
	/// <param name="go">Go.</param>
	private void GotoRoleMessage(GameObject go) {
		RoleConfig star = GameConfig.get<RoleConfig> (mStatueData.BaseData.roleId);
		// Without a role config there is no hero page to open.
		if(star == null) {
			return;
		}
		
		// These model flags make the hero info view open on the attribute page with this statue
		// and pendant selected.
		FeteGodModel.inst.showAttributePanel = true;
		FeteGodModel.inst.showStatueData = mStatueData;
		FeteGodModel.inst.accItemId = mData.Sid;//跳转到英雄资讯界面要看到对应的配饰
		FeteGodModel.inst.showAccPanel = true;
		
		if (mStatueType == StatueType.GoStarUp) {
			HeroRoleModel.inst.showUpStarPanel = true;
			// Records the current FeteGodView page in a history handler and turns off its show
			// event before leaving.
			BaseView.getView<FeteGodView>().SetHistoryHandler<FeteGodHistoryHandler>(BaseView.getView<FeteGodView>().mCurrentPageNum);
			BaseView.getView<FeteGodView>().HistoryHandler.IsDispatchShowEvent = false;
			GlobalEvent.dispatch(eEventName.HeroRoleShow,star.Sid,true,0,HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(star.Sid),HeroRoleModel.inst.GetHasCalledHeros());
		}
		else if(mStatueType == StatueType.GoLevelUp) {
			HeroRoleModel.inst.showUpLevelPanel = true;
			BaseView.getView<FeteGodView>().SetHistoryHandler<FeteGodHistoryHandler>(BaseView.getView<FeteGodView>().mCurrentPageNum);
			BaseView.getView<FeteGodView>().HistoryHandler.IsDispatchShowEvent = false;
			GlobalEvent.dispatch(eEventName.HeroRoleShow,star.Sid,true,0,HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(star.Sid),HeroRoleModel.inst.GetHasCalledHeros());
		}
		else {
			BaseView.getView<FeteGodView>().SetHistoryHandler<FeteGodHistoryHandler>(BaseView.getView<FeteGodView>().mCurrentPageNum);
			BaseView.getView<FeteGodView>().HistoryHandler.IsDispatchShowEvent = false;
			// The star-up and level-up branches pass plain arguments; this branch wraps them in a
			// SyncUiEvent.
			SyncUiEvent ev = new SyncUiEvent(star.Sid,true,0,HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(star.Sid),HeroRoleModel.inst.GetHasCalledHeros());
			// The completion callback is registered before dispatch, and TryFinish is called only
			// after the dispatch returns.
			ev.Combiner.AddCompletionCall(delegate(){
				BaseView.closeAllView("HeroRoleView");
			});
			GlobalEvent.dispatch(eEventName.HeroRoleShow,ev);
			ev.TryFinish();
		}
	}
	#endregion

	#region 回调
	
	void OnCloseClick(GameObject obj)
	{
		Close ();
	}
	#endregion
	protected override void OnDestroy() {
		base.OnDestroy();

		// Runs a still pending fight-power update now and removes the timer, so the update is not
		// lost when the view closes within the half-second delay.
		if (SetTimeout.contains(UpDateRolesFight)) {
			UpDateRolesFight();
			SetTimeout.remove(UpDateRolesFight, false);
		}
	}

	/// <summary>
	/// Ranges differ from GetStageDescAddValue: 1 to 3 green, 4 to 7 blue, 8 to 13 purple, 14 to 20
	/// orange; other values leave the label colour unchanged.
	/// </summary>
	private void SetFUILabelPropByStage(int stage, FUILabel label) {
		if (stage >=1 && stage <= 3) {
			label.color= DefColor.ROLE_NAME_GREEN;
		} else if (stage >= 4 && stage <= 7) {
			label.color= DefColor.ROLE_NAME_BLUE;
		} else if (stage >= 8 && stage <= 13) {
			label.color= DefColor.ROLE_NAME_PURPLE;
		} else if (stage >= 14 && stage <= 20) {
			label.color= DefColor.ROLE_NAME_ORANGE;
		}
	}
}
