/*
 * Runs a timed tap minigame screen. Awake and GetWidgets resolve the widget tree and start async
 * loads of the role and background textures, which an AsyncCombiner joins; Start wires the buttons
 * and the click event, then builds the idle lobby. Pressing begin starts a countdown in Update,
 * after which GameStart resets the round and Update counts down the run time, spawns points,
 * applies configured pauses and cycles the role effect. Each point reports its result through the
 * StolelPracticeClick event to PointMesage, which updates score, combo and HP. A round ends on
 * timeout or empty HP, and GameOver sends the result to the server; a midnight timer and the
 * activity end time also reset or lock the view.
 */
using UnityEngine;
using static Def;

public class StolelPracticeView : BaseView {

    private Transform mTrans = null;
    /// <summary>
    /// The "res" child, used as the parent of the user title widget.
    /// </summary>
    private Transform mResTrans = null;

    /// <summary>
    /// Templates: mPrefab is cloned for each tap point under mTouchSize, and mEffectPre for each
    /// hit feedback effect.
    /// </summary>
    private Transform mPrefab = null;
    private Transform mEffectPre = null;

    private GameObject mCommon = null;
    private GameObject mBeginHint = null;

    private GameObject mPlayRoot = null;
    private GameObject mPauseRoot = null;
    private GameObject mPauseBtnRoot = null;

    private GameObject mSayRoot = null;
    private GameObject mRedPoint = null;

    private GameObject mCombo = null;

    private GameObject mOverRoot = null;

    /// <summary>
    /// Play area: its localSize bounds where FindPoint places points, and its children are the live
    /// points and hit effects, so clearing its children removes them all.
    /// </summary>
    private UIWidget mTouchSize = null;

    /// <summary>
    /// HP bars filled from 0 to 1: mRed drops at once by costHp per miss, and mYellow then tweens
    /// down to it.
    /// </summary>
    private UIBasicSprite mYellow = null;
    private UIBasicSprite mRed = null;

    private FUIButton mOverBtn = null;
    private FUIButton mHelpBtn = null;
    private FUIButton mExitBtn = null;
    private FUIButton mRankBtn = null;
    private FUIButton mAwardBtn = null;
    private FUIButton mBeginBtn = null;
    private FUIButton mPauseBtn = null;
    private FUIButton mCloseBtn = null;
    private FUIButton mContiBtn = null;

    private FUILabel mSayLab = null;
    private FUILabel mNumLab = null;
    private FUILabel mRecordLab = null;
    private FUILabel mHistoryLab = null;
    private FUILabel mIntegralLab = null;
    private FUILabel mDoubleHitLab = null;
    private FUILabel mPauseHintLab = null;
    private FUILabel mEndTimeLab = null;
    private FUILabel mComboLab = null;

    private FUILabel mNowGet1 = null;
    private FUILabel mNowGet2 = null;

    private UISprite mBeginBtnSpr = null;

    private FUITexture mDownCountTex = null;
    private FUITexture mRoleTex = null;

    /// <summary>
    /// Camera instance that renders the role effect into mRenderTexture, which mShowRole3DTex
    /// displays.
    /// </summary>
    private GameObject mEffect = null;
    private Transform mEffectTarget = null;
    private GameObject mEffectPoint = null;
    private FUITexture mShowRole3DTex = null;

    private RenderTexture mRenderTexture;

    /// <summary>
    /// Joins the role and background load handles; its completion call, Finish, runs once every
    /// handle created in Awake has finished.
    /// </summary>
    private AsyncCombiner mCombiner;

    private StolelPracticeModel mModel = null;
    private StolelPracticeConfig mConfig = null;

    /// <summary>
    /// Round state: mMaxNum is the round score, mMaxHint the best streak this round and mDoubleHit
    /// the current streak.
    /// </summary>
    int mMaxNum   = 0;
    int mMaxHint  = 0;
    int mDoubleHit = 0;

    float mSayTime      = 0;

    /// <summary>
    /// Scripted pause from mConfig.pauseArr, separate from the user pause overlay; mPauseTime is
    /// the seconds it has left.
    /// </summary>
    bool mPause         = false;
    float mPauseTime    = 0;

    /// <summary>
    /// Remaining round seconds; a value above zero means a round is running, and Update returns
    /// before round logic otherwise.
    /// </summary>
    float mContinueTime = 0;

    /// <summary>
    /// Seconds until the next spawn, seconds left on the start countdown, and the whole second last
    /// drawn for that countdown.
    /// </summary>
    float mNextBirthTime = 0;
    float mDownCountTime = 0;
    int   mDownCount     = 0;

    /// <summary>
    /// mEffectShowTime is the delay before the next EffectShow; mEndTime is the seconds left until
    /// the activity ends.
    /// </summary>
    float mEffectShowTime = 0;
    double mEndTime = 0;

    /// <summary>
    /// Guards against repeated result or rank requests; each is cleared by the reply or after 2
    /// seconds.
    /// </summary>
    bool mSendClick = false;
    bool mOnClick   = false;

