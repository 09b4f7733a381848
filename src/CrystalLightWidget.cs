/*
 * Popup for a lighthouse event point: shows its config texts and icon, its coordinates, the
 * holding guild's banner, and a light button whose state depends on event start time, player
 * distance and cooldown. Awake wires the light and close buttons, Start marks a child view as open
 * and sets fixed texts, and GetShow fills the rest and stores the position and type. Clicking
 * light re-checks the cooldown and sends an Interview request with the stored position, closing on
 * reply. A coroutine ticks the cooldown while the popup is open.
 */
using System.Collections;
using UnityEngine;

public class CrystalLightWidget : BaseViewWidgets 
{
	//在哪个点
	[ViewComponentBind(AbsolutePath = "Title/Label/")]
	public FUILabel TitleLabel;
	//在哪个点
	[ViewComponentBind(AbsolutePath = "LightBG/Label/")]
	public FUILabel LightLabel;
	//在哪里点击
	[ViewComponentBind(ParentPath = "")]
	public FUIButton UI_LocationBtn;
	//在哪里点击
	[ViewComponentBind(AbsolutePath = "LocationBtn/Label")]
	public FUILabel LocationLabel;
	//农场
	[ViewComponentBind(AbsolutePath = "FarmDescribe/Label/")]
	public FUILabel FarmLabel;
	//分割
	[ViewComponentBind(AbsolutePath = "Divide/Label/")]
	public FUILabel DivideLabel;
	//法阵描述
	[ViewComponentBind(AbsolutePath = "SkillDescribe/Label2/")]
	public FUILabel SkillLabel;
	//法阵描述
	[ViewComponentBind(AbsolutePath = "SkillDescribe/Label1/")]
	public FUILabel SkillNameLabel;
	[ViewComponentBind(ParentPath = "SkillDescribe/")]
	public FUITexture UI_icon;
	//点亮法阵
	[ViewComponentBind(ParentPath = "SkillDescribe/")]
	public FUIButton UI_LightenBtn;
	[ViewComponentBind(AbsolutePath = "SkillDescribe/LightenBtn/Label/")]
	public FUILabel LightBtnLabel;
	//强制关闭
	[ViewComponentBind(ParentPath = "")]
	public FUIButton UI_Close;
	[ViewComponentBind(ParentPath = "LightBG/")]
	public UISprite UI_flag;

	private CsLightHouseCfg config;
	private CrystalBattleEventConfig cfg;
	/// <summary>
	/// Kept so the countdown coroutine can pick the button label once the cooldown ends. posx and
	/// posy are sent by LightenBtnClick.
	/// </summary>
	private int FarmType;
	private int posx;
	private int posy;
	private CrystalBattleModel model;
	protected override void Awake ()
	{
		base.Awake ();
		model = CrystalBattleModel.Inst;
		UI_LightenBtn.OnClickCallback = LightenBtnClick;
		UI_Close.OnClickCallback = (go)=> {
			Close();
		};
	}

	protected override void Start ()
	{
		base.Start ();
		model.OpenChildView = true;
		ViewShow();
	}

