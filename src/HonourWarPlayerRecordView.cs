/*
 * Popup for one finals battle report. It shows both players' icon, level, name, server and a win
 * or lose flag, plus a replay button. SetData must be called before the view is shown, because
 * OnShow reads mData. Tapping a player fetches that player's heroes through HonourWarNet and opens
 * HonourWarFinalsRival. Replay first checks the battle version, then fetches both players in turn
 * and asks HonourWarController for the log.
 */
using UnityEngine;
using BattleSystem;

public class HonourWarPlayerRecordView : BaseViewWidgets {

	private Transform mContent;

	private FUILabel mTittle;

	private FUIButton mCloseBtn;

	private FUIButton mRecordBtn;

	private FUILabel mRecordBtnLabel;

	private FUILabel mTips;

	private Transform mLeftPlayer;

	private Transform mRightPlayer;

	private HonourWarRecordInfo mData;

	protected override void Awake () {
		base.Awake ();

		mContent                 = transform.Find ("Content");
		mTittle                  = mContent.Find ("tittleBg/tittle").GetComponent<FUILabel> ();
		mCloseBtn                = mContent.Find ("closeBtn").GetComponent<FUIButton> ();
		mRecordBtn               = mContent.Find ("recordBtn").GetComponent<FUIButton> ();
		mRecordBtnLabel          = mContent.Find ("recordBtn/label").GetComponent<FUILabel> ();
		mTips                    = mContent.Find ("tips").GetComponent<FUILabel> ();
		mLeftPlayer              = mContent.Find ("item/leftBg");
		mRightPlayer             = mContent.Find ("item/rightBg");
	}
	protected override void Start () {
		base.Start ();

		mCloseBtn.OnClickCallback  = OnCloseClick;
		mRecordBtn.OnClickCallback = OnRecordClick;
	}
	protected override void OnShow () {
		base.OnShow ();

		InitLabel();
		InitPlayerInfo();
	}

	/// <summary>
	/// 赋值
	/// </summary>
	/// <param name="data"></param>
	public void SetData(HonourWarRecordInfo data, int state)
	{
		// The state is passed to every OnGetLogHeros call this view makes.
		mData           = data;
		mState           = state;
	}

	/// <summary>
	/// 初始化标签
	/// </summary>
	private void InitLabel()
	{
		mTittle.setText(Lang.get("HonourWar_report"));
		mTips.setText(Lang.get("HonourWar_tips1"));
		mRecordBtnLabel.setText(Lang.get("HonourWar_viewGame1"));
	}

	/// <summary>
	/// 初始化玩家数据
	/// </summary>
	private void InitPlayerInfo()
	{
		InitOnePlayer(mData.player1, mLeftPlayer.gameObject);
		InitOnePlayer(mData.player2, mRightPlayer.gameObject);
	}

	/// <summary>
	/// 初始化单个玩家数据
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="data"></param>
	private void InitOnePlayer(HonourWarRivalInfo data, GameObject obj)
	{
		// Any state above zero counts as a win.
		bool isWin = data.state > 0;
		obj.SetActive(true);
		Transform trans = obj.transform;

		//icon
		string iconpath = data.icon;
		trans.Find("iconBg/icon").GetComponent<FUITexture>().load(iconpath);
		//lv
		trans.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv+"");
		//name
		trans.Find("name").GetComponent<FUILabel>().setText(data.name);
		//server
		trans.Find("server").GetComponent<FUILabel>().setText(Lang.get("HonourWar_serverName"));
		trans.Find("server/name").GetComponent<FUILabel>().setText(data.Server);
		//flag
		UISprite sprite = trans.Find("flag").GetComponent<UISprite>();
		if (isWin)
			sprite.spriteName = "win_flag";
		else
			sprite.spriteName = "fail_flag";
		// The player is stored on the model before the request, and the rival view reads it back
		// from there when it opens.
		obj.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject go) {
			HonourWarModel.inst.BattleRecordOnePlayer = data;
			GameNetBase.getNet<HonourWarNet>().OnGetLogHeros(mState, data.uid,delegate(object o){
				CallBack<HonourWarFinalsRival> call = delegate(HonourWarFinalsRival v) {
					v.SetData(HonourWarModel.inst.BattleRecordOnePlayer);
				};
				
				GetWidgets<HonourWarFinalsRival>("HonourWarView/Finals/HonourWarFinalsRival", call, transform.parent, false);
			});

		};
	}

	/// <summary>
	/// 关闭
	/// </summary>
	/// <param name="go"></param>
	private void OnCloseClick(GameObject go) {
		this.Close();
	}

	/// <summary>
	/// 录像
	/// </summary>
	/// <param name="go"></param>
	private void OnRecordClick(GameObject go) {
		// On a version mismatch only the tip is shown. The unbraced else covers the whole nested
		// request chain below, so player1 is fetched first, then player2, then the log.
		HonourWarModel.inst.BattleRecordOnePlayer = mData.player1;
		if (!BattleSystemConfig.GetBattleVersion().Equals(mData.battleVersion))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
		}
		else

		GameNetBase.getNet<HonourWarNet>().OnGetLogHeros(mState, mData.player1.uid,delegate(object o){
			//保存上一个玩家
			mData.player1.teamInfo = HonourWarModel.inst.BattleRecordOnePlayer.teamInfo;
			
			//进入玩家2
			HonourWarModel.inst.BattleRecordOnePlayer = mData.player2;
			// The model is switched to player2 before this second request; its callback copies
			// teamInfo from the model onto player2.
			GameNetBase.getNet<HonourWarNet>().OnGetLogHeros(mState, mData.player2.uid,delegate(object o1){
				//保存玩家2
				mData.player2.teamInfo = HonourWarModel.inst.BattleRecordOnePlayer.teamInfo;


				// currentRecord is set before the log is requested, so the log request can read
				// the record's players.
				HonourWarModel.inst.currentRecord = mData;

				Facade.getModule<HonourWarController> ().GetFinalsBattleLog (mData.id);

			});
		});
	}

	/// <summary>
	/// Stays 0 until SetData gives it a value.
	/// </summary>
	private int mState = 0;
}
