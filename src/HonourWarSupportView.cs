/*
 * A dialog for betting on one of two rivals. The owner calls SetData after creation; it reads the
 * two odds from the model and builds one player card per rival under two fixed roots. Each card
 * has a normal button and a fervent button. On server confirmation, the bet is recorded in the
 * model, the remaining support count drops by one, the cost is deducted locally, onSuccess runs
 * and a tip is shown. An award popup then opens and this view closes.
 */
using UnityEngine;

public class HonourWarSupportView : BaseViewWidgets
{
	Transform mContent;
	
	FUILabel mTittle;
	GameObject mPlayer1Root;
	GameObject mPlayer2Root;
	FUILabel mTips;
	FUIButton mCloseBtn;
	GameObject mPlayerItem;
	
	HonourWarConfig mCon;
	float mRate1;
	float mRate2;

	HonourWarModel mModel;

	CallBack onSuccess;
	
	protected override void Awake() 
	{
		base.Awake();
		
		mContent = transform.Find("Content");
		
		mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
		mPlayer1Root = mContent.Find("player1Info").gameObject;
		mPlayer2Root = mContent.Find("player2Info").gameObject;
		mTips = mContent.Find("tips").GetComponent<FUILabel>();
		mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mPlayerItem = mContent.Find("playerItem").gameObject;

		// The config with key "1" is read once. If it is null, cards are still built but their
		// cost labels stay as in the template.
		mCon = GameConfig.get<HonourWarConfig>("1");
		mModel = HonourWarModel.inst;
	}
	
	protected override void Start()
	{
		base.Start();
		
		mCloseBtn.OnClickCallback = OnCloseClick;	
	}
	
	protected override void OnShow()
	{
		base.OnShow();
		InitLabel();
	}

	public void SetData(HonourWarRivalInfo player1, HonourWarRivalInfo player2, CallBack _onSuccess)
	{
		// SupportRate entry 0 belongs to player1 and entry 1 to player2.
		mRate1 = mModel.SupportRate[0];
		mRate2 = mModel.SupportRate[1];
		onSuccess = _onSuccess;
		InitOnePlayer(player1, mRate1, mPlayer1Root);
		InitOnePlayer(player2, mRate2, mPlayer2Root);
	}
	
	private void InitData()
	{
	}
	
	private void InitLabel()
	{
		mTittle.setText(Lang.get("HonourWar_supportLabel"));
		mTips.setText(Lang.get("HonourWar_supportTipsLabel"));
	}
	
	private void InitPlayer()
	{
	}
	
	private void InitOnePlayer(HonourWarRivalInfo data, float rate, GameObject root)
	{
		// A null rival leaves its root empty. Each call adds a new card without removing old ones,
		// so calling SetData twice stacks two cards in each root.
		if(data == null)return;
		GameObject go = NGUITools.AddChild(root, mPlayerItem);
		go.SetActive(true);
		Transform t = go.transform.Find("playerInfo");
		t.Find("iconBg/icon").GetComponent<FUITexture>().load(data.icon);
		t.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
		t.Find("name").GetComponent<FUILabel>().setText(data.name);
		t.Find("server").GetComponent<FUILabel>().setText(Lang.get("HonourWar_serverName"));
		t.Find("server/name").GetComponent<FUILabel>().setText(data.Server);
		t.Find("rate").GetComponent<FUILabel>().setText(Lang.get("HonourWar_odds", rate.ToString()));

		FUIButton supportBtn = t.Find("supportBtn").GetComponent<FUIButton>();
		supportBtn.transform.Find("label").GetComponent<FUILabel>().setText(Lang.get("HonourWar_supportLabel"));
		supportBtn.OnClickCallback = (go2)=>{
			OnSupportClick(data);
		};

		FUIButton ferventlySupportBtn = t.Find("ferventlySupportBtn").GetComponent<FUIButton>();
		ferventlySupportBtn.transform.Find("label").GetComponent<FUILabel>().setText(Lang.get("HonourWar_ferventlySupportLabel"));
		ferventlySupportBtn.OnClickCallback = (go1)=>{
			OnFerventlySupportClick(data);
		};

		if(mCon == null)return;
		t.Find("coin/count").GetComponent<FUILabel>().setText(mCon.supportCost.ToString());
		t.Find("rmb/count").GetComponent<FUILabel>().setText(mCon.ferventlySupportCost.ToString());
	}
	
	private void OnCloseClick(GameObject go)
	{
		Close();
	}

	private void OnSupportClick(HonourWarRivalInfo data)
	{
		// Bet type 0 is the normal support, paid in money at supportCost. The fervent path sends
		// type 1 and pays ferventlySupportCost in rmb.
		GameNetBase.getNet<HonourWarNet>().OnSetBet(0, data.uid, o=>{
			HonourWarSupportRecord _data = new HonourWarSupportRecord(){
				targetUid = data.uid, supportType = 0
			};
			HonourWarModel.inst.currSupportRecord.Add(data.uid, _data);
			HonourWarModel.inst.SupportCount --;
			// The cost is deducted from the local model only inside the success callback, after
			// the server has accepted the bet.
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mCon.supportCost);
			if(onSuccess != null)
				onSuccess();
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_guessTips3"));
			GetSupportAward(1);
		});
	}
	
	private void OnFerventlySupportClick(HonourWarRivalInfo data)
	{
		GameNetBase.getNet<HonourWarNet>().OnSetBet(1, data.uid, o=>{
			HonourWarSupportRecord _data = new HonourWarSupportRecord(){
				targetUid = data.uid, supportType = 1
			};
			HonourWarModel.inst.currSupportRecord.Add(data.uid, _data);
			HonourWarModel.inst.SupportCount --;
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mCon.ferventlySupportCost);
			if(onSuccess != null)
				onSuccess();
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_guessTips4"));
			GetSupportAward(2);
		});
	}

	/// <summary>
	/// Type 1 shows supportAward1 and type 2 shows supportAward2. The popup is attached to this
	/// view's parent rather than to the view itself. If the popup or the config is missing, the
	/// method returns without closing the view.
	/// </summary>
	private void GetSupportAward(int type)
	{
		CommonGetAwardView winds = RootView.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), transform.parent);
		HonourWarConfig con = GameConfig.get<HonourWarConfig>("1");
		if(winds == null || con == null)return;
		if(type == 1)winds.ShowAwards(con.supportAward1, null);
		else if(type == 2)winds.ShowAwards(con.supportAward2, null);
		Close();
	}
	
}
