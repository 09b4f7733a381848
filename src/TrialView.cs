/*
 * Shows eight trial modes as a rotating ring of buttons, each with its own unlock state,
 * remaining-count badge and entry action. Awake caches widgets and the slot tables, and hides the
 * panel. Start wires the arrow buttons, calls AndBts to build the per-button data, then
 * RefreshTips, then places the ring. mCurrentNum is an unbounded counter that ChangeBtnsPos turns
 * into mIndex, the button shown in the centre slot. Arrow clicks, swipes and off-centre icon
 * clicks all rotate the ring through ChangeBtnsPos. A click on the centred, unlocked icon raises a
 * global event to open that mode and closes this view once the event's combiner finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TrialView : BaseView
{
    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;
    private UILabel mTitle;
    private List<GameObject> mBtns;
    private FUIButton mBackBtn;
    /// <summary>
    /// Unbounded rotation counter; it can go below zero or past 8. ChangeBtnsPos reduces it modulo
    /// mMax and also writes it back to TrialModel, so the next opening starts at the same rotation.
    /// </summary>
    private int mCurrentNum;
    /// <summary>
    /// Button index (0..7) currently in the centre slot, derived as (mCurrentNum - 1) mod 8. Each
    /// icon click handler compares its own index with this to choose between entering the mode and
    /// rotating.
    /// </summary>
    private int mIndex;
    /// <summary>
    /// Per button, true when the mode is locked and the GM switch check fails. RefreshTips hides
    /// the condition panel for these buttons, and their click handlers show a generic tip instead
    /// of rotating.
    /// </summary>
    private bool[] isopen_GM;

    /// <summary>
    /// Number of buttons, and the modulus for every ring index. The fixed-size arrays below and the
    /// if/else chain in AndBts assume exactly 8.
    /// </summary>
    private int mMax = 8;

    /// <summary>
    /// Red-point badge object per button, indexed like mBtns and refilled by AndBts.
    /// </summary>
    private List<GameObject> mRedPointList = new List<GameObject>();

    /// <summary>
    /// Slot positions around the ring. Slot 2 (0, -126) is the centre front slot, and slots 1 and 3
    /// are its left and right neighbours. CheckPos compares clicked positions against these
    /// entries.
    /// </summary>
    private List<Vector3> mPosArr;
    private float[] mScaleArr;
    private string[] mNameArr;
    /// <summary>
    /// Sprite depth per slot, front-most 5 at the centre slot 2 down to 1 at slot 7, so nearer
    /// buttons draw over farther ones.
    /// </summary>
    private int[] mDepth;
    /// <summary>
    /// Label under the ring showing the centred mode's remaining count. SetRedPoint turns it on
    /// only when that mode is open and its count is non-zero.
    /// </summary>
    private FUILabel mLeftCount;

    /// <summary>
    /// Unlock data per button in button-index order. AndBts appends exactly one entry per index, so
    /// entry i always belongs to mBtns[i].
    /// </summary>
    private List<FunOpenData> mFunOpenDataList;

    #region 对应功能的剩余次数，UTF8
    private string LEFT_COUNT = Lang.get("act_FB_remainCount");
    private string LEFT_RESET_COUNT = Lang.get("ScriptLang_541");
    /// <summary>
    /// Per button, the FunOpenData.Flag value captured in AndBts. SetRedPoint uses it so locked
    /// modes never show counts.
    /// </summary>
    private bool[] mIsOpen = new bool[8];
    /// <summary>
    /// Remaining uses per button as read from each mode's model in AndBts. A zero hides both the
    /// badge and the bottom label.
    /// </summary>
    private int[] mLeftCountArr = new int[8];
    /// <summary>
    /// Prefix text for the bottom count label, indexed by button. SetRedPoint appends the number,
    /// e.g. entry 2 followed by "3" when three cloth trials remain.
    /// </summary>
    private string[] mLestCountTips = {
        Lang.get("ScriptLang_625"),
        Lang.get("ScriptLang_542"),
        Lang.get("ScriptLang_625"),
        Lang.get("ScriptLang_543"),
        Lang.get("ScriptLang_544"),
        Lang.get("ScriptLang_544"),
        Lang.get("god_trial_remain_time"),
        Lang.get("HadesInvasion_trial_remain_time") };
    #endregion
    /// <summary>
    /// Caches child widgets by path and fills the slot tables. It subscribes to left/right swipes
    /// and keeps the panel almost transparent until Start makes it visible.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mLeftBtn = Utils.FindObj<FUIButton>(transform, "Content/LeftBtn");
        mRightBtn = Utils.FindObj<FUIButton>(transform, "Content/RightBtn");
        mTitle = Utils.FindObj<UILabel>(transform, "Content/Name/TrialName");
        mBackBtn = Utils.FindObj<FUIButton>(transform, "Content/BackBtn");
        mBtns = new List<GameObject>();
        mFunOpenDataList = new List<FunOpenData>();
        mLeftCount = Utils.FindObj<FUILabel>(transform, "Content/leftCount");
        // The count label stays hidden until SetRedPoint finds an open centred mode with uses
        // left.
        mLeftCount.gameObject.SetActive(false);

        // Indexed by slot (0..7), not by button. The three tables and mPosArr must stay the same
        // length as mMax.
        mDepth = new int[] { 3, 4, 5, 4, 3, 2, 2, 1 };
        mScaleArr = new float[] { 0.6f, 0.8f, 1f, 0.8f, 0.7f, 0.6f, 0.5f, 0.6f };
        mPosArr = new List<Vector3>() {
            new Vector3(-484, 129, 0),
            new Vector3(-362, -82, 0),
            new Vector3(0, -126, 0),
            new Vector3(365, -76, 0),
            new Vector3(455, 160, 0),
            new Vector3(235, 238, 0),
            new Vector3(0, 260, 0),
            new Vector3(-256, 225, 0)
        };
        mNameArr = new string[] { Lang.get("BossFightFunName"),
                                  Lang.get("guardAthena_funName"),
                                  Lang.get("StoleFunName"),
                                  Lang.get("ScriptLang_545"),
                                  Lang.get("ScriptLang_546"),
                                  Lang.get("god_trial_name"),
                                  Lang.get("fighterExam_trialName"),
                                  Lang.get("HadesInvasion_trial_remain_time")
                                };
        isopen_GM = new bool[mMax];
        // Unsubscribed in Dispose, or earlier by DisableFingerSwipe when the guide requests it.
        GesturesSwipe.onLRSlip += OnFingerSwipe;

        // Loading completion is signalled manually; the Finish call at the end of AndBts is the
        // matching step.
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Near-zero alpha keeps the view invisible while it is built. Start restores alpha 1
        // immediately or after the async combiner completes.
        panel.alpha = 0.00001f;

        // Closing through the base view's close path goes through the same MainUIShow handshake as
        // the back button.
        CloseCallBack = OnCloseClick;
    }

    protected override void Start()
    {
        // When the view is opened as part of a combined async load, the reveal waits for that
        // combiner so the panel appears together with the rest.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.alpha = 1f;
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.alpha = 1f;
        }

        base.Start();

        // Restores the last rotation from the shared model before the first placement.
        mCurrentNum = TrialModel.s_instance.mCurrentNum;

        // Left arrow advances the counter, which brings the right-hand neighbour (slot 3) into the
        // centre; the right arrow does the reverse.
        mLeftBtn.OnClickCallback = (GameObject go) =>
        {
            mCurrentNum++;
            ChangeBtnsPos(mCurrentNum, true);
        };
        mRightBtn.OnClickCallback = (GameObject go) =>
        {
            mCurrentNum--;
            ChangeBtnsPos(mCurrentNum, true);
        };
        mBackBtn.OnClickCallback = OnCloseClick;

        // Must run before RefreshTips and ChangeBtns, because both index mBtns and
        // mFunOpenDataList, which are empty until AndBts fills them.
        AndBts();
        RefreshTips();
        // A positive guide index overrides the saved rotation. It is a 1-based button number, so 1
        // centres button 0.
        int idx = GuideModel.inst.ShowTrialIndex();
        if (idx > 0)
        {
            // Immediate placement without tweens. ChangeBtns re-enables the colliders that
            // ChangeBtnsPos turns off.
            ChangeBtns(idx);
        }
        else
        {
            ChangeBtns(mCurrentNum);
        }
        
        
        // 全局订阅凌晨5点消息
        GlobalEvent.add(eEventName.TimeToFiveClock, UpdateFiveTime);
    }

    /// <summary>
    /// Each time the view is shown it re-registers the guide listener and notifies the guide
    /// system.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        GuideDoSomething();
    }

    /// <summary>
    /// Raises MainUIShow with a SyncUiEvent so listeners can attach their own completion work.
    /// Close runs only once the event's combiner completes after TryFinish.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        SyncUiEvent syncEvent = new SyncUiEvent();
        syncEvent.Combiner.AddCompletionCall(() =>
        {
            Close();
        });
        GlobalEvent.dispatch(eEventName.MainUIShow, syncEvent);
        syncEvent.TryFinish();
    }

    /// <summary>
    /// Lets a guide step switch off swiping, then reports this view as loaded so the guide can
    /// continue.
    /// </summary>
    void GuideDoSomething()
    {
        GlobalEvent.add(eEventName.GuideForDisableTrialFingerSwipe, DisableFingerSwipe);
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.TrialView);
    }
    /// <summary>
    /// Detaches the swipe handler so guide-driven steps cannot be disturbed by ring rotation.
    /// </summary>
    void DisableFingerSwipe(params object[] args)
    {
        GesturesSwipe.onLRSlip -= OnFingerSwipe;
    }

    /// <summary>
    /// Removes both the swipe subscription and the guide listener; the five-o'clock listener is
    /// removed in OnDestroy instead.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        GesturesSwipe.onLRSlip -= OnFingerSwipe;
        GlobalEvent.remove(eEventName.GuideForDisableTrialFingerSwipe, DisableFingerSwipe);
    }

    /// <summary>
    /// Snap-placement entry point: no tweens, so colliders are re-enabled here instead of in
    /// OnMoveOver.
    /// </summary>
    public void ChangeBtns(int currentNum)
    {
        ChangeBtnsPos(currentNum, false);
        EnableBtns(true);
    }
    /// <summary>
    /// Places every button on its slot for the given counter value, either instantly or with 0.5 s
    /// tweens. It then lights the particle of the centred button only, and schedules callBack after
    /// 0.5 s so callers can chain single-step rotations.
    /// </summary>
    void ChangeBtnsPos(int currentNum, bool isTween = false, CallBack callBack = null)
    {
        // Stores the counter both locally and in TrialModel so it survives the view being closed.
        TrialModel.s_instance.mCurrentNum = mCurrentNum = currentNum;
        // Colliders stay off while buttons move. OnMoveOver turns them back on after a tween, and
        // ChangeBtns after a snap.
        EnableBtns(false);
        float scale = 1f;
        // C# % keeps the sign of the dividend, so a very negative counter can still give a
        // negative remainder. Example: currentNum = -10 gives (-11 + 8) % 8 = -3, and the
        // correction below gives 5. currentNum = 1 gives 0.
        mIndex = (currentNum - 1 + mMax) % mMax;
        if (mIndex <= 0)
        {
            mIndex = (mIndex + mMax) % mMax;
        }

        // Button n = mIndex + i goes to slot m = i + 2, so the centred button (i = 0) always lands
        // in slot 2. Its next neighbour goes to slot 3 and its previous one (i = 7) to slot 1.
        // Example: mIndex 0 puts button 7 at slot 1 and button 3 at slot 5.
        for (int i = 0; i < mMax; i++)
        {
            int n = (mIndex + i) % mMax;
            int m = (i + 2) % mMax;
            scale = mScaleArr[m];
            if (!isTween)
            {
                mBtns[n].transform.localScale = new Vector3(scale, scale);
                mBtns[n].transform.localPosition = mPosArr[m];
                // Called inside the loop, so the badges are refreshed once per button on the snap
                // path; the tween path refreshes them in OnMoveOver instead.
                SetRedPoint();
            }
            else
            {
                // Arguments for OnUpdateBtnsScale, which iTween sends to this view's gameObject
                // when the move starts, so scaling runs alongside the movement.
                Hashtable param1 = new Hashtable();
                param1.Add("btn", mBtns[n]);
                param1.Add("scale", new Vector3(scale, scale, 1));
                Hashtable param2 = new Hashtable();
                param2.Add("easetype", iTween.EaseType.easeOutQuad);
                param2.Add("time", 0.5f);
                param2.Add("position", mPosArr[m]);
                param2.Add("onstart", "OnUpdateBtnsScale");
                param2.Add("onstartparams", param1);
                param2.Add("onstarttarget", gameObject);

                // Completion callback passed under the custom "f_oncomplete" key. It re-enables
                // input and refreshes the badges for each moved button.
                param2.Add("f_oncomplete", (CallBack)OnMoveOver);

                iTween.MoveTo(mBtns[n], param2);

                // Depth is swapped when the 0.5 s move ends, so a button only draws in front once
                // it reaches its new slot. n and m are declared inside the loop body, so each
                // closure keeps its own values.
                SetTimeout.add(0.5f, () =>
                {
                    UISprite spri = mBtns[n].transform.GetChild(0).GetComponent<UISprite>();
                    if (spri)
                        spri.depth = mDepth[m];
                });
            }
        }

        // Particles are cleared on every button first, so only the centred, unlocked one is left
        // lit.
        foreach (GameObject g in mBtns)
        {
            GameObject tips = g.transform.Find("icon/particle").gameObject;
            if (null != tips)
                tips.SetActive(false);
        }

        GameObject particle = mBtns[mIndex].transform.Find("icon/particle").gameObject;
        FunOpenData funOpenData = mFunOpenDataList[mIndex];

        if (null != particle && funOpenData.Flag) particle.SetActive(true);

        // Uses the same 0.5 s delay as the tweens, so a chained step starts when the current move
        // ends.
        if (callBack != null) SetTimeout.add(0.5f, callBack);
    }

    /// <summary>
    /// Sets the initial particle and the condition panel for each button from its unlock data.
    /// ChangeBtnsPos later switches off all particles except the centred one.
    /// </summary>
    void RefreshTips()
    {
        for (int i = 0; i < mMax; i++)
        {
            GameObject tips = mBtns[i].transform.Find("icon/particle").gameObject;
            FunOpenData funOpenData = mFunOpenDataList[i];
            if (null != tips && funOpenData.Flag) tips.SetActive(true);

            // An open mode still shows its condition panel while the player level is below the
            // configured level. A closed mode always shows it with its tip.
            if (funOpenData.isOpen)
            {
                if (UserInfoModel.inst.Lv < funOpenData.FunOpenConfig.userLv)
                {
                    SetConditionShow(true, mBtns[i].transform.Find("Condition").gameObject, funOpenData);
                }
                else
                {
                    SetConditionShow(false, mBtns[i].transform.Find("Condition").gameObject);
                }

                // GM-blocked buttons never show the condition panel, even if the level check above
                // turned it on.
                if (isopen_GM[i]) // gm配置不显示
                {
                    SetConditionShow(false, mBtns[i].transform.Find("Condition").gameObject);
                }
            }
            else
            {
                SetConditionShow(true, mBtns[i].transform.Find("Condition").gameObject, funOpenData);
            }
        }
    }

    /// <summary>
    /// Tween completion for each moved button: refreshes badges and re-enables input.
    /// </summary>
    void OnMoveOver()
    {
        SetRedPoint();
        EnableBtns(true);
    }


    /// <summary>
    /// The centred button never shows its red point. Its count moves to the bottom label instead,
    /// and the other buttons show their badge only when open with a non-zero count.
    /// </summary>
    void SetRedPoint()
    {
        for (int i = 0; i < mMax; i++)
        {
            if (mIndex == i)
            {
                mRedPointList[i].SetActive(false);
                if (mIsOpen[i])
                {
                    if (mLeftCountArr[i] != 0)
                    {
                        mLeftCount.gameObject.SetActive(true);
                        // The count is appended straight to the localized prefix, with no
                        // separator added here.
                        mLeftCount.text = mLestCountTips[i] + mLeftCountArr[i];
                    }
                    else
                    {
                        mLeftCount.gameObject.SetActive(false);
                    }
                }
                else
                    mLeftCount.gameObject.SetActive(false);
            }
            else
            {
                if (mIsOpen[i])
                {
                    if (mLeftCountArr[i] != 0)
                    {
                        mRedPointList[i].SetActive(true);
                    }
                    else
                    {
                        mRedPointList[i].SetActive(false);
                    }
                }
                else
                {
                    mRedPointList[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Toggles the icon colliders of all buttons plus both arrows. This is how clicks are blocked
    /// during a rotation.
    /// </summary>
    private void EnableBtns(bool flag)
    {
        for (int i = 0; i < mBtns.Count; ++i)
        {
            mBtns[i].transform.Find("icon").GetComponent<BoxCollider>().enabled = flag;
        }
        mLeftBtn.GetComponent<BoxCollider>().enabled = flag;
        mRightBtn.GetComponent<BoxCollider>().enabled = flag;
    }

    //添加按钮
    private void AndBts()
    {
        mBtns.Clear();
        mRedPointList.Clear();
        mFunOpenDataList.Clear();

        for (int i = 0; i < mMax; i++)
        {
            // Ring objects are named "Trial00" plus the 1-based index, so Trial001 to Trial008;
            // list order follows button index.
            GameObject btn = transform.Find("Content/" + "Trial00" + (i + 1)).gameObject;

            GameObject icon = btn.transform.Find("icon").gameObject;

            GameObject redPoint = btn.transform.Find("redPoint").gameObject;
            FUILabel count = redPoint.transform.Find("count").GetComponent<FUILabel>();

            UIWidget condition = btn.transform.Find("Condition").GetComponent<UIWidget>();

            // Reset before each branch sets it from its mode's Flag, so a rebuild never keeps a
            // stale state.
            mIsOpen[i] = false;

            mRedPointList.Add(redPoint);

            // Badges start hidden; SetRedPoint at the end decides which ones to show.
            redPoint.SetActive(false);

            if (i == 0)//战神之涉
            {
                FunOpenData eachData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.BossChallenge);
                mFunOpenDataList.Add(eachData);
                // The badge text and mLeftCountArr read the same model value, so the badge and the
                // bottom label agree.
                count.text = BossFightModel.inst.LeftChallegeTimes.ToString();
                mLeftCountArr[i] = BossFightModel.inst.LeftChallegeTimes;
                if (eachData.Flag)
                {
                }
                // The unlocked flag is kept for SetRedPoint; the branches below only style the
                // icon of a locked mode.
                mIsOpen[i] = eachData.Flag;
                if (!eachData.Flag)
                {
                    icon.gameObject.SetActive(true);
                    // Locked look per configured state: Normal removes gray, Hide removes the
                    // icon, and Disable leaves it as it is.
                    switch (eachData.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }

                //添加点击响应
                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    // The handler captures this iteration's data and btn. It enters the mode only
                    // when this button is centred and unlocked; any other click rotates toward it
                    // instead.
                    if (mIndex == 0 && eachData.Flag)//如果当前正好是战神之涉，则进入玩法
                    {
                        SyncUiEvent syncEvent = new SyncUiEvent();
                        syncEvent.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.BossFightViewShow, syncEvent);
                        syncEvent.TryFinish();
                    }
                    else
                    {
                        // Passes the button's current position plus its 1-based number, which
                        // CheckPos uses when the position is not a multi-step slot.
                        CheckPos(btn.transform.localPosition, 1);
                    }
                };
            }
            else if (i == 1)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);
                mFunOpenDataList.Add(data);
                count.text = GuardAthenaModel.inst.ResetGuardNum.ToString();
                mLeftCountArr[i] = GuardAthenaModel.inst.ResetGuardNum;
                // A separate point marker, shown only while the mode is unlocked and its box has
                // not been opened; locked modes always hide it.
                GameObject point = btn.transform.Find("point").gameObject;
                if (data.Flag)
                {
                    point.SetActive(!GuardAthenaModel.inst.HasOpenBox);
                }
                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    point.SetActive(false);
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }

                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    if (mIndex == 1 && data.Flag)
                    {
                        SyncUiEvent syncEvent = new SyncUiEvent();
                        syncEvent.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.GuardAthenaIn, syncEvent);
                        syncEvent.TryFinish();
                    }
                    else
                    {
                        CheckPos(btn.transform.localPosition, 2);
                    }
                };
            }
            else if (i == 2)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothTrial);
                mFunOpenDataList.Add(data);
                count.text = ClothTrialModel.s_instance.m_remainTrialCount.ToString();
                mLeftCountArr[i] = ClothTrialModel.s_instance.m_remainTrialCount;
                if (data.Flag)
                {
                }
                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }
                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    if (mIndex == 2 && data.Flag)
                    {
                        SyncUiEvent syncEvent = new SyncUiEvent();
                        // Unlike the other branches, both events are dispatched before the Close
                        // completion is added; the combiner still closes the view only after
                        // TryFinish.
                        GlobalEvent.dispatch(eEventName.ClothTrialShow, syncEvent);
                        GlobalEvent.dispatch(eEventName.MainUIClose, syncEvent);
                        syncEvent.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                        });
                        syncEvent.TryFinish();
                    }
                    else
                    {
                        CheckPos(btn.transform.localPosition, 3);
                    }
                };
            }
            else if (i == 3)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Maze);
                mFunOpenDataList.Add(data);

                // Remaining maze resets come from today's maze info when it has entries, else from
                // the count cached in TrialModel if positive, else 0.
                if (MazeModel.s_instance.m_TodayMazeInfoDic.Count != 0)
                {
                    count.text = MazeModel.s_instance.m_allResetCount.ToString();
                    mLeftCountArr[i] = MazeModel.s_instance.m_allResetCount;
                }
                else if (TrialModel.s_instance.mMazeResetCount > 0)
                {
                    count.text = TrialModel.s_instance.mMazeResetCount.ToString();
                    mLeftCountArr[i] = TrialModel.s_instance.mMazeResetCount;
                }
                else
                {
                    count.text = "0";
                    mLeftCountArr[i] = 0;
                }
                if (data.Flag)
                {
                }
                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }
                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    if (mIndex == 3 && data.Flag)//如果当前正好是，则进入玩法
                    {
                        // An extra GM switch check with its second argument set to true; the view
                        // does not open when it fails.
                        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.maze, true)) return;

                        SyncUiEvent syncEvent = new SyncUiEvent();
                        syncEvent.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.MazeShow, syncEvent);
                        syncEvent.TryFinish();
                    }
                    else
                    {
                        CheckPos(btn.transform.localPosition, 4);
                    }
                };
            }
            else if (i == 4)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sharasojyu);
                mFunOpenDataList.Add(data);

                // A non-positive loot count shows as 0, so the badge and the bottom label never
                // show a negative number.
                if (SharasojyuModel.s_instance.m_remainLootCount > 0)
                {
                    count.text = SharasojyuModel.s_instance.m_remainLootCount.ToString();
                    mLeftCountArr[i] = SharasojyuModel.s_instance.m_remainLootCount;
                }
                else
                {
                    count.text = "0";
                    mLeftCountArr[i] = 0;
                }


                // Separate marker next to the name, shown when the model reports a positive tip
                // count.
                icon.transform.parent.Find("Name/point").gameObject.SetActive(SharasojyuModel.s_instance.GetIconShowTips() > 0);

                if (data.Flag)
                {
                }
                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }
                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    if (mIndex == 4 && data.Flag)//如果当前正好选中，则进入玩法
                    {
                        // The view opens only after the production-info request handler runs this
                        // callback, so the data is ready before the view appears.
                        CallBack call = () =>
                        {
                            SyncUiEvent syncEvent = new SyncUiEvent();
                            syncEvent.Combiner.AddCompletionCall(() =>
                            {
                                Close();
                            });
                            GlobalEvent.dispatch(eEventName.SharasojyuShow, syncEvent);
                            syncEvent.TryFinish();
                        };
                        GlobalEvent.dispatch(eEventName.Sharasojyu_GetProductionInfo, call);
                    }
                    else
                    {
                        CheckPos(btn.transform.localPosition, 5);
                    }
                };
            }
            else if (i == 5) //神谕
            {
                // 读OpenFun表判断开启状态
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GodTrial);
                mFunOpenDataList.Add(data);

                //神谕试炼悬浮icon的剩余挑战次数
                mLeftCountArr[i] = GodTrialModel.inst.RemainAllTime;
                count.text = mLeftCountArr[i].ToString();

                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }

                // A locked mode that also fails its GM switch check is marked GM-blocked for
                // RefreshTips and for the click handler below.
                if (!data.Flag && !FunOpenModel.inst.CheckGMFun(GMFunEnum.divine_test, false))
                    isopen_GM[i] = true;

                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    // 点击显示玩法需解锁提示
                    if (!data.Flag && data.State == eFunOpenState.OpenServerDay)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr);
                    }

                    if (mIndex == 5 && data.Flag && FunOpenModel.inst.CheckGMFun(GMFunEnum.divine_test, false))
                    {
                        SyncUiEvent syncEvent = new SyncUiEvent();
                        syncEvent.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.GodTrialShow, syncEvent);
                        syncEvent.TryFinish();
                    }
                    else
                    {
                        // A centred GM-blocked button shows a fixed tip. Any other non-entering
                        // click rotates, after the unlock tip above was possibly already shown.
                        if (mIndex == 5 && isopen_GM[mIndex]) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
                        else
                            CheckPos(btn.transform.localPosition, 6);
                    }
                };
            }
            else if (i == 6)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.FighterExam);
                mFunOpenDataList.Add(data);

                mLeftCountArr[i] = FighterExamModel.inst.GetSurplusPlayCount();
                count.text = mLeftCountArr[i].ToString();
                
                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }
                if (!data.Flag && !FunOpenModel.inst.CheckGMFun(GMFunEnum.fighter_trial, false))
                    isopen_GM[i] = true;

                // 领取可领取奖励时显示红点
                var namePoint = icon.transform.parent.Find("Name/point").gameObject;
                // Name marker shown when the model reports rewards that can be claimed.
                namePoint.SetActive(FighterExamModel.inst.CanGetPassAwards());

                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    // 点击显示玩法需解锁提示
                    if (!data.Flag && data.State == eFunOpenState.OpenServerDay)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr);
                    }

                    if (mIndex == 6 && data.Flag && FunOpenModel.inst.CheckGMFun(GMFunEnum.fighter_trial, false))
                    {
                        SyncUiEvent syncEvent = new SyncUiEvent();
                        syncEvent.Combiner.AddCompletionCall(() =>
                        {
                            Close();
                        });
                        GlobalEvent.dispatch(eEventName.FighterExamShow, syncEvent);
                        syncEvent.TryFinish();
                    }
                    else
                    {
                        if (mIndex == 6 && isopen_GM[mIndex]) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
                        else
                            CheckPos(btn.transform.localPosition, 7);
                    }
                };
            }
            else if (i == 7)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HadesInvasion);
                mFunOpenDataList.Add(data);

                mLeftCountArr[i] = HadesInvasionModel.Inst.GetUseableNum();
                count.text = mLeftCountArr[i].ToString();

                mIsOpen[i] = data.Flag;
                if (!data.Flag)
                {
                    icon.gameObject.SetActive(true);
                    switch (data.ButtonState)
                    {
                        case eFunOpenButtonState.Normal:
                            icon.GetComponent<FUITexture>().SetGray(false);
                            break;
                        case eFunOpenButtonState.Hide:
                            icon.gameObject.SetActive(false);
                            break;
                        case eFunOpenButtonState.Disable:
                            break;
                    }
                }
                if (!data.Flag && !FunOpenModel.inst.CheckGMFun(GMFunEnum.hades_invasion, false))
                    isopen_GM[i] = true;

                // 领取可领取奖励时显示红点
                var namePoint = icon.transform.parent.Find("Name/point").gameObject;
                namePoint.SetActive(HadesInvasionModel.Inst.GetTrialHadesRed());

                icon.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    // 点击显示玩法需解锁提示
                    if (!data.Flag && data.State == eFunOpenState.OpenServerDay)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr);
                    }

                    if (mIndex == 7 && data.Flag && FunOpenModel.inst.CheckGMFun(GMFunEnum.hades_invasion, false))
                    {
                        // Even when unlocked and centred, entry also needs the mode's live open
                        // state; otherwise only a tip is shown.
                        if (HadesInvasionModel.Inst.IsHadesOpen == false)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
                        }
                        else
                        {
                            SyncUiEvent syncEvent = new SyncUiEvent();
                            syncEvent.Combiner.AddCompletionCall(Close);
                            GlobalEvent.dispatch(eEventName.HadesInvasionShow, syncEvent);
                            syncEvent.TryFinish();
                        }

                    }
                    else
                    {
                        if (mIndex == 7 && isopen_GM[mIndex]) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
                        else
                            CheckPos(btn.transform.localPosition, 8);
                    }
                };
            }
            // Added after the branch, so mBtns[i], mRedPointList[i] and mFunOpenDataList[i] all
            // refer to the same button.
            mBtns.Add(btn);
            UISprite sp = btn.transform.GetChild(0).GetComponent<UISprite>();
            // Initial depth comes from the slot table indexed by button number; tweened moves
            // later reassign depth by slot.
            if (sp)
                sp.depth = mDepth[i];
        }

        // Badges depend on mIndex from the last placement; on the first build mIndex is still 0
        // until ChangeBtns runs.
        SetRedPoint();
        Finish();
    }

    /// <summary>
    /// Rotates a clicked off-centre button into the centre with the fewest one-step moves, chained
    /// through ChangeBtnsPos callbacks. A button at slot s sits i = (s - 2) mod 8 places after the
    /// centre. Slot 0 is two back, slot 4 two ahead, slot 5 three ahead, slot 6 four places, and
    /// slot 7 three back.
    /// </summary>
    private void CheckPos(Vector3 pos, int index)
    {
        // Exact slot matching works because colliders are off during tweens, so a clickable button
        // rests on its slot position.
        if (pos == mPosArr[0])
        {
            mCurrentNum--;
            ChangeBtnsPos(mCurrentNum, true, () =>
            {
                mCurrentNum--;
                ChangeBtnsPos(mCurrentNum, true);
            });
        }
        else if (pos == mPosArr[4])
        {
            mCurrentNum++;
            ChangeBtnsPos(mCurrentNum, true, () =>
            {
                mCurrentNum++;
                ChangeBtnsPos(mCurrentNum, true);
            });
        }
        else if (pos == mPosArr[5])
        {
            mCurrentNum++;
            ChangeBtnsPos(mCurrentNum, true, () =>
            {
                mCurrentNum++;
                ChangeBtnsPos(mCurrentNum, true, () =>
                {
                    mCurrentNum++;
                    ChangeBtnsPos(mCurrentNum, true);
                });
            });
        }
        else if (pos == mPosArr[6])
        {
            mCurrentNum--;
            ChangeBtnsPos(mCurrentNum, true, () =>
            {
                mCurrentNum--;
                ChangeBtnsPos(mCurrentNum, true, () =>
                {
                    mCurrentNum--;
                    ChangeBtnsPos(mCurrentNum, true, () =>
                    {
                        mCurrentNum--;
                        ChangeBtnsPos(mCurrentNum, true);
                    });
                });
            });
        }
        else if (pos == mPosArr[7])
        {
            mCurrentNum--;
            ChangeBtnsPos(mCurrentNum, true, () =>
            {
                mCurrentNum--;
                ChangeBtnsPos(mCurrentNum, true, () =>
                {
                    mCurrentNum--;
                    ChangeBtnsPos(mCurrentNum, true);
                });
            });
        }
        else
        {
            // Slots 1 and 3, or a locked centred button, jump straight there: index is the 1-based
            // button number, so mIndex becomes index - 1. The counter is reset to that value.
            ChangeBtnsPos(index, true);
        }
    }
    /// <summary>
    /// Shows or hides a button's condition panel. The label text is set only when unlock data is
    /// given and the mode is locked.
    /// </summary>
    private void SetConditionShow(bool isShowCon, GameObject mCondition, FunOpenData funOpenData = null)
    {
        mCondition.SetActive(isShowCon);

        UILabel mConLabel = Utils.FindObj<UILabel>(mCondition.transform, "Con");

        // Without a "Con" label only the panel visibility changes.
        if (mConLabel == null) return;

        // Example: a mode whose open condition is met but whose state is OpenLv, with a configured
        // level of 30, shows the level prompt filled with "30". Any other locked state shows the
        // mode's own tip text.
        if (funOpenData != null && !funOpenData.Flag)// 功能菜单按钮禁用，显示tips
        {
            // 等级不够，但是已达开服天数，则显示需要将LV提升至()级
            if (funOpenData.isOpen && funOpenData.State == eFunOpenState.OpenLv)
            {
                mConLabel.text = Lang.get("openFunTriShowTip", funOpenData.FunOpenConfig.userLv.ToString());
            }
            else
            {
              mConLabel.text = funOpenData.TipStr;
            }
        }
    }

    /// <summary>
    /// Runs as iTween's onstart target. It starts a 0.5 s scale tween with the same easing as the
    /// move, so size and position reach the slot together.
    /// </summary>
    void OnUpdateBtnsScale(Hashtable param)
    {
        GameObject go = (GameObject)param["btn"];
        Vector3 scale = (Vector3)param["scale"];
        Hashtable param1 = new Hashtable();
        param1.Add("scale", scale);
        param1.Add("time", 0.5f);
        param1.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.ScaleTo(go, param1);
    }

    /// <summary>
    /// Left swipes decrement the counter and right swipes increment it. Swipes below velocity 80
    /// are ignored, and so is any swipe while the guide index is above 1.
    /// </summary>
    void OnFingerSwipe(GameObject target, SlipDirection direction, float velocity)
    {
        int idx = GuideModel.inst.ShowTrialIndex();
        // A guide index of 0 or 1 still allows swiping; higher indices lock the ring for the
        // guide.
        if (idx > 1) return;
        if (direction == SlipDirection.Left && velocity >= 80)
        {
            mCurrentNum--;
            ChangeBtnsPos(mCurrentNum, true);
        }
        if (direction == SlipDirection.Right && velocity >= 80)
        {
            mCurrentNum++;
            ChangeBtnsPos(mCurrentNum, true);
        }
    }

    /// <summary>
    /// 5点刷新
    /// 请求功能剩余挑战次数
    /// </summary>
    void UpdateFiveTime(params object[] msg)
    {
        // At the daily five o'clock event, remaining counts are requested again and the buttons
        // are rebuilt from the refreshed models when the reply arrives.
        GameNetBase.getNet<UserInfoNet>().GetFunChallengeCount(() =>
        {
            AndBts();
        });
    }

    /// <summary>
    /// Removes the five-o'clock listener added in Start, so a destroyed view no longer rebuilds its
    /// buttons.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.TimeToFiveClock, UpdateFiveTime);
    }
}
