/*
 * Drives the matchmaking screen from waiting up to the start of team selection. While waiting it
 * shows a mm:ss timer and can request a training NPC after a set delay; the exit button sends an
 * exit request and closes on reply. The TwMatchStateIsOk event loads the opponent, switches to the
 * found state, plays the fly tween and schedules the move to team selection. After that it keeps
 * asking the server about the opponent until TwGotoSelectRoleWidget arrives. Throughout, Update
 * watches the PvP connection and sends a once-a-second login ping; a lost connection or an
 * opponent leaving closes the widget.
 */
using UnityEngine;
using System.Collections;

public class TwMatchingWidget : BaseViewWidgets {

    private GameObject mOkObj;
    private GameObject mVsObj;
    private GameObject mMatchObj;
    private GameObject mOtherObj;
    private FUILabel mMatchTime;
    private FUILabel mTipsLab;
    private FUIButton mExitBtn;
    private FUITexture mRoleTex;

    private ThreeWorldModel mModel;
    private RenderTexture mRenderTexture;
    /// <summary>
    /// True means the match timer is stopped. SetMatchState(false) clears it so counting starts.
    /// </summary>
    private bool mIsOk = true;
    private float mTimeCount = 0f;
    private float mWiatMaxTime;

    /// <summary>
    /// Seconds left before a training NPC is requested. It counts down only while matching in try
    /// play and is not reset by CreateMatchTime.
    /// </summary>
    private float mTryGetNpcTime = 0;

