/*
 * Popup that describes one crystal battle event point: its title, location text and icon, the
 * guild holding it with its join count and server, that guild's banner, and a list of member
 * names. Awake caches the model singleton and marks a child view as open, and OnDestroy clears
 * that flag. SetViewShow(id) fills everything from model.CsEventDic[id], model.GuildInfoList and
 * the model's member array. PointStr wires the point button to share the coordinates in the chat
 * child view.
 */
using UnityEngine;

public class CrystaBindWidqet : BaseViewWidgets 
{
	//标题
	[ViewComponentBind(AbsolutePath = "Title/Label")]
	public FUILabel TitleLabel;
	//关闭
	[ViewComponentBind(AbsolutePath = "Close")]
	public FUIButton UI_Close;
	//传送点
	[ViewComponentBind(AbsolutePath = "BindBG/Label")]
	public FUILabel PointLabel;
	//传送按钮
	[ViewComponentBind(AbsolutePath = "BindBG/PointBtn")]
	public FUIButton PointBtn;
	[ViewComponentBind(AbsolutePath = "BindBG/PointBtn/Label")]
	public FUILabel PointBtnLabel;
	//名前缀
	[ViewComponentBind(AbsolutePath = "Label1")]
	public FUILabel UI_Label1;
	//报名人数
	[ViewComponentBind(AbsolutePath = "Label2")]
	public FUILabel UI_Label2;
	//服务器
	[ViewComponentBind(AbsolutePath = "Label3")]
	public FUILabel UI_Label3;
	//人名单
	[ViewComponentBind(AbsolutePath = "GridPanel/Grid")]
	public UIGrid UI_Grid;
	[ViewComponentBind(AbsolutePath = "item")]
	public Transform item;
	//确定按钮
	[ViewComponentBind(AbsolutePath = "BindBG/Bind")]
	public FUITexture UI_Bind;
	[ViewComponentBind(AbsolutePath = "BindBG/flag")]
	public UISprite UI_flag;

	/// <summary>
	/// Set in Awake, so SetViewShow must not run before Awake.
	/// </summary>
	private CrystalBattleModel model;

	protected override void Awake ()
	{
		base.Awake ();
		model = CrystalBattleModel.Inst;
		UI_Close.OnClickCallback = (go)=> {
			Close();
		};
		model.OpenChildView = true;
	}

	public void SetViewShow( int id )
	{
		TitleLabel.setText(Lang.get("Crystal_Battle_TeamInfo_Tips1"));
		PointLabel.setText(PointStr(id.ToString()));
		string guildNmaePrefix = "";
		int JoinNum = 0;
		string server = string.Empty;
		// The loop never breaks, so if several entries share the army id the last one wins. With
		// no match, the labels show an empty name, 0 and an empty server.
		for(int i = 0; i < model.GuildInfoList.Count ; i++ )
		{
			if(model.GuildInfoList[i].GId == model.CsEventDic[id].armyId)
			{
				guildNmaePrefix = model.GuildInfoList[i].guildName;
				JoinNum = model.GuildInfoList[i].joinNum;
				server = model.GuildInfoList[i].server;
			}
		}
		UI_Label1.setText( guildNmaePrefix );
		UI_Label2.setText(Lang.get("Crystal_Battle_TeamInfo_Tips3",JoinNum));
		UI_Label3.setText(Lang.get("Crystal_Battle_TeamInfo_Tips4",server));
		PointBtnLabel.setText(Lang.get("CrystalBattle_center_cross_crystal_battle_scene_Tips2"));
		// An army id of "0" hides the banner; any other id must be a key of GuildBanner.
		if(!model.CsEventDic[id].armyId.Equals("0"))
		{
			UI_flag.gameObject.SetActive(true);
			UI_flag.spriteName = model.GuildBanner[model.CsEventDic[id].armyId];
		}
		else
			UI_flag.gameObject.SetActive(false);

		SetGrid();
	}
	//点击
	private string PointStr( string id )
	{
		CrystalBattleEventConfig cfg = GameConfig.get<CrystalBattleEventConfig>(id);
		string[] s = cfg.localtion;
		//活动图片
		UI_Bind.load("CrystalBattleView/EventIcon/"+cfg.icon,null);
		//坐标点名字
		string str = Lang.get("Crystal_Battle_TeamInfo_Tips5", s[0] , s[1]);

		// Each call replaces the handler, which captures the coordinate pair s. Close runs right
		// after the chat request is sent, not after its callback.
		PointBtn.OnClickCallback = delegate(GameObject go) {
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

	private void SetGrid()
	{
		CsMember[] Arr = CrystalBattleModel.Inst.CsMemeberArr;

		for(int i = 0;i < Arr.Length;i++)
		{
			GameObject ob = GameObject.Instantiate(item.gameObject);
			ob.transform.SetParent(UI_Grid.transform);
			ob.transform.localScale = Vector3.one;
			ob.transform.Find("Label").GetComponent<FUILabel>().text = Arr[i].name;
		}
		UI_Grid.repositionNow = true;
	}

	protected override void OnDestroy ()
	{
		model.OpenChildView = false;
		base.OnDestroy ();
	}

}
