/*
 * Drives the summit PvP matching screen. While searching, it counts the wait up and cycles
 * placeholder heroes on the opponent side. On a match event it shows both players, fills the ban
 * grid and counts down into the ban panel. Clicks select up to three heroes to send as bans;
 * server ban events grey out banned heroes and restart the turn countdown. A ban-over event waits
 * three seconds, then opens the fight-role view. Index 0 of each paired UI array is the local
 * player (L) and index 1 the opponent (R).
 */
using UnityEngine;
using System.Collections;
using Lorbebex;
using System.Collections.Generic;
using System;

public class SummitMatchedView : BaseViewWidgets
{
	public FUITexture[] UI_RoleIcon;
	public FUITexture[] UI_DanTex;
	public UISprite[] UI_DanNum;
	public FUILabel[] UI_Name;
	public FUILabel[] UI_Server;
	public FUILabel[] UI_DanName;
	public GameObject UI_Matched;
	public FUIButton UI_MatchedCancel;
	public GameObject UI_MatchedDone;
	public FUILabel UI_MatchedTime;
	public GameObject UI_BanRole;
	public FUIButton UI_BanRoleSure;
	public FUILabel UI_BanTips1;
	public FUILabel UI_BanTips2;
	public Transform[] UI_BanAllRoles;

	/// <summary>
	/// True while no center-server login request is pending. It is cleared when a request is sent
	/// and set again only on an "ok" reply.
	/// </summary>
	private bool IsNormalConnect = true;
	SummitPVPNetModel mModel;
	/// <summary>
	/// Ban-over event args kept when the opponent is an NPC; the delayed BanRole callback consumes
	/// them to start the final countdown.
	/// </summary>
	object[] mBanRoleOverData;
	/// <summary>
	/// Sids already banned; OnClickBanRole refuses to select these.
	/// </summary>
	HashSet<string> mBanedRoles;

	protected override void Awake()
	{
		base.Awake();
		UI_RoleIcon = new FUITexture[] { find<FUITexture>("L/RoleIcon"), find<FUITexture>("R/RoleIcon") };
		UI_DanTex = new FUITexture[] { find<FUITexture>("L/Info/DanTex"), find<FUITexture>("R/Info/DanTex")};
		UI_DanNum = new UISprite[] { find<UISprite>("L/Info/DanTex/DanNum"), find<UISprite>("R/Info/DanTex/DanNum") };
		UI_Name = new FUILabel[] { find<FUILabel>("L/Info/Name"), find<FUILabel>("R/Info/Name") };
		UI_Server = new FUILabel[] { find<FUILabel>("L/Info/Server"), find<FUILabel>("R/Info/Server") };
		UI_DanName = new FUILabel[] {find<FUILabel>("L/Info/Dan"), find<FUILabel>("R/Info/Dan")};
		UI_Matched = find("Matched");
		UI_MatchedCancel = find<FUIButton>("Matched/MatchedCancel");
		UI_MatchedDone = find("Matched/MatchedDone");
		UI_MatchedTime = find<FUILabel>("Matched/Time");
		UI_BanRole = find("BanRole");
		UI_BanRoleSure = find<FUIButton>("BanRole/Ban");
		UI_BanTips1 = find<FUILabel>("BanRole/Tips1");
		UI_BanTips2 = find<FUILabel>("BanRole/Tips2");
		// Slots are taken from BanRole/Root's children in order. InitBanRoles renames slot i to
		// allRoles[i], so BanRole can later reach it by the path "BanRole/Root/<sid>".
		var root = find<Transform>("BanRole/Root");
		UI_BanAllRoles = new Transform[root.childCount];
		for (var i = 0; i < UI_BanAllRoles.Length; i++)
			UI_BanAllRoles[i] = root.GetChild(i);

		UI_Matched.SetActive(true);
		UI_BanRole.SetActive(false);
		mBanedRoles = new HashSet<string>();
		mModel = SummitPVPNetModel.Inst;
	}