    bool mSayUpdate = false;

    bool mPlayOnceSkillSound = false;

    /// <summary>
    /// mWaitForCount counts spawns skipped because the point cap was reached; each later point
    /// result spawns one of them.
    /// </summary>
    int mWaitForCount = 0;
    int mNowCacheTime = 0;

    /// <summary>
    /// Result of one tap. Its names also select the matching child of the hit effect and fill the
    /// click audio path format.
    /// </summary>
    public enum OnClick {
        dead = 0,
        perfect,
        good,
        miss,
    }

    protected override void Awake()
    {
        base.Awake();
        GetWidgets();
        mModel  = StolelPracticeModel.inst;
        mConfig = GameConfig.get<StolelPracticeConfig>("0");
        // Seconds from now until the activity ends; zero or less means the activity is over, and
        // InitView then shows the exit overlay.
        mEndTime = (mModel.endTime - STime.getNowDateTime(0)).TotalSeconds;

        mCombiner = new AsyncCombiner();
        // Handles are created here in Awake, and Start calls RefreshAsyncHandles once they all
        // exist.
        mCombiner.AddCompletionCall(Finish);

        var root = mTrans.Find("Content");

        mBeginHint = root.Find("hint2").gameObject;

        // costHp is the fraction of the bar lost per miss, so it is shown as a percentage: 0.1
        // becomes "10".
        find<FUILabel>(root, "PlayPanel/Hp/Label").text = Lang.get("StolePar_Hint_04", (mConfig.costHp * 100).ToString());

        var handle = mCombiner.CreateAsyncHandle();
        mRoleTex = find<FUITexture>(root, "showRole");
        LoadShowRoleTexture("idle", delegate {
            handle.Finish();
        });

        var bgHandle = mCombiner.CreateAsyncHandle();
        find<FUITexture>(root, "bg").load("BgTexture/bg_arena", delegate {
                                           // Unity's overloaded null check is true once the view
                                           // is destroyed, so the handle is not finished for a
                                           // destroyed view.
                                           if (this != null)
                                               bgHandle.Finish();
                                       });
    }

    protected override void Start ()
    {
        base.Start();
        // Removed again in OnDestroy.
        GlobalEvent.add(eEventName.StolelPracticeClick, PointMesage);

        mHelpBtn.OnClickCallback    = HelpShowEvent;
        mExitBtn.OnClickCallback    = ExitThisUiEvent;
        mRankBtn.OnClickCallback    = RankShowEvent;
        mAwardBtn.OnClickCallback   = GiveAwardShowEvent;
        mBeginBtn.OnClickCallback   = BeginGameEvent;
        mOverBtn.OnClickCallback    = GameOver;
        mPauseBtn.OnClickCallback   = GamePauseStart;
        mCloseBtn.OnClickCallback   = GamePauseLeaveGame;
        mContiBtn.OnClickCallback   = GameCountinueEvent;

        var timeTitle = this.GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mResTrans);

