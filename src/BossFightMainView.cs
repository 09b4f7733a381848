/*
 * Shows the seven daily bosses as 3D models placed on a ring of seven stand slots. A dedicated
 * camera renders them into a texture that a UI texture displays, and each boss has a 2D marker
 * that moves with it. Start records each slot's position and scale from the Boss1–Boss7 children,
 * then boss transforms are reassigned to slots so that today's boss takes slot 0. Swipes rotate
 * the ring, while the five o'clock event or a detected day change rotates it to the new boss.
 * Clicking a model opens the info view for today's boss, or a tip for any other boss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFightMainView : BaseView
{
    private FUIButton returnBtn;
    private FUIButton passRewardBtn;
    private UILabel leftFightTimesLabel;
    /// <summary>
    /// Ring offset: each slot i holds the boss whose index is (mStandPosIndex + i) % 7. It is set
    /// to today's id minus one so that today's boss lands in slot 0. Swipes change it without
    /// bounds, so it can become negative.
    /// </summary>
    private int mStandPosIndex = 1;
    /// <summary>
    /// Number of slots and bosses used in all of the ring arithmetic.
    /// </summary>
    private int mStandMaxIndex = 7;
    private Camera roleCamera;
    private Transform rolePosRoot;
    private UITexture roleTex;
    private GameObject mUserTitle;
    private FUIButton mAskBtn;
    private GameObject m_RulesView;
    private FUIButton m_ruleCloseButton;
    private Transform mItemTemp;
    /// <summary>
    /// Slot layout, captured once in Start. Entry i is the initial local position and scale of the
    /// 3D transform BossN, where N = i + 1. mRoleTexList holds the same data for the matching
    /// markers under roleTex.
    /// </summary>
    private List<BossPosData> mStandPosRootList;
    private List<BossPosData> mRoleTexList;
    private int mIndex;
    private int mCurrentBossID;
    private BossTip mBossTip;
    private GameObject mBossTipContent;
    private GameObject m_boss3DView;
    /// <summary>
    /// Set once the model requested for slot 6 has been set up; swipes are ignored until then.
    /// </summary>
    private bool mBossLoadedFlag = false;
    private Vector3 mBossTipPos;
    private BossFightBossInfo mBossFightBossInfo;

    /// <summary>
    /// Open count of the rules panel: it rises when the panel opens and falls when it closes. While
    /// it is nonzero, clicks on the models are ignored.
    /// </summary>
    private int m_copyrightCount = 0;

    protected override void Awake()
    {
        base.Awake();

        returnBtn = Utils.FindObj<FUIButton>(this.transform, "ReturnBtn");
        passRewardBtn = Utils.FindObj<FUIButton>(this.transform, "RewardBtn");
        leftFightTimesLabel = Utils.FindObj<UILabel>(this.transform, "Title/LeftTimes");
        roleTex = Utils.FindObj<UITexture>(this.transform, "RoleTex");
        roleCamera = Utils.FindObj<Camera>(this.transform, "Boss3DView/RoleCamera");
        rolePosRoot = Utils.FindObj<Transform>(this.transform, "Boss3DView/StandPosRoot");
        mUserTitle = this.transform.Find("UserTitle").gameObject;
        mAskBtn = Utils.FindObj<FUIButton>(this.transform, "AskBtn");
        m_RulesView = this.transform.Find("Content/RulesView").gameObject;
        m_RulesView.SetActive(false);
        m_ruleCloseButton = m_RulesView.transform.Find("close").GetComponent<FUIButton>();
        mBossTipContent = this.transform.Find("RoleTex/BossTipContent").gameObject;
        m_boss3DView = this.transform.Find("Boss3DView").gameObject;
        mStandPosRootList = new List<BossPosData>();
        mRoleTexList = new List<BossPosData>();
        // Removed in Dispose. The handler only reacts to swipes on RoleTex.
        GesturesSwipe.onLRSlip += OnFingerSwipe;
        mBossTipPos = new Vector3();

        GameObject userTitle = NGUITools.AddChild(mUserTitle, ViewInfo.TransfDic["UserTitle"].gameObject);
        userTitle.AddComponent<CommonUserTittle>();

        mItemTemp = ViewInfo.TransfDic["Item"];

        // Loading does not count as finished until InitBossFightMainView calls Finish.
        this.SetManuallyFinish();
        var panel = base.gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until Start shows it, which happens after any async loading
        // tracked by AsyncCombiner has completed.
        panel.AlphaVisible = false;
        // Keeps the remaining-times label in step with LeftChallegeTimes, because that property's
        // setter dispatches this event.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.BossFightNumChange, (args) =>
        {
            FreshFightLeftTimes();
        });
    }

    protected override void Start()
    {
        base.Start();

        if (this.AsyncCombiner != null) this.AsyncCombiner.AddCompletionCall(() => { var panel = base.gameObject.GetComponent<UIPanel>(); panel.AlphaVisible = true; });
        else
        {
            var panel = base.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        // Snapshots the designed layout before any transform is moved. Slot i takes the initial
        // position and scale of BossN, so this must run before any reordering.
        for (int i = 1; i <= 7; ++i)
        {
            Transform trStandRootPos = rolePosRoot.Find("Boss" + i);
            BossPosData standPosData = new BossPosData(trStandRootPos.localPosition, trStandRootPos.localScale);
            mStandPosRootList.Add(standPosData);

            Transform trRoleTexPos = roleTex.gameObject.transform.Find("Boss" + i);
            BossPosData roleTexData = new BossPosData(trRoleTexPos.localPosition, trRoleTexPos.localScale);
            mRoleTexList.Add(roleTexData);
        }

        // Today's boss id is 1..7, so the offset is 0..6. For id 3 the offset is 2: Boss3 goes to
        // slot 0, Boss4 to slot 1, and Boss1 to slot 5.
        mCurrentBossID = BossFightModel.inst.GetTodayBossLevelId();
        mStandPosIndex = mCurrentBossID - 1;
        DoShowBossStand();
        // Opening and closing the rules panel adjust the counter, so that OnClickRole ignores
        // clicks while the panel is open.
        mAskBtn.OnClickCallback = (go) =>
        {
            m_RulesView.SetActive(true);
            m_copyrightCount++;
        };
        m_ruleCloseButton.OnClickCallback = (go) =>
        {
        m_RulesView.SetActive(false);
            m_copyrightCount--;
        };
        // The camera draws into a temporary screen-sized texture with an 8-bit depth buffer, shown
        // through roleTex. OnDestroy releases it.
        roleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 8);
        roleCamera.targetTexture.filterMode = FilterMode.Point;
        roleTex.mainTexture = roleCamera.targetTexture;

        // Removed again in OnDestroy.
        GlobalEvent.add(eEventName.TimeToFiveClock, UpdateFiveTime);
    }
    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Returns the temporary texture taken in Start.
        RenderTexture.ReleaseTemporary(roleCamera.targetTexture);
 
        GlobalEvent.remove(eEventName.TimeToFiveClock, UpdateFiveTime);
    }

    public override void HideEffect()
    {
        m_boss3DView.SetActive(false);
    }

    /// <summary>
    /// The ring is snapped to the current offset without tweening when the 3D root is shown again.
    /// </summary>
    public override void ShowEffect()
    {
        m_boss3DView.SetActive(true);
        SortBosses(mStandPosIndex);
    }

    /// <summary>
    /// Checks once a second whether today's boss id has changed; the id rolls over at 05:00. On a
    /// change it tweens the ring to the new boss, refills the remaining challenges to the maximum,
    /// and shows a notice whose confirm button closes any open boss info view.
    /// </summary>
    IEnumerator CountTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (mCurrentBossID != BossFightModel.inst.GetTodayBossLevelId())
            {
                mCurrentBossID = BossFightModel.inst.GetTodayBossLevelId();
                mStandPosIndex = mCurrentBossID - 1;
                SortBosses(mStandPosIndex, true);

                // The setter also dispatches BossFightNumChange, which refreshes the label through
                // the listener added in Awake.
                BossFightModel.inst.LeftChallegeTimes = BossFightModel.inst.GetMaxChallengeTimes();
                if (null != leftFightTimesLabel) FreshFightLeftTimes();

                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    title = Lang.get("BossFightHadRefresh"),
                    btns = Lang.get("sure"),
                    callback = (types, args1) =>
                    {
                        if (mBossFightBossInfo != null)
                        {
                            mBossFightBossInfo.Close();
                        }
                    }
                });
                Debug.Log("id: " + mCurrentBossID + "bossID: " + BossFightModel.inst.GetTodayBossLevelId());
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        // Removes the swipe handler added in Awake.
        GesturesSwipe.onLRSlip -= OnFingerSwipe;
    }
    /// <summary>
    /// 刷新剩余次数
    /// </summary>
    public void FreshFightLeftTimes()
    {
        // The label shows remaining over maximum, for example 2/3.
        leftFightTimesLabel.text = Lang.get("BossFightLeftFightTimes", BossFightModel.inst.LeftChallegeTimes + "/" + BossFightModel.inst.GetMaxChallengeTimes());
    }

    /// <summary>
    /// Wires the buttons, refreshes the label and starts loading the models. If the stored boss id
    /// is nonzero and from an earlier day, it is synced to today and a tip is shown. With
    /// isShowBossInfo the info view opens for the stored id, which stays 0 if none was stored. Ends
    /// with Finish, which matches SetManuallyFinish in Awake.
    /// </summary>
    public void InitBossFightMainView(bool isShowBossInfo=false)
    {
        // Cleared so that swipes stay disabled while the models reload.
        mBossLoadedFlag = false;
        returnBtn.OnClickCallback = (go) =>
        {
            SyncUiEvent callback = new SyncUiEvent();
            CloseAndDispatchFullView(callback);
            callback.TryFinish();
        };
        FreshFightLeftTimes();
        StartCoroutine( LoadBossModel());

        passRewardBtn.OnClickCallback = go =>
        {
            ShowPassAllBossLevelRewardView();
        };

        if (BossFightModel.inst.CurrentBossId != 0 && BossFightModel.inst.CurrentBossId != BossFightModel.inst.GetTodayBossLevelId())
        {
            BossFightModel.inst.CurrentBossId = BossFightModel.inst.GetTodayBossLevelId();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("BossFightHadRefresh"));
        }
        if (isShowBossInfo)
        {
            ShowBossFightInfoView(BossFightModel.inst.CurrentBossId.ToString());
        }
        Finish();
    }

    private void ShowPassAllBossLevelRewardView()
    {
        BossFightPassAllReward passAllreward = GetWidgets<BossFightPassAllReward>(ViewInfo.TransfDic["passAllBoss"], transform, null);
        passAllreward.InitBossFightPassAllLevelRewardView();
    }

    /// <summary>
    /// Snaps every boss transform into its slot for the current offset, without touching models,
    /// markers or tweens. Start calls it once the layout has been captured.
    /// </summary>
    private void DoShowBossStand()
    {
        var bossInfos = Config.getConfig<BossFightConfig>();
        if (bossInfos != null)
        {
            for (int i = 0; i < bossInfos.Count; ++i)
            {
                int index = (mStandPosIndex + i) % mStandMaxIndex;
                Transform tr = rolePosRoot.Find("Boss" + (index + 1));
                if (tr != null)
                {
                    BossPosData bossPos = mStandPosRootList[i];
                    tr.localPosition = bossPos.pos;
                    tr.localScale = bossPos.scale;
                }
            }
        }
    }

    /// <summary>
    /// Places each boss transform and its marker into its slot, then loads the boss model under
    /// that transform. It yields one frame before each boss, so the load requests are spread across
    /// frames. Each load gets {slot i, stand transform, BossFightConfig} as arguments, and the
    /// callback reads them back by position.
    /// </summary>
    IEnumerator LoadBossModel()
    {
        var bossInfos = Config.getConfig<BossFightConfig>();
        if (bossInfos != null)
        {
            for (int i = 0; i < bossInfos.Count; ++i)
            {
                yield return null;
                int index = (mStandPosIndex + i) % mStandMaxIndex;
                Transform tr = rolePosRoot.Find("Boss" + (index + 1));
                Transform trRoleTex = roleTex.gameObject.transform.Find("Boss" + (index + 1));
                if (tr != null)
                {
                    BossPosData bossPos = mStandPosRootList[i];
                    tr.localPosition = bossPos.pos;
                    tr.localScale = bossPos.scale;

                    BossPosData roleTexPos = mRoleTexList[i];
                    trRoleTex.localPosition = roleTexPos.pos;
                    trRoleTex.localScale = roleTexPos.scale;

                    // Config ids are the strings 1..7 matching BossN. A boss without a role config
                    // keeps its slot but gets no model.
                    var bossInfo = Config.get<BossFightConfig>((index + 1).ToString());
                    var roleInfo = Config.get<RoleConfig>(bossInfo.bossId);

                    if (roleInfo == null) continue;
                    ShowRoleEx.CreateBy(roleInfo, tr, (showRole) =>
                        {
                            var bossConfig = (BossFightConfig)showRole.ArgsData[2];
                            var scale = bossConfig.scaleInMain;
                            showRole.LoadedAssets.transform.localScale = new Vector3(scale, scale, scale);
                            // scaleInMain sets a uniform scale, and the three deltaPosInMain
                            // values offset the loaded asset before AddBossHandle finishes the
                            // setup.
                            showRole.LoadedAssets.transform.localPosition += new Vector3(bossConfig.deltaPosInMain[0], bossConfig.deltaPosInMain[1], bossConfig.deltaPosInMain[2]);
                            AddBossHandle(showRole.gameObject, (Transform)showRole.ArgsData[1], bossConfig, (int)showRole.ArgsData[0]);
                        }, new object[] { i, tr, bossInfo }
                    );
                }
            }
            // Set after every load has been requested. A press that counts as a click raycasts
            // into the 3D scene; any other press hides the boss tip.
            roleTex.GetComponent<FUIButton>().onPressCallBack = (Go, isClick)=>{
                if (isClick)  
                    OnClickRole();
                else{
                    mBossTipContent.SetActive(false);
                }
            };
        }
    }

    /// <summary>
    /// Prepares a loaded model: hides its shadow, puts it on the role camera's layer so that camera
    /// renders it, resets its local transform, turns off gravity, and renames it to the boss id
    /// that OnClickRole reads. Bosses other than today's are frozen after 0.05 s, locked, and have
    /// the today marker hidden. Only tomorrow's boss shows the tomorrow tip.
    /// </summary>
    private void AddBossHandle(GameObject obj, Transform tr, BossFightConfig bossInfo, int index)
    {
        // A destroyed Unity object compares equal to null, so a load that finishes after the view
        // is gone does nothing.
        if(null == this)
        {
            return;
        }
        if (obj != null)
        {
            string animatorName = obj.name.Replace("(Clone)", "") + "_idle";

            // The shadow is looked up first as root/shadow and then as root/<model name>_shadow.
            Transform shadow = obj.transform.Find("root/" + "shadow");
            if (shadow != null)
                shadow.gameObject.SetActive(false);
            else
            {
                shadow = obj.transform.Find("root/" + obj.name.Replace("(Clone)", "") + "_shadow");
                if (shadow != null) shadow.gameObject.SetActive(false);
            }
            Utils.setLayer(obj, roleCamera.gameObject.layer);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            if (obj.GetComponent<Rigidbody>() != null)
            {
                obj.GetComponent<Rigidbody>().useGravity = false;
            }

            obj.name = bossInfo.id;

            Transform roleTexTrans = roleTex.transform.Find(tr.name.Trim());
            if (BossFightModel.inst.GetTodayBossLevelId().ToString() != bossInfo.id)
            {
                // After 0.05 s the model's animator, if it has one, is set to speed 0, which
                // freezes the locked boss.
                SetTimeout.add(0.05f, () =>
                {
                    if (obj != null)
                    {
                        Animator animator = obj.GetComponentInChildren<Animator>();

                        if (animator != null)
                        {
                            animator.speed = 0.0f;
                        }
                    }
                }, true, true);
                if (BossFightModel.inst.GetTomorrowBossId().Equals(bossInfo.id))
                {
                    roleTexTrans.Find("tomorrowTip").gameObject.SetActive(true);
                }
                else
                {
                    roleTexTrans.Find("tomorrowTip").gameObject.SetActive(false);
                }
                roleTexTrans.Find("todayBoss").gameObject.SetActive(false);
                tr.Find("lock").gameObject.SetActive(true);
            }
            else
            {
                roleTexTrans.Find("tomorrowTip").gameObject.SetActive(false);
                roleTexTrans.Find("todayBoss").gameObject.SetActive(true);
                tr.Find("lock").gameObject.SetActive(false);

                Log.l("today......" + BossFightModel.inst.GetTodayBossLevelId());
            }
            // Only the model requested for slot 6, the last one in the loop, sets the flag that
            // enables swiping.
            if (index == 6)
            {
                mBossLoadedFlag = true;
            }
        }
    }

    /// <summary>
    /// Reassigns all seven boss transforms and markers to slots for the offset currentNum. It
    /// restarts each idle animation and reapplies the lock and today/tomorrow markers. With flag
    /// false it snaps everything into place; with flag true it tweens everything over 0.8 s.
    /// </summary>
    private void SortBosses(int currentNum, bool flag = false)
    {
        // In C# the % result keeps the sign of the dividend, so it lies in -6..6. Adding 7 to a
        // negative result gives 0..6 for any input. Example: currentNum -9 gives -2, then 5, which
        // puts Boss6 in slot 0.
        mIndex = (currentNum + mStandMaxIndex) % mStandMaxIndex;
        if (mIndex <= 0)
        {
            mIndex = (mIndex + mStandMaxIndex) % mStandMaxIndex;
        }
        for (int i = 0; i < 7; ++i)
        {
            int index = (mIndex + i) % mStandMaxIndex;
            Transform tr = rolePosRoot.Find("Boss" + (index + 1));
            Transform trRoleTex = roleTex.gameObject.transform.Find("Boss" + (index + 1));

            BossPosData bossPos = mStandPosRootList[i];
            BossPosData roleTexPos = mRoleTexList[i];

            // The marker is found again by the stand transform's name, which is the same BossN
            // looked up above.
            Transform roleTexTrans = roleTex.transform.Find(tr.name.Trim());


            BossFightConfig bossInfo = Config.get<BossFightConfig>((index + 1).ToString());
            var roleInfo = Config.get<RoleConfig>(bossInfo.bossId);
            // Each model is replayed from its idle state before its lock status is reapplied,
            // because today's boss may have changed.
            Animator animator = tr.GetComponentInChildren<Animator>();
            if (null != animator)
            {
                animator.Play("idle");
            }
            if (BossFightModel.inst.GetTodayBossLevelId().ToString() != bossInfo.id)
            {
                SetTimeout.add(0.05f, () =>
                {
                    if (tr != null)
                    {
                        Animator anim = tr.GetComponentInChildren<Animator>();

                        if (anim != null)
                        {
                            anim.speed = 0.0f;
                        }
                    }
                }, true, true);

                if (BossFightModel.inst.GetTomorrowBossId().Equals(bossInfo.id))
                {
                    roleTexTrans.Find("tomorrowTip").gameObject.SetActive(true);
                }
                else
                {
                    roleTexTrans.Find("tomorrowTip").gameObject.SetActive(false);
                }
                roleTexTrans.Find("todayBoss").gameObject.SetActive(false);
                tr.Find("lock").gameObject.SetActive(true);
            }
            else
            {

                // Today's boss is unfrozen, and its sprite renderers are reset to white, except
                // one named stand.
                var p = tr.GetComponentInChildren<Animator>();
                if (p != null)
                {
                    p.speed = 1;
                }
                foreach (var spriteRenderer in tr.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (spriteRenderer.name != "stand") spriteRenderer.color = Color.white;
                }

                roleTexTrans.Find("tomorrowTip").gameObject.SetActive(false);
                roleTexTrans.Find("todayBoss").gameObject.SetActive(true);
                tr.Find("lock").gameObject.SetActive(false);
            }

            if (!flag)
            {
                tr.localPosition = bossPos.pos;
                tr.localScale = bossPos.scale;
                trRoleTex.localPosition = roleTexPos.pos;
                trRoleTex.localScale = roleTexPos.scale;
            }
            else
            {
                // The move tween names OnUpdateBossScale as its start callback on this object and
                // passes this table to it. That callback starts the scale and marker tweens, all
                // running for the same 0.8 s.
                Hashtable hash = new Hashtable();
                hash.Add("boss", tr.gameObject);
                hash.Add("scale", bossPos.scale);
                hash.Add("roleTex", trRoleTex.gameObject);
                hash.Add("roleTexData", roleTexPos);

                Hashtable hash2 = new Hashtable();
                hash2.Add("time", 0.8f);
                hash2.Add("position", bossPos.pos);
                hash2.Add("onstart", "OnUpdateBossScale");
                hash2.Add("onstartparams", hash);
                hash2.Add("onstarttarget", this.gameObject);
                hash2["f_oncomplete"] = new CallBack(OnMoveOver);
                iTween.MoveTo(tr.gameObject, hash2);
            }
        }
    }

    private void OnMoveOver()
    {
    }


    /// <summary>
    /// Runs when a boss move tween starts. It tweens the boss to its slot scale, and the marker to
    /// its slot position and scale, over the same 0.8 s.
    /// </summary>
    private void OnUpdateBossScale(Hashtable param)
    {
        GameObject boss = (GameObject)param["boss"];
        Vector3 scale = (Vector3)param["scale"];
        iTween.ScaleTo(boss, scale, 0.8f);

        GameObject roleTex = (GameObject)param["roleTex"];
        BossPosData data = (BossPosData)param["roleTexData"];
        iTween.ScaleTo(roleTex, data.scale, 0.8f);
        iTween.MoveTo(roleTex, data.pos, 0.8f);
    }


    /// <summary>
    /// Raycasts up to 100 units from the role camera through the mouse position. The name of the
    /// hit collider's parent is compared with today's id, so the collider must sit one level under
    /// the model renamed in AddBossHandle. Today's boss opens the info view; any other boss shows a
    /// tip.
    /// </summary>
    private void OnClickRole()
    {
        if (!m_copyrightCount.Equals(0)) return;
        RaycastHit hit;
        Ray ray = roleCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 100f))
        {
            var animatorName = hit.collider.transform.parent.name;
            if (animatorName == BossFightModel.inst.GetTodayBossLevelId().ToString())
            {
                ShowBossFightInfoView(animatorName);
            }
            else
            {
                ShowBossTip(animatorName);
            }
        }
    }

    /// <summary>
    /// The tip widget is created on first use and reused afterwards. It is anchored to the Tip
    /// child of marker BossN for the given id.
    /// </summary>
    private void ShowBossTip(string day)
    {
        mBossTipContent.SetActive(true);
        if (mBossTip == null)
        {
            mBossTip = GetWidgets<BossTip>(ViewInfo.TransfDic["BossTip"], mBossTipContent.transform, null);
        }
        Transform tr = roleTex.gameObject.transform.Find("Boss" + day + "/Tip");
        mBossTip.UpDateData(day, tr.gameObject);
    }

    /// <summary>
    /// Maps boss ids 1..7 to localized text and shows it as a small tip. Any other id leaves the
    /// text null.
    /// </summary>
    private void GetRoleClickTips(string bossIndex)
    {
        string position = null;
        switch (bossIndex)
        {
            case "1":
                position = Lang.get("ScriptLang_180");
                break;
            case "2":
                position = Lang.get("ScriptLang_181");
                break;
            case "3":
                position = Lang.get("ScriptLang_182");
                break;
            case "4":
                position = Lang.get("ScriptLang_183");
                break;
            case "5":
                position = Lang.get("ScriptLang_184");
                break;
            case "6":
                position = Lang.get("ScriptLang_185");
                break;
            case "7":
                position = Lang.get("ScriptLang_186");
                break;
        }
        GlobalEvent.dispatch(eEventName.SmallTipsShow, position, Vector3.zero);
    }

    /// <summary>
    /// A swipe only counts on RoleTex, after loading, and at a velocity of 80 or more. A right
    /// swipe moves the offset back by one and a left swipe moves it forward, with SortBosses
    /// wrapping the value. Example: offset 0 swiped right becomes -1, which sorts as 6 and puts
    /// Boss7 in slot 0.
    /// </summary>
    private void OnFingerSwipe(GameObject target, SlipDirection direction, float velocity)
    {
        if (!target.name.Equals("RoleTex")) return;
        if (!mBossLoadedFlag) return;
        if (direction == SlipDirection.Right && velocity >= 80f)
        {
            mStandPosIndex--;
            SortBosses(mStandPosIndex, true);
        }
        if (direction == SlipDirection.Left && velocity >= 80f)
        {
            mStandPosIndex++;
            SortBosses(mStandPosIndex, true);
        }
    }

    /// <summary>
    /// The info view is created once and reused; each call re-initializes it for the given boss id.
    /// </summary>
    public void ShowBossFightInfoView(string bossIndex)
    {
        if (mBossFightBossInfo == null)
        {
            mBossFightBossInfo = GetWidgets<BossFightBossInfo>(ViewInfo.TransfDic["BossInfo"], transform, null);
        }
        mBossFightBossInfo.InitBossFightInfoView(bossIndex);
    }

    /// <summary>
    /// On the five o'clock event, requests the challenge count through UserInfoNet. In its callback
    /// it closes open info and role choice widgets, tweens the ring to the new boss, refreshes the
    /// label and shows the refresh notice.
    /// </summary>
    private void UpdateFiveTime(params object[] msg)
    {
        GameNetBase.getNet<UserInfoNet>().GetFunChallengeCount(() =>
        {
            CloseWidegts();
            mCurrentBossID = BossFightModel.inst.GetTodayBossLevelId();
            mStandPosIndex = mCurrentBossID - 1;
            SortBosses(mStandPosIndex, true);
            if (null != leftFightTimesLabel) FreshFightLeftTimes();

            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                title = Lang.get("BossFightHadRefresh"),
                btns = Lang.get("sure"),
                callback = (types, args1) =>
                {
                    if (mBossFightBossInfo != null)
                    {
                        mBossFightBossInfo.Close();
                    }
                }
            });
            Debug.Log("id: " + mCurrentBossID + "bossID: " + BossFightModel.inst.GetTodayBossLevelId());
        });
    }

    /// <summary>
    /// Finds widget instances by their clone names and closes those that are present.
    /// </summary>
    void CloseWidegts()
    {
        Transform tr = transform.Find("BossFightBossInfo(Clone)");
        if (tr != null) tr.GetComponent<BossFightBossInfo>().Close();

        tr = transform.Find("ChooseRoleWigets(Clone)");
        if (tr != null) tr.GetComponent<ChooseRoleWigets>().Close();
    }
}
