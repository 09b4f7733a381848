/*
 * Keeps the main screen's activity buttons in step with their model singletons: it shows or hides
 * each button, lights its red dot, re-lays out the mFirst grid and opens views through GlobalEvent
 * dispatches. Most click handlers pass a SyncUiEvent so that the new view's show and the main UI's
 * close finish as one step. SetBannerView builds a lottery banner carousel. SetShouldMove arms an
 * automatic one-page slide, BannerAutoMove plays it using the shared fields _nowX, _nowOffect and
 * _dea, and UpdateSummonPoint maps the panel's clip offset to the lit dot. The background effect
 * and the climb-tower button also reload or reschedule themselves when their data changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class MainUIView
{
	/// <summary>
	/// Applies the next login-activity entry's icon to both the icon sprite and the button's normal
	/// sprite. If the icon's atlas is still null, the work waits for the AutoDefaultAtlasSprite
	/// default-asset load event. Otherwise it runs straight away.
	/// </summary>
	public void ChangeMainUIShowIcon()
	{
		LoginActivityData tempData = LoginActivityModel.inst.GetNext();
		GameEventHandler callback = delegate(object[] args) {
			DelayRun(() => {
				// Falls back to "login_award" when the name is empty or the atlas has no such
				// sprite. The fallback is written into tempData.mainIcon itself, so both
				// assignments below use it.
				if (string.IsNullOrEmpty(tempData.mainIcon) || mLoginActivityIcon.atlas.GetSprite(tempData.mainIcon) == null)
					tempData.mainIcon = "login_award";
				mLoginActivityIcon.spriteName = tempData.mainIcon;
				mLoginActivity.normalSprite = tempData.mainIcon;
			});
		};
		// The atlas must exist before GetSprite can be checked, which is why a null atlas defers
		// the callback instead of running it.
		if(mLoginActivityIcon.atlas == null)
			mLoginActivityIcon.GetComponent<AutoDefaultAtlasSprite>().AddEvent(AutoDefaultAtlasSprite.eEventName.DefaultAssetLoadComplete, callback, true, false);
		else
			callback();
	}
	void OnClickLoginActivity(GameObject go)
	{
		GlobalEvent.dispatch(eEventName.LoginActivityShow);
	}

	/// <summary>
	/// Shows the button only while the model reports the activity visible.
	/// </summary>
	void CheckStolelPractice()
	{
		StolelPracticeModel model = StolelPracticeModel.inst;
		this.mStolelPractice.gameObject.SetActive(model.IsVisible());
	}

	void StolelPracticeOnClick(GameObject go)
	{
		// The main UI close is registered as a completion call instead of being dispatched
		// directly. TryFinish runs only after the show dispatch, so the show handler has already
		// received the sync when completion is tried.
		var sync = new SyncUiEvent();
		sync.Combiner.AddCompletionCall(() => {GlobalEvent.dispatch(eEventName.MainUIClose, sync);});
		GlobalEvent.dispatch(eEventName.StolelPracticeShow, sync);
		sync.TryFinish();
	}

	void OnClickGuildFight(GameObject go)
	{
		// The time is recorded before the unlock check, so it is stored even when the tip below
		// stops the click.
		GuildFightModel.inst.RecordTime();
		FunOpenData FunGLv = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.Sociaty);
		// A missing FunOpenData record lets the click through. Only a record whose Flag is false
		// blocks it, with a tip showing the unlock user level.
		if (FunGLv != null && !FunGLv.Flag) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv",FunGLv.FunOpenConfig.userLv.ToString()));
			return;
		}
		// Guild state 1 chains three requests, each started from the previous one's reply: role
		// info, then guild info, then army skill. Only the last reply locks the UI and swaps the
		// guild view in for the main UI.
		if (SociatySystemModel.s_instance.m_sociatyState.Equals(1)) {
			CallBack _callBack = delegate {
				BaseView.LockUI(true, this + " -> OnClickGuildFight", 1f); 
                var sync = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.SociatySystemShow, sync);
                GlobalEvent.dispatch(eEventName.MainUIClose, sync);
                sync.TryFinish();
			};
			GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, delegate(ErlArray erlarr) {
				GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(delegate {
					GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, _callBack);
				});
			});
		} else {
			// In every other state, guild fight info is requested by event. Unless the apply state
			// is makeWar, the apply view opens on top of the main UI. In makeWar, the fight view
			// replaces both the main UI and the main component UI through one sync.
			CallBack callback = delegate {
				GuildFightModel.inst.CheckOpen();
				if (GuildFightModel.inst.applyData.state != GFStateType.makeWar) {
					GlobalEvent.dispatch(eEventName.GuildFightApplyShow, this);
				} else {
					var sync =new SyncUiEvent();
					GlobalEvent.dispatch(eEventName.GuildFightViewShow,sync);
					GlobalEvent.dispatch(eEventName.MainUIClose,sync);
					GlobalEvent.dispatch(eEventName.MainCompentUIClose,sync);
					sync.TryFinish();
				}
			};
			GlobalEvent.dispatch(eEventName.GetGuildFightInfo, callback);
        }
	}
	
	/// <summary>
	/// The button's parent is toggled, not the button, and the grid is repositioned and the effect
	/// refreshed only when the gift is shown.
	/// </summary>
	void SetYearGiftActive(params object[] args)
	{
		YearGiftModel model = YearGiftModel.inst;
		bool active = model.IsOpen();
		mYearGift.transform.parent.gameObject.SetActive(active);
		if(active)
		{
			mFirst.Reposition();
			SetYearGiftEffectShow();
		}
	}

	/// <summary>
	/// This and the red-dot setters below all expect a child named "point" under their button and
	/// set it from the model's red check.
	/// </summary>
	void SetArcheryRed(params object[] arg)
	{
		mArcheryBtn.transform.Find("point").gameObject.SetActive(ArcheryModel.Inst.CheckRed());
	}
	
	void SetSaintiaActivityRed(params object[] args)
	{
		mSaintiaActivityBtn.transform.Find("point").gameObject.SetActive(SaintiaActivityModel.Inst.CheckRed());
	}
	
	void SetSaintiaLotteryRed(params object[] args)
	{
		mSaintiaLotteryBtn.transform.Find("point").gameObject.SetActive(SaintiaLotteryModel.Inst.CheckRed());
	}
	
	void SetSaintiaCopyRed(params object[] args)
	{
		mSaintiaCopyBtn.transform.Find("point").gameObject.SetActive(SaintiaCopyModel.Inst.CheckRed());
	}
	
	void SetHappyGashaponRed()
	{
		mHappyGashapon.transform.Find("point").gameObject.SetActive(HappyGashaponModel.inst.CheckRed());
	}
	void SetTopicLotteryRed()
	{
		mTopicLottery.transform.Find("point").gameObject.SetActive(TopicLotteryModel.inst.CheckRed());
	}

	void SetFishRed(params object[] arg)
	{
		mFishingBtn.transform.Find("point").gameObject.SetActive(FishingModel.inst.CheckAwardRedPoints());
	}

	public void SetSaintStewardRed()
	{
		// This button's badge child is named "red", not "point".
		SaintStewardBtn.transform.Find("red").gameObject.SetActive(SaintStewardModel.Inst.IsRedPoint());
	}

	void SetLuckSummonRed(params object[] arg)
	{
		mLuckSummonBtn.transform.Find("point").gameObject.SetActive(LuckSummonModel.Inst.CheckAwardRedPoints());
	}

	#region 雪中送炭
	/// <summary>
	/// The animated effect and the static icon are shown one at a time: during system gift time the
	/// effect is on and the icon sprite is disabled.
	/// </summary>
	void SetYearGiftEffectShow(params object[] args)
	{
		bool show = YearGiftModel.inst.CheckIsSystemGiftTime();
		mYearGiftEffect.SetActive(show);
		mYearGiftIcon.enabled = !show;
	}
	#endregion

	void OnLapaClick(GameObject go)
    {
        var sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(() => { GlobalEvent.dispatch(eEventName.MainUIClose, sync); });
        GlobalEvent.dispatch(eEventName.LapaViewShow, sync);
        sync.TryFinish();
    }

	#region 超值返利
	/// <summary>
	/// Sprite names are reassigned, and MakePixelPerfect resizes them, only when the model's name
	/// differs from the current one. Repeated calls therefore leave sizes alone. A hidden button
	/// then asks the model to check for a new activity, and a visible one asks it to check for
	/// closing.
	/// </summary>
	void CheckSuperCarnival()
	{
		SuperCarnivalModel model = SuperCarnivalModel.inst;
		UISprite spr = mSuperCarnival.transform.GetComponent<UISprite>();
		if (!mSuperCarnivalSptr.spriteName.Equals(model.mainLabelName))
		{
			mSuperCarnivalSptr.spriteName = model.mainLabelName;
			mSuperCarnivalSptr.MakePixelPerfect();
		}
		if (!spr.spriteName.Equals(model.mainIconName))
		{
			spr.spriteName = model.mainIconName;
			spr.MakePixelPerfect();
			mSuperCarnival.normalSprite = model.mainIconName;
		}

		bool active = model.IsVisible();
		mSuperCarnival.gameObject.SetActive(active);
		if (!active)
			model.CheckNewActicity();
		else
			model.CheckCloseActicity();
	}

	void SetSuperCarnivalShow(params object[] args)
	{
		// Unity's bool conversion is false for a destroyed object, so an event arriving after this
		// view is destroyed does nothing.
		if (this)
		{
			mSuperCarnival.gameObject.SetActive(SuperCarnivalModel.inst.IsVisible());
			mFirst.Reposition();
		}
	}

	void SuperCarnivalOnClick(GameObject go)
	{
		var sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(() => {GlobalEvent.dispatch(eEventName.MainUIClose, sync);});
		GlobalEvent.dispatch(eEventName.SuperCarnivalShow, sync);
		sync.TryFinish();
	}
	#endregion

	// 表白抽奖
	void OnClickLuckSummon(GameObject arg0)
	{
		// The sync here is not handed to either dispatch, so the view show and the main UI close
		// go out as two independent events.
		var sync = new SyncUiEvent();
		GlobalEvent.dispatch(eEventName.LuckSummonViewShow);
		GlobalEvent.dispatch(eEventName.MainUIClose);
		sync.TryFinish();

		Log.l (new []{ "--->点击了按钮" });
	}

    /// <summary>
    /// Creates the battle panel widget from the "battle" transform only once. Callers that use
    /// mBattlePanel depend on this having run first.
    /// </summary>
    void TryGetBattleGround()
    {
        if (this.mBattlePanel == null)
        {
            this.mBattlePanel = this.GetWidgets<MainUIBattlePanelWidget>(this.ViewInfo.TransfDic["battle"], transform, null);
        }
    }
	
	void RefreshBattleGroundBtnState()
	{
        TryGetBattleGround();
		this.mBattlePanel.RefreshAllBtnState();
	}
	
	void RefreshBattleGround()
	{
		
	}
    /// <summary>
    /// Rebuilds the lottery carousel from nothing: old items and dots are cleared and the scroll
    /// view is reset. The carousel appears only when the player's level reaches the TimeSummon
    /// unlock level and at least one lottery info exists. _bannerOpen keeps that result for
    /// UpdateSummonPoint.
    /// </summary>
    void SetBannerView()
    {
        Utils.clearChild(_bannerGrid.transform);
        Utils.clearChild(_bannerPointGrid.transform);
        _bannerScrollView.ResetPosition();
		bool canShow = UserInfoModel.inst.Lv >= FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.TimeSummon).userLv && NewLotteryModel.inst.NewLotteryInfos.Count > 0;
		_bannerOpen = canShow;
		_bannerRoot.SetActive(canShow);
        if (canShow)
        {
			bool special = false;
            _bannerScrollView.gameObject.SetActive(canShow);
            int bannerCount = 0;
			List<NewLotteryModel.NewTimeLotteryInfo> tempList = new List<NewLotteryModel.NewTimeLotteryInfo>();
			// Only entries inside their active time are kept, and bannerCount counts them.
			for (int i = 0; i < NewLotteryModel.inst.NewLotteryInfos.Count; i++) {
				if (NewLotteryModel.inst.NewLotteryInfos[i].IsInActiveTime) {
					bannerCount++;
					tempList.Add(NewLotteryModel.inst.NewLotteryInfos[i]);
				}
			}

			// Exactly two banners are doubled to A, B, A, B, so bannerCount becomes 4 and special
			// is set. The dot row below still gets only two dots.
			if (bannerCount == 2) {
				tempList.AddRange(tempList);
				bannerCount = tempList.Count;
				special = true;
			}
            // temp ends as 2, so each banner's id is i + 2.
            int temp = 0;
			temp = 2;
            for (int i = 0; i < bannerCount; i++)
            {
				// An entry failing this check creates no child, so the grid can end up with fewer
				// items than bannerCount.
				if (NewLotteryModel.inst.TimeLotteryOpen(tempList[i].Times, tempList[i].Sid) && tempList[i].IsInActiveTime) {
	                GameObject go = NGUITools.AddChild(_bannerGrid.gameObject, _bannerItem);
	                go.GetComponent<FUITexture>().load(tempList[i].BannerIcon,null,true);
	                go.transform.Find("time").GetComponent<FUILabel>().text = tempList[i].GetTimeMDH();
	                go.transform.Find("tip").GetComponent<FUILabel>().text = tempList[i].Desc;
	                go.SetActive(true);
	                // Pressing a banner cancels the pending auto-slide timer, and releasing it
	                // schedules SetShouldMove again after 5 seconds.
	                if (bannerCount > 1) {
	                    go.GetComponent<FUIButton>().onPressCallBack = delegate(GameObject arg0, bool b) {
							if (b) {
	                            SetTimeout.remove(SetShouldMove);
	                        } else {
	                            SetTimeout.add(5f, SetShouldMove, false, true);
	                        }
	                    };
	                }
					// A second TimeLotteryOpen check, with other arguments, decides whether a
					// click opens the lottery or shows a time-limit tip.
					if (NewLotteryModel.inst.TimeLotteryOpen(tempList[i].Times,"",false) && tempList[i].IsInActiveTime) {
						// _id and _i are copied per iteration so that each closure keeps its own
						// index instead of the loop's last value.
						int _id = temp + i;
						int _i = i;
						go.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg0) {
							// Active time is checked again at click time, since the banner may
							// have been built before the window closed. With special set, an _id
							// above 3 is reduced by 2. For example, i = 2 gives id 4, which opens
							// as 2, and i = 3 gives 5, which opens as 3, the same ids as the first
							// copies. The subtraction is stored in _id, so later clicks stay at 2
							// or 3.
							if (tempList[_i].IsInActiveTime) {
								var sync = new SyncUiEvent(true, (special && _id > 3) ? (_id-=2) : _id);
                            	GlobalEvent.dispatch(eEventName.LotteryShow, sync);
                            	sync.TryFinish();
							} else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"), Vector3.zero);
							}
						};
					} else {
						int _i = i;
						go.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg0) {
							GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("other_tips102",tempList[_i].GetTimeLimit()), Vector3.zero);
						};
					}
				}
            }

            // Two dots in the doubled case, otherwise one per banner item actually created.
            for (int i = 0; i < (special ? 2 : _bannerGrid.transform.childCount); i++)
            {
                GameObject pointGo = NGUITools.AddChild(_bannerPointGrid.gameObject, _bannerPointItem);
                pointGo.name = i.ToString();
                pointGo.SetActive(true);
            }

            // The grid is repositioned and recentred, and the first dot is lit before any
            // scrolling happens.
            this._bannerGrid.repositionNow = true;
            this._bannerGrid.GetComponent<UICenterOnChild>().Recenter();
            if (this._bannerPointGrid.transform.childCount > 0)
            {
                this._bannerPointGrid.GetChild(0).GetComponent<UISprite>().spriteName = "Check";
            }
            this._bannerPointGrid.repositionNow = true;
            // The NoopUIScrollView is added only once and is set up on the next frame, after the
            // grid repositioning requested above has had a frame to run.
            base.StartCoroutine(DelayNextFrameRun(delegate {
                if (_noopScrollView == null)
                    _noopScrollView = this._bannerGrid.gameObject.AddComponent<NoopUIScrollView>();
                _noopScrollView.Init(true);
                _noopScrollView.UpdateListItem(100);
            }));
			// Arrows and dots appear only with more than one banner. Each arrow click moves the
			// scroll view's transform by one distance and shifts clipOffset by the opposite
			// amount, so the content slides while the panel's clip area follows it. Clicks are
			// ignored while _shouldMove is set, and each click restarts the 5-second auto-slide
			// timer.
			if (SetBannerMove (bannerCount > 1)) {
	            this._bannerViewLeft.OnClickCallback = delegate(GameObject arg0) {
					if (!_shouldMove) {
						_bannerScrollView.panel.clipOffset = new Vector2(_bannerScrollView.panel.clipOffset.x - _bannerMoveDistance, _bannerScrollView.panel.clipOffset.y);
						_bannerScrollView.transform.localPosition = new Vector3(_bannerScrollView.transform.localPosition.x + _bannerMoveDistance, _bannerScrollView.transform.localPosition.y, _bannerScrollView.transform.localPosition.z);
						SetTimeout.remove(SetShouldMove);
						SetTimeout.add(5f, SetShouldMove, false, true);
					}
	            };
	            this._bannerViewRight.OnClickCallback = delegate(GameObject arg0) {
					if (!_shouldMove) {
						_bannerScrollView.panel.clipOffset = new Vector2(_bannerScrollView.panel.clipOffset.x + _bannerMoveDistance, _bannerScrollView.panel.clipOffset.y);
						_bannerScrollView.transform.localPosition = new Vector3(_bannerScrollView.transform.localPosition.x - _bannerMoveDistance, _bannerScrollView.transform.localPosition.y, _bannerScrollView.transform.localPosition.z);
						SetTimeout.remove(SetShouldMove);
						SetTimeout.add(5f, SetShouldMove, false, true);
					}
	            };
			}
        }
    }

	/// <summary>
	/// Advances an armed auto-slide on each call and moves in the same direction as the right
	/// arrow. float.MaxValue marks "start not captured yet", so the first call stores the starting
	/// position and offset. _dea grows by deltaTime × 6, so a slide takes about 1/6 second.
	/// Example: distance 300 and _dea 0.5 give x = start − 150 and offset = start + 150. Once _dea
	/// reaches 1, the slide ends at exactly one distance, and the state is reset to the sentinels
	/// and 0.
	/// </summary>
	void BannerAutoMove()
	{
		if (_shouldMove) {
			if (_nowX == float.MaxValue) {
				_nowX = _bannerScrollView.transform.localPosition.x;
			}
			if (_nowOffect == float.MaxValue) {
				_nowOffect = _bannerScrollView.panel.clipOffset.x;
			}
			float distance = _bannerMoveDistance;
			_dea += Time.deltaTime * 6;
			float x = _nowX + Mathf.Lerp(0f, -distance, _dea);
			float v = _nowOffect + Mathf.Lerp(0f, distance, _dea);
            _bannerScrollView.panel.clipOffset = new Vector2(v, _bannerScrollView.panel.clipOffset.y);
			_bannerScrollView.transform.localPosition = new Vector3(x, _bannerScrollView.transform.localPosition.y, _bannerScrollView.transform.localPosition.z);
			if (_dea >= 1) {
				_shouldMove = false;
				_nowX = float.MaxValue;
				_nowOffect = float.MaxValue;
				_dea = 0f;
			}
		}
	}

	/// <summary>
	/// Stores the flag in pointShow, which UpdateSummonPoint checks, and toggles the arrows and the
	/// dot row. The flag is returned so the caller can use it as its condition.
	/// </summary>
	bool SetBannerMove(bool show)
	{
		pointShow = show;
		_bannerViewLeft.gameObject.SetActive(show);
		_bannerViewRight.gameObject.SetActive(show);
		_bannerPointGrid.gameObject.SetActive(show);
		return show;
	}

	/// <summary>
	/// Works out which dot to highlight from the clip offset. For example, with 3 dots and an
	/// offset of 4*distance, the ratio is 4/3, giving 0.333 after its whole part is dropped. Then
	/// 0.333*3+0.5 rounds to 1, so dot 1 is lit. Negative offsets are counted from the end: an
	/// offset of -distance gives dotIndex 1 and index 2. A result equal to the count wraps to 0.
	/// </summary>
	void UpdateSummonPoint()
	{
		if (_bannerOpen && pointShow)
		{
			UIPanel pan = _bannerScrollView.transform.GetComponent<UIPanel>();
			float x = pan.clipOffset.x;
			if (x < 0f)
			{
				float ratio = (-x / _bannerMoveDistance) / _bannerPointGrid.transform.childCount;
				// Dropping the whole part folds any number of full laps into a single cycle of
				// dots.
				ratio -= (int)ratio;
				int dotIndex = (int)((ratio * _bannerPointGrid.transform.childCount) + 0.5f);
				// On the negative side the dots are counted back from the end, so a dotIndex of 0
				// gives childCount, which is wrapped to 0 just below.
				int index = _bannerPointGrid.transform.childCount - dotIndex;
				if (index >= _bannerPointGrid.transform.childCount)
				{
					index = 0;
				}
				// Every dot is reset to "noCheck" before one is set to "Check", so exactly one
				// stays lit.
				for (int i = 0; i < _bannerPointGrid.transform.childCount; i++)
				{
					UISprite child = _bannerPointGrid.GetChild(i).GetComponent<UISprite>();
					child.spriteName = "noCheck";
				}
				_bannerPointGrid.GetChild(index).GetComponent<UISprite>().spriteName = "Check";
			}
			else
			{
				float ratio = (x / _bannerMoveDistance) / _bannerPointGrid.transform.childCount;
				ratio -= (int)ratio;
				int dotIndex = (int)((ratio * _bannerPointGrid.transform.childCount) + 0.5f);
				if (dotIndex >= _bannerPointGrid.transform.childCount)
				{
					dotIndex = 0;
				}
				for (int i = 0; i < _bannerPointGrid.transform.childCount; i++)
				{
					UISprite child = _bannerPointGrid.GetChild(i).GetComponent<UISprite>();
					child.spriteName = "noCheck";
				}
				_bannerPointGrid.GetChild(dotIndex).GetComponent<UISprite>().spriteName = "Check";
			}
		}
	}

	/// <summary>
	/// Timer callback that arms BannerAutoMove. It only sets the flag, and the slide itself happens
	/// on the next BannerAutoMove call.
	/// </summary>
	void SetShouldMove()
	{
		_shouldMove = true;
	}
	void CheckMissYarnOpne()
	{
		MissYarnModel model = MissYarnModel.inst;
		this.mMissYarn.gameObject.SetActive(model.IsVisible());
	}

	/// <summary>
	/// The activity's map is fetched from the server first. Nothing opens until its reply arrives,
	/// and then the view replaces the main UI through a sync.
	/// </summary>
	void MissYarnOnClick(GameObject go)
	{
		MissYarnModel model = MissYarnModel.inst;
		GameNetBase.getNet<MissYarnNet>().GetMap(model.baseActData.id,()=>{
			var sync = new SyncUiEvent();
			sync.Combiner.AddCompletionCall(() => {GlobalEvent.dispatch(eEventName.MainUIClose, sync);});
			GlobalEvent.dispatch(eEventName.MissYarnShow, sync);
			sync.TryFinish();
		});
	}

	#region 魔镜
	void SetMagicMirrorActive()
	{
		// The button is visible only while residual time is above zero. The red dot is updated
		// only in that case.
		float time = MagicMirrorModel.inst.GetResidualTime();
		mMagicMirror.gameObject.SetActive(time > 0f);
		if (time > 0f)
		{
			mMagicMirror.transform.Find("point").gameObject.SetActive(MagicMirrorModel.inst.CheckRedPoint());
		}
	}

	void OnClickMagicMirror(GameObject go)
	{
		var sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(() => {GlobalEvent.dispatch(eEventName.MainUIClose, sync);});
		GlobalEvent.dispatch(eEventName.MagicMirrorShow, sync);
		sync.TryFinish();
	}
	#endregion

    /// <summary>
    /// The effect name is set before the root is activated. If the root already has a child, the
    /// load-complete handler runs right away, and otherwise it waits for the effect's LoadEnd
    /// event.
    /// </summary>
    void InitBackGround()
    {
        mUIEffect = mBgRoot.GetComponent<InspectorPlayUIEffect>();

        mUIEffect.EffectName = GetEffectName();
        mBgRoot.gameObject.SetActive(true);
        if (mBgRoot.childCount > 0)
        {
            onInspectorLoadComplete(mUIEffect);
        }
        else
        {
            AddEventListenerTarget(mUIEffect, InspectorPlayUIEffect.eEventName.LoadEnd, onInspectorLoadComplete);
        }
    }

    string GetEffectName()
    {
        // Caches the looked-up config in mMainSceneConfig as a side effect. onBackGroundChange
        // compares against this cache to skip reloading an unchanged background.
        mMainSceneConfig = GameConfig.get<MainSceneConfig>(MainUIModel.s_instance.mainBackGroundValue);
        return mMainSceneConfig.value;
    }

    /// <summary>
    /// A config with the same id returns early. Otherwise the current child is kept until the new
    /// effect's load callback fires and is then destroyed after 0.1 seconds, so the old background
    /// stays on screen until the new one has arrived.
    /// </summary>
    void onBackGroundChange(params object[] args)
    {
        if (mMainSceneConfig != null && mMainSceneConfig.id == MainUIModel.s_instance.mainBackGroundValue)
        {
            Log.l("相同的背景 不用替换");
            return;
        }
        Transform old = null;
        if (mBgRoot.childCount > 0)
            old = mBgRoot.GetChild(0);
        if (mUIEffect != null)
            Destroy(mUIEffect);
        mBgRoot.gameObject.SetActive(true);
        string effectName = GetEffectName();
        Loader.getUIEffect(effectName, mBgRoot, (obj) => {
            if(old != null)
                Destroy(old.gameObject, 0.10f);
        });
    }

    /// <summary>
    /// When open, the button is shown, its red dot refreshed and the grid repositioned. When
    /// closed, it is only hidden.
    /// </summary>
    void SetEliminateEnable(params object[] args)
    {
        if (EliminateModel.inst.IsOpen)
        {
            mEliminateBtn.gameObject.SetActive(true);
            SetElimnateRed();
            mFirst.Reposition();
        }
        else
            mEliminateBtn.gameObject.SetActive(false);
    }

    void SetLimitorceShow()
    {
        if (LimitorceSummonModel.Inst.IsOpen())
        {
            mLimitorceSummon.gameObject.SetActive(true);
            // The red dot uses IsShowRed on the model, not CheckRed.
            mLimitorceSummon.transform.Find("point").gameObject.SetActive(LimitorceSummonModel.Inst.IsShowRed());
            mFirst.Reposition();
        }
        else
        {
            mLimitorceSummon.gameObject.SetActive(false);
        }
    }


    void SetElimnateRed()
    {
        mEliminateBtn.transform.Find("point").gameObject.SetActive(EliminateModel.inst.CheckRed());
    }

    void OnClickEliminate(GameObject go)
    {
        var sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(() => { GlobalEvent.dispatch(eEventName.MainUIClose, sync); });
        GlobalEvent.dispatch(eEventName.EliminateShow, sync);
        sync.TryFinish();
    }
    #region 许愿树
    void SetWishTreeRed()
    {
        mWishingTree.transform.Find("point").gameObject.SetActive(WishTreeModel.inst.CheckRed());
    }
    #endregion

    #region 全民团购
    void SetHappyBuyRed()
    {
        mHappyBuy.transform.Find("point").gameObject.SetActive(HappyBuyModel.inst.CheckRed());
    }
    public void SetSuperGroupEnable()
    {
        if (GroupBuyModel.inst.IsOpen)
        {
            this.mGroupBuyBtn.gameObject.SetActive(true);
        }
        else
        {
            this.mGroupBuyBtn.gameObject.SetActive(false);
        }
    }
    #endregion
    /// <summary>
    /// Does nothing until TryGetBattleGround has created the battle panel.
    /// </summary>
    public void GotoFunToType(MainUIBannerType type)
    {
        if (this.mBattlePanel != null)
        {
            this.mBattlePanel.GotoFunToType(type);
        }
    }
	/// <summary>
	/// The banner widget is created once, but initWidget runs on every call.
	/// </summary>
	void GetMainUIBannerWidget()
	{
		if (mMainUIBannerWidget == null)
		{
			mMainUIBannerWidget = GetWidgets<MainUIBannerWidget>(ViewInfo.TransfDic["MainUIBannerWidget"], transform);
		}

		mMainUIBannerWidget.initWidget();
	}
	public void setBeijingShow(bool show)
	{
		this.mBgRoot.gameObject.SetActive(show);
	}
	
	void OnClickAnniversaryGift(GameObject arg)
	{
		// Open state is checked at click time. If the activity has ended, the button's parent is
		// hidden, the grid is re-laid out and an activity-over tip is shown instead.
		if (AnniversaryGiftModel.inst.IsOpen())
			GlobalEvent.dispatch(eEventName.AnniversaryGiftShow);
		else
		{
			mAnniversaryGift.transform.parent.gameObject.SetActive(false);
			mFirst.Reposition();
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
		}
	}
	/// <summary>
	/// Same pattern as the year gift, with the red dot refreshed before repositioning.
	/// </summary>
	void SetAnniversaryGiftActive(params object[] args)
	{
		AnniversaryGiftModel model = AnniversaryGiftModel.inst;
		bool active = model.IsOpen();
		mAnniversaryGift.transform.parent.gameObject.SetActive(active);
		if(active)
		{
			SetAnniversaryGiftRed();
			mFirst.Reposition();
			SetAnniversaryGiftEffectShow();
		}
	}

	void SetYearGiftRed(params object[] arg)
	{
		mYearGift.transform.parent.Find("point").gameObject.SetActive(YearGiftModel.inst.CheckRedPoint());
	}

	void SetAnniversaryGiftRed(params object[] arg)
	{
		mAnniversaryGift.transform.parent.Find("point").gameObject.SetActive(AnniversaryGiftModel.inst.CheckRedPoint());
	}

	#region SpinParty
	void SetSpinPartyRed()
	{
		mSpinParty.transform.Find("point").gameObject.SetActive(SpinPartyModel.inst.CheckRed());
	}
	#endregion
	
	#region 新年红包
	/// <summary>
	/// The effect and the icon sprite are shown one at a time, as with the year gift.
	/// </summary>
	void SetAnniversaryGiftEffectShow(params object[] args)
	{
		bool show = AnniversaryGiftModel.inst.CheckIsSystemGiftTime();
		mAnniversaryGiftEffect.SetActive(show);
		mAnniversaryGiftIcon.enabled = !show;
	}
	#endregion

	#region 雪人武将
	/// <summary>
	/// The red dot and the reposition are updated only while the snowman activity is open.
	/// </summary>
	void SetSnowmanActive()
	{
		SnowmanModel model = SnowmanModel.inst;
		bool active = model.IsOpen();
		mSnowman.gameObject.SetActive(active);
		if(active)
		{
			mSnowman.transform.Find("point").gameObject.SetActive(model.CheckRedPoint());
			mFirst.Reposition();
		}
	}

	void onSnowmanActiveShow(params object[] args)
	{
		SetSnowmanActive();
	}
	#endregion

    #region 拼图
	void OnPuzzleClicked(GameObject go)
    {
        var sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(() => { GlobalEvent.dispatch(eEventName.MainUIClose, sync); });
        GlobalEvent.dispatch(eEventName.PuzzleShow, sync);
        sync.TryFinish();
    }
	/// <summary>
	/// When open, the button is shown, its red dot set and the grid repositioned. When closed, it
	/// is only hidden.
	/// </summary>
	public void SetPuzzleShow(params object[] args)
    {
		if (PuzzleModel.inst.IsInOpen)
        {
            PuzzleButton.gameObject.SetActive(true);
            SetPuzzleRed();
            mFirst.Reposition();
        }
        else
            PuzzleButton.gameObject.SetActive(false);
    }
    void SetPuzzleRed(params object[] args)
    {
        PuzzleButton.transform.Find("point").gameObject.SetActive(PuzzleModel.inst.CheckRedPoint());
    }
    #endregion

	#region 爬塔
	/// <summary>
	/// Any pending timer for this method is removed first, so repeated calls never stack timers.
	/// While visible, the method re-runs itself when EndTime is reached. While hidden, it re-runs
	/// one second after BeginTime. For example, a begin time 100 seconds away schedules the check
	/// in 101 seconds, so it lands after the start, not on it.
	/// </summary>
	void SetClimbTower()
	{
		SetTimeout.remove(SetClimbTower);
		if (ClimbTowerModel.Inst.IsVisible()) {
			mClimbTower.gameObject.SetActive(true);
			mClimbTower.transform.Find("point").gameObject.SetActive(ClimbTowerModel.Inst.GetIconShowTips() > 0);
			mFirst.Reposition();
			long leftTime = ClimbTowerModel.Inst.EndTime - STime.getNowUnixTime();
			if (leftTime > 0)
				SetTimeout.add(leftTime, SetClimbTower, true, true);
		} else {
			mClimbTower.gameObject.SetActive(false);
			long leftTime = ClimbTowerModel.Inst.BeginTime - STime.getNowUnixTime();
			if (leftTime > 0)
				SetTimeout.add((float)leftTime+1, SetClimbTower, true, true);
		}
	}

	/// <summary>
	/// No sync is used here, so the main UI is not closed. Only the rolling tips are closed.
	/// </summary>
	void OnClickClimbTower(GameObject go)
	{
		GlobalEvent.dispatch(eEventName.ClimbTowerShow);
		GlobalEvent.dispatch(eEventName.RollingTipsClose);
	}

	void onClimbTowerChangeFunOpen(object[] args)
	{
		SetClimbTower();
	}
	#endregion
}
