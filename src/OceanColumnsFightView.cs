/*
 * Runs a timed tap-to-attack boss fight against a tower, keeping the fight state in the shared
 * OceanColumnsModel singleton. Awake binds UI nodes and resets the model. Start wires the buttons
 * and begins loading every configured effect asset; only when the last load completes are the
 * player role and tower spawned and the three-second start countdown armed. After Update finishes
 * that countdown, each tower tap adds energy, picks a normal, kill or super attack by energy level
 * and subtracts its damage, while Update drains energy and runs the fight clock. The fight ends
 * when boss blood reaches zero or time runs out, and GameOver reports the result to the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanColumnsFightView : BaseView
{
    /// <summary>
    /// Starts true so taps and the clocks in Update stay idle until the start countdown reaches
    /// zero.
    /// </summary>
    private bool mIsGameOver = true;
    private int mCacheCount = 0;
    private int mAllCacheCount = 0;
    private float mHurtTime = 0;
    /// <summary>
    /// The large starting value keeps energy from draining before BeginGame sets the real interval.
    /// </summary>
    private float mReduceTime = 10000;
    private float mBeginTime = 3;
    /// <summary>
    /// Zero means the start countdown is not running; BeginGame sets it to 3.
    /// </summary>
    private int mBeginNumLabel = 0;
    /// <summary>
    /// Running total of damage dealt, used as the starting point of each damage popup count-up.
    /// </summary>
    private int mCurHurt = 0;
    /// <summary>
    /// Set while a tower hit effect is on screen, so PlayTowerEffect does not start a second one.
    /// </summary>
    private bool mIsInEffect = false;
    /// <summary>
    /// Stays empty until the first SetTowerIcon call, which is how the first icon load skips the
    /// change effect.
    /// </summary>
    private string mCurTowerIconName = "";
    /// <summary>
    /// Set during the super skill; it blocks taps and freezes the fight clock.
    /// </summary>
    private bool mIsInSuper = false;

    Transform mContent;
    Transform mNormal;
    FUIButton mTowerBtn;
    FUIButton mPauseBtn;

    FUILabel mCountDownLabel;
    FUILabel mCountDown;
    FUILabel mComboLabel;
    FUILabel mCombo;
    FUIProgress mBloodProgress;
    UISprite mBloodSpr;
    FUILabel mBlood;
    FUILabel mBloodCount;
    UISprite mBloodBg;
    FUIProgress mEnergyProgress;
    GameObject mEnergyFullBg;
    FUIButton mEnergyBtn;
    GameObject mEnergyFullEffect;

    FUITexture mTower;

    GameObject mBeginPanel;
    FUITexture mBeginNum;

    GameObject mPausePanel;
    FUIButton mCloseBtn;
    FUIButton mNextBtn;

    GameObject mSuperRoot;
    FUIButton mSkipBtn;
    FUILabel mSuperHurt;


    Transform mRoleRoot;
    Transform mEffectRoot;

    OceanColumnsPlayer mMyRole;
    OceanColumnsPlayer mMySuperEole;
    Transform mEnemy;
    GameObject mEnemyEffct;


    GameObject[] mEffectArr;
    SpriteRenderer mTowerModel;

    GameObject mHurtObj;
    FUILabel mHurtValue;

    GameObject mNoticeEffect;

    Vector3 mEnemyPos;
    OceanColumnsModel mModel;
    /// <summary>
    /// Screen y of the pointer when the energy bar was pressed, compared on release to detect an
    /// upward swipe.
    /// </summary>
    float mLastPressY;
    #region init
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mNormal = mContent.Find("normal");
        mTowerBtn = mContent.Find("tower").GetComponent<FUIButton>();
        mPauseBtn = mNormal.Find("closeBtn").GetComponent<FUIButton>();

        mCountDownLabel = mNormal.Find("left/countDown").GetComponent<FUILabel>();
        mCountDown = mNormal.Find("left/countDown/times").GetComponent<FUILabel>();
        mComboLabel = mNormal.Find("left/combo").GetComponent<FUILabel>();
        mCombo = mNormal.Find("left/combo/times").GetComponent<FUILabel>();
        mBloodProgress = mNormal.Find("top/bloodProgress").GetComponent<FUIProgress>();
        mBloodSpr = mBloodProgress.transform.Find("Foreground").GetComponent<UISprite>();
        mBloodBg = mBloodProgress.transform.Find("bg").GetComponent<UISprite>();

        mBlood = mNormal.Find("top/blood").GetComponent<FUILabel>();
        mBloodCount = mNormal.Find("top/bloodCount").GetComponent<FUILabel>();
        mEnergyProgress = mNormal.Find("EnergyProgress").GetComponent<FUIProgress>();
        mEnergyFullBg = mNormal.Find("EnergyProgress/bgFull").gameObject;
        mEnergyBtn = mNormal.Find("EnergyProgress/bg").GetComponent<FUIButton>();
        mEnergyFullEffect = mNormal.Find("EnergyProgress/effect").gameObject;


        mTower = mContent.Find("tower").GetComponent<FUITexture>();
        mTowerModel = mContent.Find("towerModel").GetComponent<SpriteRenderer>();


        mSuperRoot = mContent.Find("super").gameObject;
        mSkipBtn = mSuperRoot.transform.Find("SkipSuperSkill").GetComponent<FUIButton>();
        mSuperHurt = mSuperRoot.transform.Find("SuperSkillHurt/hurt").GetComponent<FUILabel>();

        mBeginPanel = mNormal.Find("beginPanel").gameObject;
        mBeginNum = mNormal.Find("beginPanel/num").GetComponent<FUITexture>();


        mPausePanel = mNormal.Find("pausePanel").gameObject;
        mCloseBtn = mNormal.Find("pausePanel/closeBtn").GetComponent<FUIButton>();
        mNextBtn = mNormal.Find("pausePanel/nextBtn").GetComponent<FUIButton>();

        mEnemyEffct = mTower.transform.Find("effect").gameObject;

        mHurtObj = mNormal.transform.Find("hurt").gameObject;
        mHurtValue = mNormal.transform.Find("hurt/hurt").GetComponent<FUILabel>();

        mNoticeEffect = mNormal.Find("noticeEffect").gameObject;

        mBeginPanel.SetActive(true);
        // Roles and effects share the battle scene root, so clearing it in OnDestroy removes both.
        mRoleRoot = BattleSceneManager.inst.GetSceneObjectRoot();
        mEffectRoot = mRoleRoot;
        mModel = OceanColumnsModel.inst;
        mModel.InitData();
    }

    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = OnCloseClick;
        mTowerBtn.OnClickCallback = OnTowerClick;
        mEnergyBtn.onPressCallBack = OnEnergyPress;
        mPauseBtn.OnClickCallback = OnPauseClick;
        mNextBtn.OnClickCallback = OnNextClick;
        mSkipBtn.OnClickCallback = OnSkipClick;


        // Labels read model data reset by InitData in Awake; InitCache goes last because its
        // completion starts the fight.
        InitLabel();
        InitAndRefresh();
        InitCache();
    }
    #endregion

    protected override void Update()
    {
        base.Update();
        // The digit is redrawn only when the ceiling of the remaining time changes. Example: with
        // label 3 and time 3, at 2.98 the ceiling is still 3; at 1.99 it is 2, so image 2 loads;
        // at 0 or below the tap hint shows, the fight unlocks, the panel hides and the label value
        // 0 stops this block.
        if (mBeginNumLabel > 0)
        {
            mBeginTime -= Time.deltaTime;
            if (Mathf.CeilToInt(mBeginTime) != mBeginNumLabel)
            {
                mBeginNumLabel = Mathf.CeilToInt(mBeginTime);
                if (mBeginNumLabel > 0)
                    mBeginNum.load("StolePratice/" + mBeginNumLabel);
                if (mBeginNumLabel <= 0)
                {
                    mNoticeEffect.SetActive(true);
                    mIsGameOver = false;
                    mBeginPanel.SetActive(false);
                }
            }
            else
                mBeginNumLabel = Mathf.CeilToInt(mBeginTime);
        }
        if (!mIsGameOver)
        {
            mReduceTime -= Time.deltaTime;
            if (mReduceTime <= 0f)
            {
                // Every timeSpace seconds without a tap, reduceEnergy is drained; taps reset this
                // timer, so energy drains only while idle.
                ReduceEnergy(mModel.OceanCon.reduceEnergy);
                mReduceTime = mModel.OceanCon.timeSpace;
            }
            GameCountDown();
            // Each hit resets mHurtTime, so the damage popup hides one second after the last hit.
            mHurtTime += Time.deltaTime;
            if (mHurtTime >= 1f)
                if (mHurtObj.activeInHierarchy)
                    mHurtObj.SetActive(false);
        }
    }

    #region 刷新界面
    void InitAndRefresh()
    {
        SetBossBlood();
        SetEnergy();
    }

    /// <summary>
    /// Splits boss blood into bossBloodCount equal bars and scans from the top for the bar holding
    /// the current blood. Example: max 1000 gives five bars of 200; with blood 450, i=1 needs over
    /// 800, i=2 over 600, and i=3 over 400 matches, giving blood_3 on blood_4, x3 and fill
    /// (450-400)/200=0.25. For i above 4 the default names stay; at zero blood no bar matches,
    /// leaving x1 and an empty fill.
    /// </summary>
    void SetBossBlood()
    {
        string spriteName = "blood_4";
        string bgName = "blood_2";
        int count = 1;
        float percent = 0f;
        float onceBlood = mModel.MaxBossBlood * 1f / mModel.OceanCon.bossBloodCount;
        for (int i = 1; i <= mModel.OceanCon.bossBloodCount; i++)
        {
            if (mModel.CurBossBlood > (onceBlood * (mModel.OceanCon.bossBloodCount - i)))
            {
                if (i <= 4)
                {
                    spriteName = "blood_" + i;
                    bgName = "blood_" + (i + 1);
                }
                count = mModel.OceanCon.bossBloodCount - i + 1;
                percent = (mModel.CurBossBlood - onceBlood * (mModel.OceanCon.bossBloodCount - i)) / onceBlood;
                break;
            }
        }
        mBloodCount.setText("x" + count.ToString());
        // Sprites are reassigned only when the bar colour actually changes.
        if (!spriteName.Equals(mBloodSpr.spriteName))
        {
            mBloodSpr.spriteName = spriteName;
            mBloodBg.spriteName = bgName;
        }
        mBlood.setText(mModel.CurBossBlood + "/" + mModel.MaxBossBlood);
        mBloodProgress.SetValue(mBloodProgress.MaxValue * percent);

        // The tower icon depends on the same blood value, so it is refreshed together with the
        // bar.
        SetTowerIcon();
    }

    /// <summary>
    /// Fill is CurEnergy divided by MaxEnergy; full energy also turns on the highlight background
    /// and effect.
    /// </summary>
    void SetEnergy()
    {
        float energy = mModel.CurEnergy * 1f / mModel.MaxEnergy;
        if (mModel.CurEnergy >= mModel.MaxEnergy)
        {
            mEnergyFullBg.SetActive(true);
            mEnergyFullEffect.SetActive(true);
        }
        else
        {
            mEnergyFullBg.SetActive(false);
            mEnergyFullEffect.SetActive(false);
        }
        mEnergyProgress.SetValue(energy * mEnergyProgress.MaxValue);
    }


    void InitLabel()
    {
        mCountDownLabel.setText(Lang.get("Ocean_countDown1"));
        mComboLabel.setText(Lang.get("Ocean_comboTimes"));
        mCombo.setText("0");
        mCountDown.setText(Utils.SecondFormat(mModel.CurLeftFightTime, Lang.get("Ocean_countDownTime")));

        mBeginNum.load("StolePratice/3");
    }
    #endregion

    #region 按钮点击事件
    /// <summary>
    /// Exits the battle scene, then dispatches events that reopen the main ocean view and close
    /// this one, sharing one SyncUiEvent whose TryFinish runs after both dispatches.
    /// </summary>
    private void OnCloseClick(GameObject go)
    {
        BattleSceneManager.inst.ClearBattleLogInfo();
        BattleSceneManager.inst.ExitScene(false);
        SyncUiEvent e = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.OceanColumnsViewShow, e);
        GlobalEvent.dispatch(eEventName.OceanColumnsFightViewClose, e);
        e.TryFinish();
    }

    private void OnPauseClick(GameObject go)
    {
        // A zero timeScale makes Time.deltaTime zero, so the countdown, energy drain and fight
        // clock in Update all stop until OnNextClick restores 1.
        Time.timeScale = 0f;
        mPausePanel.SetActive(true);
    }

    private void OnNextClick(GameObject go)
    {
        Time.timeScale = 1f;
        mPausePanel.SetActive(false);
    }

    //跳过大招
    private void OnSkipClick(GameObject go)
    {
        // Removes the super role early and silences its audio; SetRoleShow then performs the same
        // restore as a finished super, including the win check.
        if (mMySuperEole != null)
            GameObject.Destroy(mMySuperEole.gameObject);
        Audio.ClearSound();
        SetRoleShow();
    }

    /// <summary>
    /// Ignored until the start countdown ends, after game over, and during the super skill. Each
    /// tap restarts the energy drain timer.
    /// </summary>
    private void OnTowerClick(GameObject go)
    {
        if (mIsInSuper || mIsGameOver)
            return;
        mModel.ClickTimes++;
        mCombo.setText(mModel.ClickTimes.ToString());
        mReduceTime = mModel.OceanCon.timeSpace;
        ChooseAnimToPlay();
        mNoticeEffect.SetActive(false);
    }

    /// <summary>
    /// Upward swipe on the energy bar: the press stores pointer y, and the release fires the super
    /// only if the pointer rose more than 20 pixels (Unity screen y grows upward) and energy is
    /// full.
    /// </summary>
    private void OnEnergyPress(GameObject go, bool b)
    {
        if (b)
        {
            mLastPressY = Input.mousePosition.y;
        }
        else
        {
            float newY = Input.mousePosition.y;
            if (newY - mLastPressY > 20f)
            {
                if (mModel.CurEnergy >= mModel.MaxEnergy)
                {
                    ChooseAnimToPlay(true);
                }
            }
        }
    }
    #endregion

    #region 缓存资源
    /// <summary>
    /// Type 1 entries load from the model path and type 2 from the effect path, with the entry name
    /// passed as the callback argument. mAllCacheCount counts every entry, so onLoadComplete
    /// finishes only after that many callbacks.
    /// </summary>
    void InitCache()
    {
        Dictionary<string, ConfigData> allEffect = Config.getConfig<OceanColumnsEffectConfig>();
        mAllCacheCount = allEffect.Count;
        foreach (OceanColumnsEffectConfig data in allEffect.Values)
        {
            if (data.type == 1)
                AssetsCachePool.Load(null, Paths.getModelPath(data.path), onLoadComplete, data.name);
            else if (data.type == 2)
                AssetsCachePool.Load(null, Paths.getEffectPath(data.path), onLoadComplete, data.name);
        }
    }

    /// <summary>
    /// On the last load, the scene is built in order: role "1000" at SeiyaInitPos; an empty tower
    /// node 4 units right of InitPos, whose position is saved for restoring after the super; the
    /// tower sprite at a fixed offset under it; the hidden tower effects; then the role walk and
    /// the start countdown.
    /// </summary>
    void onLoadComplete(CacheInfoData cache, object[] args)
    {
        mCacheCount++;
        CacheEffect(cache, args);

        if (mCacheCount == mAllCacheCount)
        {
            mMyRole = InitRole("1000", mRoleRoot, mModel.SeiyaInitPos, Vector3.one);
            mEnemy = InitTower(mRoleRoot, mModel.InitPos + new Vector3(4, 0, 0));
            mEnemyPos = mEnemy.transform.localPosition;
            mModel.EnamyPos = mEnemyPos;
            mTowerModel.gameObject.SetActive(true);
            mTowerModel.transform.parent = mEnemy;
            mTowerModel.transform.localPosition = new Vector3(-0.93f, -0.9f, 0);
            mTowerModel.transform.localScale = new Vector3(1, 1, 1);

            mEffectArr = new GameObject[mModel.OceanCon.TowerEffect.Length];
            for (int i = 0; i < mModel.OceanCon.TowerEffect.Length; i++)
            {
                InitTowerEffect(i, mModel.OceanCon.TowerEffect[i]);
            }
            GlobalEvent.dispatch(eEventName.OceanColumnsRoleOver);
            SeiyaRun();
            BeginGame();
        }
    }

    /// <summary>
    /// Loads asynchronously; the slot stays null until the callback fires, then holds a hidden
    /// object that PlayTowerEffect shows.
    /// </summary>
    void InitTowerEffect(int index, string path)
    {
        Loader.getUIEffect(path, mEnemyEffct.transform, obj =>
        {
            mEffectArr[index] = obj.gameObject;
            mEffectArr[index].SetActive(false);
        });
    }

    /// <summary>
    /// Keys the cached asset by args[0], or by an empty name when no argument is given; the first
    /// asset under a name is kept and later ones are ignored.
    /// </summary>
    void CacheEffect(CacheInfoData cache, object[] args)
    {
        string effectName = "";
        if (args != null && args.Length > 0)
            effectName = (string)args[0];

        if (!mModel.EffectCache.ContainsKey(effectName))
            mModel.EffectCache.Add(effectName, cache.assetsData.DebugObj);
    }
    #endregion

    #region 改动
    /// <summary>
    /// Clones the cached prefab for id and attaches an OceanColumnsPlayer linked back to this view;
    /// returns null when id was never cached, so callers check the result.
    /// </summary>
    OceanColumnsPlayer InitRole(string id, Transform root, Vector3 offset, Vector3 scale)
    {
        if (mModel.EffectCache.ContainsKey(id))
        {
            GameObject player = Instantiate(mModel.EffectCache[id]) as GameObject;
            player.transform.parent = root;
            player.transform.localScale = scale;
            player.transform.localPosition = offset;
            OceanColumnsPlayer playerData = player.AddComponent<OceanColumnsPlayer>();
            playerData.SetData(this);
            return playerData;
        }
        return null;
    }

    /// <summary>
    /// Subtracting a negative y moves the normal role up 10000 units out of sight; SetRoleShow adds
    /// the same vector to bring it back. The tower is shifted by SuperSkillPosOffset for the
    /// animation.
    /// </summary>
    void SuperSkill()
    {
        mIsInSuper = true;
        mMySuperEole = InitRole("1024", mRoleRoot, mModel.InitPos, Vector3.one);
        mMyRole.gameObject.transform.localPosition -= new Vector3(0, -10000, 0);

        mNormal.gameObject.SetActive(false);
        mSuperRoot.SetActive(true);
        mSuperHurt.transform.parent.gameObject.SetActive(false);

        if (mMySuperEole != null)
        {
            mMySuperEole.Play(OceanColumnsPlayer.AnimType.Super, 0f, 0f);

            mEnemy.transform.localPosition = mEnemyPos + mModel.SuperSkillPosOffset;
            // Blood was already lowered by ChooseAnimToPlay. The damage label counts from 0 to
            // hurtArr[2] over one second from hurtBeginTime[2], and the bar refreshes only when
            // the hit ends.
            PlayTowerEffect(mModel.OceanCon.hurtBeginTime[2], mModel.OceanCon.hurtTime[2]);

            DelayRun(mModel.OceanCon.hurtBeginTime[2], new CallBack(() =>
            {
                mSuperHurt.transform.parent.gameObject.SetActive(true);
                if (mSuperHurt.gameObject.activeInHierarchy)
                {
                    mSuperHurt.setText("0");
                    TweenLabelNumber.Begin(mSuperHurt.gameObject, 1, mModel.OceanCon.hurtArr[2]);
                }
            }));

            DelayRun(mModel.OceanCon.hurtBeginTime[2] + mModel.OceanCon.hurtTime[2], new CallBack(() =>
            {
                InitAndRefresh();
            }));
        }
    }

    /// <summary>
    /// Restores the normal fight after the super finishes or is skipped. Energy resets to zero, and
    /// the win check happens here because ChooseAnimToPlay skips it for the super hit. mIsInSuper
    /// is cleared last, so taps stay blocked until everything else is restored.
    /// </summary>
    public void SetRoleShow()
    {
        mIsInEffect = false;
        StopAllCoroutines();
        mReduceTime = mModel.OceanCon.timeSpace;
        mSuperRoot.SetActive(false);
        mSuperHurt.transform.parent.gameObject.SetActive(false);
        mNormal.gameObject.SetActive(true);

        mModel.CurEnergy = 0;
        SetBossBlood();
        SetEnergy();

        mMyRole.gameObject.transform.localPosition += new Vector3(0, -10000, 0);
        mEnemy.transform.localPosition = mEnemyPos;

        if (mMySuperEole != null)
            GameObject.Destroy(mMySuperEole.gameObject);

        if (mModel.CurBossBlood <= 0)
        {
            mIsGameOver = true;
            GameOver(true);
        }
        mIsInSuper = false;
    }

    //会有特殊情况,满了状态下,或者刚刚满的时候升满
    void ChooseAnimToPlay(bool issuper = false)
    {
        // Every attack, including a swipe super, first adds addEnergy capped at
        // OceanCon.maxEnergy, and the tier comes from the new value. Example with addEnergy 10,
        // killEnergy 50, MaxEnergy 100: 35 becomes 45, a normal hit (hurtArr[0]); 45 becomes 55, a
        // kill (hurtArr[1]); 95 becomes 100, a kill unless issuper selects the super (hurtArr[2]).
        mModel.CurEnergy += mModel.OceanCon.addEnergy;
        if (mModel.CurEnergy > mModel.OceanCon.maxEnergy)
            mModel.CurEnergy = mModel.OceanCon.maxEnergy;
        int hurtIndex = 0;

        if (mModel.CurEnergy < mModel.OceanCon.killEnergy)
        {
            mMyRole.Play(OceanColumnsPlayer.AnimType.Normal, 0f, 0f);
            PlayTowerEffect(mModel.OceanCon.hurtBeginTime[0], mModel.OceanCon.hurtTime[0]);
            hurtIndex = 0;
            mModel.NormalAttackClickTimes++;
        }
        else if (mModel.CurEnergy >= mModel.MaxEnergy)
        {
            // At full energy, draining waits maxTimeSpace instead of timeSpace.
            mReduceTime = mModel.OceanCon.maxTimeSpace;
            //释放大招
            if (issuper)
            {
                // The swipe path does not pass through OnTowerClick, so the click total is raised
                // here.
                mModel.ClickTimes++;
                mModel.SuperSkillClickTimes++;
                hurtIndex = 2;
                SuperSkill();
            }
            else
            {
                hurtIndex = 1;
                mMyRole.Play(OceanColumnsPlayer.AnimType.Kill, 0f, 0f);
                PlayTowerEffect(mModel.OceanCon.hurtBeginTime[1], mModel.OceanCon.hurtTime[1]);
                mModel.KillSkillClickTimes += 1;
            }
        }
        else
        {
            mMyRole.Play(OceanColumnsPlayer.AnimType.Kill, 0f, 0f);
            PlayTowerEffect(mModel.OceanCon.hurtBeginTime[1], mModel.OceanCon.hurtTime[1]);
            hurtIndex = 1;
            mModel.KillSkillClickTimes += 1;
        }
        // Blood may go below zero here; it is clamped to zero after the popup is set up.
        mModel.CurBossBlood -= mModel.OceanCon.hurtArr[hurtIndex];

        iTween itween = this.gameObject.GetComponent<iTween>();
        if (itween != null)
            Destroy(itween);

        mHurtObj.SetActive(true);
        // The popup counts from the running total mCurHurt up to the new total, so it shows
        // accumulated damage rather than this hit alone. Any iTween left on this view is destroyed
        // first so two count-ups never overlap. It ignores timeScale, so it also runs while
        // paused.
        iTween.ValueTo(this.gameObject,
         iTween.Hash("from", mCurHurt, "to", mCurHurt + mModel.OceanCon.hurtArr[hurtIndex],
        "time", 0.3f, "easetype", iTween.EaseType.linear, "onupdate", "tweenUpdate", "ignoretimescale", true,
        "onupdateTarget", gameObject));
        // Restarts the one-second timer that hides the popup in Update.
        mHurtTime = 0f;
        mCurHurt += mModel.OceanCon.hurtArr[hurtIndex];

        if (mModel.CurBossBlood < 0)
            mModel.CurBossBlood = 0;
        // For the super hit, the refresh and win check are left to SuperSkill's delayed refresh
        // and to SetRoleShow.
        if (hurtIndex != 2)
            InitAndRefresh();
        if (mModel.CurBossBlood <= 0 && hurtIndex != 2)
        {
            mIsGameOver = true;
            GameOver(true);
        }
    }

    /// <summary>
    /// iTween passes a float, which is truncated toward zero for display.
    /// </summary>
    void tweenUpdate(float f)
    {
        int i = (int)f;
        if (mHurtValue != null && mHurtValue.gameObject.activeInHierarchy)
            mHurtValue.setText(i.ToString());
    }

    /// <summary>
    /// Skipped at zero energy; the result never goes below zero, and the bar is redrawn only when
    /// energy changed.
    /// </summary>
    void ReduceEnergy(int count)
    {
        if (mModel.CurEnergy > 0)
        {
            mModel.CurEnergy -= count;
            if (mModel.CurEnergy < 0)
                mModel.CurEnergy = 0;
            SetEnergy();
        }
    }

    /// <summary>
    /// Frozen during the super, so its animation costs no fight time. CurUseFightTime feeds the
    /// time reported by GameOver; at timeout the clock clamps to zero and the fight ends as a loss.
    /// </summary>
    void GameCountDown()
    {
        if (mIsInSuper)
            return;
        mModel.CurLeftFightTime -= Time.deltaTime;
        mModel.CurUseFightTime += Time.deltaTime;
        if (mModel.CurLeftFightTime <= 0f)
        {
            mModel.CurLeftFightTime = 0f;
            mIsGameOver = true;
            GameOver(false);
        }
        mCountDown.setText(Utils.SecondFormat(mModel.CurLeftFightTime, Lang.get("Ocean_countDownTime")));
    }

    /// <summary>
    /// Picks the highest index whose threshold is at least the blood fraction. Example thresholds
    /// {1, 0.6, 0.3}: fraction 0.5 skips 0.3 and matches 0.6 at index 1, so TowerIconArr[1]
    /// applies. On a change after the first, TowerEffect[1] plays once under the tower and is
    /// destroyed 3 seconds later; with no match nothing changes.
    /// </summary>
    void SetTowerIcon()
    {
        float percent = mModel.CurBossBlood * 1f / mModel.MaxBossBlood;
        for (int i = mModel.OceanCon.towerBloodArr.Length - 1; i >= 0; i--)
        {
            if (percent <= mModel.OceanCon.towerBloodArr[i])
            {
                if (mModel.OceanCon.TowerIconArr[i] != mCurTowerIconName)
                {
                    if (!string.IsNullOrEmpty(mCurTowerIconName) && mCurTowerIconName != mModel.OceanCon.TowerIconArr[i])
                    {
                        Loader.getUIEffect(mModel.OceanCon.TowerEffect[1], mEnemyEffct.transform, obj =>
                        {
                            DelayRun(3f, new CallBack(() =>
                            {
                                if (obj != null && obj.gameObject != null)
                                    GameObject.Destroy(obj.gameObject);
                            }));
                        });
                    }
                    mCurTowerIconName = mModel.OceanCon.TowerIconArr[i];
                    LoadTowerModel(mTowerModel.gameObject, mModel.OceanCon.TowerIconArr[i]);
                }
                return;
            }
        }
    }

    /// <summary>
    /// An empty node anchors the tower; the sprite is parented to it in onLoadComplete.
    /// </summary>
    Transform InitTower(Transform root, Vector3 pos)
    {
        GameObject tower = new GameObject("tower");
        tower.SetActive(true);
        tower.transform.parent = root;
        tower.transform.localPosition = pos;

        return tower.transform;
    }

    /// <summary>
    /// Shows one preloaded effect from the hit start for the hit duration. The index comes from the
    /// same threshold scan as Length - i - 2, floored at zero and clamped. Example with three
    /// thresholds: a match at i=0 gives 1; i=1, i=2 or no match give 0. The flag clears only in the
    /// second delayed callback or in SetRoleShow.
    /// </summary>
    void PlayTowerEffect(float begintime, float endtime)
    {
        if (mIsInEffect)
            return;
        mIsInEffect = true;
        int index = 0;
        float percent = mModel.CurBossBlood * 1f / mModel.MaxBossBlood;
        for (int i = mModel.OceanCon.towerBloodArr.Length - 1; i >= 0; i--)
        {
            if (percent <= mModel.OceanCon.towerBloodArr[i])
            {
                index = mModel.OceanCon.towerBloodArr.Length - i - 2;
                if (index <= 0)
                    index = 0;
                break;
            }
        }
        index = Mathf.Clamp(index, 0, mModel.OceanCon.TowerEffect.Length - 1);
        DelayRun(begintime, new CallBack(() =>
        {
            mEffectArr[index].SetActive(true);
        }));
        DelayRun(begintime + endtime, new CallBack(() =>
        {
            mIsInEffect = false;
            mEffectArr[index].SetActive(false);
        }));
    }

    /// <summary>
    /// 游戏结束,展示UI
    /// </summary>
    void GameOver(bool iswin)
    {
        // The reported time is the used seconds rounded up and clamped to 1..FightTime, so 12.2
        // becomes 13. Wins faster than WarningTime show the warning view under a UI lock and are
        // not reported. Otherwise OnFightOver sends the per-tier click counts and time, and its
        // callback updates local records using the model's IsWin, treating a fastest time of 0 as
        // no record, then opens the over view.
        int realFightTime = Mathf.CeilToInt(mModel.CurUseFightTime);
        realFightTime = Mathf.Clamp(realFightTime, 1, mModel.FightTime);
        Log.l("最终用时", realFightTime);
        if (iswin && realFightTime < mModel.WarningTime)
        {
            Log.l("显示警告");
            BaseView.LockUI(this + " -> GameOver", true, "OceanWarningTipsView", 1f);
            this.GetWidgets<OceanWarningTipsView>("OceanColumnsView/OceanWarningTipsView", null, mContent, false);
        }
        else
        {
            CallBack cb = new CallBack(() =>
            {
                mModel.MyLeftPlayTimes--;
                if (mModel.IsWin && mModel.MyHistoryClickTime < mModel.ClickTimes)
                    mModel.MyHistoryClickTime = mModel.ClickTimes;
                mModel.MyClickTimes += mModel.ClickTimes;
                if (mModel.IsWin)
                    if ((mModel.MyHistoryFatestTime > realFightTime || mModel.MyHistoryFatestTime == 0))
                        mModel.MyHistoryFatestTime = realFightTime;
                OceanColumnsOverView overView = this.GetWidgets<OceanColumnsOverView>(ViewInfo.DicGet("OceanColumnsOverView"), mContent);
                overView.SetData(mModel.IsWin);
            });
            GameNetBase.getNet<OceanColumnsNet>().OnFightOver(mModel.ActivityData.id, mModel.NormalAttackClickTimes, mModel.KillSkillClickTimes, mModel.SuperSkillClickTimes, realFightTime, cb);
        }
    }

    /// <summary>
    /// Setting the label to 3 arms the start countdown in Update; the fight clock is refilled to
    /// FightTime.
    /// </summary>
    void BeginGame()
    {
        mReduceTime = mModel.OceanCon.timeSpace;
        mModel.CurLeftFightTime = mModel.FightTime;
        mBeginNumLabel = 3;
    }

    /// <summary>
    /// Restores timeScale so closing while paused does not leave the game frozen, and empties the
    /// cache so the next fight reloads its assets.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mRoleRoot != null)
            Utils.clearChild(mRoleRoot);
        base.OnDestroy();
        Time.timeScale = 1f;
        mModel.EffectCache.Clear();
    }

    /// <summary>
    /// 走路动画,先跑步后待机
    /// </summary>
    void SeiyaRun()
    {
        // Walks the role from SeiyaInitPos to InitPos in two seconds at a linear pace, then
        // OnSeiyaRunOver switches it to idle. Skipped when role "1000" was not cached.
        if (mMyRole != null)
        {
            mMyRole.mAnim.Play("run");
            iTween.MoveTo(mMyRole.gameObject, iTween.Hash("position", mModel.InitPos, "islocal", true, "time", 2f, "easetype", iTween.EaseType.linear, "f_oncomplete", new CallBack(OnSeiyaRunOver)));
        }
    }

    void OnSeiyaRunOver()
    {
        mMyRole.mAnim.Play("idle");
    }
    #endregion

    #region 塔模型切换
    /// <summary>
    /// Loads the tower texture by name; onLoadTowerComplete swaps the sprite once loading finishes.
    /// </summary>
    void LoadTowerModel(GameObject obj, string name)
    {
        AssetsCachePool.LoadCanUnloadAsset(null, Paths.getTexPath(name), onLoadTowerComplete);
    }

    /// <summary>
    /// null == this is true once the Unity object is destroyed, so a load finishing after the view
    /// closes is dropped. The sprite covers the whole texture with its pivot at the bottom-left
    /// (Vector2.zero).
    /// </summary>
    void onLoadTowerComplete(CacheInfoData cacheInfo, object[] args)
    {
        if (cacheInfo == null || null == this)
            return;
        Texture2D tex2D = (Texture2D)cacheInfo.assetsData.DebugObj;
        mTowerModel.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.zero);
    }
    #endregion
}