    /// <summary>
    /// Cleared while a ping is in flight, so only one request is outstanding. An "ok" reply sets it
    /// again and resets the interval.
    /// </summary>
    private bool IsNormalConnect = true;
    private float GetConnectIntervalTime = 0f;

    
    protected override void Awake()
    {
        base.Awake();
        mModel = ThreeWorldModel.inst;
        InitComponents();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwMatchStateIsOk, onMatchSuccess);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwEnemyEscapeHaHa, onEnemyOut);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwGotoSelectRoleWidget, onGotoSelectRoleSuccess);  // 收到选角色界面开始
        mWiatMaxTime = GameConfig.get<ThreeWorldConfig>("selectMaxTime").val.ToFloat();
        mTryGetNpcTime = GameConfig.get<ThreeWorldConfig>("tryNpc").val.ToFloat();
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = OnClickClose;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mRenderTexture != null) { mRenderTexture.Release(); Destroy(mRenderTexture); }
        GlobalEvent.remove(eEventName.TwMatchStateIsOk, onMatchSuccess);
        GlobalEvent.remove(eEventName.TwEnemyEscapeHaHa, onEnemyOut);
        GlobalEvent.remove(eEventName.TwGotoSelectRoleWidget, onGotoSelectRoleSuccess);
    }

    protected override void Update()
    {
        base.Update();
        // The socket status is polled only every tenth frame. Any state other than open is handled
        // as a disconnect and ends this frame's update.
        if (Time.frameCount % 10 == 0)
        {
            //net连接判断
            if (mModel.mPvPConnectHandler != null)
            {
                if (mModel.mPvPConnectHandler.ConnectStatus != ConnectManager.STATUS_OPEN)
                {    //断开连接
                    onDisconnect();
                    return;
                }
            }
        }
        GetConnectIntervalTime += Time.deltaTime;
        if (IsNormalConnect && GetConnectIntervalTime > 1)
        {   //1秒一次的发送协议切网络状况
            GetConnectState();
        }
        if (!mIsOk)
        {   
            UpdateMatchTime();
            // The countdown fires TryGetNpc once, because after it crosses zero the > 0 test stays
            // false.
            if (mModel.isTryPlay && mTryGetNpcTime > 0)
            {
                mTryGetNpcTime -= Time.deltaTime;
                if (mTryGetNpcTime <= 0)
                {   //训练赛
                    TryGetNpc();
                }
            }
        }
    }

    //测试网连接协议
    private void GetConnectState()
    {
        IsNormalConnect = false;
        // If no reply carries "ok", IsNormalConnect stays false and no further ping is sent.
        GameNetBase.getNet<ThreeWorldNet>().LoginPvPServer(delegate (ErlKVMessage msg)
        {
            string result = msg.getValue("msg").getValueString();
            if (result.Equals("ok"))
            {
                IsNormalConnect = true;
                GetConnectIntervalTime = 0;
            }
        });
    }

    public void InitView()
    {
        SetMyMessageShow(transform.Find("Content/PVP/Owner"));
        SetMatchState(false);
        // Covers the case where the match result arrived before this view was initialised.
        if(mModel.enemyUser!=null)
            onMatchSuccess();
    }

    private void InitComponents()
    {
        var c =  transform.Find("Content");
        mOkObj = c.Find("Ok").gameObject;
        mVsObj = c.Find("PVP/Vs").gameObject;
        mMatchObj = c.Find("PVP/Opponent/Match").gameObject;
        mOtherObj =  c.Find("PVP/Opponent/Info").gameObject;
        mTipsLab = this.find<FUILabel>(c, "Tips");
        mMatchTime = this.find<FUILabel>(mMatchObj, "Time");
        mExitBtn = this.find<FUIButton>(c, "ExitMatch");
        mRoleTex =  this.find<FUITexture>(c,"PVP/RoleTex");
        var ca = this.find<Camera>(c,"PVP/RoleCamera");
        // RoleCamera renders the player and opponent models into a texture sized like mRoleTex,
        // with the camera aspect following the screen. The texture is shown once a model has
        // loaded and is released in OnDestroy.
        mRenderTexture = new RenderTexture(mRoleTex.width, mRoleTex.height, 1);
        mRoleTex.mainTexture = mRenderTexture;
        ca.targetTexture = mRenderTexture;
        ca.aspect = (float)Screen.width / Screen.height;
        mRoleTex.gameObject.SetActive(false);
    }

    /// <summary>
    /// 更新界面状态
    /// </summary>
    private void SetMatchState(bool isOk)
    {
        if (isOk)
        {
            mVsObj.SetActive(false);
            mOkObj.SetActive(true);
            mOtherObj.SetActive(true);
            mMatchObj.SetActive(false);
            mExitBtn.gameObject.SetActive(false);
            CloseMatchTime();
        }
        else
        {
            mVsObj.SetActive(true);
            mOkObj.SetActive(false);
            mMatchObj.SetActive(true);
            mOtherObj.SetActive(false);
            mExitBtn.gameObject.SetActive(true);
            CreateMatchTime();
        }
    }

    private void CreateMatchTime()
    {
        mIsOk = false;
        mTimeCount = 0;
    }

    private void CloseMatchTime()
    {
        mIsOk = true;
    }

    private void UpdateMatchTime()
    {
        mTimeCount += Time.deltaTime;
        mMatchTime.text = Lang.get("galaxyRTPVP_match_time", GetMatchTime());
    }

    private string GetMatchTime()
    {
        // The float is truncated before dividing, e.g. 75.4 seconds gives 1 and 15, shown as
        // 01:15.
        return string.Format("{0:D2}:{1:D2}", (int)mTimeCount / 60, (int)mTimeCount % 60);
    }

    private void TryGetNpc()
    {
        Log.l("训练赛: 中控大爷快来一发NPC");
        GameNetBase.getNet<ThreeWorldNet>().GetTryPlayNpc();
    }

    /// <summary>
    /// 赋值玩家信息
    /// </summary>
    private void SetMyMessageShow(Transform t)
    {
        var model = UserInfoModel.inst;
        this.find<FUILabel>(t, "Info/Name").text = model.Nickname;
        this.find<FUILabel>(t, "Info/Server").text = model.ServerName;
        this.find<FUILabel>(t, "Info/LvInfo/Lv").text = model.Lv.ToString();
        this.find<FUITexture>(t, "Info/Grade").load(GetIconPathBy(mModel.integralCount));
        LoadRoleModel(UserInfoModel.inst.Style, t.Find("Model"));
    }

    /// <summary>
    /// 赋值敌人玩家信息
    /// </summary>
    private void SetEnemyMessageShow(Transform t,CallBack call)
    {
        var model = mModel.enemyUser;
        this.find<FUILabel>(t, "Info/Name").text = model.name;
        this.find<FUILabel>(t, "Info/Server").text = model.serverName;
        this.find<FUILabel>(t, "Info/LvInfo/Lv").text = model.lv.ToString();
        this.find<FUITexture>(t, "Info/Grade").load(GetIconPathBy(model.integral));
        LoadRoleModel(model.style, t.Find("Model"), call);
    }

    /// <summary>
    /// 加载玩家模型
    /// </summary>
    private void LoadRoleModel(string iconStyle, Transform parent, CallBack call = null)
    {
        var rid = GameUtils.GetUserIconId(iconStyle);
        var cfg = GameConfig.get<RoleConfig>(rid);
        // The callback runs when the model's assets finish loading; if they are already loaded,
        // the model is placed at once. Either way the instance is parented under parent, zeroed
        // and named after the role config Sid.
        var role = ShowRoleEx.Create(cfg, parent, delegate (ShowRoleEx rex)
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
            mRoleTex.gameObject.SetActive(true);
            if(call != null) call();
        });
        if (role.LoadedAssets)
        {
            role.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        var go = role.gameObject;
        Utils.setParent(go.transform, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.name = cfg.Sid;
    }

    private string GetIconPathBy(int count)
    {
        var cfg = mModel.GetLevelConfig(count);
        if (cfg!=null)
        return cfg.icon;
        // An unknown level yields an empty icon path.
        return string.Empty;
    }

    private void GetNetVoiceMessage()
    {
        // mTimeCount is reused here as the total voice delay; the match timer has stopped by now,
        // so the label is not touched. Each side whose voiceUrl is set and not "none" adds the
        // voice time. Example: voice 3 for both sides gives 6, plus tween 1 and GetWaitTime 1, so
        // GotoSelectTeamWidget is called after 8 seconds.
        mTimeCount = 0f;
        float wait = GameConfig.get<ThreeWorldConfig>("voice").val.ToFloat();
        if (!string.IsNullOrEmpty(mModel.voiceUrl)&& !mModel.voiceUrl.Equals("none"))
        {
            Log.l("sdk 下载我的宣言 并先拨放我的宣言");
            mTimeCount += wait;
        }
        if (!string.IsNullOrEmpty(mModel.enemyUser.voiceUrl)&&!mModel.enemyUser.voiceUrl.Equals("none"))
        {
            Log.l("sdk 下载敌方宣言");
            mTimeCount += wait;
        }
        float fightWait = GameConfig.get<ThreeWorldConfig>("tween").val.ToFloat();
        fightWait += GetWaitTime();
        Log.l("   语音播放秒数："+fightWait);
        if (mTimeCount > 0)
        {
            SetTimeout.add(mTimeCount + fightWait, GotoSelectTeamWidget, true);
        }
        else
        {
            SetTimeout.add(fightWait, GotoSelectTeamWidget, true);
        }
    }

    private float GetWaitTime()
    {
        return 1f;
    }

    private void FirstTweenMove()
    {
        var tran = transform.Find("Content/Ok/fly");
        Transform t;
        // The fly object moves linearly to the left marker when isMySelect is set, otherwise to
        // the right one, over the tween time. It is hidden after that same delay.
        if (mModel.isMySelect)
        {
            t = transform.Find("Content/Ok/left");
        }
        else
        {
            t = transform.Find("Content/Ok/right");
        }
        var wait = GameConfig.get<ThreeWorldConfig>("tween").val.ToFloat();
        Hashtable args = new Hashtable();
        args.Add("position",t.localPosition);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("time", wait);
        iTween.MoveTo(tran.gameObject, args);
        SetTimeout.add(wait, () =>
         {
             // Unity's destroyed-object check keeps the timeout from touching a closed widget.
             if (this)
             {
                 tran.gameObject.SetActive(false);
             }
         }, true);
    }

    private void GotoSelectTeamWidget()
    {
        GameNetBase.getNet<ThreeWorldNet>().TryGotoSelectRole();
        // Starts the repeating opponent check after mWiatMaxTime seconds.
        SetTimeout.add(mWiatMaxTime, TellMeOtherSbIsExitNet, true);
    }

    private void CloseAskMsg()
    {
        if (SetTimeout.contains(TellMeOtherSbIsExitNet))
            SetTimeout.remove(TellMeOtherSbIsExitNet, false);
    }

    private void TellMeOtherSbIsExitNet()
    {
        // Each run schedules the next, so the server is asked every mWiatMaxTime seconds until
        // CloseAskMsg removes the timeout. That happens either from the reply callback or from the
        // TwGotoSelectRoleWidget event. A destroyed widget ends the chain.
        if (!this) return;
        Log.l("对面的SB是不是掉线了?");
        SetTimeout.add(mWiatMaxTime, TellMeOtherSbIsExitNet, true);
        GameNetBase.getNet<ThreeWorldNet>().AskEnemyIsOk(delegate () { CloseAskMsg(); });
    }

    private void onGotoSelectRoleSuccess(params object[] args)
    {
        CloseAskMsg();
    }

    /// <summary>
    /// 退出界面
    /// </summary>
    private void OnClickClose(GameObject go)
    {
        // Training and ranked matching use separate exit requests. The widget closes only in the
        // server's reply callback.
        if (mModel.isTryPlay)
        {
            GameNetBase.getNet<ThreeWorldNet>().ExitTryMathing(() =>
            {
                this.Close();
            });
        }
        else
        {
            GameNetBase.getNet<ThreeWorldNet>().ExitMathing(() =>
            {
                this.Close();
            });
            
        }
    }
    /// <summary>
    /// 匹配对手成功
    /// </summary>
    private void onMatchSuccess(params object[] args)
    {
        var t = transform.Find("Content/PVP/Opponent");
        // Runs once the opponent model loads: it switches to the found state, runs the fly tween
        // one second later if the widget still exists, and schedules the voice wait and team
        // selection.
        SetEnemyMessageShow(t, delegate () {
            SetMatchState(true);
            SetTimeout.add(GetWaitTime(), () =>
            {
                if (this) FirstTweenMove();
            }, true);
            GetNetVoiceMessage();
        });
    }
    /// <summary>
    /// 对方中控断开连接，导致匹配结束
    /// </summary>
    private void onEnemyOut(params object[] args)
    {
        ((ThreeWorldView)RootView).TimeToTwelveClock();
        this.Close();
        Log.l("中控断开连接");
    }
    private void onDisconnect(params object[] args)
    {
        // A dropped socket is treated like the opponent leaving, and the PvP scene is also
        // destroyed.
        onEnemyOut();
        GameNetBase.getNet<ThreeWorldNet>().DestoryPvPScene();
    }
}
