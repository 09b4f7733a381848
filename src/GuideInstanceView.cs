/*
 * Shows one step of the guided tutorial on top of the UI. LoadGuide takes a stage and a step,
 * resolves the gesture target and builds four mask strips that frame a hole around it. It then
 * spawns say, icon, CG and tips widgets for the step's actions. Update watches for whatever
 * completes the step (a tap, an upward drag, a click on the hole's button through OnFinishClick, a
 * timer, or a watched view closing) and keeps constraint-mode masks following a moving target.
 * Every completion path sets finish and calls Close, which dispatches GuideInstanceClose with the
 * stage, step and result. Positions mostly pass through the CalPos child, which turns world
 * positions into this view's local coordinates on a mask canvas 960 units tall.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuideInstanceView : BaseViewWidgets
{

	/// <summary>
	/// Stage and step given to LoadGuide; Close and OnDestroy pass both on through Finish.
	/// </summary>
	private GuideStageData curGuideStageData;
	private GuideData curGuideData;

	//组件
	private Transform maskPrefab;
	private Transform gesturePrefab;
	private Transform sayPrefab;
	private Transform iconPrefab;
	private Transform cgPrefab;
	private Transform tipsPrefab;

	/// <summary>
	/// Parents for the spawned pieces, found by child name in Init. maskContainer holds the four
	/// strips named Up, Down, Left and Right, which RefreshMask later finds again by name.
	/// </summary>
	private Transform maskContainer;
	private Transform gestureContainer;
	private Transform sayContainer;
	private Transform iconContainer;
	private Transform cgContainer;
	private Transform tipsContainer;
	private Transform constraintContainer;

	/// <summary>
	/// Enabled while a step is being built or closed, and disabled once LoadGuide has finished
	/// building.
	/// </summary>
	private GameObject ScreenMask;

	/// <summary>
	/// Helper child used as a coordinate converter: setting its world position and reading
	/// localPosition gives the point in this view's local space, which is how target positions
	/// become mask positions.
	/// </summary>
	private Transform CalPos;
	public Transform WarningGuide;
	private Transform WarningEffect;

	UICamera uiCamera;

	/// <summary>
	/// Gesture config of the current step after ConvertPos has filled in Target and pos; null when
	/// the step has no gesture action.
	/// </summary>
	private GuideGestureConfig mGestureConfig;
	private GuideGestureView mGestureView;

	/// <summary>
	/// Original onClick of a target that has a UIEventListener but no FUIButton, saved while
	/// GuideDynamicBinding's wrapper is installed; a non-null value keeps the wrapper from being
	/// installed twice.
	/// </summary>
	private UIEventListener.VoidDelegate eDelegate;

	/// <summary>
	/// Result passed with GuideInstanceClose; once true, UpdateCloseView and UpdateMask stop doing
	/// work.
	/// </summary>
	private bool finish = false;
	/// <summary>
	/// Set by Finish so that OnDestroy does not dispatch a second close event.
	/// </summary>
	private bool SendFinish = false;

	public override void Init ()
	{
		// Looks up containers and helper children by path and takes the prefabs from the root
		// view's transform dictionary, except the mask prefab, which is a child. It starts with
		// ScreenMask hidden.
		base.Init ();
		CalPos = transform.Find ("CalculatePos");
		ScreenMask = transform.Find ("ScreenMask").gameObject;

		maskPrefab = transform.Find ("res/mask");

		maskContainer = transform.Find ("MaskContainer");
		gestureContainer = transform.Find ("GestureContainer");

		sayContainer = transform.Find ("SayContainer");
		iconContainer = transform.Find ("IconContainer");
		cgContainer = transform.Find ("CGContainer");
		constraintContainer = transform.Find ("ConstraintContainer");
		tipsContainer = transform.Find ("TipsContainer");



		WarningGuide = transform.Find ("WarningGuide");
		WarningEffect = transform.Find ("WarningGuide/Novice Guide Warning");
	
		gesturePrefab = RootView.ViewInfo.TransfDic ["gesture"];
		sayPrefab = RootView.ViewInfo.TransfDic ["say"];
		iconPrefab = RootView.ViewInfo.TransfDic ["icon"];
		cgPrefab = RootView.ViewInfo.TransfDic ["cg"];
		tipsPrefab = RootView.ViewInfo.TransfDic ["tips"];

		WarningEffect.GetComponent<FUITexture> ().load ("Guide/guang_quan", null, true);

		uiCamera = UICamera.mainCamera.GetComponent<UICamera> ();

		ScreenMask.SetActive (false);
	}

	/// <summary>
	/// Extra pixels added to each strip sprite's width and height over its collider size, so
	/// neighbouring strips overlap slightly.
	/// </summary>
	int offset = 2;

	protected override void Update ()
	{
		// Each frame: keeps constraint masks on their target and closes listed views, then, for
		// ClickGuideLayer steps only, checks the press and release that may finish the step.
		base.Update ();
		UpdateMask ();
		UpdateCloseView ();

		if (curGuideData != null) {
			// Other finish types complete elsewhere, for example in AutoFinish or AddFinishEvent.
			if (curGuideData.finishType == FinishType.ClickGuideLayer) {
				if (curGuideData.drag) {
					if (Input.GetMouseButtonDown (0)) {
						// Remembers where the press began and which collider lies under it; the
						// release check uses both.
						mPressMousePos = Input.mousePosition;
						RaycastHit hit;
						Ray ray = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
						if (Physics.Raycast (ray, out hit)) {
							dragObj = hit.collider.gameObject;	
						}
					}

					if (Input.GetMouseButtonUp (0)) {
						// Input.mousePosition y grows upward, so this accepts a release at least
						// 100 pixels above the press, e.g. press at y 300 and release at y 420.
						if (Input.mousePosition.y - mPressMousePos.y >= 100f) {
							// Releases over the guide's own screen mask, the other overlays listed
							// by tag, or a Guide-tagged object leave the step open; anything else
							// finishes it.
							if (null == dragObj)
								return;
							
							if (dragObj.tag.Equals ("GuideScreenMask"))
								return;
							
							if (dragObj.tag.Equals ("ChooseRole"))
								return;
							
							if (dragObj.tag.Equals ("StoryView"))
								return;
							
							if (dragObj.tag.Equals ("LevelUp"))
								return;
							
							if (dragObj.tag.Equals ("TaskSystem"))
								return;

							if (dragObj.tag.Equals ("GameNetTips"))
								return;

							if (dragObj.tag.Equals ("MessageBox"))
								return;

							if (dragObj.tag.Equals ("Guide")) {
								return;
							}
								
							if (dragObj.tag.Equals ("GuideConstraintNo") || !dragObj.tag.Equals ("Guide")) {
								finish = true;
								Close ();
							}
						}
					}
				} else {
					// Only gestures that do not finish through a button callback are checked here;
					// callback gestures finish in OnFinishClick.
					if (mGestureConfig != null && !mGestureConfig.callBack) {
						if (Input.GetMouseButtonDown (0)) {
							mPressMousePos = Input.mousePosition;
						}

						// A release with no recorded press is ignored, which is why the zero
						// vector is tested.
						if (Input.GetMouseButtonUp (0) && mPressMousePos != Vector3.zero) {
							Ray ray = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
							RaycastHit hit;

							if (Physics.Raycast (ray, out hit)) {
								// For button steps the tag of the physics hit decides, after the
								// same overlay tags as above are skipped.
								if (curGuideData.button) {
									GameObject go = hit.collider.gameObject;
									if (go.tag.Equals ("GuideScreenMask"))
										return;
									
									if (go.tag.Equals ("UIMask"))
										return;
								
									if (go.tag.Equals ("ChooseRole"))
										return;
									
									if (go.tag.Equals ("StoryView"))
										return;
									
									if (go.tag.Equals ("LevelUp"))
										return;
									
									if (go.tag.Equals ("TaskSystem"))
										return;

									if (go.tag.Equals ("GameNetTips"))
										return;

									if (go.tag.Equals ("MessageBox"))
										return;

									// Without click, constraint mode finishes on any hit not
									// tagged Guide, while free mode finishes only on the
									// GuideConstraintNo blocker added by InItGuideCollider.
									if (!curGuideData.click) {
										if (go.tag.Equals ("Guide")) {
											return;
										}
									
										if (curGuideData.constraint) {
											if (!go.tag.Equals ("Guide")) {
												finish = true;
												Close ();
											}
										} else {
										
											if (go.tag.Equals ("GuideConstraintNo")) {
												finish = true;
												Close ();
											}
										}
									} else {
										// With click set, press and release must be within 40
										// pixels on both axes: a move of 30 by 35 counts as a tap,
										// 50 by 10 does not. A constraint step then finishes
										// without checking tags.
										float x = Mathf.Abs ((mPressMousePos - Input.mousePosition).x);
										float y = Mathf.Abs ((mPressMousePos - Input.mousePosition).y);

										//防止滑动时判断
										if (x <= 40 && y <= 40) {
										
											if (curGuideData.constraint) {
												finish = true;
												Close ();
											} else {
											
												if (go.tag.Equals ("GuideConstraintNo")) {
													finish = true;
													Close ();
												}
											}
										}
									}

								} else {
									//判断是不是UI 遮罩掉了，防止多次关闭
									if (null != uiCamera && uiCamera.MCurrentTouch != null && uiCamera.MCurrentTouch.clickNotification != 0 && uiCamera.MCurrentTouch.pressed == uiCamera.MCurrentTouch.current) {
										// A press that NGUI matched to the same object on release
										// is ignored when that object is the UI Root itself.
										if (uiCamera.MCurrentTouch.pressed.name.Equals ("UI Root"))
											return;

										Log.warning ("MouseCheck  ", uiCamera.MCurrentTouch, uiCamera.MCurrentTouch.clickNotification, uiCamera.MCurrentTouch.pressed, uiCamera.MCurrentTouch.current, uiCamera.MCurrentTouch.current.transform.localPosition);
										// The overlay tags are read from NGUI's pressed object,
										// while the physics hit decides the Guide and
										// GuideConstraintNo checks.
										GameObject go = hit.collider.gameObject;
										Log.warning ("MouseCheck tag ", uiCamera.MCurrentTouch.pressed.tag, go.tag);
										if (go.tag.Equals ("UIMask"))
											return;
										
										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("GuideScreenMask"))
											return;
									
										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("ChooseRole"))
											return;
									
										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("StoryView"))
											return;
									
										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("LevelUp"))
											return;
									
										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("TaskSystem"))
											return;

										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("GameNetTips"))
											return;

										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("MessageBox"))
											return;

										if (go.tag.Equals ("Guide")) {
											return;
										}

										if (curGuideData.constraint) {
											if (!go.tag.Equals ("Guide")) {
												finish = true;
												Close ();
											}
										} else {
										
											if (go.tag.Equals ("GuideConstraintNo")) {
												finish = true;
												Close ();
											}
										}
									}
								}
							} else {
								//判断是不是UI 遮罩掉了，防止多次关闭
								if (null != uiCamera && uiCamera.MCurrentTouch != null && uiCamera.MCurrentTouch.clickNotification != 0 && uiCamera.MCurrentTouch.pressed == uiCamera.MCurrentTouch.current) {
									// With no physics hit, NGUI's pressed object is the only
									// source, so every tag check, including Guide and
									// GuideConstraintNo, uses it.
									if (uiCamera.MCurrentTouch.pressed.name.Equals ("UI Root"))
										return;

									Log.l ("222  ", uiCamera.MCurrentTouch, uiCamera.MCurrentTouch.clickNotification, uiCamera.MCurrentTouch.pressed, uiCamera.MCurrentTouch.current);
									Log.l ("222 tag ", uiCamera.MCurrentTouch.pressed.tag);

									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("GuideScreenMask"))
										return;
								
									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("ChooseRole"))
										return;
								
									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("StoryView"))
										return;
								
									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("LevelUp"))
										return;
								
									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("TaskSystem"))
										return;

									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("GameNetTips"))
										return;

									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("MessageBox"))
										return;
								
									if (uiCamera.MCurrentTouch.pressed.tag.Equals ("Guide")) {
										return;
									}
								
									if (curGuideData.constraint) {
										if (!uiCamera.MCurrentTouch.pressed.tag.Equals ("Guide")) {
											finish = true;
											Close ();
										}
									} else {
									
										if (uiCamera.MCurrentTouch.pressed.tag.Equals ("GuideConstraintNo")) {
											finish = true;
											Close ();
										}
									}

								}
							}
						}
					}
				}
			}
		}
	}

	private void UpdateCloseView ()
	{
		// Runs once on load and then each frame until the step finishes, closing each view listed
		// in closeWigets. A one-entry item names a view for BaseView.getView: main views close
		// through CloseAndDispatchFullView, others through Close. An item with two or more entries
		// is module then widget name, and later entries are ignored. Empty items, missing views
		// and missing widgets are skipped.
		if (!finish) {
			if (curGuideData != null) {
				if (curGuideData.closeWigets != null) {
					for (int i = 0; i < curGuideData.closeWigets.Length; i++) {
						string[] closeInfo = curGuideData.closeWigets [i];
						if (closeInfo.Length == 1) {
							string viewName = closeInfo [0];
							BaseView view = BaseView.getView (viewName);
							if (null != view) {
								if (view.ViewInfo.ViewType == eViewType.MainView) {
									view.CloseAndDispatchFullView ();
								} else {
									view.Close ();
								}
							}
						} else if (closeInfo.Length >= 2) {
							string moduleName = closeInfo [0];
							string viewName = closeInfo [1];
							BaseController ctrl = Facade.getModule (GameUtils.getType (moduleName));
							if (ctrl != null) {
								BaseView view = ctrl.GetView ();
								if (null != view) {
									BaseViewWidgets widget = view.GetShowedWidgets (viewName);
									if (widget) {
										widget.Close ();
									}
								}
							}
						}
					}
				}
			}
		}

	}

	#region 手势调用方法（配置 调用）

	void OnFinishClick (GameObject g)
	{
		// Completion handler attached to the target's FUIButton or wrapped onClick. It shows
		// ScreenMask and clears the button's guide callback and eDelegate so that a new binding
		// can be made. It then raises GuideForEnableMask, clears GuideModel.inst.IsGuide and
		// closes with finish set.
		ScreenMask.SetActive (true);
		Log.warning (g.name, " =============================OnFinishClick");
		finish = true;
		FUIButton btn = g.GetComponent<FUIButton> ();
		if (null != btn)
			g.GetComponent<FUIButton> ().OnClickSengGuideCall = null;
		eDelegate = null;
		GlobalEvent.dispatch (eEventName.GuideForEnableMask, true);
		GuideModel.inst.IsGuide = false;
		Close ();
	}

	void PlayWarningEffect ()
	{
		// Plays the ring effect when a mask strip is clicked, unless the gesture is hidden. While
		// the effect is active, further clicks do nothing. The tween's finish handler rewinds it
		// and hides the effect, and clearing onFinished first keeps handlers from stacking across
		// plays.
		if (mGestureConfig != null && !mGestureConfig.hide) {
			if (!WarningEffect.gameObject.activeSelf) {
				WarningEffect.gameObject.SetActive (true);
				TweenScale ts = WarningEffect.GetComponent<TweenScale> ();
				ts.onFinished.Clear ();
				ts.enabled = true;
				ts.AddOnFinished (delegate() {
					ts.ResetToBeginning ();
					WarningEffect.gameObject.SetActive (false);
				});
			}
		}
	}

	#endregion

	#region 加载引导兑现

	public void LoadGuide (GuideStageData stage, GuideData guide)
	{
		// ScreenMask blocks input while the step is built. A constraint step keeps its mask fixed
		// to a bound target, while a free step adds blockers and a view-close listener. Widgets
		// for every action are spawned before the blocker is lifted and AutoFinish is armed.
		ScreenMask.SetActive (true);
		curGuideStageData = stage;
		curGuideData = guide;

		Log.warning ("当前引导阶段： " + stage.stageId + " 步骤ID： " + guide.id);
		UpdateCloseView ();

		if (guide.constraint) {
			//约束
			for (int r = 0; r < guide.action.Length; r++) {
				string act2 = guide.action [r];
				if (GameConfig.contains<GuideGestureConfig> (act2)) {
					mGestureConfig = ConvertPos (GameConfig.get<GuideGestureConfig> (act2));
				}
			}

			// The last gesture action in the list wins. Binding before LoadMask fills in pos and
			// size from the target; with no gesture, LoadMask(null) builds strips around a
			// zero-size hole.
			GuideDynamicBinding (mGestureConfig);
			LoadMask (mGestureConfig);
		} else {
			//非约束模式
			for (int r = 0; r < guide.action.Length; r++) {
				string act2 = guide.action [r];
				if (GameConfig.contains<GuideGestureConfig> (act2)) {
					GuideGestureConfig g = GameConfig.get<GuideGestureConfig> (act2);
					if (!g.button) {
						mGestureConfig = ConvertPos (g);
						break;
					}
				}
			}
			// Only the first non-button gesture shapes the masks, and with none no strips are
			// built; button gestures become blockers in InItGuideCollider instead.
			if (mGestureConfig != null)
				LoadMask (mGestureConfig);

			//添加挡板
			InItGuideCollider (guide.action);

			//添加监听
			AddFinishEvent (guide);
		}

		gameObject.name = "GuideInstance_" + stage.stageId + "/" + guide.id;


		if (null != mGestureConfig) {
			// One gesture view per step, created only when a gesture config exists.
			mGestureView = GetWidgets<GuideGestureView> (gesturePrefab, gestureContainer);
			mGestureView.Init (mGestureConfig, this);
		}


		// Each action id is tried as a say, icon, CG and tips config in that order, and the first
		// match builds its widget; ids matching none are skipped here.
		for (int i = 0; i < guide.action.Length; i++) {
			string act = guide.action [i];

			if (GameConfig.contains<GuideSayConfig> (act)) {
				GuideSayConfig sayCfg = GameConfig.get<GuideSayConfig> (act);
				GetWidgets<GuideSayView> (sayPrefab, sayContainer).Init (sayCfg);

			} else if (GameConfig.contains<GuideIconConfig> (act)) {
				GuideIconConfig iconCfg = GameConfig.get<GuideIconConfig> (act);
				GetWidgets<GuideIconView> (iconPrefab, iconContainer).Init (iconCfg);
			} else if (GameConfig.contains<GuideCGConfig> (act)) {
				GuideCGConfig cgCfg = GameConfig.get<GuideCGConfig> (act);
				// The CG panel is drawn one depth below the root view's panel.
				cgContainer.GetComponent<UIPanel> ().depth = RootView.GetComponent<UIPanel> ().depth - 1;
				GetWidgets<GuideCGView> (cgPrefab, cgContainer).Init (cgCfg);
			} else if (GameConfig.contains<GuideTipsConfig> (act)) {
				GuideTipsConfig tipsCfg = GameConfig.get<GuideTipsConfig> (act);
				GetWidgets<GuideTipsView> (tipsPrefab, tipsContainer).Init (tipsCfg);
			}
		}

		// Building is done, so the screen blocker and the global mask are released before the
		// auto-finish timer starts.
		ScreenMask.SetActive (false);
		GlobalEvent.dispatch (eEventName.GuideForEnableMask, false);

		AutoFinish ();
	}

	private void AutoFinish ()
	{
		//强制关闭
		if (curGuideData != null) {
			// Only Auto steps are closed here, with finish set, after curGuideData.time through
			// DelayRun.
			if (curGuideData.finishType == FinishType.Auto) {
				DelayRun (curGuideData.time, delegate() {
					finish = true;
					Close ();
				});
			}
		}
	}

	#endregion

	#region 关闭和销毁处理

	public override void Close ()
	{
		// Every completion path ends here. ScreenMask blocks input, Finish dispatches the current
		// finish flag, then the widget closes; OtherFinish can reach this with finish false.
		ScreenMask.SetActive (true);
		Finish (curGuideStageData, curGuideData, finish);
		base.Close ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// A free-mode step destroyed without Close still dispatches its close event once, with the
		// current finish flag.
		if (!curGuideData.constraint) {
			if (!SendFinish) {
				Finish (curGuideStageData, curGuideData, finish);
			}
		}
	}	

	private void Finish (GuideStageData stage, GuideData guide, bool isFinish)
	{
		// Records the stage and step as the last ended ones in GuideModel and dispatches
		// GuideInstanceClose with the result, stage and step.
		SendFinish = true;
		GuideModel.inst.CurOverStageData = stage;
		GuideModel.inst.CurOverGuideData = guide;
		GlobalEvent.dispatch (eGuideEvent.GuideInstanceClose, isFinish, stage, guide);
	}

	//置为true 结束当前会话 返回为false 不结束当前会话 
	public void OtherFinish (bool isFinish)
	{
		finish = isFinish;
		Close ();
	}

	#endregion

	#region 约束模式处理

	private GuideGestureConfig ConvertPos (GuideGestureConfig cfg)
	{

		// Fills in Target, and for two special cases pos, changing and returning the same object.
		// Listed maze steps get their position from MazePos. Gesture 10019 points at the current
		// feel region of the shown MicrocosmView and, with callBack, attaches OnFinishClick to its
		// FUIButton. Other gestures get Target from GetViewTrans. If the hero view or its widget
		// is not shown, the config comes back unchanged.
		if (IsMazeDynamicPos ()) {
			cfg = MazePos (cfg);
		} else if (cfg.id.Equals ("10019")) {
			//游魂星系
			HeroRoleView hero = Facade.getModuleView<HeroRoleController, HeroRoleView> ();
			if (null == hero)
				return cfg;
			BaseViewWidgets widgets = hero.GetShowedWidgets ("MicrocosmView");
			if (null == widgets)
				return cfg;

			MicrocosmView micro = (MicrocosmView)widgets;
			Transform tans = micro.CurrentHeroNebulaTrans.Find ("feelRegions/" + micro.mFid);
			cfg.Target = tans;
			// The region's world position goes through CalPos, and the configured offset is added.
			CalPos.transform.position = tans.position;
			cfg.pos = CalPos.transform.localPosition + cfg.offset;
			cfg.size = GameUtils.GetUIRealSize (tans.gameObject);
			//回调 为按钮回调
			if (cfg.callBack) {
				FUIButton btn = tans.GetComponent<FUIButton> ();
				if (btn) {
					btn.OnClickSengGuideCall = OnFinishClick;
				} else {
					Log.warning (tans.name, " FUIButton not find");
				}
			}
		} else {
			//碰撞体假设在目标对象或目标对象的第一个子物体身上
			Transform tans = GetViewTrans (cfg);
			if (null != tans) {
				cfg.Target = tans;

			}
		}


		return cfg;
	}

	private Transform GetViewTrans (GuideGestureConfig cfg)
	{
		// Finds the target through the first filled argument set. autoPosArgs gives module and a
		// path under its view; autoWigetsPosArgs gives module, a shown widget name and a path
		// under that widget; autoTagArgs gives an object tag, a camera tag and a 3D flag. Returns
		// null when the module, view, widget or path is missing.
		Transform trans = null;

		if (cfg.autoPosArgs != null && cfg.autoPosArgs.Length != 0) {
			string module = cfg.autoPosArgs [0];
			string path = cfg.autoPosArgs [1];
			BaseController ctrl = Facade.getModule (GameUtils.getType (module));
			if (ctrl != null) {
				BaseView view = ctrl.GetView ();
				if (view) {
					trans = view.transform.Find (path);
				}
			}
		} else if (cfg.autoWigetsPosArgs != null && cfg.autoWigetsPosArgs.Length != 0) {

			string module = cfg.autoWigetsPosArgs [0];
			string widgets = cfg.autoWigetsPosArgs [1];
			string path = cfg.autoWigetsPosArgs [2];
			BaseController ctrl = Facade.getModule (GameUtils.getType (module));
			if (ctrl != null) {
				BaseView view = ctrl.GetView ();
				if (null != view) {
					BaseViewWidgets wg = view.GetShowedWidgets (widgets);
					if (wg) {
						trans = wg.transform.Find (path);
					}
				}
			}
			
		
		} else if (cfg.autoTagArgs != null && cfg.autoTagArgs.Length != 0) {
			string uitag = cfg.autoTagArgs [0];
			string uiCameraTag = cfg.autoTagArgs [1];
			string isThreeD = cfg.autoTagArgs [2];

			// The tag form also marks the config as 3D when the flag is "1" and stores the first
			// camera found with the camera tag.
			cfg.is3D = isThreeD.Equals ("1");

			// Only the first object carrying the tag is used.
			GameObject[] gos = GameObject.FindGameObjectsWithTag (uitag);
			if (gos.Length != 0)
				trans = gos [0].transform;

			GameObject[] camGos = GameObject.FindGameObjectsWithTag (uiCameraTag);
			if (camGos.Length != 0)
				cfg.m3DCamera = camGos [0].GetComponent<Camera> ();
		}

		return trans;
	}

	#endregion

	#region 遮罩处理

	private void LoadMask (GuideGestureConfig cfg)
	{
		// With screenClick the hole becomes 1280 by 1280, larger than the 960-tall canvas, so for
		// a hole at the centre with anchor below 0 every strip shrinks to zero size. Anchor
		// offsets are skipped when autoPosArgs is used.
		if (cfg != null) {
			if (cfg.screenClick)
				cfg.size = new Vector3 (1280, 1280);

			Debug.LogWarning ("Mask SIZE: " + cfg.size);
			Vector3 offPos = cfg.pos;
			bool autoPos = cfg.autoPosArgs != null && cfg.autoPosArgs.Length != 0;
			InitMask (offPos, cfg.size, cfg.anchor, autoPos);
		} else {
			InitMask (Vector3.zero, Vector3.zero, -1, false);
		}
	}

	private void UpdateMask ()
	{
		 
		// Each frame in constraint mode, until the step finishes, this re-resolves the target,
		// resizes the existing strips in place and updates the gesture view, so the hole follows a
		// moving target. It reads curGuideData, so LoadGuide must have run first.
		if (curGuideData.constraint) {
			if (!finish) {
				if (null != mGestureConfig) {
					RefreshMask (mGestureConfig);
					if (mGestureView)
						mGestureView.UpdateView (mGestureConfig, this);
				}
			}
		}
	}

	private void RefreshMask (GuideGestureConfig cfg)
	{
		// Finds the target again if it is not set, rebinds the callback and recomputes pos and
		// size, then refreshes (rather than re-adds) the strips created by LoadMask.
		if (null == cfg)
			return;
		//坐标
		if (null == cfg.Target)
			cfg.Target = GetViewTrans (cfg);
		GuideDynamicBinding (cfg);
		
		
		bool autoPos = cfg.autoPosArgs != null && cfg.autoPosArgs.Length != 0;
		
		//坐标默认为UICamera （暂时处理）
		InitMask (cfg.pos, cfg.size, cfg.anchor, autoPos, true);
	}

	private void GuideDynamicBinding (GuideGestureConfig cfg)
	{
		// Called once on load and then every frame from RefreshMask. A callback is attached only
		// to an enabled FUIButton without one, so repeated calls do not rebind it. A target with
		// no FUIButton gets its UIEventListener.onClick wrapped instead, once.
		if (null == cfg || null == cfg.Target)
			return;

		//回调
		if (cfg.callBack) {
			FUIButton btn = cfg.Target.GetComponent<FUIButton> ();
			if (null != btn && btn.OnClickSengGuideCall == null && btn.isEnabled && btn.enabled) {
				btn.OnClickSengGuideCall = OnFinishClick;
			} else {
				if (eDelegate == null && null == btn) {
					UIEventListener eventListener = cfg.Target.GetComponent<UIEventListener> ();
					if (eventListener) {
						eDelegate = eventListener.onClick;
						// The wrapper runs the saved handler, then OnFinishClick, then puts the
						// saved handler back, so it fires a single time.
						eventListener.onClick = delegate(GameObject go) {
							UIEventListener.VoidDelegate original = eDelegate;
							original (go);
							OnFinishClick (go);
							eventListener.onClick = original;
						};
					}
				}
			}
		}

		//计算坐标
		if (cfg.is3D && null != cfg.m3DCamera) {
			// A 3D target is projected through its own camera to a UI position and keeps its
			// configured size; a UI target also takes its size from its widget bounds.
			Vector3 uiPos = GameUtils.toUICameraPos (cfg.m3DCamera, cfg.Target.position);
			CalPos.transform.position = uiPos;
			cfg.pos = CalPos.transform.localPosition + cfg.offset;

		} else {
			cfg.size = GameUtils.GetUIRealSize (cfg.Target.gameObject);
			CalPos.transform.position = cfg.Target.position;
			cfg.pos = CalPos.transform.localPosition + cfg.offset;
		}
	}

	private void InItGuideCollider (string[] acts)
	{
		// Adds one GuideConstraintNo collider per button gesture with that gesture's size; in free
		// mode a click that hits one of these finishes the step.
		GuideGestureConfig cfg = null;

		for (int i = 0; i < acts.Length; i++) {
			string act = acts [i];
			if (GameConfig.contains<GuideGestureConfig> (act)) {
				cfg = GameConfig.get<GuideGestureConfig> (act);

				if (null != cfg && cfg.button) {	//只有非约束（0 非约束 1约束）按钮时添加挡板（为了方便挡版穿插在遮罩中间，否则只需要情况就好了）

					Vector3 pos = cfg.pos;
					pos.x += GetOffset (cfg.anchor);
					// The blocker sits at z -100 like the strips, with pos.x shifted by
					// GetOffset(int) for its anchor.
					GameObject goCol = NGUITools.AddChild (constraintContainer.gameObject);
					goCol.name = "GuideConstraintNo";
					BoxCollider col = goCol.AddComponent<BoxCollider> ();
					col.size = cfg.size;
					goCol.transform.localPosition = new Vector3 (pos.x, pos.y, -100);
					goCol.tag = "GuideConstraintNo";
				}
			}
		}
	}

	private void AddFinishEvent (GuideData guide)
	{
		// When viewCloseFinish is set, listens for ViewDestroy and finishes the step if the
		// runtime type name of the event's first argument matches; a step that has already
		// finished ignores it.
		if (!string.IsNullOrEmpty (guide.viewCloseFinish)) {
			GlobalEvent.add (eEventName.ViewDestroy, delegate(object[] view) {
				if (guide.viewCloseFinish.Equals (view [0].GetType ().Name)) {
					if (!finish) {
						finish = true;
						Close ();
					}
				}
			}, true);
		}
	}
	//====================================================
	//强  制 动态 坐 标 处 理
	//====================================================

	//动态坐标 暂时处理方案 找到Maze坐标并替换
	bool IsMazeDynamicPos ()
	{
		// True only for the three maze stage and step pairs 9901/2, 9910/1 and 9920/1; ConvertPos
		// sends these to MazePos.
		bool isMazeDynamicPosSate = (curGuideStageData.stageId.Equals ("9901") && curGuideData.id.Equals ("2")) || (curGuideStageData.stageId.Equals ("9910") && curGuideData.id.Equals ("1")) || (curGuideStageData.stageId.Equals ("9920") && curGuideData.id.Equals ("1"));
		return isMazeDynamicPosSate;
	}

	GuideGestureConfig MazePos (GuideGestureConfig cfg)
	{
		// Places the hole over the first neighbouring maze block of the wanted type. 9910 falls
		// back from Box to MagicBox, and 9920 from LittleMonster to BigMonster to Boss. With no
		// block found, pos stays as configured. Branches on belongStageId.
		MazeView mazeView = Facade.getModuleView<MazeController, MazeView> ();

		if (curGuideData.belongStageId.Equals ("9901")) {
			if (curGuideData.id.Equals ("2")) {
				List<Vector3> list = mazeView.OnGetNeibourBlockUIPositionByType (MazeEventType.end);
				if (list.Count > 0) {
					Log.warning (list [0]);
					CalPos.transform.position = list [0];
					cfg.pos = CalPos.transform.localPosition + cfg.offset;
					Log.warning (cfg.pos);
				} else {
					Log.warning ("坐标为空");
				}
			}
		} else if (curGuideData.belongStageId.Equals ("9910")) {
			if (curGuideData.id.Equals ("1")) {
				List<Vector3> list = mazeView.OnGetNeibourBlockUIPositionByType (MazeEventType.Box);
				if (list.Count <= 0)
					list = mazeView.OnGetNeibourBlockUIPositionByType (MazeEventType.MagicBox);

				if (list.Count > 0) {
					Log.warning (list [0]);
					CalPos.transform.position = list [0];
					cfg.pos = CalPos.transform.localPosition + cfg.offset;
					Log.warning (cfg.pos);
				} else {
					Log.warning ("坐标为空");
				}
			}
		} else if (curGuideData.belongStageId.Equals ("9920")) {
			if (curGuideData.id.Equals ("1")) {
				List<Vector3> list = mazeView.OnGetNeibourBlockUIPositionByType (MazeEventType.LittleMonster);
				if (list.Count <= 0)
					list = mazeView.OnGetNeibourBlockUIPositionByType (MazeEventType.BigMonster);
				if (list.Count <= 0)
					list = mazeView.OnGetNeibourBlockUIPositionByType (MazeEventType.Boss);
				
				if (list.Count > 0) {
					Log.warning (list [0]);
					CalPos.transform.position = list [0];
					cfg.pos = CalPos.transform.localPosition + cfg.offset;
					Log.warning (cfg.pos);
				} else {
					Log.warning ("坐标为空");
				}
			}
		}

		return cfg;
	}

	#endregion


	#region Guide global Mask canvas size 1280*960


	void InitMask (Vector3 pos, Vector3 size, int anchor, bool autoPos, bool refresh = false)
	{
		// Computes the strips Up, Down, Left and Right (dir 0 to 3) and either creates them or,
		// with refresh, updates the existing strips of the same names.
		for (int i = 0; i < 4; i++) {
			MaskInfo info = CalculatePos (i, pos, size, anchor, autoPos);
			if (refresh)
				RefreshMask (info);
			else
				AddMask (info);
		}
	}

	void AddMask (MaskInfo info)
	{
		// Creates one strip from the mask prefab; clicking it plays the warning effect. The
		// collider takes the exact size, while the sprite is larger by offset.
		GameObject maskObj = NGUITools.AddChild (maskContainer.gameObject, maskPrefab.gameObject);
		maskObj.name = info.name;
		BoxCollider col = maskObj.GetComponent<BoxCollider> ();
		UISprite sprite = maskObj.GetComponent<UISprite> ();
		FUIButton btn = maskObj.GetComponent<FUIButton> ();
		btn.OnClickCallback = (GameObject arg0) => PlayWarningEffect ();
		col.size = info.size;
		if (sprite) {
			sprite.width = (int)info.size.x + offset;
			sprite.height = (int)info.size.y + offset;
		}
		maskObj.transform.localPosition = info.pos;
	}

	public UISprite GetFirstMask ()
	{
		// Returns the first strip's sprite, so the strips must already exist.
		return maskContainer.GetChild (0).GetComponent<UISprite> ();
	}

	void RefreshMask (MaskInfo info)
	{
		// Updates a strip made earlier by AddMask, found by its name.
		Transform obj = maskContainer.Find (info.name);
		BoxCollider col = obj.GetComponent<BoxCollider> ();
		UISprite sprite = obj.GetComponent<UISprite> ();
		col.size = info.size;
		if (sprite) {
			sprite.width = (int)info.size.x + offset;
			sprite.height = (int)info.size.y + offset;
		}
		obj.localPosition = info.pos;
	}


	MaskInfo CalculatePos (int dir, Vector3 pos, Vector3 size, int anchor, bool autoPos)
	{
		// Strips are sized so that the gap between them is the hole at pos with the given size,
		// within a canvas spanning y from -480 to 480. Example for Up and Down with pos.y 100 and
		// size.y 200: Up is 280 tall centred at 340, covering 200 to 480; Down is 480 tall centred
		// at -240, covering -480 to 0.
		MaskInfo info = null;

		//计算适配
		float screenRetio = Screen.width / (float)Screen.height;
		// Screens wider than 16:9 scale to 720 high, others to 960 high, e.g. 1024x768 gives
		// 960/768*1024 = 1280 and 2400x1080 gives 2.222*720 = 1600.
		float canvasWidth = screenRetio > 1.77778f ? screenRetio * 720f : 960f / Screen.height * Screen.width;

		// At least 1280, and wider for screens wider than 16:9, e.g. 1600 for 2400x1080.
		float fullw = Mathf.Max (1280, screenRetio * 720);

		MaskOffset off = new MaskOffset ();

		// Only screens up to 16:9 use the left-strip shift, and GetLeftXOff returns nonzero only
		// for anchors below 0.
		float XOff = screenRetio > 1.77778f ? 0f : GetLeftXOff (canvasWidth, anchor);



		// Anchor offsets apply only to configs without autoPosArgs.
		if (!autoPos) {
			off = GetOffset (canvasWidth, anchor);
		}

		//计算坐标

		switch (dir) {
		case 0:
			info = new MaskInfo ();
			info.name = "Up";
			info.size = new Vector2 (size.x, Mathf.Max (0, 480 + (-pos.y - size.y * 0.5f)));
			info.pos = new Vector3 (pos.x + off.offset, (960 - info.size.y) * 0.5f, -100);		//128(960*0.1333333333)
			break;
		case 1:
			info = new MaskInfo ();
			info.name = "Down";
			info.size = new Vector2 (size.x, Mathf.Max (0, 480 + (pos.y - size.y * 0.5f)));
			info.pos = new Vector3 (pos.x + off.offset, (960 - info.size.y) * -0.5f, -100);
			break;
		case 2:
			info = new MaskInfo ();
			info.name = "Left";
			// Left and Right fill the width around the hole. Right example with pos.x 0, size.x
			// 200, no offset and fullw 1280: width 640 - 100 = 540, centred at 100 + 270 = 370,
			// covering 100 to 640.
			info.size = new Vector2 (Mathf.Max (0, fullw * 0.5f + (pos.x - size.x * 0.5f) + off.offset), 960);
			info.pos = new Vector3 ((canvasWidth - info.size.x) * -0.5f - off.offset - off.posOffset + XOff, 0, -100);
			break;
		case 3:
			info = new MaskInfo ();
			info.name = "Right";
			info.size = new Vector2 (Mathf.Max (0, fullw * 0.5f - (pos.x + size.x * 0.5f) - off.offset), 960);
			info.pos = new Vector3 (pos.x + size.x * 0.5f + info.size.x * 0.5f + off.offset, 0, -100);
			break;
		}

		return info;
	}

	MaskOffset GetOffset (float defaultW, int anchor)
	{
		// Shift between the 1280 reference width and the canvas width. With defaultW 1600, wOff is
		// -160: anchors 0 and 1 give offset -160, while anchors 2 and 3 give offset 160 and
		// posOffset -320. A negative anchor gives zeros.
		MaskOffset off = new MaskOffset ();
		if (anchor < 0)
			return off;
		//以 1280*720 为参考
		float wOff = (1280 - defaultW) * 0.5f;

		//计算当前显示和参照计算宽度坐标差
		switch (anchor) {
		case 0:
			off.offset = wOff;
			break;
		case 1:
			off.offset = wOff;
			break;
		case 2:
			off.offset = -wOff;
			off.posOffset = 1280 - defaultW;
			break;
		case 3:
			off.offset = -wOff;
			off.posOffset = 1280 - defaultW;
			break;
		}
		return off;
	}

	float GetLeftXOff (float defaultW, int anchor)
	{
		// With defaultW 1280 this is 0; with 1706.67 (1280x720 screen) it is 213.33.
		float XOff = 0;
		if (anchor < 0) {
			float wOff = (1280 - defaultW) * 0.5f;
			XOff = -wOff;
		}
		return XOff;
	}

	/// <summary>
	/// 获取偏移位置
	/// </summary>
	/// <param name="anchor">锚点 0 上 1 下 2左 3 右</param>
	float GetOffset (int anchor)
	{
		// Uses a 720-high scale. For 1920x1080, realW is 1280 and the offset is 0; for 2400x1080,
		// realW is 1600 and wOff is -160, so anchors 0 and 1 give -160 and anchors 2 and 3 give
		// 160.
		float offset = 0;
		if (anchor < 0)
			return offset;

		//以 1280*720 为参考
		float realW = 720f / Screen.height * Screen.width;
		float wOff = (1280 - realW) * 0.5f;

		//计算当前显示和参照计算宽度坐标差
		switch (anchor) {
		case 0:
			offset = wOff;
			break;
		case 1:
			offset = wOff;
			break;
		case 2:
			offset = -wOff;
			break;
		case 3:
			offset = -wOff;
			break;
		}

		return offset;
	}

	/// <summary>
	/// Name, local position and size of one strip; the name is how RefreshMask finds it again.
	/// </summary>
	public class MaskInfo
	{
		public string name;
		public Vector3 pos;
		public Vector2 size;
	}

	/// <summary>
	/// Horizontal shift for strip size and position (offset) and an extra shift for the left
	/// strip's position (posOffset); both stay zero when anchor is below 0.
	/// </summary>
	public class MaskOffset
	{
		public float offset = 0;
		public float posOffset = 0;
	}

	#endregion




	#region UIDragPanel 拖拽处理

	/// <summary>
	/// Screen position of the last left press, compared against on release in Update.
	/// </summary>
	private Vector3 mPressMousePos;
	/// <summary>
	/// Collider under the press in drag mode, checked by tag on release.
	/// </summary>
	private GameObject dragObj;

	#endregion

}
