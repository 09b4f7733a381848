/*
 * Lets the player swap whole line-ups between three team slots and then save or discard the
 * result. Load stores the close callback and two shallow copies of the incoming team array, and
 * OnShow draws every panel in its idle state. Pressing a panel's Change button selects it, and
 * pressing Choose on another panel swaps the two lists inside gChangedTeam and redraws only those
 * panels. Save hands gChangedTeam to the subclass's DoSaveTeam only when the three lists differ in
 * membership from gChangeBeforeTeam. Both close paths report IsChange to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class ChangeTeamBase : BaseViewWidgets
{
	public FUIButton gClose;
	public FUIButton gSave;

	public Transform TeamOneTrans;
	public Transform TeamTwoTrans;
	public Transform TeamThreeTrans;
	
	
	public GameObject gRolePre;

	public GameObject gNoRolePre;
	
	/// <summary>
	/// Holds the slot whose Change button is active, or Null when no panel is selected;
	/// OnTeamChoose reads it as the swap source.
	/// </summary>
	public Def.eChooseTeam gCurrentChangeTeam = Def.eChooseTeam.Null;
	
	public CallBack<bool> gCloseCall;
	
	/// <summary>
	/// 是否进行过更改队伍操作
	/// </summary>
	public bool IsChange = false;

	/// <summary>
	/// Array.Clone is shallow, so this array holds the same list objects as the caller's. Swaps
	/// only replace slots in gChangedTeam, which leaves this snapshot's slots pointing at the
	/// original lists.
	/// </summary>
	public List<string>[] gChangeBeforeTeam;

	public List<string>[] gChangedTeam;

	/// <summary>
	/// Called from OnClickSaveBtn only when CheckTeamIsExchange finds a membership difference.
	/// </summary>
	public abstract void DoSaveTeam(List<string>[] _team);

	public override void Init()
	{
		base.Init();
		
		TeamOneTrans = transform.Find("Content/TeamOne");
		TeamTwoTrans = transform.Find("Content/TeamTwo");
		TeamThreeTrans = transform.Find("Content/TeamThree");
			
		gClose = find<FUIButton>(transform, "Content/Close");
		gSave = find<FUIButton>(transform, "Content/Save");

		gRolePre = transform.Find("template/Role").gameObject;
		gNoRolePre = transform.Find("template/NoRole").gameObject;
	}

	protected override void Start()
	{
		base.Start();
		gClose.OnClickCallback = OnClickCloseBtn;
		gSave.OnClickCallback = OnClickSaveBtn;		
	}

	public virtual void OnClickCloseBtn(GameObject go)
	{
		if(gCloseCall != null)
		{
			gCloseCall(IsChange);
		}
		Close();
	}

	public virtual void OnClickSaveBtn(GameObject go)
	{
		if(CheckTeamIsExchange())
		{
			//保存队伍，关闭
			DoSaveTeam(gChangedTeam);
		}
		if(gCloseCall != null)
		{
			gCloseCall(IsChange);
		}
		Close();
	}
	
	/// <summary>
	/// 加载更换队伍界面
	/// </summary>
	/// <param name="Team"></param>
	public virtual void Load(List<string>[] Team, CallBack<bool> CloseCall)
	{
		// Load must run before the view is shown, because OnShow builds the grids from
		// gChangedTeam.
		gCloseCall = CloseCall;
		//更换前的队伍
		gChangeBeforeTeam = (List<string>[])Team.Clone();
		//当前队伍
		gChangedTeam = (List<string>[])Team.Clone();
	}

	protected override void OnShow()
	{
		base.OnShow();
		
		LoadChangeTeam();
	}

	public virtual void LoadChangeTeam()
	{
		LoadTeam(Def.eChooseTeam.TeamOne,TeamOneTrans,true,false);
		LoadTeam(Def.eChooseTeam.TeamTwo,TeamTwoTrans,true,false);
		LoadTeam(Def.eChooseTeam.TeamThree,TeamThreeTrans,true,false);
	}

	/// <summary>
	/// When init is true, each panel shows only its Change button. Otherwise the selected panel
	/// fades in its Select highlight, and the other panels fade in a Mask and a Choose button, each
	/// from alpha 0 to 1 over one second.
	/// </summary>
	public virtual void LoadTeam(Def.eChooseTeam team,Transform teamTrans,bool  init,bool isChoose,bool isExchange=false)
	{
		UISprite mask = find<UISprite>(teamTrans, "Mask");
		UISprite select = find<UISprite>(teamTrans, "Select");
		FUIButton changeBtn = find<FUIButton>(teamTrans, "Change");
		FUIButton chooseBtn = find<FUIButton>(teamTrans, "Choose");
		UIGrid grid = find<UIGrid>(teamTrans, "Grid");
		if(init)
		{
			mask.gameObject.SetActive(false);
			chooseBtn.gameObject.SetActive(false);
			changeBtn.gameObject.SetActive(true);
			select.gameObject.SetActive(false);
		}
		else
		{
			mask.alpha = 0;
			select.alpha = 0;
			mask.gameObject.SetActive(!isChoose);
			chooseBtn.gameObject.SetActive(!isChoose);
			changeBtn.gameObject.SetActive(isChoose);
			select.gameObject.SetActive(isChoose);
			if(!isChoose) TweenAlpha.Begin(mask.gameObject,1,1);
			if(isChoose) TweenAlpha.Begin(select.gameObject,1,1);
		}

		// Assigning the callbacks replaces the handlers from earlier calls, so redrawing a panel
		// does not stack click handlers.
		changeBtn.OnClickCallback = (GameObject arg0) => { OnTeamChange(team); };
		chooseBtn.OnClickCallback = (GameObject arg0) => { OnTeamChoose(team); };

		// After a swap the grid still holds the old role cells. It is cleared here and refilled by
		// the coroutine; a grid that is not cleared is never redrawn, because LoadRoleGrid skips
		// grids that already have children.
		if(isExchange)
		{
			Utils.clearChild(grid.transform);
			StartCoroutine(WaitLoadRoleGrid(grid,team));
		}
		else
		{
			LoadRoleGrid(grid,team);
		}
	}

	System.Collections.IEnumerator WaitLoadRoleGrid(UIGrid grid,Def.eChooseTeam team)
	{
		// In a Unity coroutine, yielding an int waits one frame, so the refill runs on the next
		// frame.
		yield return 2;
		LoadRoleGrid(grid,team);
		yield return 1;
	}

	void LoadRoleGrid(UIGrid grid,Def.eChooseTeam team)
	{
		// A grid that has any child is left as it is; this stops repeated calls such as OnShow or
		// OnTeamChange from duplicating cells.
		if(grid.transform.childCount <= 0)
		{
			List<string> teamStr = gChangedTeam[(int)team];
			for(int i = 0; i < teamStr.Count; i++)
			{
				GameObject role = NGUITools.AddChild(grid.gameObject,gRolePre);
				LoadRole(role.transform,teamStr[i]);
			}
			
			//补上剩余空位
			if(teamStr.Count < GetMaxChooseCount())
			{
				// Slots up to GetChooseCountLimt are shown as open and the rest up to
				// GetMaxChooseCount as locked. For example, with a team of 3, a limit of 4 and a
				// maximum of 5, one slot is open and one is locked.
				int noChooseNum = GetChooseCountLimt() - teamStr.Count;
				for(int i = 0; i < GetMaxChooseCount() - teamStr.Count; i++)
				{
					GameObject noRole = NGUITools.AddChild(grid.gameObject,gNoRolePre);
					LoadNoRole(noRole.transform,(i+1) <= noChooseNum);
				}
			}
			grid.repositionNow = true;
		}
	}
	
	public virtual int GetMaxChooseCount()
	{
		return 5;
	}
	
	public virtual int GetChooseCountLimt()
	{
		return 5;
	}

	public virtual void LoadRole(Transform r,string sid)
	{
		r.gameObject.SetActive(true);
		RoleData role = BagModel.inst.GetRoleDataBySid(sid);
		Transform hero = r.Find("hero");
		FUITexture pic = hero.GetComponent<FUITexture>();
		pic.load(role.baseData.icon);
		find<FUILabel>(hero, "lv").setText(role.Lv.ToString());
		find<UISprite>(hero, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(role);

		GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetRoleStageBgSpriteName(role.Sid).ToInt(), GameUtils.GetRoleStagePlusByRoleSid(role.Sid));
		GameObject prefab = hero.Find("starPrefab").gameObject;
		UIGrid starGrid = find<UIGrid>(hero, "starBack/starGrid");

		Utils.clearChild(starGrid.transform);
		// Adds one star per point of role.Star, after clearing the stars that are already in the
		// grid.
		for(int i = 0; i < role.Star ; i ++)
		{
			GameObject star = NGUITools.AddChild(starGrid.gameObject,prefab);
			star.SetActive(true);
			star.transform.localPosition = Vector3.zero;
			star.transform.localScale = Vector3.one * 0.55f;
		}
		starGrid.repositionNow = true;
		
		UISprite zw = find<UISprite>(r, "zw");
		zw.spriteName = GameUtils.GetRolePosSpriteName(role.baseData);
		UISprite arms = find<UISprite>(r,"attack");
		arms.spriteName = role.baseData.Corner;
	}

	public virtual void LoadNoRole(Transform r,bool isNoChoose) //isNoChoose 可替补
	{
		r.gameObject.SetActive(true);
		GameObject noChoose = r.Find("NoChoose").gameObject;
		GameObject Lock = r.Find("Lock").gameObject;
		// NoChoose and Lock are exclusive, so each empty cell shows exactly one of them.
		noChoose.SetActive(isNoChoose);
		Lock.SetActive(!isNoChoose);
	}

	public virtual void OnTeamChange(Def.eChooseTeam team)
	{
		// Pressing Change on the panel that is already selected clears the selection and returns
		// all three panels to the idle layout.
		if(gCurrentChangeTeam == team)
		{
			gCurrentChangeTeam = Def.eChooseTeam.Null;
			LoadTeam(Def.eChooseTeam.TeamOne,TeamOneTrans,true,false);
			LoadTeam(Def.eChooseTeam.TeamTwo,TeamTwoTrans,true,false);
			LoadTeam(Def.eChooseTeam.TeamThree,TeamThreeTrans,true,false);
		}
		else
		{
			gCurrentChangeTeam = team;
			LoadTeam(Def.eChooseTeam.TeamOne,TeamOneTrans,false,team == Def.eChooseTeam.TeamOne);
			LoadTeam(Def.eChooseTeam.TeamTwo,TeamTwoTrans,false,team == Def.eChooseTeam.TeamTwo);
			LoadTeam(Def.eChooseTeam.TeamThree,TeamThreeTrans,false,team == Def.eChooseTeam.TeamThree);
		}
	}
	
	/// <summary>
	/// 选择另一个队伍交换
	/// </summary>
	/// <param name="team"></param>
	public virtual void OnTeamChoose(Def.eChooseTeam team)
	{
		// The lists in the selected slot and the pressed slot trade places, and only those two
		// panels are rebuilt with isExchange.
		ExChangeTeam(gCurrentChangeTeam,team);
		
		bool isOneChange = gCurrentChangeTeam == 0 || team == Def.eChooseTeam.TeamOne;
		if(isOneChange)LoadTeam(Def.eChooseTeam.TeamOne,TeamOneTrans,false,team == Def.eChooseTeam.TeamOne,true);
		bool isTwoChange = gCurrentChangeTeam == Def.eChooseTeam.TeamTwo || team == Def.eChooseTeam.TeamTwo;
		if(isTwoChange)LoadTeam(Def.eChooseTeam.TeamTwo,TeamTwoTrans,false,team == Def.eChooseTeam.TeamTwo,true);
		bool isThreeChange = gCurrentChangeTeam == Def.eChooseTeam.TeamThree || team == Def.eChooseTeam.TeamThree;
		if(isThreeChange)LoadTeam(Def.eChooseTeam.TeamThree,TeamThreeTrans,false,team == Def.eChooseTeam.TeamThree,true);
		// IsChange is set after any swap, even one that is later undone. Save decides by content
		// instead, through CheckTeamIsExchange.
		IsChange = true;
		// The selection moves to the pressed slot, which now holds the list that was just moved,
		// so the highlight follows that list.
		gCurrentChangeTeam = team;
	}
	
	/// <summary>
	/// 将队伍保存到需要保存的相应位置
	/// </summary>
	/// <param name="t"></param>
	/// <param name="target"></param>
	public void ExChangeTeam(Def.eChooseTeam t, Def.eChooseTeam target)
	{
		// The target list is read before the first write, because SaveGuardTeam overwrites that
		// slot.
		List<string> tempTeam = gChangedTeam[(int)target];
		SaveGuardTeam(target,gChangedTeam[(int)t]);
		SaveGuardTeam(t,tempTeam);
	}

	/// <summary>
	/// 保存换队伍数据
	/// </summary>
	/// <param name="team"></param>
	/// <param name="roles"></param>
	public void SaveGuardTeam(Def.eChooseTeam team,List<string> roles)
	{
		// A Null slot is ignored, so the swap only writes real slot indices.
		if(team != Def.eChooseTeam.Null)
			gChangedTeam[(int)team] = roles;
	}
	
	/// <summary>
	/// 是否调整了队伍
	/// </summary>
	/// <returns></returns>
	public bool CheckTeamIsExchange()
	{
		bool result = false;
		if(gChangeBeforeTeam != null
		   && gChangedTeam != null)
		{
			result = CheckTeamIsExchange(gChangeBeforeTeam,gChangedTeam);
		}
		return result;
	}
	
	/// <summary>
	/// 是否调整了队伍
	/// </summary>
	/// <returns></returns>
	public bool CheckTeamIsExchange(List<string>[] changeBeforeTeam
	                                ,List<string>[] currentTeam)
	{
		bool result = false;
		if(changeBeforeTeam != null
		   && currentTeam != null)
		{
			//比较上阵队伍是否一致
			List<string> oldTeam = changeBeforeTeam[0];
			List<string> newTeam = currentTeam[0];
			// Each slot compares as a set. A different count or any new member marks a change, but
			// order does not: [a, b] against [b, a] gives false.
			if(newTeam.Count != oldTeam.Count)
			{
				result = true;
			}
			else
			{
				for(int i = 0; i < newTeam.Count; i++)
				{
					if(!oldTeam.Contains(newTeam[i]))
					{
						result = true;
						break;
					}
				}
			}
			
			//比较指挥官是否一致
			oldTeam = changeBeforeTeam[1];
			newTeam = currentTeam[1];
			if(newTeam.Count != oldTeam.Count)
			{
				result = true;
			}
			else
			{
				for(int i = 0; i < newTeam.Count; i++)
				{
					if(!oldTeam.Contains(newTeam[i]))
					{
						result = true;
						break;
					}
				}
			}
			
			//比较替补是否一致
			oldTeam = changeBeforeTeam[2];
			newTeam = currentTeam[2];
			if(newTeam.Count != oldTeam.Count)
			{
				result = true;
			}
			else
			{
				for(int i = 0; i < newTeam.Count; i++)
				{
					if(!oldTeam.Contains(newTeam[i]))
					{
						result = true;
						break;
					}
				}
			}
		}

		// Slots 0, 1 and 2 are checked separately, so swapping two teams with different members
		// reports true for both slots.
		return result;
	}
}
