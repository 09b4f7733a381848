/*
 * Runs the army boss screen. It compares this army's damage with a rival army's, shows a 3D map
 * with one boss anchor per level, and lets the player step between levels with the arrow buttons
 * or a swipe while a camera rig moves along a path. Awake caches widgets, Start wires the buttons,
 * and OnShow starts the asynchronous map load and the end-time ticker. Once the map arrives,
 * recordChaper holds the level transforms and the current level index. LoadRoleList fills
 * showBossIndex and bossLoadQueue, which LoadRoleHandel and then LoadLevelInfo drain, so the two
 * must be called in that order. CanChoose blocks further navigation while a camera tween runs, and
 * OnMoveOver clears it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmyBossView : BaseView
{
   
	/// <summary>
	/// Parent under which LoadMap adds the instantiated map prefab.
	/// </summary>
	private Transform mMapRoot;

	private Transform mContent;


    private CommonUserTittle userTitle;
    private FUIButton mQuitBtn;
    private FUIButton mHelpBtn;
    private FUIButton mRankBtn;
    private FUIButton mExplainBtn;

    private FUILabel mRemainCount;


    private Transform myInfo;

    private Transform rivalInfo;

    private FUIProgress myProg;
    private FUIProgress rivalProg;

    //自己的积分排名
    private FUILabel mPeriodDamage;

    private FUILabel mPeriodRank;

    /// <summary>
    /// Template that LoadLevelInfo clones when roleUIRoot has fewer children than there are bosses
    /// to label.
    /// </summary>
    private Transform roleInfoPre;
    /// <summary>
    /// Holds the per-boss UI panels. Children are reused by position and renamed to the 1-based
    /// boss key, which GetAwardCallBack and OnRoleClick read back.
    /// </summary>
    private Transform roleUIRoot;

    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;
    private FUIButton matchBoxBtn;

    private FUILabel mDownTimeLab;

    /// <summary>
    /// Shown or hidden through its alpha rather than its active state.
    /// </summary>
    private UISprite hurtAwardRedPoint;

    private Transform levelsGo;

    /// <summary>
    /// Created only when the map loads, so it is null before that and stays null if the load fails.
    /// ResetArrowsBtn and OnFingerSwipe test it before use.
    /// </summary>
    private RecordChaperData recordChaper;
    private ArmyBossMessages armyBossMessages;

    //摄像机相关
    private Camera chapterCamera;
    private Camera renCamera;
    /// <summary>
    /// Camera rig inside the map. CameraMove tweens it along a path, and MoveTo places it directly.
    /// </summary>
    private Transform move;
    private Transform mapBg;
    /// <summary>
    /// One anchor per boss, using the same 0-based index as levelTrans. Anchors are reused
    /// cyclically when the map has fewer role children than there are bosses.
    /// </summary>
    private Transform[] roleArray;

    /// <summary>
    /// Rebuilt on every LoadRoleList call and drained straight away by LoadRoleHandel.
    /// </summary>
    private Queue<int> bossLoadQueue;

	/// <summary>
	/// End of the current period. RefreshUI treats a later value from the model as a new period and
	/// reloads the roles.
	/// </summary>
	private DateTime endTime;
    /// <summary>
    /// Child count under the map's "levels" node. Integer division by it tells when navigation
    /// crosses from one cycle of reused level transforms into the next.
    /// </summary>
    private int mapLevelCount;
    protected override void Awake()
	{
		base.Awake();

        // Every widget is found by a path under Content, so these paths must match the prefab
        // hierarchy.
        mContent = Utils.FindObj<Transform>(transform, "Content");

        mPeriodDamage = Utils.FindObj<FUILabel>(mContent, "style/damage");
        mPeriodRank = Utils.FindObj<FUILabel>(mContent, "style/rank");

        mMapRoot = Utils.FindObj<Transform>(transform, "MapRoot");

        mQuitBtn = Utils.FindObj<FUIButton>(mContent, "btns/quit");
        mHelpBtn = Utils.FindObj<FUIButton>(mContent, "btns/help");
        mRankBtn = Utils.FindObj<FUIButton>(mContent, "btns/rank");

        mLeftBtn = Utils.FindObj<FUIButton>(mContent, "btns/L");
        mRightBtn = Utils.FindObj<FUIButton>(mContent, "btns/R");

        mRemainCount = Utils.FindObj<FUILabel>(mContent, "remainCount");
        mExplainBtn = Utils.FindObj<FUIButton>(mContent, "btns/awardExplain");
        hurtAwardRedPoint = mExplainBtn.transform.Find("redPoint").GetComponent<UISprite>();

        myInfo = Utils.FindObj<Transform>(mContent, "ContrastInfo/left");
        rivalInfo = Utils.FindObj<Transform>(mContent, "ContrastInfo/right");
        myProg = Utils.FindObj<FUIProgress>(mContent, "ContrastInfo/ratio/me");
        rivalProg = Utils.FindObj<FUIProgress>(mContent, "ContrastInfo/ratio/rival");
        mDownTimeLab = Utils.FindObj<FUILabel>(mContent, "ContrastInfo/time");

        roleInfoPre = Utils.FindObj<Transform>(mContent, "RoleInfoPre");
        roleUIRoot = Utils.FindObj<Transform>(mContent, "RoleUI");

        matchBoxBtn = Utils.FindObj<FUIButton>(mContent, "ContrastInfo/box");

        //结算信息
        armyBossMessages = Utils.FindObj<Transform>(mContent, "messages").gameObject.AddComponent<ArmyBossMessages>();

        userTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mContent.Find("res"));
        userTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);
        // Positions of the three resource slots, in the same order as the types set on the line
        // above.
        userTitle.OnSetItemPosition(new Vector3(-309.6f, 0, 0), new Vector3(-35.2f, 0, 0), new Vector3(240, 0, 0));

        // Both army panels load the same flame effect. SetArmyInfo later shows it only for the
        // side holding more than half of the total damage.
        Loader.getUIEffect("juntuanlinxian_huoyan/juntuanlinxian_huoyan", myInfo.Find("effect"), (obj) => {
            var cpnt = obj.gameObject.AddComponent<ShaderQueue>();
            cpnt.IsAll = true;
            cpnt.Target = myInfo.Find("Icon").GetComponent<UIWidget>();
        });

        Loader.getUIEffect("juntuanlinxian_huoyan/juntuanlinxian_huoyan", rivalInfo.Find("effect"), (obj) => {
            var cpnt = obj.gameObject.AddComponent<ShaderQueue>();
            cpnt.IsAll = true;
            cpnt.Target = rivalInfo.Find("Icon").GetComponent<UIWidget>();
        });

        // Opening is finished by hand: LoadMap's callback calls Finish once the map is handled,
        // whether or not it loaded.
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // A near-zero alpha keeps the panel present but invisible until Start raises it to 1.
        panel.alpha = 0.00001f;

        TreasureBoxs = Utils.FindObj<FUIButton>(mContent, "TreasureBox");
        redPoint = TreasureBoxs.transform.Find("ReadPoint").gameObject;

        // Closing the view goes through the same path as the quit button.
        CloseCallBack = Quit;
	}

    FUIButton TreasureBoxs;
    GameObject redPoint;

	protected override void Start()
    {
		base.Start();

        mQuitBtn.OnClickCallback = Quit;

        mLeftBtn.OnClickCallback = OnClickLeft;
        mRightBtn.OnClickCallback = OnClickRight;
        matchBoxBtn.OnClickCallback = OnClickMatchBoxBtn;
        mHelpBtn.OnClickCallback = OnClickHelpBtn;
        mRankBtn.OnClickCallback = OnClickRankBtn;
        mExplainBtn.OnClickCallback = OnClickHurtAward;
        TreasureBoxs.OnClickCallback = OnClickTreasureBoxAward;

        CheckHurtAwardRedPoint();

        // With an AsyncCombiner, the panel becomes visible only after its combined loads complete;
        // without one, it becomes visible at once.
        if (AsyncCombiner != null)
            AsyncCombiner.AddCompletionCall(() => { UIPanel panel = gameObject.GetComponent<UIPanel>(); ; panel.alpha = 1; });
        else { UIPanel panel = gameObject.GetComponent<UIPanel>(); ; panel.alpha = 1; }

        // A period refresh during viewing shows a message box that quits the view (see
        // OnTimeToFiveRefresh).
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToArmyBossRefresh, OnTimeToFiveRefresh, false);

        ShowRedPoint();

        // Loads the config ahead of use; the returned object is not kept.
        Config.getConfig<ArmyBossInfoConfig>(); //加载配置

    }

    private void CheckHurtAwardRedPoint()
    {
        hurtAwardRedPoint.alpha = ArmyBossModel.inst.CheckHurtAward() ? 1 : 0;
    }

	protected override void OnShow()
	{
		base.OnShow();
        // endTime is set before RefreshUI runs, so RefreshUI's "newer end time" branch is not
        // taken on show. That branch needs recordChaper, which only exists after LoadMap's
        // callback.
        endTime = STime.ConvertLongDateTime(ArmyBossModel.inst.endTime);
		LoadMap(null);
        RefreshUI();
		SetTime();
		// SetTime is scheduled on a one-second interval after the immediate call above.
		SetTimeout.add(1f, SetTime, false, true);
		// The swipe handler is removed again in OnClose.
		GesturesSwipe.onLRSlip += OnFingerSwipe;
	}

	private void SetTime()
	{
		// Unity's overloaded comparison makes this true once the component is destroyed, so the
		// timer unregisters itself instead of touching dead widgets.
		if(this == null)
		{
			SetTimeout.remove(SetTime);
			return;
		}

		var now = STime.getNowDateTime();
		if(endTime > now)
		{
			var it = endTime - now;
            // The label shows the end time as formatted by STime, not the remaining span.
            mDownTimeLab.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(endTime, null));
		}
		else
		{
            mDownTimeLab.setText(Lang.get("actEnd"));
		}
	}

    private void RefreshUI()
    {
        mRemainCount.setText(Lang.get("ArmyBoss_ChallengeCountText", ArmyBossModel.inst.remainCount.ToString()));

        // Both progress bars share the combined damage as their maximum. For example, 300 and 100
        // give a maximum of 400.
        long sumDamage = ArmyBossModel.inst.meArmy.damage + ArmyBossModel.inst.rivalArmy.damage;

        rivalProg.SetMaxValue(sumDamage);
        SetArmyInfo(ArmyBossModel.inst.meArmy, myInfo, myProg, sumDamage);
        SetArmyInfo(ArmyBossModel.inst.rivalArmy, rivalInfo, rivalProg, sumDamage);

        mPeriodDamage.setText(Lang.get("ArmyBoss_PeriodDamage", ArmyBossModel.inst.localSumDamage.ToString()));
        mPeriodRank.setText(Lang.get("ArmyBoss_PeriodRank", ArmyBossModel.inst.rank.ToString()));

        // A later end time from the model means a new period has begun, so the current level's
        // roles and labels are rebuilt.
        var newendTime = STime.ConvertLongDateTime(ArmyBossModel.inst.endTime);
        if (newendTime > endTime)
        {
            endTime = newendTime;
            LoadRoleList(recordChaper.currentLevelIndex);
            LoadLevelInfo();
        }
    }

    private void SetArmyInfo(ArmyBossArmyInfo info, Transform tran, FUIProgress _prog, long sumDamage)
    {
        // A head value of "0" means there is no badge, so the icon texture is left untouched.
        if (info.head != "0")
            Utils.FindObj<FUITexture>(tran, "Icon").load("SociatySystem/BadgeIcon/" + info.head, null, true);

        // The press-to-show-info handler is attached only when the army has a name; an unnamed
        // army shows the "not matched" text instead.
        if (!info.name.IsNullOrEmpty())
        {
            UIEventListener.Get(Utils.FindObj<FUITexture>(tran, "Icon").gameObject).onPress = OnArmyIconPress;
            Utils.FindObj<FUILabel>(tran, "name").setText(info.name);
        }
        else
        {
            Utils.FindObj<FUILabel>(tran, "name").setText(Lang.get("Army_boss_notMatch"));
        }

        if (sumDamage > 0)
        {
            // Example: 300 against a sum of 400 gives 0.75, shown as "75%" with the flame on; the
            // rival shows "25%" with the flame off. At exactly 50% neither flame shows, because
            // the test is strictly greater.
            double f = info.damage * 1d / sumDamage;
            Utils.FindObj<FUILabel>(tran, "progress").setText(f.ToString("0%"));
            tran.Find("effect").gameObject.SetActive(f > 0.5);
        }
        else tran.Find("effect").gameObject.SetActive(false);

        _prog.SetMaxValue(sumDamage);
        _prog.SetValue(info.damage);

        //infopanel use
        find<FUILabel>(tran, "Info/name").setText(info.name.IsNullOrEmpty() ? Lang.get("Army_boss_notMatch") : info.name);
        find<FUILabel>(tran, "Info/lv").setText("Lv：" + info.Lv);
        find<FUILabel>(tran, "Info/count").setText(Lang.get("Army_boss_tips4") + info.killCount);
        find<FUILabel>(tran, "Info/hurt").setText(Lang.get("Army_boss_tips5") + info.damage);
    }



    void Quit(GameObject o)
    {
        // The SyncUiEvent is passed to the close-and-dispatch call and then asked to finish.
        var b = new SyncUiEvent();
        CloseAndDispatchFullView(b);
        b.TryFinish();
    }

    private void LoadMap(CallBack call)
    {
        // The map loads asynchronously. Everything below runs in its callback, and the optional
        // call runs before Finish.
        Loader.getOtherRes("ArmyBoss/map", (GameObject g, CacheInfoData cacheInfo) =>
        {
            // When the map fails to load, the view still finishes opening, but recordChaper stays
            // null. ResetArrowsBtn then disables both arrows.
            if (!g) 
            {
                Finish();
                ResetArrowsBtn();
                return; 
            }

            // Registers this view's GameObject in the cached asset's reference list, tying the
            // cached map to this view.
            cacheInfo.GameObjRefList.Add(this.gameObject);
            GameObject obj = NGUITools.AddChild(mMapRoot.gameObject, g);
            recordChaper = obj.AddComponent<RecordChaperData>();
            mapBg = obj.transform.Find("back");
            move = obj.transform.Find("move");

            // bossIdDic is read with 1-based keys elsewhere (index + 1), so its count is the
            // number of bosses and levels.
            int bossCount = ArmyBossModel.inst.bossIdDic.Count;
            Transform roleListTran = obj.transform.Find("roles");
            roleArray = new Transform[bossCount];
            for (int i = 0; i < bossCount; i++)
            {
                // Anchors repeat cyclically. For example, 5 bosses on 3 role children map to
                // children 0, 1, 2, 0, 1.
                roleArray[i] = roleListTran.GetChild(i % roleListTran.childCount);
            }

            chapterCamera = move.Find("Main Camera").GetComponent<Camera>();
            renCamera = move.Find("role").GetComponent<Camera>();

            // The map is parked at a far offset and is seen through its own cameras under "move".
            obj.transform.localPosition = new Vector3(100000f, 1000f, 0);

            levelsGo = obj.transform.Find("levels");
            bool isFind = false;
            mapLevelCount = levelsGo.childCount;
            recordChaper.levelTrans = new Transform[bossCount];
            for (int i = 0; i < bossCount; i++)
            {
                // Level transforms cycle the same way as role anchors, so several boss indices can
                // share one level child.
                recordChaper.levelTrans[i] = levelsGo.GetChild(i % mapLevelCount);
            }

            //记录到击杀点信息
            InspectorDictionaryEx killInspector = null;
            int index = 0;
            // Picks the first level at or after KillCount that carries an InspectorDictionaryEx as
            // the starting level. For example, with KillCount 2, indices 0 and 1 are skipped, and
            // index 2 is chosen if it has one.
            for (int i = 0; i < bossCount; i++)
            {
                Transform t = recordChaper.levelTrans[i];
                if (!isFind && i >= ArmyBossModel.inst.KillCount)
                {
                    killInspector = t.GetComponent<InspectorDictionaryEx>();
                    if (killInspector != null)
                    {
                        isFind = true;

                        recordChaper.currentLevelIndex =i;

                        StartCoroutine(loadInitInfo(i , t.position, killInspector));
                    }
                }
                index++;
            }
            //循环结束
            if (index == recordChaper.levelTrans.Length && killInspector == null)
            {
                index--;
                int ss = recordChaper.levelTrans[index].transform.GetSiblingIndex();
                int count = levelsGo.childCount;
                for (int i = ss; i < count; i++)
                {
                    killInspector = levelsGo.GetChild(i).GetComponent<InspectorDictionaryEx>();
                    if (killInspector != null)
                    {
                        isFind = true;
                        recordChaper.currentLevelIndex = i - ss + index;

                        StartCoroutine( loadInitInfo(recordChaper.currentLevelIndex, killInspector.transform.position, killInspector));
                        break;
                    }
                }
            }


            // An optional "scale" entry on the map root sets a uniform scale, parsed as an
            // integer.
            InspectorDictionaryEx mapInspector = obj.GetComponent(typeof(InspectorDictionaryEx)) as InspectorDictionaryEx;
            if (mapInspector && mapInspector.DicGet("scale") != null)
            {
                var scaleValue = int.Parse(mapInspector.DicGet("scale").Str);
                obj.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
            }
            if (call != null) call();
            Finish();

            // Runs after currentLevelIndex has been chosen, so the arrows reflect the starting
            // level.
            ResetArrowsBtn();
        });
    }

    /// <summary>
    /// Places the camera instantly, then waits one frame before loading the roles and their UI
    /// labels.
    /// </summary>
    IEnumerator loadInitInfo(int i, Vector3 pos, InspectorDictionaryEx temp)
    {
        MoveTo(pos, temp);

        yield return 0; 
        
        LoadRoleList(i);
        LoadLevelInfo();
        
    }

    /// <summary>
    /// Destroys the ShowRoleEx model under each anchor and deactivates, but keeps, the UI panels so
    /// that LoadLevelInfo can reuse them.
    /// </summary>
    private void clearLoadedRole()
    {
        for (int i = 0; i < roleArray.Length; i++)
        {
            if (roleArray[i] != null)
            {
                ShowRoleEx oldrole = roleArray[i].GetComponentInChildren<ShowRoleEx>();
                if (oldrole != null)
                {
                    UnityEngine.Object.Destroy(oldrole.gameObject);
                }
            }
        }

        for (int i = 0; i < roleUIRoot.childCount; i++)
        {
            roleUIRoot.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Queues the current boss, the previous one, and the one before that. The third is queued only
    /// if its level has no InspectorDictionaryEx. For example, index 3 queues 3 and 2, and also 1
    /// when levelTrans[1] has no inspector.
    /// </summary>
    private void LoadRoleList(int index)
    {
        clearLoadedRole();
        bossLoadQueue = new Queue<int>();

        // Guards against an index beyond the boss count, which the extended sibling search can
        // produce.
        if (index < ArmyBossModel.inst.bossIdDic.Count)
        {
            // showBossIndex is appended to, not reset, and is emptied only by LoadLevelInfo.
            showBossIndex.Enqueue(index);
            bossLoadQueue.Enqueue(index);
        }
        if (index > 0 && index - 1 < ArmyBossModel.inst.bossIdDic.Count)
        {
            int t = index - 1;
            showBossIndex.Enqueue(t);
            bossLoadQueue.Enqueue(t);
        }
        if (index > 1 && index - 2 < ArmyBossModel.inst.bossIdDic.Count && recordChaper.levelTrans[index - 2].GetComponent<InspectorDictionaryEx>() == null)
        {
            int t = index - 2;
            showBossIndex.Enqueue(t);
            bossLoadQueue.Enqueue(t);
        }

        LoadRoleHandel();
    }


    private void OnClickMatchBoxBtn(GameObject obj)
    {
        ArmyBossAwardInfo boss = GetWidgets<ArmyBossAwardInfo>(ViewInfo.TransfDic["ArmyBossAwardInfo"], transform);
        boss.InitWidgets(ArmyBossAwardInfo.Type.compare, ViewInfo.TransfDic["GetAward"]);
    }

    private void ShowRedPoint()
    {
        redPoint.SetActive(ArmyBossModel.inst.HaveNewAward());
    }

    private void OnClickKillBoxBtn(GameObject obj)
    {
        // The kill box's parent panel is named with the 1-based boss key by LoadLevelInfo.
        int key = Utils.StrToInt(obj.transform.parent.name);
        ArmyBossAwardInfo boss = GetWidgets<ArmyBossAwardInfo>(ViewInfo.TransfDic["ArmyBossAwardInfo"], transform);
        boss.InitWidgets(ArmyBossAwardInfo.Type.kill, ViewInfo.TransfDic["GetAward"],key);
        boss.getCallback =GetAwardCallBack;
    }

    public void GetAwardCallBack(bool b)
    {
        // Opens the box and hides the red dot on every panel whose key is now in
        // alreadyGetKillAwardDic, then refreshes the treasure box dot.
        for (int i = roleUIRoot.childCount, j = 0; j < i; j++)
        {
            var child = roleUIRoot.GetChild(j);
            var box = child.Find("bx");
            int key = Utils.StrToInt(child.name);
            if (ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(key))
            {
                box.Find("red").gameObject.SetActive(false);
                SetKillBoxState(box, true);
            }
        }
        ShowRedPoint();
    }

    private void LoadRoleHandel()
    {
        while (bossLoadQueue.Count > 0)
        {
            int index = bossLoadQueue.Dequeue();
            // bossIdDic is keyed 1-based, so the 0-based index is shifted by one.
            LoadRole(index, GameConfig.get<RoleConfig>(ArmyBossModel.inst.bossIdDic[index+1]));
        }
    }

    private void LoadRole(int index, RoleConfig cfg)
    {
        // The model is created under the boss's anchor, and the callback runs once it is ready.
        var ShowRole = ShowRoleEx.Create(cfg, roleArray[index], (showRole) =>
        {

            showRole.transform.localEulerAngles = new Vector3(-4f, 0f, 0f);
            showRole.transform.localPosition = Vector3.zero;
            showRole.transform.localScale = Vector3.one;

            // Compares the 0-based index with KillCount. For example, with KillCount 2, bosses 0
            // and 1 stand still, boss 2 animates, and bosses 3 and up are grayed and still.
            if (index > ArmyBossModel.inst.KillCount)
            {
                showRole.Gray = true;
                showRole.Anim.enabled = false;
            }
            else if (index < ArmyBossModel.inst.KillCount)
            {
                showRole.Anim.enabled = false;
            }

        });
    }

    private void OnFingerSwipe(GameObject target, SlipDirection direction, float velocity)
    {
        // Swipes count only once the map is loaded, only when they start on an object tagged
        // "UIMask", and only at a velocity of 41 or more.
        if (recordChaper && target.tag.Equals("UIMask"))
        {
            if (direction == SlipDirection.Left && velocity >= 41f)
            {
                OnClickLeft(null);
            }
            if (direction == SlipDirection.Right && velocity >= 41f)
            {
                OnClickRight(null);
            }
        }
    }

    /// <summary>
    /// Cleared by CameraMove and set again in OnMoveOver, so arrow and swipe input is ignored
    /// mid-tween.
    /// </summary>
    private bool CanChoose = true;
    /// <summary>
    /// Filled by LoadRoleList and drained by LoadLevelInfo, which labels each queued boss.
    /// </summary>
    private Queue<int> showBossIndex = new Queue<int>();
    private void OnClickLeft(GameObject o)
    {
        if (!CanChoose)
            return;
        bool jumpMapCaptrue = false;
        List<Vector3> temp = new List<Vector3>();
        InspectorDictionaryEx killInspector = null;
        // Scans downward for the nearest lower level with an inspector. For example, from index 4,
        // where level 3 has none and level 2 has one, the path is the current rig position
        // followed by level 2, and the index becomes 2.
        if (recordChaper.currentLevelIndex > 1)
        {
            temp.Add(move.localPosition);
            for (int i = recordChaper.levelTrans.Length - 1; i >= 0; i--)
            {
                var insDic = recordChaper.levelTrans[i].GetComponent(typeof(InspectorDictionaryEx)) as InspectorDictionaryEx;
                if (i < recordChaper.currentLevelIndex && insDic != null)
                {
                    // Crossing into another cycle of levels triggers the cloud effect. For
                    // example, with mapLevelCount 3, moving from 4 (cycle 1) to 2 (cycle 0)
                    // dispatches it.
                    if (recordChaper.currentLevelIndex / mapLevelCount != i / mapLevelCount)
                    {
                        jumpMapCaptrue = true;
                    }
                    temp.Add(recordChaper.levelTrans[i].localPosition);
                    recordChaper.currentLevelIndex = i;
                    killInspector = insDic;
                    break;
                }
            }
            // temp always starts with the rig's current position, so more than one point means a
            // target was found.
            if (temp.Count > 1)
            {
                clearLoadedRole();
                CameraMove(temp.ToArray(), killInspector, false);
                if (jumpMapCaptrue)
                    GlobalEvent.dispatch(eEventName.CloudViewShow, CloudFunType.Other);
            }
        }

        ResetArrowsBtn();
    }

    private void OnClickRight(GameObject o)
    {
        if (!CanChoose)
            return;
        bool jumpMapCaptrue = false;
        List<Vector3> temp = new List<Vector3>();
        InspectorDictionaryEx killInspector = null;
        // Scans upward for the nearest higher level with an inspector, following the same pattern
        // as OnClickLeft.
        if (recordChaper.currentLevelIndex < recordChaper.levelTrans.Length - 1)
        {
            temp.Add(move.localPosition);
            int i = 0;
            for (i = 0; i < recordChaper.levelTrans.Length; i++)
            {
                var insDic = recordChaper.levelTrans[i].GetComponent(typeof(InspectorDictionaryEx)) as InspectorDictionaryEx;
                if (i > recordChaper.currentLevelIndex && insDic != null)
                {
                    if (recordChaper.currentLevelIndex / mapLevelCount != i / mapLevelCount)
                    {
                        jumpMapCaptrue = true;
                    }
                    temp.Add(recordChaper.levelTrans[i].localPosition);
                    recordChaper.currentLevelIndex = i;
                    killInspector = insDic;
                    break;
                }
            }

            // If nothing is found inside levelTrans, the search continues over the later siblings
            // under "levels", using the same index mapping as LoadMap.
            if (i == recordChaper.levelTrans.Length && temp.Count == 1)
            {
                i--;
                int ss = recordChaper.levelTrans[i].transform.GetSiblingIndex();
                int count = levelsGo.childCount;
                for (int j = ss; j < count; j++)
                {
                    var insDic = levelsGo.GetChild(j).GetComponent(typeof(InspectorDictionaryEx)) as InspectorDictionaryEx;
                    if (insDic != null)
                    {
                        recordChaper.currentLevelIndex = j - ss + i;
                        temp.Add(insDic.transform.localPosition);
                        killInspector = insDic;
                        break;
                    }
                }
            }
            if (temp.Count > 1)
            {
                clearLoadedRole();
                CameraMove(temp.ToArray(), killInspector, true);
                if (jumpMapCaptrue)
                    GlobalEvent.dispatch(eEventName.CloudViewShow, CloudFunType.Other);
            }
        }

        ResetArrowsBtn();
    }

    private void ResetArrowsBtn()
    {
        // Without a loaded map, both arrows stay disabled.
        if (!recordChaper)
        {
            mLeftBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            mRightBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            return;
        }
        // The left limit of 1 matches OnClickLeft's guard, so the arrow is disabled exactly when a
        // left move cannot start.
        if (recordChaper.currentLevelIndex <= 1)
            mLeftBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        else
            mLeftBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);

        if (recordChaper.currentLevelIndex >= recordChaper.levelTrans.Length - 1)
            mRightBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        else
            mRightBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
    }

    private void CameraMove(Vector3[] paths, InspectorDictionaryEx chapterInspector, bool isGoOn)
    {
        CanChoose = false;
        // Each path point adds half a second. The usual two-point path takes 1 second.
        float time = paths.Length * 0.5f;
        var itweenOpt = new Hashtable();
        itweenOpt.Add("path", paths);
        itweenOpt.Add("easeType", isGoOn ? iTween.EaseType.easeInOutQuad : iTween.EaseType.easeInOutSine);
        itweenOpt.Add("time", time);
        itweenOpt.Add("ignoretimescale", false);
        itweenOpt.Add("movetopath", false);
        // On completion, OnMoveOver restores input and builds the roles for the new level.
        itweenOpt.Add("f_oncomplete", new CallBack(OnMoveOver));
        iTween.MoveTo(move.gameObject, itweenOpt);

        // The background rotation, chapter camera move and screen mask run alongside the rig's
        // path tween.
        ChapterBackMove(chapterInspector);
        ChapterCameraMove(chapterInspector);
        MoveMovie(chapterInspector, isGoOn);
    }

    private void ChapterBackMove(InspectorDictionaryEx chapterInspector)
    {
        // The background rotates only when the level defines "bgRz", over 0.8 seconds.
        if (chapterInspector.DicGet("bgRz") != null)
        {
            float dz = float.Parse(chapterInspector.DicGet("bgRz").Str);
            var itweenOpt = new Hashtable();
            itweenOpt.Add("z", dz);
            itweenOpt.Add("easeType", iTween.EaseType.easeInOutQuad);
            itweenOpt.Add("time", 0.8f);
            itweenOpt.Add("ignoretimescale", false);
            itweenOpt.Add("movetopath", false);
            iTween.RotateTo(mapBg.gameObject, itweenOpt);
        }
    }

    private void OnMoveOver()
    {
        // The tween can finish after the view is destroyed, so nothing runs then.
        if (!this) return;
        CanChoose = true;
        LoadRoleList(recordChaper.currentLevelIndex);
        LoadLevelInfo();

        // Reopens the clouds that a cross-cycle move showed.
        if (isShow<CloudView>())
            GlobalEvent.dispatch(eEventName.CloudOpen);
    }

    private void LoadLevelInfo()
    {
        // UI panels are reused by position. For example, three queued bosses with two existing
        // children reuse both and clone one from roleInfoPre.
        int count = roleUIRoot.childCount;
        int index = 0;
        while (showBossIndex.Count > 0)
        {
            int realIndex = showBossIndex.Dequeue();
            int key = realIndex + 1;
            RoleConfig rc = GameConfig.get<RoleConfig>(ArmyBossModel.inst.bossIdDic[key]);
            GameObject ui = null;
            if (index < count)
                ui = roleUIRoot.GetChild(index++).gameObject;
            else
                ui = NGUITools.AddChild(roleUIRoot.gameObject, roleInfoPre.gameObject);
            ui.SetActive(true);
            ui.name = key.ToString();
            find<FUILabel>(ui.transform, "name").setText(rc.name);
            var lab = find<FUITexture>(ui.transform, "kill");
            var lab2 = find<UISprite>(ui.transform, "lock");
            var box = find<Transform>(ui.transform, "bx");
            var fbtn = box.GetComponent<FUIButton>();
            // The initial red dot means the award is not claimed and the boss key is within
            // KillCount. It can be set again or cleared below.
            box.Find("red").gameObject.SetActive(!ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(key) && !(key > ArmyBossModel.inst.KillCount));
            fbtn.OnClickCallback = OnClickKillBoxBtn;

            FUIButton btn = ui.GetComponent<FUIButton>();
            btn.OnClickCallback = null;
            lab2.alpha = lab.alpha = 0;
            int lastKillBossId = ArmyBossModel.inst.KillCount;
            bool isAlreadyGetAward = false;
            // A key present in bossHpDic is clickable. With hp at or below zero, the kill mark
            // shows, and the box is red if unclaimed or marked open if claimed.
            if (ArmyBossModel.inst.bossHpDic.ContainsKey(key))
            {
                if (ArmyBossModel.inst.bossHpDic[key] <= 0)
                {
                    lab.alpha = 1;
                    btn.OnClickCallback = null;

                    if (!ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(key)) //只有没领取奖励的时候，才提示
                        box.Find("red").gameObject.SetActive(true);
                    else
                        isAlreadyGetAward = true;
                }
                btn.OnClickCallback = OnRoleClick;
            }
            else if (lastKillBossId < key - 1)//最后一个击杀的Boss
            {
                lab2.alpha = 1;
                btn.OnClickCallback = LockBossTips;
            }
            else
                btn.OnClickCallback = OnRoleClick;

            // A stored value of 2 forces the box closed with no red dot, whatever was decided
            // above.
            if (ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(key) && ArmyBossModel.inst.alreadyGetKillAwardDic[key] == 2)  //非正常领取奖励状态，不开宝箱
            {
                box.Find("red").gameObject.SetActive(false);
                isAlreadyGetAward = false;
            }
            SetKillBoxState(box, isAlreadyGetAward);

            Transform pTrans = roleArray[realIndex];
            // The panel is placed over the boss by projecting its anchor through the role camera
            // to screen space, then back through the UI camera.
            Vector3 pos = renCamera.WorldToScreenPoint(pTrans.position);
            pos = UICamera.currentCamera.ScreenToWorldPoint(pos);
            ui.transform.position = pos;


            // A "box" child on the anchor positions the kill box the same way; otherwise a fixed
            // local offset is used.
            Transform pTrans1 = pTrans.Find("box");
            if (pTrans1 != null)
            {
                pos = renCamera.WorldToScreenPoint(pTrans1.position);
                pos = UICamera.currentCamera.ScreenToWorldPoint(pos);
                box.position = pos;
            }
            else 
            {
                box.localPosition = new Vector3(-9f,-53f,0);
            }
        }
    }

    private void LockBossTips(GameObject o)
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_UnlockTips"));
    }

    private void SetKillBoxState(Transform box, bool isGet)
    {
        UISprite img = box.GetComponent<UISprite>();
        FUIButton btn = box.GetComponent<FUIButton>();
        // A claimed box gets an open sprite and a disabled button, so it cannot be clicked again.
        btn.enabled = !isGet;
        img.spriteName = isGet ? "box_open_1" : "box_1";
        // The sprite is sized natively with a free aspect, then locked to width, so setting the
        // width scales the height proportionally.
        img.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        img.MakePixelPerfect();
        img.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        if (isGet)
        {
            img.width = 75;
        }
        else
        {
            img.width = 84;
        }

    }

    //军团盾牌按下弹出信息界面
	private void OnArmyIconPress(GameObject obj, bool val)
	{
		// The Info panel is a sibling of the icon and is visible only while the press lasts.
		var go = obj.transform.parent.Find("Info").gameObject;
		go.gameObject.SetActive(val);
	}

    private void OnRoleClick(GameObject obj)
    {
        // The panel's name is the 1-based boss key set by LoadLevelInfo.
        int killingBossId = Utils.StrToInt(obj.name);
        SetRoleClick(killingBossId);
    }

    public void SetRoleClick(int index)
    {
        // Boss HP is fetched first. The main content and role camera are hidden while the details
        // window is open and restored by its close callback.
        Facade.getModule<ArmyBossController>().GetBossHp(index, (result) =>
        {
            ArmyBossDetails boss = GetWidgets<ArmyBossDetails>(ViewInfo.TransfDic["ArmyBossDetails"], transform);
            mContent.gameObject.SetActive(false);
            renCamera.gameObject.SetActive(false);
            boss.InitWindow(index, result, () =>
            {
                mContent.gameObject.SetActive(true);
                renCamera.gameObject.SetActive(true);
            });
        });
    }

    private void OnClickHelpBtn(GameObject obj)
    {
        GetWidgets<ArmyBossRules>(ViewInfo.TransfDic["ArmyBossRules"], transform);
    }

    private void OnClickRankBtn(GameObject obj)
    {
        Facade.getModule<ArmyBossController>().GetSumBossRank((result) =>
        {
            ArmyBossRank abr = GetWidgets<ArmyBossRank>(ViewInfo.TransfDic["ArmyBossRank"], transform);
            abr.Init(ArmyBossRank.Rank.SumBossRank, result);
        });
    }

    //伤害排名奖励
    private void OnClickHurtAward(GameObject obj)
    {
        ArmyBossHurtAward boss = GetWidgets<ArmyBossHurtAward>(ViewInfo.TransfDic["ArmyBossHurtAward"], transform);
        // The hurt award red dot is rechecked when the award panel reports back.
        boss.InitView(ViewInfo.TransfDic["GetAward"],CheckHurtAwardRedPoint);
    }

    //宝箱奖励
    public void OnClickTreasureBoxAward(GameObject go)
    {
        ArmyBossTreasureBoxAward treasureBox = GetWidgets<ArmyBossTreasureBoxAward>(ViewInfo.TransfDic["ArmyBossTreasureBoxAward"], transform);
        // BoxSet refreshes the kill boxes and the treasure box red dot after a claim.
        treasureBox.InitView(ViewInfo.TransfDic["GetAward"], BoxSet);
    }

    private void BoxSet()
    { 
         GetAwardCallBack(true);
    }

    private void ChapterCameraMove(InspectorDictionaryEx chapterInspector)
    {
        if (null != chapterInspector)
        {
            // "x", "y" and "z" are required. The rotations and "fov" are optional and default to
            // zero, and a fov of zero is not applied.
            float dx = float.Parse(chapterInspector.DicGet("x").Str);
            float dy = float.Parse(chapterInspector.DicGet("y").Str);
            float dz = float.Parse(chapterInspector.DicGet("z").Str);
            Vector3 r = Vector3.zero;
            float fieldOfView = 0;
            if (chapterInspector.DicGet("rx") != null)
            {
                r.x = float.Parse(chapterInspector.DicGet("rx").Str);
            }
            if (chapterInspector.DicGet("ry") != null)
            {
                r.y = float.Parse(chapterInspector.DicGet("ry").Str);
            }
            if (chapterInspector.DicGet("rz") != null)
            {
                r.z = float.Parse(chapterInspector.DicGet("rz").Str);
            }
            if (chapterInspector.DicGet("fov") != null)
            {
                fieldOfView = float.Parse(chapterInspector.DicGet("fov").Str);
            }
            var itweenOpt = new Hashtable();
            itweenOpt.Add("x", dx);
            itweenOpt.Add("y", dy);
            itweenOpt.Add("z", dz);
            itweenOpt.Add("easeType", iTween.EaseType.linear);
            itweenOpt.Add("time", 0.5f);
            itweenOpt.Add("movetopath", false);
            if (fieldOfView > 0)
            {
                // The field of view is set after 0.9 seconds, near the end of the 1-second
                // rotation, and only while the view and camera still exist.
                DelayRun(0.9f, () =>
                {
                    if (this && chapterCamera)
                        chapterCamera.fieldOfView = fieldOfView;
                });
            }

            iTween.MoveTo(chapterCamera.gameObject, itweenOpt);
            iTween.RotateTo(chapterCamera.gameObject, r, 1f);
        }
        else
        {
            Log.l("找不带关卡InspectorDictionaryEx配置");
        }
    }

    //控制地图关卡飞出效果
    private void MoveMovie(InspectorDictionaryEx chapterInspector, bool goNext)
    {
        // A black screen mask plays only if the level flags it for the current direction:
        // "goTween" for forward moves, "backTween" for backward ones. "delayS" and "time" default
        // to zero.
        float delay = 0;
        float time = 0;
        if (chapterInspector.DicGet("delayS") != null) delay = float.Parse(chapterInspector.DicGet("delayS").Str);
        if (chapterInspector.DicGet("time") != null) time = float.Parse(chapterInspector.DicGet("time").Str);

        if (goNext && chapterInspector.DicGet("goTween") != null && chapterInspector.DicGet("goTween").Str.Equals("1"))
        {
            var screenMask = new ScreenMaskInfo();
            screenMask.durationTime = time;
            screenMask.maskColor = DefColor.BLACK;
            screenMask.tweenBeginTime = 0.2f;
            screenMask.tweenEndTime = 0.2f;
            if (delay > 0)
            {
                DelayRun(delay, () =>
                {
                    GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
            }
        }
        if (!goNext && chapterInspector.DicGet("backTween") != null && chapterInspector.DicGet("backTween").Str.Equals("1"))
        {
            var screenMask = new ScreenMaskInfo();
            screenMask.durationTime = time;
            screenMask.maskColor = DefColor.BLACK;
            screenMask.tweenBeginTime = 0.2f;
            screenMask.tweenEndTime = 0.2f;
            if (delay > 0)
            {
                DelayRun(delay, () =>
                {
                    GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
            }
        }

    }

    /// <summary>
    /// 触发
    /// </summary>
    private void MoveTo(Vector3 point, InspectorDictionaryEx chapterInspector)
    {
        // The instant counterpart of CameraMove plus ChapterCameraMove, used for the first
        // placement. It reads the same level keys but sets the rig and camera without tweening.
        move.transform.position = point;

        if (null != chapterInspector)
        {
            float dx = float.Parse(chapterInspector.DicGet("x").Str);
            float dy = float.Parse(chapterInspector.DicGet("y").Str);
            float dz = float.Parse(chapterInspector.DicGet("z").Str);
            Vector3 r = Vector3.zero;
            float fieldOfView = 0;
            if (chapterInspector.DicGet("rx") != null)
            {
                r.x = float.Parse(chapterInspector.DicGet("rx").Str);
            }
            if (chapterInspector.DicGet("ry") != null)
            {
                r.y = float.Parse(chapterInspector.DicGet("ry").Str);
            }
            if (chapterInspector.DicGet("rz") != null)
            {
                r.z = float.Parse(chapterInspector.DicGet("rz").Str);
            }
            if (chapterInspector.DicGet("fov") != null)
            {
                fieldOfView = float.Parse(chapterInspector.DicGet("fov").Str);
            }
            if (fieldOfView > 0) chapterCamera.fieldOfView = fieldOfView;

            chapterCamera.transform.localEulerAngles = r;
            chapterCamera.transform.localPosition = new Vector3(dx, dy, dz);
        }
        else
        {
            Log.l("找不带关卡InspectorDictionaryEx配置");
        }
    }



    protected override void OnClose()
    {
        base.OnClose();
        // Removes the swipe handler added in OnShow.
        GesturesSwipe.onLRSlip -= OnFingerSwipe;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Refresh events are received only while the view is enabled; OnDisable removes the
        // listener.
        GlobalEvent.add(eEventName.ArmyBossViewRefresh, OnKillBossRefersh);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GlobalEvent.remove(eEventName.ArmyBossViewRefresh, OnKillBossRefersh);
    }

    private void OnKillBossRefersh(params object[] args)
    {
        // The model text is updated first, then the current level's roles and labels are rebuilt,
        // then the treasure box dot.
        RefreshUI();
        LoadRoleList(recordChaper.currentLevelIndex);
        LoadLevelInfo();
        ShowRedPoint();
    }

    private void OnTimeToFiveRefresh(params object[] args)
    {
        // Any button in the message box quits the view, since the data it shows belongs to the old
        // period.
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("sure"),
            content = Lang.get("Army_Boss_has_refresh"),
            callback = (int type, object[] param) =>
            {
                Quit(null);
            }
        });
    }
}
