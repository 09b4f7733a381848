/*
 * Shows the gift cards for the current gift stage, lets the player page through them by button or
 * drag, and buys a card with stars over the network. InitCards sorts the configs into buyable,
 * locked and maxed groups, each ordered by id. It clones one card per config from the hidden
 * template and counts pages at four cards a page. LoadCard and ResetCardInfo style each card from
 * the skill level held in GuardAthenaModel. BuyCard sends the purchase, and its reply handler
 * spends the stars, restyles the card and clears IsBuying. Cards of type 1 or 3 first open
 * ShowHurtRoleView and send the request only after its close event supplies a hero sid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoddessGiftView : BaseViewWidgets
{
	private FUIButton g_close;

	private FUILabel g_star;

	private Transform g_skill;

	private UITable g_cards;

	private FUIButton g_Lbtn;

	private FUIButton g_Rbtn;

	private GameObject v_cardTemp;

	private Transform v_SkillView;

	private Dictionary<string, int> NotBuyGiftDic = new Dictionary<string, int>();

	private AthenaSkillView m_skillView;

	/// <summary>
	/// Set once a purchase request is sent and cleared by the reply handler or the skill-up
	/// animation callback, so BuyCard ignores clicks while a request is pending.
	/// </summary>
	private bool IsBuying;

	/// <summary>
	/// Number of four-card pages, set by InitCards: 9 cards give 9 / 4 = 2, plus 1 for the
	/// remainder, so 3 pages.
	/// </summary>
	private int MaxPage = 0;

	/// <summary>
	/// 1-based index of the page in view; callers change it before starting the table tween.
	/// </summary>
	private int CurPage = 1;

	/// <summary>
	/// Table x recorded at drag start; it is the reference for both the drag distance and the
	/// snap-back position.
	/// </summary>
	private float StartX = 0f;

	/// <summary>
	/// Width of one page of cards.
	/// </summary>
	private const float MOVE_X = 1035f;

	/// <summary>
	/// Hero picker, created when a type 1 or 3 card is bought; Refresh refreshes it only once it
	/// exists.
	/// </summary>
	private ShowHurtRoleView m_ShowHurt;

	/// <summary>
	/// Configs in the same order the cards were added to g_cards, so RefreshAllCardBuyBtn can pair
	/// them with table children by index.
	/// </summary>
	private List<AthenaGiftConfig> mConfigList;

	private CallBack m_CloseCall;

	/// <summary>
	/// True during the 0.5 s page tween; page button clicks are ignored meanwhile.
	/// </summary>
	private bool IsMoveing;

	public override void Init()
	{
		base.Init();
		g_close = find<FUIButton>(this.transform, "Content/close");
		g_star = find<FUILabel>(this.transform, "Content/star/val");
		g_skill = find<Transform>(this.transform, "Content/SkillPanel/Skill");
		g_cards = find<UITable>(this.transform, "Content/cards/Table");
		g_Lbtn = find<FUIButton>(this.transform, "Content/L");
		g_Rbtn = find<FUIButton>(this.transform, "Content/R");
		// The template stays inactive; InitCards clones it and activates each copy.
		v_cardTemp = (this.transform.Find("Content/cardTemp")).gameObject;
		v_cardTemp.SetActive(false);
		// Skill panel prefab from the root view's transform table; OnShow instantiates it under
		// g_skill.
		v_SkillView = RootView.ViewInfo.TransfDic["SkillView"];
	}

	protected override void Start()
	{
		base.Start();
		g_close.OnClickCallback = delegate
		{
			Close();
		};
		g_Lbtn.OnClickCallback = new CallBack<GameObject>(OnClickPageBtn);
		g_Rbtn.OnClickCallback = new CallBack<GameObject>(OnClickPageBtn);
		g_star.setText(GuardAthenaModel.inst.TotalStar.ToString());
		// Drag events are attached to the table object itself, so dragging any card moves the
		// whole table.
		UIEventListener.Get(g_cards.gameObject).onDrag = new UIEventListener.VectorDelegate(onDrag);
		UIEventListener.Get(g_cards.gameObject).onDragEnd = new UIEventListener.VoidDelegate(onDragEnd);
		UIEventListener.Get(g_cards.gameObject).onDragStart = new UIEventListener.VoidDelegate(onDragStart);
	}

	/// <summary>
	/// Re-reads the star total and rebuilds every card; the skill and hurt views are refreshed only
	/// if they already exist.
	/// </summary>
	public void Refresh()
	{
		g_star.setText(GuardAthenaModel.inst.TotalStar.ToString());
		if (m_skillView != null)
		{
			m_skillView.Refresh(1);
		}
		InitCards();
		if (m_ShowHurt != null)
		{
			m_ShowHurt.Refresh();
		}
	}

	private void onDragStart(GameObject go)
	{
		StartX = g_cards.transform.localPosition.x;
	}

	private void onDrag(GameObject go, Vector2 delta)
	{
		// Only the horizontal part of the drag is applied; the table follows the pointer until
		// onDragEnd snaps it.
		g_cards.transform.localPosition += new Vector3(delta.x, 0f, 0f);
	}

	private void onDragEnd(GameObject go)
	{
		// A drag must pass 100 units to turn a page, and only a move between page 1 and page 2 is
		// handled here. Example: start at 0 on page 1 and release at -150, which gives page 2 and
		// a target of -1035. Releasing at -60 snaps back to 0.
		float dragDistance = g_cards.transform.localPosition.x - StartX;
		float x = StartX;
		if (Mathf.Abs(dragDistance) > 100f)
		{
			if (dragDistance < 0f)
			{
				if (CurPage == 1)
				{
					CurPage++;
					x = StartX - MOVE_X;
				}
			}
			else if (CurPage == 2)
			{
				CurPage--;
				x = StartX + MOVE_X;
			}
		}
		// Move accepts an x of 0, so a snap back to a StartX of 0 returns the table there too.
		Move(x);
	}

	private void OnClickPageBtn(GameObject obj)
	{
		if (!IsMoveing)
		{
			// An x of NaN means no page change. Move treats it as "do nothing", so clicking past the
			// first or last page is a no-op.
			float x = float.NaN;
			// The button is identified by its GameObject name, R or L. The target is relative to
			// the current x: from -1035, R on page 2 of 3 goes to -2070.
			if (obj.name.Equals("R"))
			{
				if (CurPage < MaxPage)
				{
					CurPage++;
					x = g_cards.transform.localPosition.x - MOVE_X;
				}
			}
			else if (obj.name.Equals("L") && CurPage > 1)
			{
				CurPage--;
				x = g_cards.transform.localPosition.x + MOVE_X;
			}
			Move(x);
		}
	}

	private void Move(float x)
	{
		if (!float.IsNaN(x))
		{
			IsMoveing = true;
			// The tween and the unlock both take 0.5 s, so IsMoveing clears when the table
			// arrives.
			iTween.MoveTo(g_cards.gameObject, iTween.Hash("islocal", true, "x", x, "time", 0.5));
			DelayRun(0.5f, delegate
			{
				IsMoveing = false;
			});
			// Arrow visibility follows CurPage, which the caller has already updated.
			OnPageCheck();
		}
	}

	private void OnPageCheck()
	{
		// With one page or none both arrows hide; otherwise the left arrow hides on page 1 and the
		// right arrow on the last page.
		if (MaxPage <= 1)
		{
			g_Rbtn.gameObject.SetActive(false);
			g_Lbtn.gameObject.SetActive(false);
		}
		else if (CurPage <= 1)
		{
			g_Rbtn.gameObject.SetActive(true);
			g_Lbtn.gameObject.SetActive(false);
		}
		else if (CurPage >= MaxPage)
		{
			g_Rbtn.gameObject.SetActive(false);
			g_Lbtn.gameObject.SetActive(true);
		}
		else
		{
			g_Rbtn.gameObject.SetActive(true);
			g_Lbtn.gameObject.SetActive(true);
		}
	}

	protected override void OnShow()
	{
		base.OnShow();
		// The skill view must exist before InitCards, because ResetCardInfo calls
		// m_skillView.UpdateSkill for every card.
		m_skillView = this.GetWidgets<AthenaSkillView>(v_SkillView, g_skill);
		m_skillView.ShowSkill(1, 180);
		InitCards();
	}

	public void SetCloseCall(CallBack call)
	{
		m_CloseCall = call;
	}

	protected override void OnClose()
	{
		base.OnClose();
		if (m_CloseCall != null)
		{
			m_CloseCall();
		}
	}

	private void InitCards()
	{
		Dictionary<string, ConfigData> config = GameConfig.getConfig<AthenaGiftConfig>();
		List<AthenaGiftConfig> configList = new List<AthenaGiftConfig>();
		List<AthenaGiftConfig> lockedList = new List<AthenaGiftConfig>();
		List<AthenaGiftConfig> maxedList = new List<AthenaGiftConfig>();
		foreach (KeyValuePair<string, ConfigData> item in config)
		{
			AthenaGiftConfig athenaGiftConfig = item.Value as AthenaGiftConfig;
			// openLimit is indexed by the current gift stage and has one entry per buyable level.
			// A level can be bought only while CurrentBount is greater than its entry.
			int[] openLimit = athenaGiftConfig.openLimit[GuardAthenaModel.inst.GiftStageCfg];
			AthenaSkillData skill = null;
			GuardAthenaModel.inst.GetSkills().TryGetValue(athenaGiftConfig.id, out skill);
			if (skill == null)
			{
				// A skill that is not owned yet counts as level 0; count-type gifts start with the
				// count in prop[0].
				int startCount = (athenaGiftConfig.isCount == 1 && athenaGiftConfig.prop != null && athenaGiftConfig.prop.Length > 0) ? int.Parse(athenaGiftConfig.prop[0]) : 0;
				skill = new AthenaSkillData(athenaGiftConfig.id, 0, startCount);
			}
			// A config with no limits for this stage gets no card.
			if (openLimit.Length == 0)
			{
				continue;
			}
			// Three groups: next level open (its limit is below CurrentBount), next level locked,
			// and no level left. Example: openLimit {3,8}, Lv 1 and CurrentBount 5 give 8 >= 5, so
			// the card is locked.
			if (skill.Lv < openLimit.Length && openLimit[skill.Lv] < GuardAthenaModel.inst.CurrentBount)
			{
				configList.Add(athenaGiftConfig);
			}
			else if (skill.Lv < openLimit.Length)
			{
				if (openLimit[skill.Lv] >= GuardAthenaModel.inst.CurrentBount)
				{
					lockedList.Add(athenaGiftConfig);
				}
				else
				{
					Log.error("have error");
				}
			}
			else
			{
				maxedList.Add(athenaGiftConfig);
			}
		}
		// Each group is ordered by its id string, then the locked and maxed cards are appended
		// after the buyable ones.
		configList = configList.OrderBy(delegate(AthenaGiftConfig c)
		{
			return c.id;
		}).ToList();
		lockedList = lockedList.OrderBy(delegate(AthenaGiftConfig c)
		{
			return c.id;
		}).ToList();
		maxedList = maxedList.OrderBy(delegate(AthenaGiftConfig c)
		{
			return c.id;
		}).ToList();
		for (int i = 0; i < lockedList.Count; i++)
		{
			configList.Add(lockedList[i]);
		}
		for (int j = 0; j < maxedList.Count; j++)
		{
			configList.Add(maxedList[j]);
		}
		mConfigList = configList;
		NotBuyGiftDic.Clear();
		// Old cards are cleared and new ones are added in mConfigList order, which
		// RefreshAllCardBuyBtn relies on when it pairs by index.
		Utils.clearChild(g_cards.transform);
		for (int k = 0; k < configList.Count; k++)
		{
			GameObject card = NGUITools.AddChild(g_cards.gameObject, v_cardTemp);
			card.SetActive(true);
			LoadCard(configList[k], card.transform);
		}
		// repositionNow makes the UITable lay out its new children.
		g_cards.repositionNow = true;
		// Four cards per page, rounded up: 8 cards give 2 pages and 9 give 3.
		MaxPage = configList.Count / 4;
		if (configList.Count % 4 > 0)
		{
			MaxPage++;
		}
		OnPageCheck();
	}

	private void LoadCard(AthenaGiftConfig config, Transform card)
	{
		card.name = config.id;
		AthenaSkillData skill = null;
		GuardAthenaModel.inst.GetSkills().TryGetValue(config.id, out skill);
		// lv is the owned level, or 0 when the model has no entry for this id.
		int lv = (!GuardAthenaModel.inst.GetSkills().ContainsKey(config.id)) ? 0 : GuardAthenaModel.inst.GetSkills()[config.id].Lv;
		FUITexture icon = find<FUITexture>(card, "cardInfo/icon");
		icon.load(config.icon);
		// A card whose id has no SkillConfig keeps only its icon; its cost, name, level text and
		// buy handler are skipped.
		if (!GameConfig.contains<SkillConfig>(config.id))
		{
			Debug.LogError(("SkillConfig not find id:" + config.id));
			return;
		}
		SkillConfig skillConfig = GameConfig.get<SkillConfig>(config.id);
		// The cost is column 2 of this stage's consume row, falling back to row 0 when that cell
		// is null.
		string cost = ((config.consume[GuardAthenaModel.inst.GiftStageCfg][2] != null) ? config.consume[GuardAthenaModel.inst.GiftStageCfg][2] : config.consume[0][2]);
		find<FUILabel>(card, "cardInfo/cost/val").setText(cost);
		find<FUILabel>(card, "cardInfo/name").setText(skillConfig.name);
		ResetCardInfo(config, card, skill);
		// The level label set here replaces the one ResetCardInfo just wrote and shows the next
		// level to buy: owned level 2 shows Lv.3, and count-type gifts show Lv.1.
		int giftStageCfg = GuardAthenaModel.inst.GiftStageCfg;
		if (lv >= config.openLimit[giftStageCfg].Length)
		{
			(card.Find("cardInfo/lv").GetComponent<FUILabel>()).text = Lang.get("hasMaxLv");
		}
		else if (config.isCount == 1)
		{
			(card.Find("cardInfo/lv").GetComponent<FUILabel>()).text = "Lv.1";
		}
		else
		{
			(card.Find("cardInfo/lv").GetComponent<FUILabel>()).text = "Lv." + (lv + 1);
		}
		// Locked or maxed cards get a blacked-out icon and no buy handler. The test is >=, the
		// same as the locked group in InitCards.
		if (lv >= config.openLimit[giftStageCfg].Length || config.openLimit[giftStageCfg][lv] >= GuardAthenaModel.inst.CurrentBount)
		{
			icon.color = new Color(0f, 0f, 0f);
			return;
		}
		// Only open cards get a buy handler at this point.
		FUIButton buyBtn = find<FUIButton>(card, "cardInfo/buy");
		buyBtn.OnClickCallback = new CallBack<GameObject>(delegate(GameObject g)
		{
			BuyCard(g, config);
		});
	}

	/// <summary>
	/// Styles one card as maxed, locked or open and passes its name, level text and description to
	/// the skill view. With up true, as after a purchase, a non-count card shows lv+1 unless that
	/// would pass the last level.
	/// </summary>
	private void ResetCardInfo(AthenaGiftConfig cfg, Transform trans, AthenaSkillData skill, bool up = false)
	{
		int stage = GuardAthenaModel.inst.GiftStageCfg;
		int lv = skill?.Lv ?? 0;
		FUILabel limitLabel = find<FUILabel>(trans, "limit");
		UISprite bg = find<UISprite>(trans, "bg");
		FUIButton buyBtn = find<FUIButton>(trans, "cardInfo/buy");
		FUILabel maxLvLabel = find<FUILabel>(trans, "cardInfo/maxLv");
		FUITexture icon = find<FUITexture>(trans, "cardInfo/icon");
		FUILabel lvLabel = find<FUILabel>(trans, "cardInfo/lv");
		if (cfg.isCount == 0)
		{
			lvLabel.setText((lv > 0) ? ("Lv." + ((!up || lv >= cfg.openLimit[stage].Length) ? lv : (lv + 1))) : string.Empty);
		}
		else if (cfg.isCount == 1)
		{
			lvLabel.setText("Lv.1");
		}
		FUILabel descLabel = find<FUILabel>(trans, "cardInfo/desc");
		FUILabel buyLabel = find<FUILabel>(trans, "cardInfo/buy/label");
		GiftSkillInfo info = default(GiftSkillInfo);
		info.Sid = cfg.id;
		info.Lv = lvLabel.text;
		info.Name = GameConfig.get<SkillConfig>(cfg.id).name;
		if (cfg.prop.Length != 0)
		{
			// The card text uses the prop at the owned level, capped at the last entry, while the
			// skill view gets the prop one level lower, floored at 0. Example: lv 2 with three
			// props puts prop[2] on the card and prop[1] in the skill view.
			descLabel.text = cfg.desc.Replace("$0", cfg.prop[Mathf.Min(lv, cfg.prop.Length - 1)]);
			info.Desc = cfg.desc.Replace("$0", cfg.prop[Mathf.Max(lv - 1, 0)]);
		}
		else
		{
			descLabel.text = cfg.desc;
			info.Desc = cfg.desc;
		}
		// A maxed card hides its buy button and shows the max-level text on both labels.
		if (lv >= cfg.openLimit[stage].Length)
		{
			buyBtn.gameObject.SetActive(false);
			maxLvLabel.gameObject.SetActive(true);
			maxLvLabel.setText(Lang.get("hasMaxLv"));
			lvLabel.setText(Lang.get("hasMaxLv"));
			limitLabel.text = "";
		}
		else if (cfg.openLimit[stage][lv] >= GuardAthenaModel.inst.CurrentBount)
		{
			// A locked card shows the bount it needs and is greyed out. Its button gets a BuyCard
			// handler but is disabled, and BuyCard itself also refuses locked levels.
			limitLabel.text = Lang.get("GuardAthenaView_ExchangeTips", cfg.openLimit[stage][lv].ToString());
			buyBtn.OnClickCallback = new CallBack<GameObject>(delegate(GameObject g)
			{
				BuyCard(g, cfg);
			});
			buyBtn.enabled = false;
			maxLvLabel.gameObject.SetActive(false);
			maxLvLabel.text = "";
			bg.spriteName = "boder_gray";
			descLabel.ClearBBCode();
			GameUtils.SetChildDisable(trans.Find("cardInfo"), UIButtonColor.State.Disabled);
			icon.color = new Color(0f, 0f, 0f);
			descLabel.color = new Color(0.8f, 0.8f, 0.8f);
			buyLabel.color = new Color(0.8f, 0.8f, 0.8f);
		}
		else
		{
			// An open card is disabled and blackened only when stars fall short of the cost.
			// Nothing in this class re-enables such a button; a fresh InitCards builds new cards.
			int cost = ((cfg.consume[GuardAthenaModel.inst.GiftStageCfg][2] != null) ? int.Parse(cfg.consume[GuardAthenaModel.inst.GiftStageCfg][2]) : int.Parse(cfg.consume[0][2]));
			if (GuardAthenaModel.inst.TotalStar < cost)
			{
				buyBtn.enabled = false;
				buyBtn.defaultColor = Color.black;
				(buyBtn.GetComponent<UISprite>()).color = Color.black;
				GameUtils.SetChildDisable(buyBtn.transform, UIButtonColor.State.Disabled);
			}
			maxLvLabel.text = "";
			limitLabel.text = "";
		}
		// This runs for every card, so m_skillView must already be set.
		m_skillView.UpdateSkill(info);
	}

	/// <summary>
	/// After a purchase lowers the star total, disables the buy buttons of open cards that now cost
	/// too much. It pairs mConfigList entries with table children by index and stops at the shorter
	/// of the two.
	/// </summary>
	private void RefreshAllCardBuyBtn()
	{
		if (mConfigList == null)
		{
			return;
		}
		int childCount = g_cards.transform.childCount;
		for (int i = 0; i < mConfigList.Count; i++)
		{
			AthenaGiftConfig config = mConfigList[i];
			if (i >= childCount)
			{
				break;
			}
			Transform child = g_cards.transform.GetChild(i);
			FUIButton buyBtn = child.Find("cardInfo/buy").GetComponent<FUIButton>();
			AthenaSkillData skill = null;
			GuardAthenaModel.inst.GetSkills().TryGetValue(config.id, out skill);
			int lv = ((skill != null) ? skill.Lv : 0);
			if (lv < config.openLimit[GuardAthenaModel.inst.GiftStageCfg].Length && config.openLimit[GuardAthenaModel.inst.GiftStageCfg][lv] < GuardAthenaModel.inst.CurrentBount)
			{
				int cost = ((config.consume[GuardAthenaModel.inst.GiftStageCfg][2] != null) ? int.Parse(config.consume[GuardAthenaModel.inst.GiftStageCfg][2]) : int.Parse(config.consume[0][2]));
				if (GuardAthenaModel.inst.TotalStar < cost)
				{
					buyBtn.enabled = false;
					buyBtn.defaultColor = Color.black;
					(buyBtn.GetComponent<UISprite>()).color = Color.black;
					GameUtils.SetChildDisable(buyBtn.transform, UIButtonColor.State.Disabled);
				}
			}
		}
	}

	private void BuyCard(GameObject go, AthenaGiftConfig cfg)
	{
		// Clicks are dropped while a request is pending.
		if (IsBuying)
		{
			return;
		}
		AthenaSkillData skill = null;
		FUIButton butBtn = go.GetComponent<FUIButton>();
		// The card root is two levels above the clicked button, matching the cardInfo/buy path
		// inside each card.
		Transform card = go.transform.parent.parent;
		GuardAthenaModel.inst.GetSkills().TryGetValue(cfg.id, out skill);
		int cost = ((cfg.consume[GuardAthenaModel.inst.GiftStageCfg][2] != null) ? int.Parse(cfg.consume[GuardAthenaModel.inst.GiftStageCfg][2]) : int.Parse(cfg.consume[0][2]));
		int lv = ((skill == null) ? 0 : skill.Lv);
		// A maxed skill is ignored silently; a locked level shows a tip in the final else.
		if (lv >= cfg.openLimit[GuardAthenaModel.inst.GiftStageCfg].Length)
		{
			return;
		}
		if (cfg.openLimit[GuardAthenaModel.inst.GiftStageCfg][lv] < GuardAthenaModel.inst.CurrentBount)
		{
			if (GuardAthenaModel.inst.TotalStar < cost)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughStar"));
				return;
			}
			// herosid is captured by buyResult. For types 1 and 3 it is set from the picker's
			// event before the request is sent; otherwise it stays "0".
			string herosid = "0";
			CallBack<ErlKVMessage> buyResult = delegate(ErlKVMessage msg)
			{
				// An ok reply spends the cost locally and refreshes the star label; every other
				// outcome clears IsBuying, with a tip for no_enough and no_ability.
				if (msg.Cmd.Equals("r_ok"))
				{
					ErlType reply = msg.getValue("msg");
					if (reply.getValueString().Equals("ok"))
					{
						GuardAthenaModel.inst.UseStar(cost);
						g_star.setText(GuardAthenaModel.inst.TotalStar.ToString());
						// For other gift types IsBuying is cleared by the callback given to
						// PlaySkillUpMovie, which is called only while this view and the button
						// still exist.
						if (cfg.type != 1 && cfg.type != 3)
						{
							if (gameObject != null && go != null)
							{
								PlaySkillUpMovie(cfg.id, card, delegate
								{
									IsBuying = false;
								});
							}
							// The skill is read again so the card restyles from the level now held
							// by the model.
							GuardAthenaModel.inst.GetSkills().TryGetValue(cfg.id, out skill);
							ResetCardInfo(cfg, card, skill, true);
							RefreshAllCardBuyBtn();
							int newLv = ((skill != null) ? skill.Lv : 0);
							// A card whose skill has reached its last level gets its button
							// disabled and its icon dimmed.
							if (newLv <= cfg.openLimit[GuardAthenaModel.inst.GiftStageCfg].Length && skill != null && skill.Lv >= cfg.openLimit[GuardAthenaModel.inst.GiftStageCfg].Length)
							{
								butBtn.enabled = false;
								find<FUITexture>(card, "cardInfo/icon").color = new Color(0.3f, 0.3f, 0.3f);
							}
						}
						else
						{
							IsBuying = false;
							if (cfg.type != 1)
							{
								if (cfg.type == 3)
								{
									// Type 3 revives the chosen hero if one was picked, then has
									// the Athena view reload its HP after a delay.
									if (!"0".Equals(herosid))
									{
										GuardAthenaModel.inst.Rebirth(herosid);
									}
									GuardAthenaView guardAthenaView = BaseView.getView<GuardAthenaView>();
									DelayRun(delegate
									{
										guardAthenaView.LoadAthenaHP();
									});
								}
							}
						}
					}
					else if ("no_enough".Equals(reply.getValueString()))
					{
						IsBuying = false;
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughStar"));
					}
					else if ("no_ability".Equals(reply.getValueString()))
					{
						IsBuying = false;
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_SerCantFindCardData"));
					}
					else
					{
						IsBuying = false;
					}
				}
				else
				{
					IsBuying = false;
				}
			};
			// Types 1 and 3 need a target hero: the request goes out only when the picker raises
			// ShowHurtRoleClose, whose first argument is the hero sid.
			if (cfg.type == 1 || cfg.type == 3)
			{
				m_ShowHurt = this.GetWidgets<ShowHurtRoleView>(RootView.ViewInfo.TransfDic["ShowHurt"], RootView.transform);
				m_ShowHurt.InitHero(cfg);
				m_ShowHurt.AddEventListenerTarget(GlobalEvent.inst, eGuardAthenaEvent.ShowHurtRoleClose, delegate(object[] args)
				{
					herosid = args[0].ToString();
					GameNetBase.getNet<GuardAthenaNet>().BuyAbility(int.Parse(cfg.id), herosid, buyResult);
					IsBuying = true;
				});
			}
			else
			{
				GameNetBase.getNet<GuardAthenaNet>().BuyAbility(int.Parse(cfg.id), herosid, buyResult);
				IsBuying = true;
			}
		}
		else
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuardAthenaView_JinNangNotBay"));
		}
	}

	/// <summary>
	/// An owned skill levels up in the skill view (step 0 for count gifts, 1 otherwise) and
	/// animates from the card. A new skill is added at level 1, with count prop[1] for count gifts.
	/// </summary>
	private void PlaySkillUpMovie(string sid, Transform card, CallBack call)
	{
		AthenaGiftConfig athenaGiftConfig = GameConfig.get<AthenaGiftConfig>(sid);
		if (GuardAthenaModel.inst.GetSkills().ContainsKey(sid))
		{
			if (athenaGiftConfig.isCount == 1)
			{
				m_skillView.SkillUp(1, sid, 0);
			}
			else
			{
				m_skillView.SkillUp(1, sid, 1);
			}
			m_skillView.SkillAnim(sid, true, card.position, call);
			return;
		}
		int lv = 1;
		int count = ((athenaGiftConfig.isCount == 1) ? int.Parse(athenaGiftConfig.prop[lv]) : 0);
		AthenaSkillData skill = new AthenaSkillData(sid, lv, count);
		m_skillView.AddSkillAnim(sid, false, card.position, call);
		m_skillView.AddSkill(1, skill);
	}

	private void ResetBuyingState()
	{
		IsBuying = false;
	}
}
