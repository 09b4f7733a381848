/*
 * Shows a boss-fight difficulty picker with eight levels, gating each pick on challenge times, PVE
 * points and player level before opening role selection. Awake caches child widgets, and
 * InitBossFightDiffcultChooseView must run after it to fill the labels and build the items. A
 * click on an item passes its name, the difficulty number, to ShowBossFightInfoView, which
 * re-checks points and times, opens ChooseRoleWigets and hides the background panel. The role
 * view's attack button sends the fight request, stores the chosen boss and difficulty on
 * BossFightModel and starts scene loading.
 */
using System.Text;
using UnityEngine;
using Lorbebex;
using System.Collections.Generic;

public class BossFightDiffcultChoose:BaseViewWidgets
{
    Transform diffcultLevelRoot = null;
    FUIButton closeBtn = null;
    UILabel leftTimesLabel = null;
    UILabel pveCostLabel = null;
    /// <summary>
    /// Inactive template that each difficulty item is cloned from; it stays in place under the
    /// level root.
    /// </summary>
    GameObject mItem;
    UIGrid mGrid;
    BossFightBossInfo mBossFightBossInfo;
    /// <summary>
    /// The "Bg" child, toggled by OnBossFightChooseViewVisible so the picker can be hidden while
    /// role selection is open.
    /// </summary>
    GameObject mBg;
    protected override void Awake ()
    {
        base.Awake ();
        pveCostLabel = Utils.FindObj<UILabel> (transform, "Bg/PhysicalCost");
        leftTimesLabel = Utils.FindObj<UILabel> (transform, "Bg/LeftTimes");
        closeBtn = Utils.FindObj<FUIButton> (transform, "Bg/CloseBtn");
        diffcultLevelRoot = Utils.FindObj<Transform> (transform, "Bg/DiffcultLevelRoot");
        mItem = diffcultLevelRoot.transform.Find ("Item").gameObject;
        mGrid = Utils.FindObj<UIGrid> (diffcultLevelRoot.transform, "Grid");
		mBg = transform.Find ("Bg").gameObject;
    }
	public void InitBossFightDiffcultChooseView (string bossIndex)
	{
		// Builds the count as remaining over maximum, e.g. 2 left of 5 gives "2/5", which Lang.get
		// formats into the label text.
		leftTimesLabel.text = Lang.get ("BossFightLeftFightTimes", Facade.getModuleModel<BossFightController, BossFightModel> ().LeftChallegeTimes.ToString () + "/" + BossFightModel.inst.GetMaxChallengeTimes().ToString());
		pveCostLabel.text = Lang.get ("BossFightPhysicalCost", Facade.getModuleModel<BossFightController, BossFightModel> ().GetPhysicalCost ().ToString ());
		closeBtn.OnClickCallback = delegate(GameObject go) {
			Close ();
		};
		Utils.clearChild (mGrid.transform);
		// Difficulties run 1 to 8, and each item is named after its number so the click handler
		// can read the difficulty back from go.name.
		for (int i=1; i<=8; i++) {
			GameObject item = GameObject.Instantiate (mItem);
			item.transform.parent = mGrid.transform;
			item.SetActive (true);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.name = i.ToString ();
			// The reward key is string concatenation, so bossIndex "3" with i = 2 looks up "32",
			// not 5.
			BossFightReward bossFightRewardInfo = Config.getConfig ("BossFightReward") [bossIndex + i] as BossFightReward;
			UISprite unOpenSprite = Utils.FindObj<UISprite> (item.transform, "unOpen");
			UILabel lb=Utils.FindObj<UILabel>(item.transform,"Label");
			lb.text = Lang.get ("tips_difficulty")+i;
			UISprite diff=Utils.FindObj<UISprite>(item.transform,"diff");
			diff.spriteName=i.ToString();
			diff.MakePixelPerfect();
			
			// Items above the player's level are grayed and marked unopened but keep their click
			// handler, which repeats the level check and shows a tip instead.
			if (UserInfoModel.inst.Lv < bossFightRewardInfo.level) {
				unOpenSprite.gameObject.SetActive (true);
				SetDiffcultItemGray (item.transform, true);
			} else {
				unOpenSprite.gameObject.SetActive (false);
				SetDiffcultItemGray (item.transform, false);
			}
			
			UIEventListener.Get (item).onClick = (go) => {
				// Checks run in a fixed order: no challenges left, then too few PVE points, then
				// level too low. A locked difficulty with too few points therefore shows the buy
				// flow, not the level tip.
				if (Facade.getModuleModel<BossFightController, BossFightModel> ().LeftChallegeTimes <= 0) {
					GlobalEvent.dispatch(eEventName.MessageBoxShow,new MessageBoxInfo{
											btns=Lang.get("checkPrivilegBtn"),
											content=Lang.get("BossFightLeftFightTimesNo2"),
											callback=(type,args1)=>{
												// Only callback type 0 leads toward recharge, and
												// only when that function is open; otherwise a tip
												// is shown.
												if(type==0){
													if(! FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)){
														GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("openCharge"),Vector3.zero);
														return;
													}
													ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
												}
											}
					});
					return;
				}
				if (UserInfoModel.inst.PvePoint < Facade.getModuleModel<BossFightController, BossFightModel> ().GetPhysicalCost ()) {
					// The buy config is keyed by the current purchase count; when none exists for
					// that count, the fallback tip is shown.
					BuyPveConfig config = GameConfig.get<BuyPveConfig> (BuyPveModel.inst.buyNum.ToString());
					if (config != null) {
						GameNetBase.getNet<BuyPveNet> ().GetBuyPve (delegate(Dictionary<string, int> msg) {
							if (msg.Count > 0) {
								BuyPveModel.inst.totalNum = msg ["totalNum"];
								BuyPveModel.inst.buyNum = msg ["buyNum"];
								// After the server reply updates both counts, reaching the total
								// (e.g. buyNum 3 of totalNum 3) shows the sold-out view instead of
								// the buy view.
								if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum) {
									GlobalEvent.dispatch (eEventName.BuyPveOverShow);
								} else {
									GlobalEvent.dispatch (eEventName.BuyPveShow);
								}
							}
						});
					} else {
						GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_176"),Vector3.zero);
					}
					return;
				} else if (UserInfoModel.inst.Lv < bossFightRewardInfo.level) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_177")+bossFightRewardInfo.level+Lang.get("ScriptLang_178"),Vector3.zero);
					return;
				}
				ShowBossFightInfoView (bossIndex, go.name);

			};
		}
		// Asks the grid to lay out the newly added items.
		mGrid.repositionNow = true;
	}
    private void SetDiffcultItemGray(Transform tr,bool flag)
    {
        if (flag)
        {
            // Gray state blacks out the texture, background and difficulty sprites and strips the
            // label outline; the other branch restores white tints and the outline.
            tr.GetComponent<FUITexture>().color = Color.black;
            tr.Find("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.None;
			tr.Find ("Label").GetComponent<UILabel> ().color = Color.gray;
			tr.Find ("bg").GetComponent<UISprite> ().color = Color.black;
			tr.Find ("diff").GetComponent<UISprite> ().color = Color.black;

        }
        else
        {
            tr.GetComponent<FUITexture>().color = Color.white;
            tr.Find("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
			// Color takes components in the 0 to 1 range, so byte channel values are divided by
			// 255.
			tr.Find ("Label").GetComponent<UILabel> ().color = new Color(238/255f,219/255f,153/255f);
			tr.Find ("bg").GetComponent<UISprite> ().color = Color.white;
			tr.Find ("diff").GetComponent<UISprite> ().color = Color.white;
		}
    }

	void ShowBossFightInfoView(string bossIndex,string diffcult)
	{		
		// The picker background is hidden only when role selection actually opened; a failed check
		// leaves it visible.
		if(ShowRoleChooseView (bossIndex, ClassStaticEx.ToInt(diffcult)))
		{
			OnBossFightChooseViewVisible (false);
		}
	}
	public void OnBossFightChooseViewVisible(bool flag)
	{
		if(mBg != null)
		{
			mBg.SetActive(flag);
		}
	}
	private bool ShowRoleChooseView(string bossId, int diffcult) {
		// Points and challenge times are checked again here, after the click handler's own checks,
		// and each failure returns false with its own tip.
		if (UserInfoModel.inst.PvePoint < BossFightModel.inst.GetPhysicalCost()) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughPowerForChallenging"), Vector3.zero);
			return false;
		}
		
		if (BossFightModel.inst.LeftChallegeTimes <= 0) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_179"), Vector3.zero);
			return false;
		}
		
		// The role widget is created under this view's parent, so hiding Bg does not hide it.
		var chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRole"], transform.parent);
		chooseRole.InitData(Def.SrcType.PVE, (trans) => {
			trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (param)=> { chooseRole.CloseWiget(true); };
			trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (param) =>
            {
                // With no role chosen a tip is shown; the count check also keeps the comma string
                // below non-empty before its trailing comma is cut.
                if (chooseRole.GetChooseRole().Count>0)
                {
                    if(chooseRole.CheckChooseOver())
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach(var value in chooseRole.GetChooseRole())
                        {
                            sb.Append(value.Value.baseData.Sid).Append(",");
                        }
                        // Drops the trailing comma, so Sids 101 and 205 become "101,205".
                        string BuddyIds =  sb.ToString().Substring(0, sb.Length - 1);
                        GameNetBase.getNet<BossFightNet>().RequestBossFightData(bossId, BuddyIds, diffcult, chooseRole.GetGuardFighterRolesStr(), (data)=>{
                            BossFightModel.inst.CurrentBossId = Utils.StrToInt(bossId);
                            BossFightModel.inst.CurrentDiffcult = diffcult;
                            // The loading callback is registered before the scene-load dispatch so
                            // it is in place when loading runs; it closes the boss-fight view,
                            // main UI and title.
                            SceneLoadingModel.inst.OnSetLoadingCallBack(()=> {
                                GlobalEvent.dispatch(eEventName.BossFightViewClose);
                                GlobalEvent.dispatch(eEventName.MainUIClose);
                                GlobalEvent.dispatch(eEventName.UserTitleClose);
                            });
                            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("35300"), data);
                        });
                        
                    }
                    else
                    {
                        // When the lineup is not complete, the player is asked to confirm;
                        // callback type 1 sends the same request as a full lineup would.
                        GlobalEvent.dispatch(eEventName.MessageBoxShow,new MessageBoxInfo {
							btns = Lang.get("cancelOrSureSpace"),
							content = Lang.get("buddySystem_noArrayLeft"),
							title = "",
							callback = (type, args) => {
								if (type == 1)
								{
									StringBuilder sb = new StringBuilder();
		                            foreach(var value in chooseRole.GetChooseRole())
		                            {
		                                sb.Append(value.Value.baseData.Sid).Append(",");
		                            }
		                            string BuddyIds =  sb.ToString().Substring(0, sb.Length - 1);
		                            GameNetBase.getNet<BossFightNet>().RequestBossFightData(bossId, BuddyIds, diffcult, chooseRole.GetGuardFighterRolesStr(), (data)=>{
		                                BossFightModel.inst.CurrentBossId = Utils.StrToInt(bossId);
		                                BossFightModel.inst.CurrentDiffcult = diffcult;
		                                SceneLoadingModel.inst.OnSetLoadingCallBack(()=> {
		                                    GlobalEvent.dispatch(eEventName.BossFightViewClose);
		                                    GlobalEvent.dispatch(eEventName.MainUIClose);
		                                    GlobalEvent.dispatch(eEventName.UserTitleClose);
		                                });
		                                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("35300"), data);
		                            });

								}
							}
						});
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
                }
            };
			
		}, Def.eSceneType.BOSSFIGHT);
		
		// Returns true once role selection is set up, without waiting for the attack button or the
		// server reply.
		return true;
	}
	
}