    protected override void OnShow()
    {
        base.OnShow();

		InitPlayerInfo(0, UserInfoModel.inst.Style,UserInfoModel.inst.Nickname, UserInfoModel.inst.ServerName, SummitPVPNetModel.Inst.GetCurDan());
		// Only starts the wait counter and hero cycling while the matching panel is still shown.
		if (UI_Matched.activeSelf)
		{
			StartCoroutine(OnTimer(0));
			StartCoroutine(RandomEnemyRoles());
		}

		AddEventListenerTarget(GlobalEvent.inst, eEventName.SummitMatchedOK, OnMatchedOk);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.SummitBanRole, OnBanRole);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.SummitBanRoleOver, OnBanRoleOver);
		UI_BanRoleSure.OnClickCallback = OnClickBanRoleSure;
		UI_MatchedCancel.OnClickCallback = OnClickCancel;
    }

	private float GetConnectIntervalTime = 0;
	protected override void Update()
	{
		base.Update();
		// Checks the connection every 10th frame; on loss it tips the player, closes the center
		// server and lets the root view pick its child view.
		if (Time.frameCount % 10 == 0)
		{
            if (SummitPVPNet.Inst.NetHandler != null && SummitPVPNet.Inst.NetHandler.ConnectStatus != ConnectManager.STATUS_OPEN)
            {
                // 弹出tips, 提示玩家！连接断开。
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FailReconnect"));
                SummitPVPNet.Inst.CloseCenterServer();
                (RootView as SummitPVPNetView).AutoChildView();
            }
		}
        GetConnectIntervalTime += Time.deltaTime;
        // About one second after the last "ok" reply, logs in again; no new request goes out while
        // one is pending.
        if (IsNormalConnect == true && GetConnectIntervalTime > 1)
        {
            GetConnectState();
        }
	}

    private void GetConnectState()
    {
        IsNormalConnect = false;
        GameNetBase.getNet<SummitPVPNet>().LoginCenterServer((msg) =>
        {
            string result = msg.getValue("msg").getValueString();
            if (result.Equals("ok"))
            {
                IsNormalConnect = true;
                GetConnectIntervalTime = 0;
            }
         }
        );
    }

	/// <summary>
	/// The cycle interval shrinks by 0.08s per step from 0.5s (0.5, 0.42, 0.34, 0.26, then clamped
	/// at 0.2). It runs until StopAllCoroutines.
	/// </summary>
	IEnumerator RandomEnemyRoles()
	{
		float delaySpeed = 0.5f;
		int index = 0;
		RandomPlayer(1, index);
		while (true)
		{
			yield return new WaitForSeconds(delaySpeed);
			index++;
			RandomPlayer(1, index);
			delaySpeed = Mathf.Max(0.2f, delaySpeed - 0.08f);
		}
	}

	/// <summary>
	/// With time 0, counts up using Summit_MatchedTime and never ends on its own. Any other start
	/// counts down using Summit_EnterReady. For example, 3 shows 3, 2, 1, 0, then swaps to the ban
	/// panel once time reaches -1.
	/// </summary>
	IEnumerator OnTimer(int time)
	{
		var add = (time == 0 ? 1 : -1);
		while (true)
		{
			if (time < 0)
			{
				UI_Matched.SetActive(false);
				UI_BanRole.SetActive(true);
				yield break;
			}

			if (add < 0)
				UI_MatchedTime.text = Lang.get("Summit_EnterReady", time);
			else
				UI_MatchedTime.text = Lang.get("Summit_MatchedTime", time);
			time += add;
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Args are [0] acting uid, [1] deadline timestamp, [2] all role sids and [3] opponent data.
	/// InitBanRoles and TargetData must come before BanRole, which looks up slots by sid and checks
	/// the opponent's Uid.
	/// </summary>
	void OnMatchedOk(object[] args)
	{
		UI_MatchedCancel.gameObject.SetActive(false);
		UI_MatchedDone.SetActive(true);

		InitBanRoles((string[])args[2]);

		// 匹配到的玩家信息
		mModel.TargetData = (SummitMatchedTargetData)args[3];
		InitPlayerInfo(1, mModel.TargetData.Style, mModel.TargetData.Name, mModel.TargetData.Server, mModel.TargetData.Dan);

		// With no roles the callback runs at once, and its StopAllCoroutines ends the wait counter
		// and hero cycling. The countdown below is therefore started after it, so it survives.
		BanRole(new string[0], STime.getRemainingTime((long)args[1]), (string)args[0]);

		StartCoroutine(OnTimer(3));
	}

	/// <summary>
	/// Type 0 is the local side and 1 the opponent; type == 0 is also passed on to SetSkinShowTex.
	/// </summary>
	void InitPlayerInfo(int type, string roleIcon, string name, string server, SummitDansCfg dan)
	{
		GameUtils.SetSkinShowTex(roleIcon, type == 0, false, UI_RoleIcon[type], null, true);
		UI_DanTex[type].load(dan.Icon);
		UI_DanNum[type].spriteName = dan.littleIcon;
		UI_DanNum[type].MakePixelPerfect();

		UI_Name[type].text = name;
		UI_Server[type].text = server;

		UI_DanName[type].gameObject.SetActive(true);
		GameUtils.SetSummitDanNameLab(UI_DanName[type], dan);
	}

	/// <summary>
	/// Blanks the dan, name and server for the given side and shows a config-listed hero picked by
	/// index modulo list length (index 4 of 3 entries shows entry 1).
	/// </summary>
	void RandomPlayer(int type, int index)
	{
		var danCfgs = new ConfigData[Config.getConfig<SummitDansCfg>().Count];
		Config.getConfig<SummitDansCfg>().Values.CopyTo(danCfgs, 0);
		UI_DanTex[type].mainTexture = null;
		UI_DanNum[type].width = UI_DanNum[type].height = 0;

		var randomRoles = Config.get<SummitSysCfg>("MatchedRandomRoles").StrArr;
		UI_RoleIcon[type].load(Config.get<RoleConfig>(randomRoles[index % randomRoles.Length]).iconShow);

		UI_Name[type].text = "";
		UI_Server[type].text = "";
		UI_DanName[type].gameObject.SetActive(false);
	}

	void OnClickCancel(GameObject go)
	{
		SummitPVPNet.Inst.MatchedExit(() =>
		{
			(RootView as SummitPVPNetView).AutoChildView();
		});
	}

	// 禁选倒计时
	IEnumerator BanRoleTimer(int remaining, string lan)
	{
		while (remaining >= 0)
		{
			UI_BanTips1.text = Lang.get(lan, remaining);
			remaining--;
			yield return new WaitForSeconds(1f);
		}

		SummitPVPNet.Inst.MatchedTimeout(null);
	}

	// 禁选满三个确认后等待对方确认
	IEnumerator BanRoleOver(int remaining, object[] args)
	{
		while (remaining >= 0)
		{
            UI_BanTips2.text = Lang.get("Summit_BanRoleTips2_2", remaining);
			remaining--;
			yield return new WaitForSeconds(1f);
		}

        string uid = (string)args[0];
        long timestamp = (long)args[1];
        string[] banAllRoles = (string[])args[2];
		(ParentView as SummitPVPNetView).ChildView<SummitMatchedFightRoleView>(v =>
		{
			v.InitData(timestamp, uid, banAllRoles);
		});
	}

	/// <summary>
	/// Fills one slot per entry, so allRoles must not outnumber the slots. Heroes in the local
	/// player's current fight lineup get the HaveFlag marker.
	/// </summary>
	public void InitBanRoles(string[] allRoles)
	{
		// 我的归属英雄，不能禁选
		var curFightRoles = new HashSet<string>();
		for (int i = 0; i < mModel.CurFightRoles.Length; i++)
		{
			curFightRoles.Add(mModel.CurFightRoles[i].Sid);
		}

		for (int i = 0; i < allRoles.Length; i++)
		{
			var cfg = GameConfig.get<RoleConfig>(allRoles[i]);
			var scfg = GameConfig.get<SummitChooseFightRolesCfg>(cfg.Sid);
			UI_BanAllRoles[i].name = cfg.Sid;
			find<FUITexture>(UI_BanAllRoles[i], "Icon").load(cfg.icon);
			var haveFlag = curFightRoles.Contains(cfg.Sid);
			find(UI_BanAllRoles[i], "HaveFlag").SetActive(haveFlag);
			UIEventListener.Get(find(UI_BanAllRoles[i], "Bg")).onClick = OnClickBanRole;
			find<UISprite>(UI_BanAllRoles[i], "PosType").spriteName = GameUtils.GetRolePosSpriteName(cfg);
			find<UISprite>(UI_BanAllRoles[i], "AtkType").spriteName = GameUtils.GetHeroAttackTypeSpriteName(cfg);
			find<UISprite>(UI_BanAllRoles[i], "IconBg").spriteName = GameUtils.GetRoleStage2SpriteName(scfg.Stage);
		}
	}

	/// <summary>
	/// The callback greys and records each banned sid. If ban-over data is waiting, it starts the
	/// final countdown. Otherwise it restarts the turn timer and enables the confirm button only
	/// when actionUid is the local player's uid.
	/// </summary>
	public void BanRole(string[] roles, int remainingTime, string actionUid)
	{
		var callback = new CallBack(() =>
		{
			for (var i = 0; i < roles.Length; i++)
			{
				find<FUITexture>("BanRole/Root/" + roles[i] + "/Icon").SetGray(true);
				find<UISprite>("BanRole/Root/" + roles[i] + "/PosType").color = DefColor.DISABLE_BTN;
				find<UISprite>("BanRole/Root/" + roles[i] + "/AtkType").color = DefColor.DISABLE_BTN;
				find<UISprite>("BanRole/Root/" + roles[i] + "/Bg").color = DefColor.DISABLE_BTN;
				find("BanRole/Root/" + roles[i] + "/Border").SetActive(false);
				mBanedRoles.Add(roles[i]);
			}

			if (mBanRoleOverData != null)
			{
				UI_BanTips1.gameObject.SetActive(false);
				UI_BanRoleSure.isEnabled = false;
				StopAllCoroutines();
				StartCoroutine(BanRoleOver(3, mBanRoleOverData));
			}
			else
			{
				StopAllCoroutines();
				var self = (actionUid == UserInfoModel.inst.Uid);
				// With no time left, no countdown starts, so no timeout is sent from here.
				if (remainingTime > 0)
					StartCoroutine(BanRoleTimer(remainingTime, self ? "Summit_BanRoleTips1_1" : "Summit_BanRoleTips1_2"));
				UI_BanRoleSure.isEnabled = self;
			}
		});

		// 匹配到假对手时，特殊处理
		if (mModel.TargetData.Uid == "0" && actionUid != "0" && roles.Length != 0)
			DelayRun(Config.get<SummitSysCfg>("MatchedNpcDelay").Num, callback);
		else
			callback();
	}

	/// <summary>
	/// The clicked object is a slot's Bg, so its parent's name is the hero sid. A disabled confirm
	/// button means it is not the local player's turn.
	/// </summary>
	void OnClickBanRole(GameObject go)
	{
		// 已点击，不准选择
		if (!UI_BanRoleSure.isEnabled) return;

		// 已点击禁选，不能点击
		if (mBanedRoles.Contains(go.transform.parent.name))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_BanRoleTips4"));
			return;
		}

		var border = find(go.transform.parent, "Border");
		var mask = find(go.transform.parent, "Mask");
		if (!border.activeSelf)
		{
			var frameNum = 0;
			// Counts active borders and refuses a new selection as soon as three are found, so at
			// most three can be marked.
			for (var i = 0; i < UI_BanAllRoles.Length; i++)
			{
				if (UI_BanAllRoles[i].Find("Border").gameObject.activeSelf)
					frameNum++;
				if (frameNum >= 3)
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_BanRoleTips3"));
					return;
				}
			}

			mask.SetActive(false);
			border.SetActive(true);
		}
		else
		{
			mask.SetActive(true);
			border.SetActive(false);
		}
	}

	/// <summary>
	/// Collects up to three marked sids in slot order; only exactly three are sent to the server.
	/// </summary>
	void OnClickBanRoleSure(GameObject go)
	{
		var list = new List<string>();
		for (var i = 0; i < UI_BanAllRoles.Length && list.Count < 3; i++)
			if (UI_BanAllRoles[i].Find("Border").gameObject.activeSelf)
				list.Add(UI_BanAllRoles[i].name);

		if (list.Count <= 2)
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_BanRoleTips2_1"));
		else
			SummitPVPNet.Inst.MatchedBanRoles(list.ToArray());
	}

	/// <summary>
	/// Args are [0] acting uid, [1] deadline timestamp and [2] newly banned sids.
	/// </summary>
	void OnBanRole(object[] args)
	{
		BanRole((string[])args[2], STime.getRemainingTime((long)args[1]), (string)args[0]);
	}

	void OnBanRoleOver(object[] args)
	{
		// 匹配到假对手时，特殊处理
		if (mModel.TargetData.Uid == "0")
		{
			// Against an NPC, storing the args defers the final countdown to the next BanRole
			// callback.
			mBanRoleOverData = args;
		}
		else
		{
			
			UI_BanTips1.gameObject.SetActive(false);
			UI_BanRoleSure.isEnabled = false;
			StopAllCoroutines();
			StartCoroutine(BanRoleOver(3, args));
		}
	}

	/// <summary>
	/// Restores the ban stage from server data: index 3 timestamp, 4 all roles, 5 acting uid, 6
	/// banned sids. It goes straight to the ban panel and relies on mModel.TargetData already being
	/// set.
	/// </summary>
	public void Reconnect(ErlArray sData)
	{
		StopAllCoroutines();
		UI_Matched.SetActive(false);
		UI_BanRole.SetActive(true);
		var timestamp = sData.Value[3].getValueString().ToLong();
		var allRoles = Array.ConvertAll(((ErlArray)sData.Value[4]).Value, a => a.getValueString());
		var battleUid = sData.Value[5].getValueString();
		var banRoles = Array.ConvertAll(((ErlArray)sData.Value[6]).Value, a => a.getValueString());

		// 匹配到的玩家信息
		InitPlayerInfo(1, mModel.TargetData.Style, mModel.TargetData.Name, mModel.TargetData.Server, mModel.TargetData.Dan);
		InitBanRoles(allRoles);
		BanRole(banRoles, STime.getRemainingTime(timestamp), battleUid);
	}
}
