/*
 * Runs the pre-battle match screen: the player's own card and 3D model, a running match timer,
 * then the opponent's card and model once a match arrives. OnMatch starts the timer and loads the
 * player's side; the OnMatchOpponentSuccess event passes a TeamFightUser to LoadOpponent, which
 * shows the opponent, raises voice icons and, after the opponent model loads, sends
 * EnterBattleReady after a configured delay. Update checks the PvP connection every tenth frame,
 * re-logs into the PvP server about once per second while no request is pending, refreshes the
 * timer and hides expired voice icons. Both models render through mRoleCamera into a temporary
 * RenderTexture that OnDestroy releases.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// PVP确认界面
/// </summary>
public class GalaxyRTPVPMatchOpponentView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPMatchOpponentView";
    private Transform mContent;
    private Transform mPvPInfo;
    private FUILabel mTips;
    private FUIButton mFight;
    private FUIButton mExitMatch;
    private Camera mRoleCamera;
    private FUITexture mRoleTex;
    private FUITexture mBg;

    private Transform mOwner;
    private Transform mOwnerModel;
    private Transform mOwnerInfo;
    private UISprite mOwnerVoice;

    private FUITexture mOwnerGrade;
    private FUILabel mOwnerLv;
    private FUILabel mOwnerName;
    private FUILabel mOwnerServer;
    private FUILabel mOwnerWaitOk;

    private Transform mOpponent;
    private Transform mOpponentModel;
    private Transform mOpponentInfo;
    private UISprite mOpponentVoice;

    private FUITexture mOpponentGrade;
    private FUILabel mOpponentLv;
    private FUILabel mOpponentName;
    private FUILabel mOpponentServer;
    private FUILabel mOpponentWaitOk;
    private FUILabel mOpponentMatch; // 匹配中,玩家,时间
    private FUILabel mOpponentMatchTime;

    /// <summary>
    /// Unix time at which the player's voice icon is hidden; 0 means no icon is pending.
    /// </summary>
    private long mOwnerVoiceTime = 0;
    private long mOpponentVoiceTime = 0;

    /// <summary>
    /// Seconds accumulated in Update since the last successful login reply; only an "ok" reply
    /// resets it.
    /// </summary>
    private float GetConnectIntervalTime;      // 定时检查连接
    /// <summary>
    /// Unix time matching began, set by OnMatch; 0 stops the match-time label from updating.
    /// </summary>
    private long mMatchTime = 0;         // 匹配玩家倒计时时间
    /// <summary>
    /// Cleared while a LoginPvPServer request is in flight, so Update sends no second request; only
    /// an "ok" reply sets it again, so a non-ok reply stops further polling.
    /// </summary>
    private bool IsNormalConnect = true;

 
    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mPvPInfo = mContent.Find("PVP");

        mRoleCamera = find<Camera>(mPvPInfo, "RoleCamera");
        mRoleTex = find<FUITexture>(mPvPInfo, "RoleTex");
        mBg = find<FUITexture>(mContent, "bg");
        mOwner = mPvPInfo.Find("Owner");
        mOwnerModel = mOwner.Find("Model");

        mOwnerInfo = mOwner.Find("Info");
        mOwnerGrade = find<FUITexture>(mOwnerInfo, "Grade");
        mOwnerLv = find<FUILabel>(mOwnerInfo, "LvInfo/Lv");
        mOwnerName = find<FUILabel>(mOwnerInfo, "Name");
        mOwnerServer = find<FUILabel>(mOwnerInfo, "Server");
        mOwnerWaitOk = find<FUILabel>(mOwner, "WaitOk");
        mOwnerVoice = find<UISprite>(mOwner, "Voice");


        mOpponent = mPvPInfo.Find("Opponent");
        mOpponentModel = mOpponent.Find("Model");

        mOpponentInfo = mOpponent.Find("Info");
        mOpponentGrade = find<FUITexture>(mOpponentInfo, "Grade");
        mOpponentLv = find<FUILabel>(mOpponentInfo, "LvInfo/Lv");
        mOpponentName = find<FUILabel>(mOpponentInfo, "Name");
        mOpponentServer = find<FUILabel>(mOpponentInfo, "Server");
        mOpponentWaitOk = find<FUILabel>(mOpponent, "WaitOk");
        mOpponentMatch = find<FUILabel>(mOpponent, "Match");
        mOpponentMatchTime = find<FUILabel>(mOpponent, "Match/Time");
        mOpponentVoice = find<UISprite>(mOpponent, "Voice");


        mTips = find<FUILabel>(mContent, "Tips");
        mFight = find<FUIButton>(mContent, "Fight");
        mExitMatch = find<FUIButton>(mContent, "ExitMatch");

        mBg.load("BgTexture/bg_RTPVPpng");

        // The opponent card and both ready labels start hidden; LoadOpponent shows the card and
        // the ready handlers show the opponent's ready label.
        mFight.gameObject.SetActive(false);
        mOpponentInfo.gameObject.SetActive(false);
        mOwnerWaitOk.gameObject.SetActive(false);
        mOpponentWaitOk.gameObject.SetActive(false);

        // 点击自身
        CloseCallBack = (GameObject go) =>
        {
        };
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Sends the same EnterBattleReady request that LoadOpponent sends automatically after its
        // delay.
        mFight.OnClickCallback = (GameObject g) =>
        {
            // 战前准备
            GameNetBase.getNet<GalaxyRTPVPNet>().EnterBattleReady(msg =>
            {
                ErlType value = msg.getValue("msg");
                // The null check skips UI changes if the view was destroyed before the reply
                // arrived.
                if (this != null && value.getValueString().Equals("ok"))
                {
                    mFight.gameObject.SetActive(false);
                    mOpponentWaitOk.gameObject.SetActive(true);
                    Log.l("通知服务器确认开始战斗!");
                }
            });
        };

        mExitMatch.OnClickCallback = (GameObject g) =>
        {
            ExitFight(null);
        };

        // One screen-sized temporary texture is shared by the role camera and the UI texture so
        // both models appear inside the UI; point filtering disables smoothing when sampled.
        RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        rt.filterMode = FilterMode.Point;
        mRoleCamera.targetTexture = rt;
        mRoleTex.mainTexture = rt;

        AddEventListenerTarget(GlobalEvent.inst,eEventName.OnMatchOpponentSuccess,OnMatchSuccessLoad);
        AddEventListenerTarget(GlobalEvent.inst,eEventName.GalaxyRTPVPOnExitMatch,OnReceiveExitMatch);
        AddEventListenerTarget(GlobalEvent.inst,eEventName.GalaxyRTPVPOpponentReady,OnReceiveOpponentReady);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Returns the temporary texture taken in Start; the camera still holds that same reference
        // here.
        RenderTexture.ReleaseTemporary(mRoleCamera.targetTexture);
    }

    protected override void Update()
    {
        base.Update();


        // The check runs on every tenth frame; dispatching with argument 1 makes
        // OnReceiveExitMatch show the timeout tip and close without sending a teardown request.
        if (Time.frameCount % 10 == 0)
        {
            // 如果大厅链接不是正常状态 退出战斗
            if (GalaxyRTPVPModel.Inst.mPvPConnectHandler != null && GalaxyRTPVPModel.Inst.mPvPConnectHandler.ConnectStatus != ConnectManager.STATUS_OPEN )
            {
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPOnExitMatch, 1);
                return;
            }
        }

        GetConnectIntervalTime += Time.deltaTime;

        // Throttles polling: at 60 frames per second the counter passes 1 after about 61 frames,
        // and a login request goes out only if none is pending.
        if (IsNormalConnect && GetConnectIntervalTime > 1)
        {
            GetConnectState();
        }

        // 匹配中玩家倒计时
        if (mMatchTime > 0)
        {
            // Elapsed seconds since OnMatch, formatted by the model's GetTimeStr into the
            // localized match-time text.
            long interval = STime.getNowUnixTime() - mMatchTime;
            mOpponentMatchTime.setText(Lang.get("galaxyRTPVP_match_time", GalaxyRTPVPModel.Inst.GetTimeStr(interval)));
        }

        // Hides the voice icon once its expiry time set in LoadOpponent has passed.
        if (mOwnerVoiceTime > 0 && STime.getNowUnixTime() >= mOwnerVoiceTime)
        {
            mOwnerVoiceTime = 0;
            mOwnerVoice.gameObject.SetActive(false);
        }

        if (mOpponentVoiceTime > 0 && STime.getNowUnixTime() >= mOpponentVoiceTime)
        {
            mOpponentVoiceTime = 0;
            mOpponentVoice.gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// 定时获取状态
    /// </summary>
    private void GetConnectState()
    {
        // Cleared before the request so Update cannot start another one while this reply is
        // outstanding.
        IsNormalConnect = false;

        GameNetBase.getNet<GalaxyRTPVPNet>().LoginPvPServer(UserInfoModel.inst.Uid, msg =>
        {
            string result = msg.getValue("msg").getValueString ();

            if (result.Equals ("ok"))
            {
                IsNormalConnect = true;
                GetConnectIntervalTime = 0;
            }
        });
        
    }


    public void OnMatch()
    {
        // The match timer starts only when the caller invokes OnMatch; Init and Start leave it at
        // 0.
        mMatchTime = STime.getNowUnixTime();
        LoadMine();
    }

 

    ///加载自身
    private void LoadMine()
    {

        mOwnerName.setText(UserInfoModel.inst.Nickname);
        mOwnerServer.setText(UserInfoModel.inst.ServerName);
        mOwnerLv.setText(UserInfoModel.inst.Lv.ToString());
        // The grade icon is chosen from the player's integral through the model's grade lookup.
        mOwnerGrade.load(GalaxyRTPVPModel.Inst.GetGradeByIntegral(GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral).icon);
 
        LoadRoleModel(GameUtils.GetUserIconId(UserInfoModel.inst.Style), mOwnerModel);
    }

 
    /// <summary>
    /// 加载对手
    /// </summary>
    /// <param name="args"></param>
    private void OnMatchSuccessLoad(params object[] args)
    {
        // args[0] must be a TeamFightUser; any other value makes the cast throw.
        TeamFightUser users = (TeamFightUser) args[0];

        LoadOpponent(users);
    }



    private void OnReceiveExitMatch(params object[] args)
    {
        // 到时间自动退出战斗
        if (args.Length > 0 && args[0] is int && (int) args[0] == 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVPMatchOkTimeOut"));
            Close();
        }
        else
            ExitFight(Lang.get("galaxyRTPVPMatchOkTimeOut"));
    }

    private void OnReceiveOpponentReady(params object[] args)
    {
    }


    private void ExitFight(string msg)
    {
        // When the PvP server is already disconnected the view closes here and no teardown
        // request is sent.
        if (ConnectManager.manager().getConnectStatus(GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port) != ConnectManager.STATUS_OPEN) 
        {
            if (!string.IsNullOrEmpty(msg))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, msg);

            Close();
            return;
        }

        //	判断是否就绪  退出就绪队列
        GameNetBase.getNet<GalaxyRTPVPNet>().DestoryPVPConnForExitFight(() =>
        {
            // The tip and Close run only after the teardown callback, so the view stays open until
            // the connection is torn down.
            if (!string.IsNullOrEmpty(msg))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, msg);
            }
            Close();
        });
    }


    /// <summary>
    /// 加载对手
    /// </summary>
    /// <param name="user"></param>
    private void LoadOpponent(TeamFightUser user)
    {
        // 取消匹配中倒计时
        mMatchTime = 0;
        // Exit and fight buttons are hidden here, so after a match the only way forward shown is
        // the automatic ready request below.
        mOpponentMatch.gameObject.SetActive(false);
        mExitMatch.gameObject.SetActive(false);
        mFight.gameObject.SetActive(false);
        mOpponentInfo.gameObject.SetActive(true);
        mOpponentName.setText(user.Name);
        mOpponentServer.setText(user.Server);
        mOpponentLv.setText(user.Lv.ToString());
        mOpponentGrade.load(GalaxyRTPVPModel.Inst.GetGradeByIntegral(user.Integral).icon);

        // 倒计时
        CallBack callFun = () => {
            // Config entry "8" supplies the delay before the automatic ready request; if that
            // entry is missing, no automatic request is sent.
            GalaxyRTPVPConfig config = GameConfig.get<GalaxyRTPVPConfig>("8");
            if (config != null)
            {
                DelayRun(config.num, () =>
                {
                    // 战前准备
                    GameNetBase.getNet<GalaxyRTPVPNet>().EnterBattleReady(msg =>
                    {
                        ErlType value = msg.getValue("msg");
                        if (this != null && value.getValueString().Equals("ok"))
                        {
                            mFight.gameObject.SetActive(false);
                            mOpponentWaitOk.gameObject.SetActive(true);
                            Log.l("通知服务器确认开始战斗!");
                        }
                    });
                });
            }
        };

        // Each voice icon shows for the number of seconds in CommonKVConfig entry "3"; the
        // player's icon depends on a clip recorded in the manifesto view.
        if (!string.IsNullOrEmpty(GalaxyRTPVPModel.Inst.mVoiceUrl))
        {
            mOwnerVoiceTime = STime.getNowUnixTime() + GameConfig.get<CommonKVConfig>("3").value.ToLong();
            mOwnerVoice.gameObject.SetActive(true);

            GameNetBase.getNet<GalaxyRTPVPNet>().BattleSendVoice(GalaxyRTPVPModel.Inst.mVoiceUrl);   
        }

        // The opponent's voice state is read from GalaxyRTPVPModel.Inst.CurrentOpponen rather than
        // from the user argument.
        if (!string.IsNullOrEmpty(GalaxyRTPVPModel.Inst.CurrentOpponen.VoiceUrl))
        {
            mOpponentVoiceTime = STime.getNowUnixTime() + GameConfig.get<CommonKVConfig>("3").value.ToLong();    
            mOpponentVoice.gameObject.SetActive(true);

            GameNetBase.getNet<GalaxyRTPVPNet>().BattleSendVoice(GalaxyRTPVPModel.Inst.CurrentOpponen.Uid);   
        }

        // Passing callFun as the load callback delays the ready countdown until the opponent model
        // has loaded.
        LoadRoleModel(user.Model, mOpponentModel, callFun);
    }

    void LoadRoleModel(string sid, Transform parent , CallBack call = null)
    {
        RoleConfig config = GameConfig.get<RoleConfig>(sid);                       
        // The load callback centres the model under its parent when the assets finish loading,
        // then runs the optional callback.
        ShowRoleEx showRoleEx = ShowRoleEx.Create (config, parent, rex =>
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;

            if (call != null)
                call();
        });

        // Covers assets that are already present when Create returns, so the model is centred
        // without waiting for the callback.
        if (showRoleEx.LoadedAssets != null)
        {
            showRoleEx.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        GameObject model = showRoleEx.gameObject;
        // The model root is reparented, moved to the parent's origin and renamed after the config
        // Sid.
        Utils.setParent(model.transform, parent, true);
        model.transform.localPosition = Vector3.zero;
        model.name = config.Sid;
    }

}
