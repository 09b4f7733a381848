/*
 * Shows a maze monster encounter. OnRefresh fills in the portrait, name, difficulty, title sprite,
 * skill list and suggestion text from the event's config, and picks the big or little monster
 * layout by event type. The fight button opens a role chooser limited to the maze's allowed sexes.
 * The chooser's attack button sends the chosen role sids, with the maze and event sids, to
 * MazeNet, then starts scene loading with the reply. Awake must run before OnRefresh, because it
 * resolves every child and prefab used there. Start and OnDestroy raise and lower MazeModel's
 * MazeMonsterFightViewShow flag while this widget exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BattleSystem;
using UnityEngine;

	public class MazeMonsterFightInfoWidget:BaseViewWidgets {

		private FUIButton m_closeButton; //关闭

		private FUIButton m_fightButton; //战斗按钮

		private FUITexture m_monsterShow; //怪物展示

		private FUILabel m_monsterName; //怪物名字

		private FUILabel m_difficultyLabel; //难度

		private UISprite m_tittle; //标题

		private UITable m_skillGrid;
		private GameObject m_userTittleRoot;
		private GameObject m_ChooseRoleWigetsRoot;
		private GameObject m_UserTittlePrefab;
		private GameObject m_itemPrefab;
		private GameObject m_heroItemPrefab;
		private GameObject m_mazeSkillItemPrefab;
		private GameObject m_ChooseRoleWigets;

		private GameObject m_BigMonsterLayOut;

		private GameObject m_LittleMonsterLayOut;

		private MazeView m_mazeView;

		private MazeEventInfo m_MazeEventInfo;


		private Transform m_Transform;

		protected override void Awake() {
			base.Awake();
			m_Transform = transform;
			// Children are found by fixed paths under Content. If a node in the prefab is renamed,
			// Find returns null here and the GetComponent call on it throws.
			m_closeButton = m_Transform.Find("Content/closeButton").GetComponent<FUIButton>();
			m_fightButton = m_Transform.Find("Content/FightButton").GetComponent<FUIButton>();
			m_monsterShow = m_Transform.Find("Content/infoRoot/monsterShowRoot/monsterShow").GetComponent<FUITexture>();
			m_monsterName = m_Transform.Find("Content/infoRoot/monsterNameLabel").GetComponent<FUILabel>();
			m_difficultyLabel = m_Transform.Find("Content/infoRoot/diffcultyLabel").GetComponent<FUILabel>();
			m_tittle = m_Transform.Find("Content/tittleBack").GetComponent<UISprite>();
			m_skillGrid = m_Transform.Find ("Content/infoRoot/BigMonsterLayOut/skillRoot/sortItem/itemUIGrid")
				.GetComponent<UITable>();
			m_BigMonsterLayOut = m_Transform.Find ("Content/infoRoot/BigMonsterLayOut").gameObject;
			m_LittleMonsterLayOut = m_Transform.Find ("Content/infoRoot/LittleMonsterLayOut").gameObject;
			m_userTittleRoot = m_Transform.Find ("Content/userTittle").gameObject;
			m_ChooseRoleWigetsRoot = m_Transform.Find ("Content/ChooseRoleWigetsRoot").gameObject;
			m_ChooseRoleWigetsRoot.SetActive (true);

			// Template prefabs are looked up by key in ViewInfo.TransfDic and are later
			// instantiated as children, not used directly.
			m_UserTittlePrefab = ViewInfo.TransfDic["UserTittle"].gameObject;
			m_itemPrefab = ViewInfo.TransfDic["CommonItem"].gameObject;
			m_heroItemPrefab = ViewInfo.TransfDic["heroItem"].gameObject;
			m_mazeSkillItemPrefab = ViewInfo.TransfDic["mazeSkillItem"].gameObject;
			m_ChooseRoleWigets = ViewInfo.TransfDic["ChooseRoleWigets"].gameObject;

		}

		protected override void OnShow()
		{
			base.OnShow();

			// Each show resizes the title sprite to its current sprite's native size before
			// notifying the guide system.
			m_tittle.MakePixelPerfect ();
			GuideDoSomething ();
		}

		private void GuideDoSomething() {
			GuideModel.inst.OnModulesLoadComplete (GuideEnum.MazeFightView, -1);
		}


		protected override void Start()
		{
			base.Start ();

			// Adds a user title bar instance under m_userTittleRoot, attaches CommonUserTittle at
			// runtime, then places its three items at fixed x offsets.
			GameObject _userTittle = NGUITools.AddChild (m_userTittleRoot, m_UserTittlePrefab);
			_userTittle.SetActive(true);
			CommonUserTittle _commonTittle = _userTittle.AddComponent<CommonUserTittle>();
			_commonTittle.OnSetItemPosition (new Vector3 (-319.6f, 0, 0), new Vector3 (-71.2f, 0, 0), new Vector3 (152.8f, 0, 0));

			m_closeButton.OnClickCallback = delegate(GameObject go) {
				Close();
			};

			m_fightButton.OnClickCallback = delegate(GameObject _go) {
				
				// Each click fetches the chooser widget from RootView, built from the
				// ChooseRoleWigets template under the chooser root. It then activates the widget
				// and calls Init before InitData.
				ChooseRoleWigets chooseRole = RootView.GetWidgets<ChooseRoleWigets>(m_ChooseRoleWigets.transform, m_ChooseRoleWigetsRoot.transform);
				GameObject CRObj = chooseRole.gameObject;
				CRObj.SetActive (true);
				chooseRole.Init ();

				// AllowSex holds integers from the maze type config, and each is cast to
				// DefRole.eRoleSexType. For example, an AllowSex of length 2 gives a two-entry
				// array in the same order.
				int _length = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.AllowSex.Length;
				DefRole.eRoleSexType[] _roleSext = new DefRole.eRoleSexType[_length];
				for (int i = 0; i < _length; i++) {
					_roleSext [i] = (DefRole.eRoleSexType)MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.AllowSex [i];
				}
				// InitData's callback receives the chooser's transform and rewires its back and
				// attack buttons, replacing any earlier OnClickCallback on them.
				chooseRole.InitData (Def.SrcType.MAZE, _roleSext,delegate(Transform trans) {
					trans.Find ("Content/back").GetComponent<FUIButton> ().OnClickCallback = delegate(GameObject go) {
						chooseRole.CloseWiget (true);
					};
					trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = delegate (GameObject arg0) {
						// If no role is chosen, a tip is shown instead and nothing is sent.
						if (chooseRole.GetChooseRole ().Count > 0) { //判断用户是否选择角色为空
							StringBuilder _chooseRole = new StringBuilder();
							List<RoleData> _roleDataList = new List<RoleData> ();
							// Each chosen role's Sid is appended with a trailing comma, and its
							// base sid, name and sex label are logged.
							foreach (KeyValuePair<string, RoleData> pair in chooseRole.GetChooseRole()) {
								_roleDataList.Add (pair.Value);
								_chooseRole.Append (pair.Value.Sid).Append (",");
								string _name = pair.Value.baseData.Sid + ", " + pair.Value.baseData.name + ": " +
								(pair.Value.baseData.RoleSexType == DefRole.eRoleSexType.Boy
									? Lang.get("ScriptLang_388")
									: Lang.get("ScriptLang_389"));
								Debug.Log(_name);
							}
							// Drops the last comma. For example, chosen Sids 12 and 34 build
							// "12,34,", which becomes "12,34". The Count check above means at
							// least one comma is present, so Length - 1 is never negative.
							string _fightingRoleArray = _chooseRole.ToString ().Substring (0, _chooseRole.Length - 1);
							// The joined string is stored on the current maze info, and that
							// stored value is read back as the role argument of OnEventFight.
							MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentFightingRoleArray = _fightingRoleArray;

							// Runs with the server reply. It records this widget's event as the
							// model's current event, registers a loading callback that dispatches
							// MazeClose, and dispatches SceneLoading with null and the reply.
							CallBack<ErlArray> _callBack = delegate (ErlArray _object) {
								MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo = m_MazeEventInfo;
								SceneLoadingModel.inst.OnSetLoadingCallBack(delegate {
									GlobalEvent.dispatch(eEventName.MazeClose);
								});
								SceneLoadingController.dispatch(eEventName.SceneLoading,new object[]{null,_object});
							};
							// Type and event sids are parsed with Utils.StrToInt. The event sid
							// comes from the model's m_currentMazeEventInfo at send time, and this
							// widget writes its own event there only inside _callBack, after the
							// reply.
							GameNetBase.getNet<MazeNet> ().OnEventFight (
								Utils.StrToInt (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid), Utils.StrToInt (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo.m_eventSid), MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentFightingRoleArray
								, _callBack);
						} else {
							GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("HeroRoleView_PleaseChooseHero"));
						}
					};
				});
				chooseRole.LoadBg ("ModelResBg/1021");
			};
			// Set after the handlers are wired, and OnDestroy clears it again.
			MazeModel.s_instance.MazeMonsterFightViewShow = true;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			MazeModel.s_instance.MazeMonsterFightViewShow = false;
		}


		/// <summary>
		/// Can be called repeatedly. Both layouts are hidden and the skill grid is emptied first,
		/// so only the layout for the new event shows and skill items do not pile up.
		/// </summary>
		public void OnRefresh(MazeEventInfo _info,MazeView _mazeView) {
			m_LittleMonsterLayOut.SetActive (false);
			m_BigMonsterLayOut.SetActive (false);
			m_mazeView = _mazeView;
			m_MazeEventInfo = _info;
			Utils.clearChild(m_skillGrid.transform);
			MazeEventConfig _event = m_MazeEventInfo.m_MazeEventConfig;
			// Only the event's first enemy id drives the portrait, name and skill list. An empty
			// Enemy array throws here, and the as cast yields null if the entry is not a
			// RoleConfig.
			RoleConfig _roleConfig = Config.getConfig("RoleConfig")[_event.Enemy[0]] as RoleConfig;
			// The texture loads asynchronously. The callback skips sizing when no texture arrived;
			// otherwise it resizes to native size and applies the role's own transform adjustment.
			m_monsterShow.load (_roleConfig.iconShow, delegate { 
				if( null == m_monsterShow.mainTexture) return;
				m_monsterShow.MakePixelPerfect();
				_roleConfig.OnMakeTransformPerfect(m_monsterShow, true);
			}, true);
			m_monsterName.setText(_roleConfig.name);


			m_difficultyLabel.setText(Lang.get("tips_difficulty")+MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentDifficulty);
			// Boss, BigMonster and LittleMonster each get their own title sprite, and any other
			// type keeps the sprite already set.
			if(_event.Type == (int)MazeEventType.Boss) {
				m_tittle.spriteName = "front_boss_monster";
			}else if(_event.Type == (int)MazeEventType.BigMonster) {
				m_tittle.spriteName = "front_JY_monster";
			}else if(_event.Type == (int)MazeEventType.LittleMonster) {
				m_tittle.spriteName = "front_PT_monster";
			}
			// SuggestDes[0] is used twice: as the name of the child under Suggetion to activate,
			// and as the colour selector in InitInfo. SuggestDes needs at least three entries.
			string _color = _event.SuggestDes[0];
			// Every type except LittleMonster, Boss included, uses the big layout with a skill
			// list.
			if(_event.Type != (int)MazeEventType.LittleMonster){
				m_BigMonsterLayOut.SetActive(true);
				int m_AutoLength = _roleConfig.skills[0].Length;
				// Entry 0 of skills[0] is not listed; each entry from index 1 on becomes one skill
				// item.
				for(int i = 1; i < m_AutoLength; i++) {
					GameObject _auto = NGUITools.AddChild(m_skillGrid.gameObject, m_mazeSkillItemPrefab);
					_auto.SetActive(true);
					SkillConfig _skillConfig = Config.getConfig("SkillConfig")[_roleConfig.skills[0][i]] as SkillConfig;
					_auto.transform.Find ("skillIcon").GetComponent<FUITexture> ().load(_skillConfig.icon, null, true);
					_auto.transform.Find ("skillName").GetComponent<FUILabel> ().setText (_skillConfig.name);
					_auto.transform.Find ("skillDes").GetComponent<FUILabel> ().setText (_skillConfig.desc);
				}
				// repositionNow asks the UITable to lay out the items just added.
				m_skillGrid.repositionNow = true;
				UISprite _bg = m_skillGrid.transform.parent.Find ("scroll").GetComponent<UISprite> ();
				// The scroll background grows 106 units per listed skill. For example, skills[0]
				// of length 4 lists 3 skills and gives height 318, while length 1 gives 0.
				_bg.height = 106 * (m_AutoLength-1);
				FUILabel _tittleLabel = m_BigMonsterLayOut.transform.Find ("Suggetion/tittle").GetComponent<FUILabel> ();
				FUILabel _attribute = m_BigMonsterLayOut.transform.Find ("Attribute/Label").GetComponent<FUILabel> ();
				FUILabel _suggetion = m_BigMonsterLayOut.transform.Find ("Suggetion/" + _color).GetComponent<FUILabel> ();
				_suggetion.gameObject.SetActive (true);
				InitInfo (_event, _tittleLabel, _attribute, _suggetion);
			}else {
				m_LittleMonsterLayOut.SetActive(true);
				FUILabel _tittleLabel = m_LittleMonsterLayOut.transform.Find ("Suggetion/tittle").GetComponent<FUILabel> ();
				FUILabel _attribute = m_LittleMonsterLayOut.transform.Find ("Attribute/Label").GetComponent<FUILabel> ();
				FUILabel _suggetion = m_LittleMonsterLayOut.transform.Find ("Suggetion/" + _color).GetComponent<FUILabel> ();
				_suggetion.gameObject.SetActive (true);
				InitInfo (_event, _tittleLabel, _attribute, _suggetion);

			}
		}

		/// <summary>
		/// Builds the suggestion line: SuggestDes[1] wrapped in a colour tag picked by
		/// SuggestDes[0] ("0", "1" or "2") and closed by [-], followed by SuggestDes[2]. Any other
		/// selector leaves the tag part empty, so only SuggestDes[2] appears. The title gets the
		/// tuijianwujiang text in every case, and the attribute label shows MonsterPropty
		/// unchanged.
		/// </summary>
		void InitInfo(MazeEventConfig _config,FUILabel _tittleLabel,FUILabel _attribute,FUILabel _suggetion) {
			string _color = "";
			_tittleLabel.text = Lang.get ("tuijianwujiang");
			if ("0" == _config.SuggestDes [0]) {
				_tittleLabel.text = Lang.get ("tuijianwujiang");
				_color = "[f34875]" + _config.SuggestDes[1] + "[-]";
			} else if ("1" == _config.SuggestDes [0]) {
				_color = "[fc7d00]" + _config.SuggestDes[1] + "[-]";
			} else if ("2" == _config.SuggestDes[0]) {
				_color = "[9352f4]" + _config.SuggestDes[1] + "[-]";
			}
			_attribute.text = _config.MonsterPropty;
			_suggetion.text = _color + _config.SuggestDes[2];
		}

	}