	public void GetShow( int id,int type,int x,int y,bool isNear,string name)
	{
		TitleLabel.setText(name);
		posx = x;
		posy = y;
		FarmType = type;
		config = Config.get<CsLightHouseCfg>(id.ToString());
		FarmLabel.setText(config.des);
		SkillLabel.setText(config.skillDes);
		SkillNameLabel.setText(config.name);
		UI_icon.load(config.icon,null);

		bool IsOpen = IsCurrentEventOpen();
		if(IsOpen)
			UI_LightenBtn.SetButtonState(UIButtonColor.State.Normal, false);
		else
			UI_LightenBtn.SetButtonState(UIButtonColor.State.Disabled, false);

		// These branches run after the open check: a far player or running cooldown always disables
		// the button; otherwise the open check's state stands.
		if(!isNear)
		{
			UI_LightenBtn.SetButtonState(UIButtonColor.State.Disabled, false);
			LightBtnLabel.color = Color.gray;
		}
		else
		{
			// Cooldown is read here for the id passed in, while LightenBtnClick and the countdown
			// read it for model.CurrentEventId.
			int remainingtime = STime.getRemainingTime(model.CsEventDic[id].cd);
			if(remainingtime > 0)
			{
				UI_LightenBtn.SetButtonState(UIButtonColor.State.Disabled, false);
				LightBtnLabel.text = Utils.SecondFormat(remainingtime,"h:m:s");
				LightBtnLabel.color = Color.gray;
				// Ticks the countdown and re-enables the button at zero if the event has opened.
				StartCoroutine(CountFightTime(remainingtime));
			}
			else
			{
				// With no cooldown the open check decides again, so an event that starts later
				// than now leaves the button disabled.
				UI_LightenBtn.SetButtonState(IsOpen ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
				// Types other than 1 and 2 leave the label text unchanged.
				if(type == 1)
					LightBtnLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips4"));
				else if(type == 2)
					LightBtnLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips5"));
				LightBtnLabel.color = Color.white;
			}
		}

		if(!model.CsEventDic[id].armyId.Equals("0"))
		{
			UI_flag.gameObject.SetActive(true);
			UI_flag.spriteName = model.GuildBanner[model.CsEventDic[id].armyId];
		}
		else
			UI_flag.gameObject.SetActive(false);
		string pointStr = PointStr(id.ToString());
		LightLabel.setText(pointStr);
	}
	public void ViewShow()
	{
		LocationLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips2"));
		DivideLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips3"));
	}

	private string PointStr( string id )
	{
		cfg = GameConfig.get<CrystalBattleEventConfig>(id);
		string[] s = cfg.localtion;
		string str = Lang.get("Crystal_Battle_TeamInfo_Tips5", s[0] , s[1]);

		// Replaces the location button handler on each call. The handler requests chat info, then
		// shares the captured coordinates in the chat child view, and closes at once.
		UI_LocationBtn.OnClickCallback = delegate(GameObject go) {
			GameNetBase.getNet<CrystalBattleNet>().GetChatInfo((int)model.m_CurrentChatType,()=>{
				CrystalBattleView crystalView = RootView as CrystalBattleView;
				crystalView.ChildView<CrystalChatView>((chat)=>{
					chat.SharePosition(s[0].ToInt(), s[1].ToInt());
				});
			});
			Close();
		};
		return str;
	}


	public void LightenBtnClick(GameObject go)
	{
		// The cooldown is checked again at click time, since the button state was only set when
		// the popup opened. While the cooldown runs, a tip is shown and nothing is sent.
		int remainingtime = STime.getRemainingTime(model.CsEventDic[model.CurrentEventId].cd);
		if( remainingtime > 0)
		{
			DispatchEvent(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_EventTips6"));
			return;
		}

		GameNetBase.getNet<CrystalBattleNet>().Interview(CrystalBattleModel.Inst.currentMyTeamId,
		                                                 CrystalBattleModel.Inst.CurrentEventId,0,posx,posy,"",()=>{
			Close();
		});
		      
	}

	/// <summary>
	/// Scans the event values for model.CurrentEventId. A match is open once its startTime is at or
	/// before now, so start 1000 with now 999 gives false. With no match it returns true.
	/// </summary>
	private bool IsCurrentEventOpen()
	{
		//通过ID获得data	拿时间
		foreach (CsEvent data in model.CsEventDic.Values)
		{
			if( data.id == model.CurrentEventId)
				return data.startTime <= STime.getNowUnixTime();
		}
		return true;
	}

	protected override void OnDestroy ()
	{
		model.OpenChildView = false;
		base.OnDestroy ();
	}
	
	/// <summary>
	/// Re-reads the remaining time every second and shows it. Once it reaches zero or less, the
	/// button state and label are set as in GetShow's no-cooldown branch. Unity stops it when the
	/// object is destroyed.
	/// </summary>
	private IEnumerator CountFightTime(int remainingtime)
	{
		while (remainingtime > 0) {
			yield return new WaitForSeconds(1);
			remainingtime = STime.getRemainingTime(model.CsEventDic[model.CurrentEventId].cd);
			LightBtnLabel.text = Utils.SecondFormat(remainingtime,"h:m:s");
		}
		UI_LightenBtn.SetButtonState(IsCurrentEventOpen() ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
		if(FarmType == 1)
			LightBtnLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips4"));
		else if(FarmType == 2)
			LightBtnLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips5"));
		LightBtnLabel.color = Color.white;
	}
}
