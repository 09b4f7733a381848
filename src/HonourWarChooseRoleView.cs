/*
 * Lets the player set two five-hero teams, each with one guard hero, for the honour war finals,
 * and ask the server to refresh fight data on a cooldown. The team lists live in HonourWarModel as
 * FinalFirstTeam and FinalSecondTeam. The guard choices stay in the local two-slot mGuardHeros
 * array until the sure button hands it to the model and sends both teams through
 * HonourWarNet.SetGuardTeam. Awake finds widgets, Start wires buttons, and OnShow reads the model,
 * builds the slots with InitItem and starts the refresh countdown that Update ticks down. Each
 * edit path (change buttons, slot clicks, one-key pick) writes the model's team lists, then
 * redraws through SetDefenseTeam or UpdateItem, which ends in SetGuardRole.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class HonourWarChooseRoleView : BaseViewWidgets
{
	private Transform L_Transform;

	private FUILabel descInfo;

	private Transform tempelItem;

	private FUIButton BtnSure;

	private FUIButton BtnChangeF;

	private FUIButton BtnChangeS;

	private FUIButton mRefreshBtn;

	private FUILabel mRefreshBtnLabel;

	private FUILabel mFTips;

	private FUILabel mSTips;

	private FUITexture mGuardFirstIcon;

	private FUITexture mGuardSecondIcon;

	private FUIButton BtnOneKeyChoose;

	private UIGrid m_FirstGrid;

	private UIGrid m_SubGrid;

	private Transform mHeroItem;

	private FUIButton mCloseBtn;

	private FUILabel mFirstTip;

	private FUILabel mSubTip;

	private FUILabel mTips;

	/// <summary>
	/// Team lists held when the view was shown or last saved. The close button writes them back
	/// into the model, so team edits not confirmed with the sure button are replaced on close.
	/// </summary>
	private List<string> mFirstRole = new List<string>();

	private List<string> mSubRole = new List<string>();

	/// <summary>
	/// Seconds left on the refresh cooldown. While positive, the refresh button stays disabled and
	/// its label shows the countdown.
	/// </summary>
	private double mLeftTime = 0;

	/// <summary>
	/// Set while the countdown runs, so Update re-enables the refresh button only once, on the
	/// first frame after the countdown reaches zero.
	/// </summary>
	private bool mIsInCdTime = false;

    private HonourWarModel mModel;

    /// <summary>
    /// Guard hero sid per team: index 0 for the first team, index 1 for the second. Null, empty or
    /// "0" means no guard, as checked wherever the array is read.
    /// </summary>
    public string[] mGuardHeros = new string[2];

	protected override void Awake()
	{
		base.Awake();
		// Every lookup below uses a fixed path in the view's prefab hierarchy, so those paths must
		// match the prefab.
		L_Transform = transform;
		//文本描述
		descInfo = L_Transform.FindObj<FUILabel>("Content/desc");
		tempelItem = L_Transform.FindObj<Transform>("Temple");
		//确定按钮
		BtnSure = L_Transform.FindObj<FUIButton>("Content/BtnSure");
		BtnChangeF = L_Transform.FindObj<FUIButton>("Content/firstBg/BtnChange");
		BtnChangeS = L_Transform.FindObj<FUIButton>("Content/subBg/BtnChange");
		m_FirstGrid = L_Transform.FindObj<UIGrid>("Content/FirstRoot");
		m_SubGrid = L_Transform.FindObj<UIGrid>("Content/SubRoot");
		mCloseBtn = L_Transform.FindObj<FUIButton>("Content/closeBtn");
        mFirstTip = L_Transform.FindObj<FUILabel>("Content/firstBg/tips");
        mSubTip = L_Transform.FindObj<FUILabel>("Content/subBg/tips");

        mRefreshBtn = L_Transform.FindObj<FUIButton>("Content/refreshBtn");

        mGuardFirstIcon = transform.Find("Content/firstBg/guard/icon").GetComponent<FUITexture>();

        mGuardSecondIcon = transform.Find("Content/subBg/guard/icon").GetComponent<FUITexture>();
        mRefreshBtnLabel = mRefreshBtn.transform.Find("Label").GetComponent<FUILabel>();

        BtnOneKeyChoose = L_Transform.Find("Content/oneKeyBtn").GetComponent<FUIButton>();

        mFTips = L_Transform.Find("Content/firstBg/Name").GetComponent<FUILabel>();

        mSTips = L_Transform.Find("Content/subBg/Name").GetComponent<FUILabel>();

        mTips = L_Transform.Find("Content/tips").GetComponent<FUILabel>();

        mModel = HonourWarModel.inst;

        // Starts from the model's saved guard team. Changes made here reach the model only in
        // OnSureClick.
        mGuardHeros = mModel.GuardArtificeTeamFinal.ShallowClone();
	}

	protected override void Start()
	{
		base.Start();

		// Closing restores mFirstRole and mSubRole into the model. Edits assign the model's team
		// properties rather than these fields, so these still hold the lists from OnShow or the
		// last successful save.
		mCloseBtn.OnClickCallback = delegate(GameObject go) 
		{
			Close();
			mModel.FinalFirstTeam = mFirstRole;
			mModel.FinalSecondTeam = mSubRole;
		};
		BtnSure.OnClickCallback = OnSureClick;
		mRefreshBtn.OnClickCallback = OnRefreshClick;
		BtnOneKeyChoose.OnClickCallback = OnOneKeySelectClick;

		mFirstTip.text = Lang.get("HonourWar_selectTeamTips1");
		mTips.setText(Lang.get("HonourWar_selectTeamTips2"));
		SetTips();
	}

	protected override void OnShow()
	{
        base.OnShow();
		// These take the model's current list references. The close handler in Start puts them
		// back.
		mFirstRole = mModel.FinalFirstTeam;
		mSubRole = mModel.FinalSecondTeam;
		// Passing false suppresses the tip, so opening the view outside the change window only
		// hides the edit buttons.
		bool isInChangeTime = IsInChangeTeamTime(false);
		BtnSure.gameObject.SetActive(isInChangeTime);
		BtnOneKeyChoose.gameObject.SetActive(isInChangeTime);
		IsBtnVisible(isInChangeTime);

		// Remaining cooldown from the model's next refresh time. For example, a next refresh at
		// now+90 gives 90 and the button starts disabled; zero or less leaves it enabled with the
		// ready text.
		mLeftTime = mModel.NextRefreshFightTime - STime.getNowUnixTime();
		if (mLeftTime > 0) mRefreshBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
		else mRefreshBtnLabel.setText(Lang.get("HonourWar_selectTeamTips5"));

		InitItem();
	}

	/// <summary>
	/// The refresh button and its tip appear only when the model's IsHideDataBtn is true and the
	/// change window is closed. During the window, the sure and one-key buttons show instead.
	/// </summary>
	private void IsBtnVisible(bool isInChangeTime)
	{
		bool showRefreshTip = HonourWarModel.inst.IsHideDataBtn() && !isInChangeTime;

		mRefreshBtn.gameObject.SetActive(showRefreshTip);
		mTips.gameObject.SetActive(showRefreshTip);
	}

	protected override void Update()
	{
		base.Update();
        // Counts down by frame time. For example, 90 reaches 0 after about 90 seconds of frames,
        // and the label is redrawn each frame with the "m:s" format.
        if (mLeftTime > 0)
        {
            mLeftTime -= Time.deltaTime;
            mIsInCdTime = true;
            mRefreshBtnLabel.setText(Utils.SecondFormatTohhmmss(mLeftTime, "m:s"));
        }
        else
        {
            // Runs once after the countdown ends. mIsInCdTime guards it, so the button and label
            // are not reset every frame.
            if (mIsInCdTime)
            {
                mRefreshBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                mRefreshBtnLabel.setText(Lang.get("HonourWar_selectTeamTips5"));
                mIsInCdTime = false;
            }
        }
	}

	/// <summary>
	/// Picks the two team name labels by final stage, one pair of keys per two rounds. Any other
	/// stage leaves the labels as they were.
	/// </summary>
	private void SetTips()
	{
		if (mModel.currentStage == HonourWarStage.Finals64To32
			|| mModel.currentStage == HonourWarStage.Finals32To16)
		{
            mFTips.setText(Lang.get("HonourWar_team4"));
			mSTips.setText(Lang.get("HonourWar_team5"));
		}
		else if (mModel.currentStage == HonourWarStage.Finals16To8
				|| mModel.currentStage == HonourWarStage.Finals8To4)
		{
            mFTips.setText(Lang.get("HonourWar_team6"));
			mSTips.setText(Lang.get("HonourWar_team7"));
		}
		else if(mModel.currentStage == HonourWarStage.Finals4To2 
				|| mModel.currentStage == HonourWarStage.Finals2To1)
		{
			mFTips.setText(Lang.get("HonourWar_team9"));
			mSTips.setText(Lang.get("HonourWar_team8"));
		}
	}

	/// <summary>
	/// Rebuilds both grids with five slots each from the template and names them "1" to "5" so
	/// UpdateItem can find them later. Each slot is filled with the team member at the same index.
	/// </summary>
	private void InitItem()
    {
		Utils.clearChildImmediate(m_SubGrid.transform);
		Utils.clearChildImmediate(m_FirstGrid.transform);
        for (int i = 0; i <5; i++)
        {
            GameObject go = NGUITools.AddChild(m_SubGrid.gameObject, tempelItem.gameObject);
            go.name = (i + 1).ToString();
			// Slots past the end of the team, or every slot when the team is null, get the empty
			// look. A sid with no RoleConfig skips SetRoleShow, so that slot keeps the template
			// look and gets no click handler.
			if (mModel.FinalSecondTeam != null && i < mModel.FinalSecondTeam.Count)
            {
				RoleConfig roleCfg = GameConfig.get<RoleConfig>(mModel.FinalSecondTeam[i]);
				if (roleCfg != null)
				{
	                SetRoleShow(go, roleCfg, ChooseRoleType.SubCamp);
				}
            }
            else
            {
                SetRoleShow(go, null, ChooseRoleType.SubCamp);
            }
        }
        // repositionNow asks the grid to lay out its new children on its next update.
        m_SubGrid.repositionNow = true;
        for (int i = 0; i <5; i++)
        {
            GameObject go = NGUITools.AddChild(m_FirstGrid.gameObject, tempelItem.gameObject);
            go.name = (i + 1).ToString();
			if (mModel.FinalFirstTeam != null && i < mModel.FinalFirstTeam.Count)
            {
				RoleConfig roleCfg = GameConfig.get<RoleConfig>(mModel.FinalFirstTeam[i]);
				if (roleCfg != null)
				{
                    SetRoleShow(go, roleCfg, ChooseRoleType.FirstCamp);
				}
            }
            else
            {
                SetRoleShow(go, null, ChooseRoleType.FirstCamp);
            }
        }
		m_FirstGrid.repositionNow = true;
        // Second-team change button. It opens the picker under this view with five hero places and
        // one guard place.
        BtnChangeS.OnClickCallback = delegate(GameObject arg0) 
        {
			// Outside the change window, this shows the tip and does nothing else.
			if (!IsInChangeTeamTime()) return;
			int heroCount = 5;
			ChooseRoleWigets ChooseRole = GetWidgets<ChooseRoleWigets>(RootView.ViewInfo.DicGet("ChooseRole"), L_Transform);
            ChooseRole.SetGuardCound(1);
            ChooseRole.GuardFighterRoles = new List<string>();
            //设置另一个队伍的数据
            SetAnotherTeamRole(ChooseRole, ChooseRoleType.SubCamp);
            if(!string.IsNullOrEmpty(mGuardHeros[1]) && !mGuardHeros[1].Equals("0"))
                ChooseRole.GuardFighterRoles.Add(mGuardHeros[1]);

            // The callback receives the picker's transform and restyles it for this mode. The back
            // button closes it, the attack button becomes the confirm button, and the title shows
            // the three-per-row hint in white at size 28.
            ChooseRole.InitData(Def.SrcType.HONOUR_WAR, ChooseRoleType.SubCamp, heroCount, delegate(Transform trans) 
            {
                trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject goo) 
                {
                    ChooseRole.CloseWiget();
                };

                Transform chooseTrans = trans.Find("Content/attack");
                chooseTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("sure");

                trans.Find("Content/arenaMore").gameObject.SetActive(true);
                trans.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_sub", null, true);

                Transform lbTitleTransform = trans.Find("Content/tittle/Label");
                lbTitleTransform.parent.gameObject.SetActive(true);
                lbTitleTransform.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", new string[] { "3" });
                lbTitleTransform.GetComponent<UILabel>().color = Color.white;
                lbTitleTransform.GetComponent<UILabel>().fontSize = 28;

                // Confirm handler. An empty pick clears the team. Otherwise the picked guard
                // replaces mGuardHeros[1] (or clears it), and the team is saved at once when five
                // heroes are picked, or only after the player accepts a prompt when fewer are.
                chooseTrans.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg1) 
                {
                    List<string> TempTeam = new List<string>();
                    if (ChooseRole.GetChooseRole().Count > 0)
                    {
                        if (ChooseRole.GuardFighterRoles.Count > 0)
                            mGuardHeros[1] = ChooseRole.GuardFighterRoles[0];
                        else mGuardHeros[1] = null;

                        if (ChooseRole.GetChooseRole().Count >= heroCount)
                        {
                            StringBuilder TempRoleId = new StringBuilder();
                            foreach (KeyValuePair<string, RoleData> item in ChooseRole.GetChooseRole())
                            {
                                TempRoleId.Append(item.Value.baseData.Sid).Append(",");
                                TempTeam.Add(item.Value.baseData.Sid);
                            }

                            // Drops the trailing comma: picks a and b build "a,b," which becomes
                            // "a,b". The loop ran at least once on this path, so the builder is
                            // never empty here.
                            string str = TempRoleId.ToString().Substring(0, TempRoleId.Length - 1);
							// The model keeps the order returned by ArenaMoreModel.OrderByRole,
							// not the order of the picks.
							mModel.FinalSecondTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                            SetDefenseTeam(str);
                            ChooseRole.CloseWiget();
                        }
                        else
                        {
                            // Fewer than five picked. Pressing button type 1 saves the partial
                            // team exactly as above. Any other choice leaves the picker open and
                            // the team unchanged, though mGuardHeros[1] was already updated above.
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                            {
                                btns = Lang.get("cancelOrSure"),
                                content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                                title = "",
                                callback = delegate(int typee, object[] args) {
                                    if (typee == 1)
                                    {
                                        StringBuilder TempRoleId = new StringBuilder();
                                        foreach (KeyValuePair<string, RoleData> item in ChooseRole.GetChooseRole())
                                        {
                                            TempRoleId.Append(item.Value.baseData.Sid).Append(",");
                                            // TempTeam is captured from the confirm handler and
                                            // filled only here, after the player accepts.
                                            TempTeam.Add(item.Value.baseData.Sid);
                                        }

                                        string str = TempRoleId.ToString().Substring(0, TempRoleId.Length - 1);
                                        mModel.FinalSecondTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        SetDefenseTeam(str);
                                        ChooseRole.CloseWiget();
                                    }
                                },
                                zPos = -800
                            });
                        }
                    }
                    else
                    {
                        // No heroes picked: the second team becomes empty and the guard slot keeps
                        // its value.
                        mModel.FinalSecondTeam = new List<string>();
                        UpdateItem();
                        ChooseRole.CloseWiget();
                    }
				};
			});
		};

		// First-team change button. It follows the same flow as the second-team one, but the
		// picker is parented under RootView, and completion is judged by the picker's
		// CheckChooseOver instead of a count of five.
		BtnChangeF.OnClickCallback = delegate(GameObject arg0) 
        {
			int heroCount = 5;
			if (!IsInChangeTeamTime()) return;
			ChooseRoleWigets ChooseRole = GetWidgets<ChooseRoleWigets>(RootView.ViewInfo.DicGet("ChooseRole"), RootView.transform);
            ChooseRole.SetGuardCound(1);
            ChooseRole.GuardFighterRoles = new List<string>();
			//设置另一个队伍的数据
			SetAnotherTeamRole(ChooseRole, ChooseRoleType.FirstCamp);
            if (!string.IsNullOrEmpty(mGuardHeros[0]) && !mGuardHeros[0].Equals("0"))
                ChooseRole.GuardFighterRoles.Add(mGuardHeros[0]);

			ChooseRole.InitData(Def.SrcType.HONOUR_WAR, ChooseRoleType.FirstCamp, heroCount, delegate(Transform trans) 
            {
                trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject goo) 
                {
                    ChooseRole.CloseWiget();
                };

                Transform chooseTrans = trans.Find("Content/attack");
                chooseTrans.Find("Label").GetComponent<UILabel>().text = Lang.get("sure");

                trans.Find("Content/arenaMore").gameObject.SetActive(true);
                trans.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_first", null, true);

                Transform lbTitleTransform = trans.Find("Content/tittle/Label");
                lbTitleTransform.parent.gameObject.SetActive(true);
                lbTitleTransform.GetComponent<UILabel>().fontSize = 28;
                lbTitleTransform.GetComponent<UILabel>().color = Color.white;
                lbTitleTransform.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", new string[] { "3" });

                chooseTrans.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg1) 
                {
                    List<string> TempTeam = new List<string>();
                    if (ChooseRole.GetChooseRole().Count > 0)
                    {
                        if (ChooseRole.GuardFighterRoles.Count > 0)
                            mGuardHeros[0] = ChooseRole.GuardFighterRoles[0];
                        else mGuardHeros[0] = null;

                        // CheckChooseOver decides whether the pick counts as complete; if not, the
                        // same accept prompt as for the second team is shown.
                        if (ChooseRole.CheckChooseOver())
                        {
                            StringBuilder TempRoleId = new StringBuilder();
                            foreach (KeyValuePair<string, RoleData> item in ChooseRole.GetChooseRole())
                            {
                                TempRoleId.Append(item.Value.baseData.Sid).Append(",");
                                TempTeam.Add(item.Value.baseData.Sid);
                            }

                            string str = TempRoleId.ToString().Substring(0, TempRoleId.Length - 1);
							mModel.FinalFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                            SetDefenseTeam(str);
                            ChooseRole.CloseWiget();
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                            {
                                btns = Lang.get("cancelOrSure"),
                                content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                                title = "",
                                callback = delegate(int typee, object[] args) {
                                    if (typee == 1)
                                    {
                                        StringBuilder TempRoleId = new StringBuilder();
                                        foreach (KeyValuePair<string, RoleData> item in ChooseRole.GetChooseRole())
                                        {
                                            TempRoleId.Append(item.Value.baseData.Sid).Append(",");
                                            TempTeam.Add(item.Value.baseData.Sid);
                                        }

                                        string str = TempRoleId.ToString().Substring(0, TempRoleId.Length - 1);
                                        mModel.FinalFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        SetDefenseTeam(str);
                                        ChooseRole.CloseWiget();
                                    }
                                },
                                zPos = -800
                            });
                        }
                    }
                    else
                    {
                        // Empty pick: the empty TempTeam becomes the first team, and
                        // SetDefenseTeam redraws through UpdateItem. The result matches the second
                        // team's empty branch.
                        StringBuilder TempRoleId = new StringBuilder();
                        string str = "";
                        mModel.FinalFirstTeam = TempTeam;
                        SetDefenseTeam(str);
                        ChooseRole.CloseWiget();
                    }
				};
			});

		};

		// Draws the guard icons once the slots exist.
		SetGuardRole();
	}

	/// <summary>
	/// 确定按钮点击回调
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnSureClick(GameObject go)
	{
		// Both teams need at least one hero. A null or empty team shows the same tip and sends
		// nothing.
		if (mModel.FinalFirstTeam == null || (mModel.FinalFirstTeam != null && mModel.FinalFirstTeam.Count <= 0))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips15"));
			return;
		}

		if (mModel.FinalSecondTeam == null || (mModel.FinalSecondTeam != null && mModel.FinalSecondTeam.Count <= 0))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips15"));
			return;
		}

		// The window check comes after the team checks, so an empty team shows its own tip even
		// outside the window.
		if (!IsInChangeTeamTime())
			return;


        List<string>[] TempTeam = new List<string>[2];
        TempTeam[0] = mModel.FinalFirstTeam;
        TempTeam[1] = mModel.FinalSecondTeam;
        // The guard array is handed to the model before the request is sent, so the model holds it
        // even if no reply comes back.
        HonourWarModel.inst.GuardArtificeTeamFinal = mGuardHeros;

        // On the server's reply, the saved lists become the ones the close handler restores, then
        // the view closes.
        GameNetBase.getNet<HonourWarNet>().SetGuardTeam(TempTeam, delegate(object o) {
			mFirstRole = mModel.FinalFirstTeam;
			mSubRole = mModel.FinalSecondTeam;
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips16"));
            Close();
        });
	}

	/// <summary>
	/// During the cooldown, only a tip is shown. Otherwise the server is asked to refresh, and on
	/// reply the cooldown restarts from HonourWarConfig "1". For example, UpdateFightCD 300 sets
	/// the next refresh time to now+300 and the countdown to 300.
	/// </summary>
	private void OnRefreshClick(GameObject go)
	{
        if(mLeftTime > 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_selectTeamTips3"));
		}
        else GameNetBase.getNet<HonourWarNet>().UpdateFightToServer(delegate(object o) 
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_selectTeamTips4"));
            HonourWarConfig mConfig = GameConfig.get<HonourWarConfig>("1");
            mModel.NextRefreshFightTime = STime.getNowUnixTime() + mConfig.UpdateFightCD;
            mLeftTime = mConfig.UpdateFightCD;
            mIsInCdTime = true;
            mRefreshBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        });
	}

	/// <summary>
	/// Each team change ends here, and the slots are redrawn through UpdateItem.
	/// </summary>
	private void SetDefenseTeam(string teamRoles)
	{
		UpdateItem();
	}

	/// <summary>
	/// Refills the existing slots without rebuilding them. Each child is found by the name InitItem
	/// gave it, so InitItem must have run first. The index rules match InitItem, and the guard
	/// icons are redrawn at the end.
	/// </summary>
	private void UpdateItem()
	{
		for(int match =0; match <  m_SubGrid.transform.childCount; match ++)
		{
			GameObject go = m_SubGrid.transform.Find((match + 1).ToString()).gameObject;
			if (mModel.FinalSecondTeam != null && match < mModel.FinalSecondTeam.Count)
			{
					RoleConfig roleCfg = GameConfig.get<RoleConfig>(mModel.FinalSecondTeam[match]);
					if (roleCfg != null)
					{
						SetRoleShow(go, roleCfg, ChooseRoleType.SubCamp);
					}
			}
			else
			{
				SetRoleShow(go, null, ChooseRoleType.SubCamp);
			}
		}
		m_SubGrid.repositionNow = true;
		for(int match =0; match <  m_FirstGrid.transform.childCount; match ++)
		{
			GameObject go = m_FirstGrid.transform.Find((match + 1).ToString()).gameObject;
			if (mModel.FinalFirstTeam != null && match < mModel.FinalFirstTeam.Count)
			{
					RoleConfig roleCfg = GameConfig.get<RoleConfig>(mModel.FinalFirstTeam[match]);
					if (roleCfg != null)
					{
						SetRoleShow(go, roleCfg, ChooseRoleType.FirstCamp);
					}
			}
			else
			{
                SetRoleShow(go, null, ChooseRoleType.FirstCamp);
            }
        }
		m_FirstGrid.repositionNow = true;

		SetGuardRole();
    }

    /// <summary>
    /// Draws one slot and assigns its click handler. The hero widget is created once per slot as a
    /// child named InfoRoot, shifted down 14 units and scaled to 0.8; later calls find and reuse
    /// it.
    /// </summary>
    private void SetRoleShow(GameObject go, RoleConfig role, ChooseRoleType type)
    {
		go.SetActive(true);
		go.GetComponent<FUITexture>().mainTexture = null;
		// The hero widget prefab is fetched on first use and cached for all slots.
		if (mHeroItem == null)
			mHeroItem = RootView.ViewInfo.DicGet("HeroItemCommon");
		Transform notips = go.transform.Find("noTips");
		CommonHeroItem heroItem;
		if (go.transform.Find("InfoRoot") == null)
		{
			heroItem = GetWidgets<CommonHeroItem>(mHeroItem, go.transform);
            heroItem.name = "InfoRoot";
			heroItem.transform.localPosition = heroItem.transform.localPosition + new Vector3(0, -14, 0);
			heroItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
        else heroItem = go.transform.Find("InfoRoot").GetComponent<CommonHeroItem>();
		if (role != null)
		{
			if(notips) notips.gameObject.SetActive(false);
            heroItem.gameObject.SetActive(true);
			// A role the bag does not hold leaves the widget active but not refreshed, so it keeps
			// whatever it last showed.
			RoleData roleData = BagModel.inst.GetRoleDataBySid(role.Sid);
			if (roleData != null)
			{
				heroItem.OnRefresh(new HeroItemInfo
					{
						RoleCfg = role,
						Stage = roleData.Stage,
						Star = roleData.Star,
						Lv = roleData.Lv,
						ShowStar = true,
						ShowStage = true,
						ShowLv = true,
						SkinSid = RoleSkinModel.inst.GetMySkinSidBy(role.Sid)
					});
			}
        }
        else
        {
            // Empty slot: the hero widget is hidden and the noTips node is shown. This branch
            // expects noTips to exist.
            heroItem.gameObject.SetActive(false);
            notips.gameObject.SetActive(true);
        }
        FUIButton mButton = go.transform.GetComponent<FUIButton>();
        // Assigning replaces the previous handler, so redraws do not stack handlers. The closure
        // captures type, which decides which team and which guard index the picker edits.
        mButton.OnClickCallback = delegate(GameObject arg0) 
        {
            int heroCount = 5;
			if (!IsInChangeTeamTime()) return;
			ChooseRoleWigets ChooseRole = GetWidgets<ChooseRoleWigets>(RootView.ViewInfo.DicGet("ChooseRole"), L_Transform);
			ChooseRole.GuardFighterRoles = new List<string>();
			ChooseRole.SetGuardCound(1);
			//设置另一个队伍的数据
			if(type == ChooseRoleType.FirstCamp)
			{
				SetAnotherTeamRole(ChooseRole, ChooseRoleType.FirstCamp);
	            if(!string.IsNullOrEmpty(mGuardHeros[0]) && !mGuardHeros[0].Equals("0"))
	                ChooseRole.GuardFighterRoles.Add(mGuardHeros[0]);
			}
			else
			{
				SetAnotherTeamRole(ChooseRole, ChooseRoleType.SubCamp);
				if(!string.IsNullOrEmpty(mGuardHeros[1]) && !mGuardHeros[1].Equals("0"))
					ChooseRole.GuardFighterRoles.Add(mGuardHeros[1]);
			}

            // Same picker setup as the change buttons, with the title art chosen by type.
            ChooseRole.InitData(Def.SrcType.HONOUR_WAR, type, heroCount, delegate(Transform transf) 
            {
				transf.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject goo) 
				{
                    ChooseRole.CloseWiget();
				};

				Transform mNode = transf.Find("Content/attack");
				mNode.Find("Label").GetComponent<UILabel>().text = Lang.get("sure");

				Transform tipLeLabel = transf.Find("Content/tittle/Label");
				tipLeLabel.parent.gameObject.SetActive(true);
				tipLeLabel.GetComponent<FUILabel>().fontSize = 28;
				if(type == ChooseRoleType.SubCamp)
				{
					transf.Find("Content/arenaMore").gameObject.SetActive(true);
					transf.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_sub", null, true);
					tipLeLabel.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", new string[] { "3" });
					tipLeLabel.GetComponent<UILabel>().color = Color.white;
				}
				else
				{
					transf.Find("Content/arenaMore").gameObject.SetActive(true);
					transf.Find("Content/arenaMore/tittleBg/tittle").GetComponent<FUITexture>().load("TittleIcon/arenaMore_first", null, true);
					tipLeLabel.GetComponent<UILabel>().text = Lang.get("Arena_sameRowHeroCount", new string[] { "3" });
					tipLeLabel.GetComponent<UILabel>().color = Color.white;
				}
                mNode.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg1)
                {
					List<string> TempTeam = new List<string>();
					if (ChooseRole.GetChooseRole().Count > 0)
					{
				// The guard index follows the slot's team: 0 for the first team, 1 for the second.
				if(type == ChooseRoleType.FirstCamp)
				{
                            if (ChooseRole.GuardFighterRoles.Count > 0)
								mGuardHeros[0] = ChooseRole.GuardFighterRoles[0];
                            else mGuardHeros[0] = null;
				}
				else
				{
                            if (ChooseRole.GuardFighterRoles.Count > 0)
								mGuardHeros[1] = ChooseRole.GuardFighterRoles[0];
                            else mGuardHeros[1] = null;
						}

						// Besides five picks, picking every role the player owns also counts as
						// complete. For example, owning three heroes and picking all three saves
						// without a prompt.
						if (ChooseRole.GetChooseRole().Count >= heroCount
						||	ChooseRole.GetChooseRole().Count >= ChooseRole.GetAllRoleCount())
						{
							StringBuilder TempRoleId = new StringBuilder();
							foreach (KeyValuePair<string, RoleData> item in ChooseRole.GetChooseRole())
							{
								TempRoleId.Append(item.Value.baseData.Sid).Append(",");
								TempTeam.Add(item.Value.baseData.Sid);
							}
							string str = TempRoleId.ToString().Substring(0, TempRoleId.Length - 1);
							if(type == ChooseRoleType.SubCamp)
								mModel.FinalSecondTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
							else
					mModel.FinalFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
							SetDefenseTeam(str);
							ChooseRole.CloseWiget();
						}
						else
						{
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                            {
                                btns = Lang.get("cancelOrSure"),
                                content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                                title = "",                  
                                callback = delegate(int typee, object[] args) {
                                    if (typee == 1)
                                    {
                                        StringBuilder TempRoleId = new StringBuilder();
                                        foreach (KeyValuePair<string, RoleData> item in ChooseRole.GetChooseRole())
                                        {
                                            TempRoleId.Append(item.Value.baseData.Sid).Append(",");
                                            TempTeam.Add(item.Value.baseData.Sid);
                                        }
                                        string str = TempRoleId.ToString().Substring(0, TempRoleId.Length - 1);
                                        if (type == ChooseRoleType.SubCamp)
                                            mModel.FinalSecondTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        else
                                            mModel.FinalFirstTeam = ArenaMoreModel.Inst.OrderByRole(TempTeam);
                                        SetDefenseTeam(str);
                                        ChooseRole.CloseWiget();
                                    }                                },
                                zPos = -800
                            });
						}
					}
					else
					{
						// An empty pick clears the clicked slot's team. Its guard keeps its value.
						if(type == ChooseRoleType.SubCamp)
						{
							mModel.FinalSecondTeam = new List<string>();
							ChooseRole.CloseWiget();
							UpdateItem();
						}
						else
						{
							mModel.FinalFirstTeam = new List<string>();
							ChooseRole.CloseWiget();
							UpdateItem();
						}
					}
                };
            });
        };

    }

    /// <summary>
    /// Shows at most one stage group. All children are hidden first, then Stage1, Stage2 or Stage3
    /// is shown according to GetStageLv, with each sprite in it set to "stage_" plus the stage's
    /// sprite name. A null role or level 0 shows nothing.
    /// </summary>
    private void SetStageShow(GameObject mStages, RoleData mRoleData)
    {
        for (int i = 0; i < mStages.transform.childCount; i++)
        {
            mStages.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (mRoleData == null)
            return;

        string mType = GameUtils.GetRoleStage2SpriteName(mRoleData.Stage);
        int mStageLv = GetStageLv(mRoleData);

        GameObject mStage = null;
        if (mStageLv <= 0)
            return;
        // GetStageLv returns at most 3, and any level of 3 or more uses Stage3. For example, stage
        // 9 gives level 2, so Stage2 is shown.
        if (mStageLv >= 3)
            mStage = mStages.transform.Find("Stage" + 3).gameObject;
        else mStage = mStages.transform.Find("Stage" + mStageLv).gameObject;

        if (mStage != null)
        {
            mStage.SetActive(true);
            for (int i = 0; i < mStage.transform.childCount; i++)
            {
                mStage.transform.GetChild(i).GetComponent<UISprite>().spriteName = "stage_" + mType;
            }
        }
    }

    /// <summary>
    /// Builds both teams automatically from the player's bag. Outside the change window, it only
    /// shows the tip.
    /// </summary>
    private void OnOneKeySelectClick(GameObject go)
    {
		if (!IsInChangeTeamTime()) return;

        List<RoleData> roleDataList = BagModel.inst.RoleDataList;
        // Sorting a copied array leaves the order of the bag's own list unchanged.
        RoleData[] tempArray = roleDataList.ToArray();
        System.Array.Sort(tempArray, new ArenaMoreRoleComparerByFight());
        roleDataList = new List<RoleData>(tempArray);

        int count = roleDataList.Count;
        List<RoleData> QRoleDataList = new List<RoleData>();
        List<RoleData> ZRoleDataList = new List<RoleData>();
        List<RoleData> HRoleDataList = new List<RoleData>();
        // Splits roles by position type into Near, Middle and everything else, each keeping the
        // sorted order.
        for (int i = 0; i < count; i++)
        {
            if (roleDataList[i].baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                QRoleDataList.Add(roleDataList[i]);
            }
            else if (roleDataList[i].baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                ZRoleDataList.Add(roleDataList[i]);
            }
            else
            {
                HRoleDataList.Add(roleDataList[i]);
            }
        }

        List<string> FirstTeam = new List<string>();
        List<string> SecondTeam = new List<string>();

        // The second call draws from what the first left, because GetOneKeyRole removes each pick
        // from the lists, so no hero lands in both teams.
        FirstTeam = GetOneKeyRole(QRoleDataList, ZRoleDataList, HRoleDataList);
        SecondTeam = GetOneKeyRole(QRoleDataList, ZRoleDataList, HRoleDataList);
		// Auto pick clears both guards. An empty string counts as no guard everywhere the array is
		// read.
		for (int i = 0; i < mGuardHeros.Length; i++)
            mGuardHeros[i] = "";
		mModel.FinalFirstTeam = ArenaMoreModel.Inst.OrderByRole(FirstTeam);
		mModel.FinalSecondTeam = ArenaMoreModel.Inst.OrderByRole(SecondTeam);
        SetDefenseTeam("");
    }

    /// <summary>
    /// Fills up to five places from the heads of the lists, trying front, then middle, then back,
    /// with at most three from any one list. For example, 10 Near, 2 Middle and 5 other give a
    /// first team of three Near and two Middle, and a second team of three Near and two other.
    /// </summary>
    private List<string> GetOneKeyRole(List<RoleData> qrole, List<RoleData> zrole, List<RoleData> hrole)
    {
        int qCount = 0;
        int zCount = 0;
        int hCount = 0;

        List<string> team = new List<string>();
        // Each pass adds at most one hero. A pass where no list qualifies adds nothing, so a small
        // bag gives a short or empty team.
        for (int i = 0; i < 5; i++)
        {
            if (qrole.Count > 0 && qCount < 3)
            {
                qCount++;
                team.Add(qrole[0].baseData.Sid);
                qrole.RemoveAt(0);
            }
            else if (zrole.Count > 0 && zCount < 3)
            {
                zCount++;
                team.Add(zrole[0].baseData.Sid);
                zrole.RemoveAt(0);
            }
            else if (hrole.Count > 0 && hCount < 3)
            {
                hCount++;
                team.Add(hrole[0].baseData.Sid);
                hrole.RemoveAt(0);
            }
        }
        return team;
    }

    /// <summary>
    /// Maps a stage to a level inside its band. Stage 1 gives 0, 2 to 3 give 0 to 1, 4 to 6 give 0
    /// to 2, and 7 to 10 and 11 to 14 give 0 to 3; anything else gives 0. For example, stage 5
    /// gives 1 and stage 14 gives 3.
    /// </summary>
    private int GetStageLv(RoleData oppoentRoleInfo)
    {
        int stage = oppoentRoleInfo.Stage;
        if (stage == 1)
        {
            return 0;
        }
        else if(stage>=2 && stage <=3)
        {
            return stage - 2;
        }
        else if (stage >= 4 && stage <=6)
        {
            return stage - 4;
        }
        else if (stage >= 7 && stage <=10)
        {
            return stage - 7;
        }
        else if (stage >= 11 && stage <=14)
        {
            return stage - 11;
        }
        return 0;
    }

	/// <summary>
	/// Wraps the model's change-window check. With isTip true, a closed window also shows a tip.
	/// </summary>
	private bool IsInChangeTeamTime(bool isTip = true)
	{
		if (!HonourWarModel.inst.IsInChangeTeamTime())
		{
			if(isTip)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips14"));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Draws both guard places. A set guard that the bag holds shows its icon, while an unknown
	/// guard or no guard hides the icon. The add node is shown in every branch.
	/// </summary>
	private void SetGuardRole()
	{
		if (!string.IsNullOrEmpty(mGuardHeros[0]) && !mGuardHeros[0].Equals("0"))
        {
            RoleData rd = BagModel.inst.GetRoleDataBySid(mGuardHeros[0]);
            if (rd != null)
            {
                mGuardFirstIcon.gameObject.SetActive(true);
                mGuardFirstIcon.load(rd.baseData.icon, null, true);
                mGuardFirstIcon.transform.parent.Find("add").gameObject.SetActive(true);
            }
            else
            {
                mGuardFirstIcon.gameObject.SetActive(false);
                mGuardFirstIcon.transform.parent.Find("add").gameObject.SetActive(true);
            }
        }
        else
        {
            mGuardFirstIcon.mainTexture = null;
            mGuardFirstIcon.gameObject.SetActive(false);
            mGuardFirstIcon.transform.parent.Find("add").gameObject.SetActive(true);
        }

		if (!string.IsNullOrEmpty(mGuardHeros[1]) && !mGuardHeros[1].Equals("0"))
        {
            RoleData rd = BagModel.inst.GetRoleDataBySid(mGuardHeros[1]);
            if (rd != null)
            {
                mGuardSecondIcon.gameObject.SetActive(true);
                mGuardSecondIcon.load(rd.baseData.icon, null, true);
                mGuardSecondIcon.transform.parent.Find("add").gameObject.SetActive(true);
            }
            else
            {
                mGuardSecondIcon.gameObject.SetActive(false);
                mGuardSecondIcon.transform.parent.Find("add").gameObject.SetActive(true);
            }
        }
        else
        {
            mGuardSecondIcon.mainTexture = null;
            mGuardSecondIcon.gameObject.SetActive(false);
            mGuardSecondIcon.transform.parent.Find("add").gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Gives the picker the other team's guard, if one is set, and that team's member list. Editing
	/// the second team passes first-team data, and editing the first team passes second-team data.
	/// The guard is added to the picker's collection, not put in place of it.
	/// </summary>
	private void SetAnotherTeamRole(ChooseRoleWigets chooserole, ChooseRoleType _type)
	{
		if(_type == ChooseRoleType.SubCamp)
		{
			if(!string.IsNullOrEmpty(mGuardHeros[0]) && !mGuardHeros[0].Equals("0"))
				chooserole.HonourwarHadSelectGuardRole.Add(mGuardHeros[0]);
			chooserole.HonourwarAnotherTeamRole = mModel.FinalFirstTeam;
		}
		else
		{
			if(!string.IsNullOrEmpty(mGuardHeros[1]) && !mGuardHeros[1].Equals("0"))
				chooserole.HonourwarHadSelectGuardRole.Add(mGuardHeros[1]);
			chooserole.HonourwarAnotherTeamRole = mModel.FinalSecondTeam;
		}
	}
}