        // TimeTo12Clock schedules the daily reset, InitView builds the lobby, and the combiner
        // refresh comes last, after every handle has been created.
        TimeTo12Clock();
        InitView();
        mCombiner.RefreshAsyncHandles();
    }

    private void GetWidgets()
    {
        mTrans   = transform;
        var root = mTrans.Find("Content");
        mResTrans = root.Find("res");

        var temp =  root.Find("PlayPanel");
        mPlayRoot = temp.gameObject;
        mPrefab = temp.Find("prefab");
        mEffectPre = temp.Find("effectPre");
        mTouchSize = find<UIWidget>(temp, "touchSize");
        mPauseBtn = find<FUIButton>(temp, "pauseBtn");

        mCombo = temp.Find("Combo").gameObject;
        mComboLab = find<FUILabel>(mCombo.transform, "Label");

        mOverRoot = temp.Find("OverRoot").gameObject;
        mOverBtn = find<FUIButton>(mOverRoot.transform, "overBtn");

        mNowGet1 = find<FUILabel>(mOverRoot.transform, "get1");
        mNowGet2 = find<FUILabel>(mOverRoot.transform, "get2");

        // Called while temp still points at PlayPanel, before temp is moved to the Hp node.
        CameraRenderTextureInit(temp);
        temp = temp.Find("Hp");
        mYellow = find<UIBasicSprite>(temp, "yellow");
        mRed    = find<UIBasicSprite>(temp, "red");

        temp = root.Find("PauseRoot");
        mPauseRoot = temp.gameObject;
        mPauseHintLab = find<FUILabel>(temp, "hint");

        temp = temp.Find("Btn");
        mPauseBtnRoot = temp.gameObject;
        mCloseBtn = find<FUIButton>(temp, "close");
        mContiBtn = find<FUIButton>(temp, "countinue");

        temp = root.Find("say");
        mSayRoot = temp.gameObject;
        mSayLab = find<FUILabel>(temp, "Label");

        temp = root.Find("Common");
        mCommon  = temp.gameObject;
        mNumLab  = find<FUILabel>(temp, "num");
        mBeginBtn = find<FUIButton>(temp, "beginBtn");
        mEndTimeLab = find<FUILabel>(temp, "Time/Label");

        temp = root.Find("desc");
        mRecordLab = find<FUILabel>(temp, "record");
        mHistoryLab = find<FUILabel>(temp, "history");
        mIntegralLab = find<FUILabel>(temp, "integral");
        mDoubleHitLab = find<FUILabel>(temp, "doubleHit");

        mHelpBtn = find<FUIButton>(root, "helpBtn");
        mExitBtn = find<FUIButton>(root, "exitBtn");
        mRankBtn = find<FUIButton>(root, "rankBtn");
        mAwardBtn = find<FUIButton>(root, "awardBtn");
        mRedPoint = mAwardBtn.transform.Find("point").gameObject;

        mBeginBtnSpr = mBeginBtn.GetComponent<UISprite>();

        mDownCountTex = find<FUITexture>(root, "downCount");
    }

    protected override void Update()
    {
        base.Update();
        CheckActivityOver();
        // While the pause overlay is up, for a user pause or an ended activity, the countdown, say
        // timer and round timers all freeze; the activity end check above still runs.
        if (mPauseRoot.activeSelf) return;
        SayUpdate();
        if (mDownCountTime > 0)
        {
            mDownCountTime -= Time.deltaTime;
            // The countdown texture is reloaded only when the whole second changes. With downCount
            // 3 the timer starts at 4: passing 3.98, 2.99 and 1.99 loads images 3, 2 and 1, and at
            // 0.99 the whole part is 0, so nothing is loaded and GameStart runs.
            if (mDownCount != (int)mDownCountTime)
            {
                mDownCount = (int)mDownCountTime;
                if (mDownCount > 0)
                    mDownCountTex.load(string.Format("StolePratice/{0}", mDownCount));
            }
            if ((int)mDownCountTime <= 0)
            {
                GameStart();
            }
        }
        if (mContinueTime <= 0) return;
        
        // The scripted pause table is checked on every unpaused round frame, before mContinueTime
        // is decremented.
        if (!mPause)
            InPause();
        if (mPause && mPauseTime > 0)
        {
            mPauseTime -= Time.deltaTime;
            if (mPauseTime <= 0)
            {
                PauseOver();
            }
        }
        if (mPause) return;

        if (mContinueTime > 0)
        {
            mContinueTime -= Time.deltaTime;
            // Counts down to the next EffectShow. GameStart sets 0.05, so the first effect appears
            // almost at once; after that LoadShowRoleTexture() sets effectTime.
            if (mEffectShowTime > 0)
            {
                mEffectShowTime -= Time.deltaTime;
                if (mEffectShowTime <= 0)
                {
                    SkillSoundPlayOnce();
                    EffectShow();
                }
            }
            // Zero means no spawn is scheduled. WaitForNewPoint sets the next delay; when the cap
            // is hit, NewPoint leaves this at zero, so timed spawning stops until PointMesage
            // spends mWaitForCount.
            if (mNextBirthTime > 0)
            {
                mNextBirthTime -= Time.deltaTime;
                if (mNextBirthTime <= 0)
                    NewPoint();
            }
            if (mContinueTime <= 0)
            {
                Log.l("====================>> time over");
                mEffectShowTime = 0;
                GameOverShow(true);
            }
        }
    }

    void CheckActivityOver()
    {
        // The end label is refreshed every frame while time remains. On the frame the time crosses
        // zero, the points are cleared and the locked exit overlay is shown.
        if (mEndTime > 0)
        {
            mEndTime -= Time.deltaTime;
            if (mEndTime <= 0)
            {
                Utils.clearChild(mTouchSize.transform);
                GamePauseShow(true, true);
            }
            mNowCacheTime = (int)mEndTime;
            mEndTimeLab.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(mModel.endTime, "yyyy-MM-dd HH:mm");
        }
    }

    private void NewPoint()
    {
        // Caps the number of points on screen at the model's current count.
        if (mModel.GetPointCount() < mConfig.maxPointCount)
        {
            WaitForNewPoint();
        }
        else
        {
            mWaitForCount++;
        }
    }

    private void WaitForNewPoint()
    {
        // FindPoint places the new point inside the play area and supplies the delay before the
        // next spawn.
        var temp = mModel.FindPoint(mTouchSize.localSize);
        mNextBirthTime = temp.birthTime;
        var go = GetWidgets<StolePracticePoint>(mPrefab, mTouchSize.transform);
        go.gameObject.SetActive(true);
        go.InitPoint(temp);
    }

    void PlayBackGroundMusic(string name, AudioMusicType type)
    {
        // Skips the call when this track is already playing, so it does not restart.
        if (!string.IsNullOrEmpty(name) && !Audio.currentMusicName.Equals(name))
            Audio.PlayMusic(name, (int)type);
    }

    void InPause()
    {
        int[][] temp = mConfig.pauseArr;
        if (temp != null)
        {
            // Elapsed round seconds. Each pauseArr entry is [start second, duration]. A pause
            // starts when elapsed equals the start or this frame's step will cross it. Example:
            // runTime 30 and entry {10,2}: at mContinueTime 20.01 elapsed is 9.99, and with
            // deltaTime 0.02 that reaches 10.01 ≥ 10, so a 2 second pause begins. Only the first
            // matching entry is used.
            var target = mConfig.runTime - mContinueTime;
            for (int i = 0; i < temp.Length; i++)
            {
                if (target == temp[i][0] || 
                   (target < temp[i][0] && target + Time.deltaTime >= temp[i][0]))
                {
                    PauseStart(temp[i][1]);
                    break;
                }
            }
        }
    }

    void PauseStart(float time)
    {
        // While mPause is set, Update returns before the round, effect and spawn timers, so all of
        // them hold.
        mPause = true;
        mPauseTime = time;
        Log.l("====================>> begin pause");
    }

    void GameStart()
    {
        // Clears every per-round counter; assigning mContinueTime below is what makes Update treat
        // the round as running.
        mMaxNum = 0;
        mMaxHint = 0;
        mDownCount = 0;
        mPause = false;
        mPauseTime = 0;
        mDownCountTime = 0;
        mWaitForCount = 0;
        mDoubleHit = 0;

        mRed.fillAmount = 1;
        mYellow.fillAmount = 1;

        mPlayOnceSkillSound = true;
        mModel.ClearAllPoint();
        Utils.clearChild(mTouchSize.transform);
        CloseSay();
        mContinueTime = mConfig.runTime;
        // Both timers start at 0.05 so the first effect and the first point come within a few
        // frames.
        mEffectShowTime = 0.05f;
        mNextBirthTime = 0.05f;
        CloseCombo();
        SetCombo(false, 0);
        mPlayRoot.SetActive(true);
        mBeginHint.SetActive(false);
        mDownCountTex.gameObject.SetActive(false);
    }

    void GameOverShow(bool show)
    {
        // Showing the results clears the points and fills in the score and best streak; hiding
        // only hides the panel.
        if (show)
        {
            CloseEffect();
            Utils.clearChild(mTouchSize.transform);
            mNowGet1.text = Lang.get("StolePar_Hint_19", mMaxNum.ToString());
            mNowGet2.text = Lang.get("StolePar_Hint_20", mMaxHint.ToString());
        }
        mOverRoot.SetActive(show);
    }

    void PauseOver()
    {
        mPause = false;
        Log.l("====================>> end pause");
    }

    void GamePauseShow(bool show, bool isOver = false)
    {
        mPauseRoot.SetActive(show);
        // isOver marks the activity-ended lock: the continue and close buttons are hidden, the
        // hint is shown, and a click on the background exits the view.
        mPauseBtnRoot.SetActive(!isOver);
        mPauseHintLab.gameObject.SetActive(isOver);
        if (isOver)
        {
            mPauseRoot.transform.Find("bg4").GetComponent<FUIButton>().OnClickCallback = ExitThisUiEvent;
        }
    }

    private void SkillSoundPlayOnce()
    {
        // The skill sound plays only on the first effect of each round; GameStart re-arms the
        // flag.
        if (mPlayOnceSkillSound)
        {
            mPlayOnceSkillSound = false;
            if (!string.IsNullOrEmpty(mConfig.skillAudioPath))
                Audio.PlaySound(mConfig.skillAudioPath);
        }
    }

    void CameraRenderTextureInit(Transform temp)
    {
        var pre = temp.Find("Camera3DPre").gameObject;
        // The instance is parented with worldPositionStays false, so it keeps the local offset
        // (1000,1000,0) from this view. Its camera draws into a temporary texture sized to the
        // showRole3d widget, which OnDestroy releases.
        mEffect = Object.Instantiate(pre, new Vector3(1000, 1000, 0), Quaternion.identity);
        mEffect.transform.SetParent(mTrans, false);
        mEffectTarget = mEffect.transform.Find("effect");

        Camera camera = mEffect.GetComponent<Camera>();
        mShowRole3DTex = find<FUITexture>(temp, "showRole3d");
        mRenderTexture = RenderTexture.GetTemporary(mShowRole3DTex.width, mShowRole3DTex.height, 1);
        mShowRole3DTex.mainTexture = mRenderTexture;
        camera.targetTexture = mRenderTexture;
        camera.depth = 1;
    }

    void EffectShow()
    {
        // The role effect runs as a loop. Each branch shows the idle texture and schedules
        // LoadShowRoleTexture() after idleChangeTime. That switches to the fight texture and sets
        // mEffectShowTime to effectTime, which brings Update back here. If the effect is already
        // active, it is closed and reopened.
        if (mEffect.activeSelf)
        {
            CloseEffect();
            LoadShowRoleTexture("idle", delegate {
                if (mEffectPoint != null)
                    mEffectPoint.SetActive(false);
                mEffect.SetActive(true);
                UIRenderTextureActive(true);
            });
            WaitSomeTimeShowFightEffect();
        }
        else
        {
            // No children yet means the effect has never been loaded. It is loaded once, its whole
            // hierarchy is moved to the RenderTex layer, and its point object is hidden until the
            // fight texture shows.
            if (mEffectTarget.childCount <= 0)
            {
                mEffect.SetActive(true);
                Loader.getUIEffect("liuxingquan/liuxingquan", mEffectTarget, delegate(DynamicGameObject go) {
                    var effect = go.transform.GetChild(0).gameObject;
                    var layer = LayerMask.NameToLayer("RenderTex");
                    if (effect.layer != layer)
                    {
                        Transform[] trans = effect.GetComponentsInChildren<Transform>();
                        for (int i = 0; i < trans.Length; i++)
                        {
                            trans[i].gameObject.layer = layer;
                        }
                    }
                    var temp = effect.transform.Find(mConfig.effectPointPath);
                    if (temp != null)
                    {
                        mEffectPoint = temp.gameObject;
                        mEffectPoint.SetActive(false);
                    }
                    var shader = effect.AddComponent<ShaderQueue>();
                    shader.Target = mShowRole3DTex;
                    shader.Offset = 1;
                    shader.IsAll = true;
                    UIRenderTextureActive(true);
                    WaitSomeTimeShowFightEffect();
                });
            }
            else
            {
                // The effect is already loaded but hidden, for example after a pause, so it is
                // only shown again.
                LoadShowRoleTexture("idle", delegate {
                    if (mEffectPoint != null)
                        mEffectPoint.SetActive(false);
                    mEffect.SetActive(true);
                    UIRenderTextureActive(true);
                });
                WaitSomeTimeShowFightEffect();
            }
        }
    }

    void CloseEffect()
    {
        // Cancels any pending switch to the fight texture before hiding, so a closed effect does
        // not switch back on.
        SetTimeOutClear();
        mEffect.SetActive(false);
        UIRenderTextureActive(false);
    }

    void SetCombo(bool show, int num = 0)
    {
        if (show)
        {
            mComboLab.text = num.ToString();
            // Restarts the hide timer, so the combo label disappears comboCloseTime seconds after
            // the last hit.
            if (SetTimeout.contains(CloseCombo))
                SetTimeout.remove(CloseCombo, false);
            SetTimeout.add(mConfig.comboCloseTime, CloseCombo, true, true);
            mCombo.SetActive(true);
        }
        else
        {
            CloseCombo();
        }
    }

    void CloseCombo()
    {
        if (SetTimeout.contains(CloseCombo))
            SetTimeout.remove(CloseCombo, false);
        mCombo.SetActive(false);
    }

    void TweenShowRole(float tweenTime, bool isBig)
    {
        // The small scale is 268/512, about 0.52. Any running iTween on the role is removed first
        // so the new target is not overridden. A tweenTime of zero snaps to the scale at once.
        Vector3 endScale = isBig ? Vector3.one : Vector3.one * 268f / 512f;
        iTween temp = mRoleTex.GetComponent<iTween>();
        if (temp != null) Object.Destroy(temp);
        if (tweenTime > 0)
            iTween.ScaleTo(mRoleTex.gameObject, endScale, tweenTime);
        else
            mRoleTex.transform.localScale = endScale;
    }

    void LoadShowRoleTexture(string aniName, CallBack call = null)
    {
        // If the current texture is already named after aniName, it is not reloaded and the
        // callback runs immediately instead.
        if (mRoleTex.mainTexture != null && mRoleTex.mainTexture.name.Equals(aniName))
        {
            if (call != null) call();
            return;
        }
        string path = string.Format("StolePratice/{0}", aniName);
        mRoleTex.load(path, delegate {
            if (this != null) {
                if (call != null)
                {
                    call();
                }
            }
        });
    }

    /// <summary>
    /// This parameterless overload is the SetTimeout callback, and it is also the key used by
    /// contains and remove in SetTimeOutClear.
    /// </summary>
    void LoadShowRoleTexture()
    {
        LoadShowRoleTexture("fight", delegate {
            if (mEffectPoint != null)
                mEffectPoint.SetActive(true);
            mEffectShowTime = mConfig.effectTime;
        });
    }

    void SetTimeOutClear()
    {
        if (SetTimeout.contains(LoadShowRoleTexture))
            SetTimeout.remove(LoadShowRoleTexture, false);
    }

    void WaitSomeTimeShowFightEffect()
    {
        SetTimeOutClear();
        SetTimeout.add(mConfig.idleChangeTime, LoadShowRoleTexture, true, true);
    }

    void UIRenderTextureActive(bool active)
    {
        mShowRole3DTex.gameObject.SetActive(active);
    }

    void InitView()
    {
        SayInit();
        PlayCountUpdate();
        mCommon.SetActive(true);

        mBeginHint.SetActive(false);
        mPlayRoot.SetActive(false);
        mDownCountTex.gameObject.SetActive(false);

        GameOverShow(false);

        //如果活动在进行中则暂停界面为自动退出界面则不显示
        if (mEndTime > 0)
            GamePauseShow(false, false);
        else
            GamePauseShow(true, true);

        //昨日最高积分
        SetHistoryLabel(mModel.integralOldCount);
        //最高积分
        SetNowdayRecordLabel(mModel.integralMaxCount);
        //历史最高连按
        SetDoubleHitLabel(mModel.doubleHitOldCount);
        //本次游戏积分
        SetNowIntegralLable(0);

        //更新红点显示状态
        UpdateRedPoint();
    }

    void SetHistoryLabel(int num)
    {
        mHistoryLab.text = Lang.get("StolePar_Hint_07", num.ToString());
    }

    void SetNowdayRecordLabel(int num)
    {
        mRecordLab.text = Lang.get("StolePar_Hint_08", num.ToString());
    }

    void SetDoubleHitLabel(int num)
    {
        mDoubleHitLab.text = Lang.get("StolePar_Hint_09", num.ToString());
    }

    void SetNowIntegralLable(int num)
    {
        mIntegralLab.text = Lang.get("StolePar_Hint_10", num.ToString());
    }

    void PlayCountUpdate()
    {
        // Shows the remaining plays and greys out the begin button when none are left.
        mNumLab.text = Lang.get("StolePar_Hint_01", mModel.playCount.ToString(), mModel.maxPlayCount.ToString());
        SetGrey(mModel.playCount <= 0);
    }

    void ChangeHp()
    {
        // Clamps the bar at zero. With costHp 0.1, a fill of 0.25 becomes 0.15, and a fill of 0.05
        // becomes 0.
        if (mRed.fillAmount - mConfig.costHp < 0)
            mRed.fillAmount = 0;
        else
            mRed.fillAmount -= mConfig.costHp;

        // iTween calls ChangeTime by name on every update. The tween time equals the yellow fill,
        // so a full bar takes 1 second to catch up and a half bar 0.5.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", mYellow.fillAmount, "to", mRed.fillAmount, "onupdate", "ChangeTime", "onupdateTarget", this.gameObject, "time", mYellow.fillAmount));
        // An empty bar ends the round at once: zeroing mContinueTime stops Update's round logic.
        if (mRed.fillAmount <= 0)
        {
            mContinueTime = 0;
            Log.l("======================>>死求了");
            GameOverShow(true);
        }
    }

    void SetGrey(bool grey)
    {
        if (grey)
        {
            // The color check keeps the button state from being set again on every refresh.
            if (mBeginBtnSpr.color != Color.black)
            {
                mBeginBtnSpr.color = Color.black;
                mBeginBtn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            if (mBeginBtnSpr.color != Color.white)
            {
                mBeginBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            }
        }
    }

    void ChangeTime(float value)
    {
        // Once the yellow bar reaches 0, later tween values are ignored; GameStart refills it to
        // 1.
        if (mYellow.fillAmount > 0)
        {
            mYellow.fillAmount = value;
        }

    }

    void SayUpdate()
    {
        if (mSayTime > 0)
        {
            mSayTime -= Time.deltaTime;
            if (mSayTime <= 0)
            {
                // The timer is re-armed only while mSayUpdate is set; otherwise one last random
                // line is shown and the timer stops.
                if (mSayUpdate)
                    mSayTime = mConfig.sayTime;
                mSayLab.text = GetStr();
            }
        }
    }

    void SayInit()
    {
        mSayUpdate = true;
        mSayRoot.SetActive(true);
        mSayLab.text = GetStr();
        mSayTime = mConfig.sayTime;
    }

    void CloseSay()
    {
        mSayTime = 0;
        mSayUpdate = false;
        mSayRoot.SetActive(false);
    }

    string GetStr()
    {
        // Picks a random talk line and retries recursively when it matches the current text, so
        // consecutive lines differ whenever more than one line exists.
        int ran = Random.Range(0, mConfig.talkArr.Length);
        if (mConfig.talkArr.Length > 1 && mConfig.talkArr[ran].Equals(mSayLab.text)) 
            return GetStr();
        else 
            return mConfig.talkArr[ran];
    }


    void PrefectEffectShow(OnClick click, Vector3 pos)
    {
        // Only the child named after the result, such as "perfect", is activated; the clone
        // destroys itself after 0.8 seconds.
        var effect = NGUITools.AddChild(mTouchSize.gameObject, mEffectPre.gameObject);
        Transform temp = effect.transform;
        for (int i = 0; i < temp.childCount; i++)
        {
            Transform target = temp.GetChild(i);
            target.gameObject.SetActive(target.name.Equals(click.ToString()));
        }
        effect.transform.localPosition = pos;
        Object.Destroy(effect, 0.8f);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="go"></param>
    void BeginGameEvent(GameObject go)
    {
        if (mModel.playCount > 0)
        {
            // The extra second lets the first frame's whole part equal downCount, so the first
            // number shows straight away; the role shrinks over the same span.
            mDownCountTime = mConfig.downCount + 1;
            mSayLab.text = Lang.get("StolePar_Hint_15");
            mSayTime = mConfig.downCount;
            mCommon.SetActive(false);
            mBeginHint.SetActive(true);
            mPlayRoot.SetActive(false);
            mDownCountTex.gameObject.SetActive(true);

            PlayBackGroundMusic(mConfig.bgAudioPath, AudioMusicType.MainScene);
            TweenShowRole(mDownCountTime, false);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StolePar_Hint_06"), Vector3.zero);
        }
    }

    /// <summary>
    /// 显示帮助界面
    /// </summary>
    /// <param name="go"></param>
    void HelpShowEvent(GameObject go)
    {
        var help = this.GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["help"], mTrans);
        help.SetData("GuildFight_ruleTittle2", Config.getConfig<StolelPracticeRuleConfig>());
    }

    /// <summary>
    /// 退出当前UI
    /// </summary>
    /// <param name="go"></param>
    void ExitThisUiEvent(GameObject go)
    {
        SyncUiEvent sync = new SyncUiEvent();
        CloseAndDispatchFullView(sync);
        sync.TryFinish();
    }

    /// <summary>
    /// 显示排行榜界面
    /// </summary>
    /// <param name="go"></param>
    void RankShowEvent(GameObject go)
    {
        // Blocks repeat rank requests until the reply arrives or 2 seconds pass, whichever comes
        // first.
        if (mOnClick)
            return;

        mOnClick = true;
        GameNetBase.getNet<StolelPracticeNet>().GetRank(mModel.activityData.id, delegate {
            mOnClick = false;
            var rank =  this.GetWidgets<StolePracticeRankView>(ViewInfo.TransfDic["rank"], mTrans);
            rank.InitView();
        });
        DelayRun(2f, delegate {
            if (this != null)
                mOnClick = false;
        });
    }

    /// <summary>
    /// 显示领取奖励界面
    /// </summary>
    /// <param name="go"></param>
    void GiveAwardShowEvent(GameObject go)
    {
        this.GetWidgets<BonusPointsWidgets>(ViewInfo.TransfDic["get"], mTrans);
    }

    //游戏结束更新各种信息
    void GameOver(GameObject go)
    {
        // Same guard for the result upload. On reply the model records are updated: one play is
        // used, and each best value is replaced only when this round beat it.
        if (mSendClick)
            return;

        mSendClick = true;
        SayInit();
        CloseEffect();
        TweenShowRole(0, true);
        LoadShowRoleTexture("idle", delegate {
            if (mEffectPoint != null)
                mEffectPoint.SetActive(false);
        });
        MainUIController.PlayMainBgMusic();

        GameNetBase.getNet<StolelPracticeNet>().PushToNet(mModel.activityData.id, mMaxHint, mMaxNum, delegate {
            mSendClick = false;
            //本次积分操作
            mModel.playCount--;
            mModel.touchCount = 0;
			//历史最高连按更新
			if (mMaxHint > mModel.doubleHitOldCount)
			{
                mModel.doubleHitOldCount = mMaxHint;
				SetDoubleHitLabel(mMaxHint);
			}
			//今日最高积分更新
			if (mMaxNum > mModel.integralMaxCount)
			{
                mModel.integralMaxCount = mMaxNum;
				SetNowdayRecordLabel(mMaxNum);
			}
			//历史最高积分更新
			if (mMaxNum > mModel.integralOldCount)
			{
                mModel.integralOldCount = mMaxNum;
				SetHistoryLabel(mMaxNum);
			}
            //本次积分记录
            mModel.integralCount += mMaxNum;
            // The score is cleared only after it has been added to the running integral total.
            mMaxNum = 0;
            //更新红点显示状态
            UpdateRedPoint();
            //游戏次数更新
            PlayCountUpdate();
            SetNowIntegralLable(0);
            GameOverShow(false);

            mCommon.SetActive(true);
            mPlayRoot.SetActive(false);
            mBeginHint.SetActive(false);
            mDownCountTex.gameObject.SetActive(false);
        });
        DelayRun(2f, delegate {
            if (this != null)
                mSendClick = false;
        });
    }

    void GamePauseStart(GameObject go)
    {
        // Pausing freezes Update through the overlay and blocks deferred spawns in PointMesage
        // through pauseGame.
        mModel.pauseGame = true;
        CloseEffect();
        GamePauseShow(true);
    }

    void GamePauseLeaveGame(GameObject go)
    {
        // Abandons the round without uploading it, so the play count is unchanged. The labels are
        // reset to the stored records, undoing the in-round previews from PointMesage. It is also
        // reused by the midnight reset with a null sender.
        mMaxNum = 0;
        mMaxHint = 0;
        mContinueTime = 0;
        mModel.pauseGame = false;
        mModel.touchCount = 0;
        Utils.clearChild(mTouchSize.transform);
        MainUIController.PlayMainBgMusic();
        SayInit();
        CloseEffect();
        GameOverShow(false);
        GamePauseShow(false);
        SetNowIntegralLable(0);
        SetHistoryLabel(mModel.integralOldCount);
        SetDoubleHitLabel(mModel.doubleHitOldCount);
        SetNowdayRecordLabel(mModel.integralMaxCount);
        TweenShowRole(0, true);
        LoadShowRoleTexture("idle", delegate {
            if (mEffectPoint != null)
                mEffectPoint.SetActive(false);
        });

        mCommon.SetActive(true);
        mPlayRoot.SetActive(false);
        mBeginHint.SetActive(false);
        mDownCountTex.gameObject.SetActive(false);
    }

    void GameCountinueEvent(GameObject go)
    {
        // Hides the overlay and restarts the effect loop that GamePauseStart closed.
        mModel.pauseGame = false;
        GamePauseShow(false);
        EffectShow();
    }

    void PointMesage(params object[] msg)
    {
        // Message layout: [OnClick result, SPPointData point, bool playSound].
        if (msg != null && msg[0] is OnClick)
        {
            OnClick type = (OnClick)msg[0];
            SPPointData data = (SPPointData)msg[1];
            bool playSound = (bool)msg[2];
            switch (type)
            {
                case OnClick.perfect:
                case OnClick.good:
                    mModel.touchCount++;
                    // The streak is raised before scoring, so the score uses the new streak.
                    mDoubleHit++;
                    mMaxNum += GetIntegralCount(type, data);
                    SetNowIntegralLable(mMaxNum);
					// Record labels are only previewed here when beaten; the model values change
					// in GameOver after the server reply.
					if (mMaxNum > mModel.integralMaxCount) SetNowdayRecordLabel(mMaxNum);
                    if (mDoubleHit > mMaxHint)
                    {
                        mMaxHint = mDoubleHit;
						if (mMaxHint > mModel.doubleHitOldCount) SetDoubleHitLabel(mDoubleHit);
                    }
                    SetCombo(true, mDoubleHit);
                    break;
                case OnClick.dead:
                case OnClick.miss:
                    mDoubleHit = 0;
                    ChangeHp();
                    SetCombo(false, 0);
                    break;
            }
            // Spends one spawn that was skipped at the cap, unless a scripted pause or a user
            // pause is active.
            if (mWaitForCount > 0 && !mPause && !mModel.pauseGame)
            {
                WaitForNewPoint();
                mWaitForCount--;
            }

            // A dead result has no hit effect, and the click sound path is formatted with the
            // result name.
            if (type != OnClick.dead)
                PrefectEffectShow(type, data.pos);

            if (playSound)
                Audio.PlaySound(string.Format(mConfig.clickAudioPath, type));
        }
    }

    int GetIntegralCount(OnClick type, SPPointData data)
    {
        switch (type)
        {
            case OnClick.dead:
                return 0;
            case OnClick.perfect:
                // The multiplier is 1 + (streak − 3) × clickCoefficient. With perfectInt 10 and
                // coefficient 0.1, the 5th hit scores 10×1.2 = 12, the 3rd hit 10, and the 1st hit
                // 10×0.8 = 8.
                return Mathf.RoundToInt(data.baseConfig.perfectInt * (1 + (mDoubleHit - 3) * mConfig.clickCoefficient));
            case OnClick.good:
                return Mathf.RoundToInt(data.baseConfig.commonInt * (1 + (mDoubleHit - 3) * mConfig.clickCoefficient));
            case OnClick.miss:
                return 0;
            default:
                return 0;
        }
    }

    public void UpdateRedPoint()
    {
        // The model decides whether the award red point shows.
        var isShow = mModel.CheckAwardRedPoint();
        mRedPoint.SetActive(isShow);
    }

    void TimeTo12Clock()
    {
        // The delay runs to the next midnight by STime plus 2 seconds: at 23:59:30 it is 32 s.
        // After firing, it reschedules itself so the reset repeats every day while the view
        // exists.
        var now = STime.getNowDateTime();
        var temp = now.AddDays(1);
        temp = new System.DateTime(temp.Year, temp.Month, temp.Day);
        var span = temp - now;
        float dis = (float)span.TotalSeconds + 2;
        DelayRun(dis, delegate {
            if (this != null)
            {
                Time12ClockUpdate();
                TimeTo12Clock();
            }
        });
    }

    void Time12ClockUpdate()
    {
        // Abandons any running round, then rebuilds the lobby with the new day's data.
        GamePauseLeaveGame(null);
        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The effect camera and its temporary render texture are released here; the click event
        // subscription is removed last.
        if (mEffect != null)
        {
            Object.Destroy(mEffect);
        }
        if (mRenderTexture != null)
        {
            RenderTexture.ReleaseTemporary(mRenderTexture);
            mRenderTexture = null;
        }
        GlobalEvent.remove(eEventName.StolelPracticeClick, PointMesage);
    }
}
