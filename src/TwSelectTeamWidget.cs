/*
 * Runs the turn-based hero pick screen between the local player and an opponent. InitView reads
 * the timing config, builds one TwRoleItem per hero, fills both players' names and restores the
 * state. That state covers the turn marker, button greyness, both sides' confirmed roles, the
 * countdown and the player's pick slots. Tile events update the slot previews and buttons. Each
 * saved pick (TwSelectRoleSucess) refreshes the side that picked and flips mModel.isMy. Against an
 * NPC, the NPC's turn is played out after a random delay. Once both sides hold the full role count
 * it moves to the fight. Losing the connection, or the escape event, closes the screen and tears
 * down the PvP scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class TwSelectTeamWidget : BaseViewWidgets
{
    UnityEngine.GameObject mRed;

    UnityEngine.GameObject mBlue;

    Transform mShowPre;

    Transform mHeroPre;

    FUIButton mOkBtn;

    FUIButton mRandomBtn;

    FUILabel mCdTimeLab;

    UITable mMyTable;

    UITable mAllTable;

    private float mMaxTime;//存入配置

    /// <summary>
    /// Seconds between repeated checks on whether the opponent is still connected, read from
    /// selectMaxTime.
    /// </summary>
    private float mWiatMaxTime;

    ThreeWorldModel mModel;

    MissYarnRestTime mRestTime;

    protected override void Awake()
    {
        base.Awake();
        mModel = ThreeWorldModel.inst;
        InitComponents();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwSelectHero, ChangeMySelectRole);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwEnemyEscapeHaHa, onClose);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwSelectRoleSucess, SaveRoleSuccessCallBack);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwChangeMySelectRole, ChangeDownMySelectRole);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.TwSelectHero, ChangeMySelectRole);
        GlobalEvent.remove(eEventName.TwEnemyEscapeHaHa, onClose);
        GlobalEvent.remove(eEventName.TwSelectRoleSucess, SaveRoleSuccessCallBack);
        GlobalEvent.remove(eEventName.TwChangeMySelectRole, ChangeDownMySelectRole);
    }

    protected override void Start()
    {
        base.Start();
        mOkBtn.OnClickCallback = OnClickOk;
        mRandomBtn.OnClickCallback = OnClickRandom;
    }

    protected override void Update()
    {
        base.Update();
        //判断链接
        if(Time.frameCount % 10 == 0)
        {
            if (mModel.mPvPConnectHandler != null && mModel.mPvPConnectHandler.ConnectStatus != ConnectManager.STATUS_OPEN)
            {
                onDisconnect();
            }
        }
    }

    void InitComponents()
    {
        var content = transform.Find("Content");
        
        mBlue = content.Find("my/icon").gameObject;
        mRed = content.Find("enmy/icon").gameObject;

        mOkBtn = find<FUIButton>(content, "okBtn");
        mRandomBtn = find<FUIButton>(content, "randomBtn");

        mMyTable = find<UITable>(transform, "Content/MyPanel/Table");
        mShowPre = transform.Find("Content/Prefab/show");
        mHeroPre = transform.Find("Content/Prefab/hero");
        mAllTable = find<UITable>(transform, "Content/AllPanel/Table");
    }
    
    public void InitView()
    {
        InitSelect();//加载时间        
        InitAllHeros(); //加载所有头像
        InitMessageInfo(); // 加载双边个人信息
        // closeAll is false, so this shows the marker for whichever side mModel.isMy says is
        // picking.
        ChangeSelectState(mModel.isMy, false); //加载初始状态
        SetSceneRecovery();//自己的和对方的恢复
    }

    void InitSelect()
    {
        mMaxTime = GameConfig.get<ThreeWorldConfig>("selectTime").val.ToFloat();    
        mWiatMaxTime = GameConfig.get<ThreeWorldConfig>("selectMaxTime").val.ToFloat();
    }

    void InitAllHeros()
    {
        Utils.clearChild(mAllTable.transform);
        var list = mModel.allHeros;
        for(int i = 0; i < list.Count; i ++)
        {
            var w = GetWidgets<TwRoleItem>(mHeroPre, mAllTable.transform);
            w.InitView(list[i]);
        }
        mAllTable.Reposition();
    }

    void InitMessageInfo()
    {
        var my = transform.Find("Content/my");
        var myMsg = UserInfoModel.inst;
        find<FUILabel>(my, "name").text = myMsg.Nickname;
        find<FUILabel>(my, "sName").text = myMsg.ServerName;

        var enmy = transform.Find("Content/enmy");
        find<FUILabel>(enmy, "name").text = mModel.enemyUser.name;
        find<FUILabel>(enmy, "sName").text = mModel.enemyUser.serverName;
    }

    void ChangeSelectState(bool my, bool closeAll = false)
    {
        if(closeAll)
        {
            mRed.SetActive(false);
            mBlue.SetActive(false);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_selectOver"), Vector3.zero);
            
        }else
        {
            if(my)
            {
                mRed.SetActive(false);
                mBlue.SetActive(true);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_mySelect"), Vector3.zero);
                
            }else
            {
                mRed.SetActive(true);
                mBlue.SetActive(false);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_dontSelect"), Vector3.zero);                
            }

        }
    }


    /// <summary>
    /// 恢复显示界面.离开又重新进入游戏,恢复成之前选中的状态.
    /// </summary>
    void SetSceneRecovery()
    {
        SetButtonState();
        // "0" is not the local uid, so it replays the opponent's confirmed roles. The local uid
        // then replays the player's own. Each dispatch locks one TwRoleItem.
        SetRoleRecovery("0");
        SetRoleRecovery(UserInfoModel.inst.Uid);
        CheckCountDownTime();
        SetMySelectRoleShow();
        CloseMySelectIcon(mModel.isMy);
    }

    void SetMySelectRoleShow(bool selectNext = true)
    {
        var t = mMyTable.transform;
        var list = mModel.myRoles;
        var count = mModel.GetMySelectRoleCount();
        // Slots are built only on the first call, one per GetMySelectRoleCount. Later calls only
        // refresh the slots that have confirmed roles.
        if(mRoleMsgs.Count == 0)
        {
            for(int i = 0; i < count; i ++)
            {
                
                var ms = GetWidgets<TwHeroMsgShow>(mShowPre, t);
                if(i < list.Count)
                ms.UpdateView(list[i]);
                ms.name = i.ToString();
                mRoleMsgs.Add(ms);
            }
            mMyTable.Reposition();
        }else
        {
            for(int i = 0; i < mRoleMsgs.Count; i ++)
            {
                if(i < list.Count)
                    mRoleMsgs[i].UpdateView(list[i]);
                else 
                    break;
            }
        }

        // Example: with 1 confirmed role and 2 picks allowed next, the first 3 slots show. With
        // selectNext false, only 1 shows.
        var count2 = list.Count;
        if(selectNext) 
            count2 += mModel.GetMyCanSelectRole();
        for(int i = 0; i < mRoleMsgs.Count; i ++) 
                mRoleMsgs[i].gameObject.SetActive(i < count2);

    }

    /// <summary>
    /// Same visibility rule as the end of SetMySelectRoleShow, but applied to every child of the
    /// table.
    /// </summary>
    void CloseMySelectIcon(bool nextSelect = true)
    {
        var t = mMyTable.transform;
        var list = mModel.myRoles;
        int count = list.Count;

        if(nextSelect)
            count += mModel.GetMyCanSelectRole();
        for(int i = 0; i < t.childCount; i ++)
        {
            t.GetChild(i).gameObject.SetActive(i < count);
        }
    }

    /// <summary>
    /// 比赛结束时间显示
    /// </summary>
    void CheckCountDownTime()
    {
        // Remaining seconds are startSelectTime plus mMaxTime minus now. Example: a start 20 s ago
        // with mMaxTime 30 leaves 10.
        var time = (float)(mModel.startSelectTime.AddSeconds(mMaxTime) - STime.getNowDateTime(0)).TotalSeconds;
        
        if(time <= 0)
        {   
            // When time is up, a random pick is sent on the player's turn. On the opponent's turn,
            // the repeating opponent check starts instead.
            SendToNetRandomRole(false);//默认不是按钮按的
        }else{
            SetCdTime(time);
        }
    }

    /// <summary>
    /// 设置倒计时
    /// </summary>
    /// <param name="time"></param>
    void SetCdTime(float time)
    {
        if(mRestTime == null)
        {
            mCdTimeLab = find<FUILabel>(transform, "Content/CdTime/Label");
            // The countdown component is added once and reused. SetCDTime writes whole seconds to
            // the label, and CheckCountDownTime is passed as the other callback.
            mRestTime = mCdTimeLab.gameObject.AddComponent<MissYarnRestTime>();
        }
        
        mRestTime.CheckRest(time, SetCDTime, CheckCountDownTime);
    }

    void SetCDTime(long num)
    {
        mCdTimeLab.text = num.ToString();
    }

    /// <summary>
    /// 更新角色.uid为0时 自己点了马上切换.
    /// </summary>
    /// <param name="uid"></param>
    void SetRoleRecovery(string uid)
    {
        
        // Any uid other than the local one, including "0", selects the enemy list.
        var list = UserInfoModel.inst.Uid.Equals(uid) ? mModel.myRoles : mModel.enmyRoles;
        if(list.Count > 0)
        {
            for(int i = 0; i < list.Count; i ++)
            {
                GlobalEvent.dispatch(eEventName.TwSelectRoleOk, list[i].sid, uid);
            }
        }
    }

    /// <summary>
    /// 设置主按钮的状态.
    /// </summary>
    void SetButtonState()
    {
        // OK is enabled only on the player's turn with a non-empty cache at least as large as the
        // allowed picks. Random is enabled on the player's turn while fewer than
        // GetMySelectRoleCount roles are confirmed.
        var mTag = mModel.isMy && mModel.cacheHeros.Count > 0 && mModel.cacheHeros.Count >= mModel.GetMyCanSelectRole();
        SetGrey(mOkBtn, !mTag); 
        var count = mModel.GetMySelectRoleCount();
        mTag =  mModel.isMy && mModel.myRoles.Count < count;
        SetGrey(mRandomBtn, !mTag); 
    }

    void SetGrey(FUIButton btn ,bool isGrey)
    {
        UISprite sp = btn.GetComponent<UISprite>();
        if(isGrey)
        {
            if(sp.color != Color.black)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled);
            }
        }else
        {
            if(sp.color != Color.white)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Normal);
            }
        }
    }

    public void SendToNetRandomRole(bool btn)
    {
        if(mModel.isMy)  
        {
            var count = mModel.GetMyCanSelectRole();
            if (count > 0)
            {
                // The model fills its choice for count roles, and the result is sent only if it is
                // non-empty.
                mModel.RandomSelectRoleBy(count);
                var s = mModel.GetMyChooseRole(); 
                Log.l("===>>  随机   " + s);
                if(!string.IsNullOrEmpty(s))
                {
                    GameNetBase.getNet<ThreeWorldNet>().ChooseRole(s);
                }
            }
        }           
        else
        {
            // This starts a repeating check: TellMeOtherSbIsExitNet reschedules itself every
            // mWiatMaxTime seconds and asks the server about the opponent. The reply, or a saved
            // pick, calls CloseAskMsg to stop it.
            SetTimeout.add(mWiatMaxTime, TellMeOtherSbIsExitNet, true);//添加不通知别人.            
        }
    }


    void CloseAskMsg()
    {
        if(SetTimeout.contains(TellMeOtherSbIsExitNet)) SetTimeout.remove(TellMeOtherSbIsExitNet, false);      
    }
    
    void TellMeOtherSbIsExitNet()
    {
        // The timer can fire after this widget is destroyed. Unity's overloaded bool test is false
        // for a destroyed object.
        if(!this) return;
        Log.l("对面的SB是不是掉线了?");
        SetTimeout.add(mWiatMaxTime, TellMeOtherSbIsExitNet, true);//添加不通知别人.
        GameNetBase.getNet<ThreeWorldNet>().AskEnemyIsOk(()=>{
            CloseAskMsg();
        });
    }

    void OnClickOk(GameObject go)
    {
        
        if (mModel.isMy)
        {
           
            var m = mModel.GetMyCanSelectRole();

            // Example: 2 allowed and 1 cached asks for 1 more, while 0 cached shows the plain
            // "choose" tip.
            if (m > mModel.cacheHeros.Count)      
            {
                if(mModel.cacheHeros.Count <= 0)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_chooseRole"), Vector3.zero);
                else
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_chooseMoreRole", (m - mModel.cacheHeros.Count).ToString()), Vector3.zero);                
            }else
            {               
                // RolePosTypeIsOk must accept the cached set before it is sent.
                if(mModel.RolePosTypeIsOk(true))
                {
                    var s = mModel.GetMyChooseRole();
                    if(!string.IsNullOrEmpty(s))
                        GameNetBase.getNet<ThreeWorldNet>().ChooseRole(s);
                }
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_dontSelect"), Vector3.zero);
        }
        
    }

    void OnClickRandom(GameObject go)
    {
        
        if (mModel.isMy)
        {
            SendToNetRandomRole(true);//点击按钮,非自动按过来
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_dontSelect"), Vector3.zero);
        }
    }


    bool CheckSelectIsOk()
    {
        var count  = mModel.GetMySelectRoleCount();
        // The fight starts only when both sides hold exactly the full count of confirmed roles.
        if(count  == mModel.myRoles.Count && count  == mModel.enmyRoles.Count)
            return true;           
        else 
            return false;
    }

    void GotoFightMessage()
    {
        mRestTime.gameObject.SetActive(false);
        Log.l("==========================>>前往战斗");
    }

    void SaveRoleSuccessCallBack(params object[] args)
    {
        CloseAskMsg();
        if (mModel.isMy)
        {           
            //自己的
            SetRoleRecovery(UserInfoModel.inst.Uid);            
            SetMySelectRoleShow();           
            CheckCountDownTime();

            var isOk = CheckSelectIsOk();
            // An NPC opponent has no remote turn, so this side plays the NPC's turn locally.
            if (mModel.enemyUser.isNpc)
            {
                // If picks are incomplete, or complete while isMySelect is set, the NPC turn is
                // shown after a delay. Otherwise the state closes straight away.
                if (!isOk || (isOk && mModel.isMySelect))
                {
                    ChangeSelectState(false);//显示可选
                    // The int overload of Random.Range excludes its upper bound, so the delay is 3
                    // to 6 seconds. startSelectTime moves forward by the same amount so the
                    // countdown keeps pace with the wait.
                    var delayTime = Random.Range(3,7);//模式AI延时                
                    mModel.startSelectTime = mModel.startSelectTime.AddSeconds(delayTime);
                    SetTimeout.add(delayTime, () => 
                    { 
                        if (this)
                        {
                            ChangeSelectState(true, isOk);//更换为不可选 并打开死亡随机如果true                              
                            if(isOk)
                            {
                                SetRoleRecovery("0");
                                GotoFightMessage();
                                return;
                            } 
                            else 
                            {
                                // isMy has been flipped to false by the end of the earlier call,
                                // so this call runs the opponent branch, which flips isMy back to
                                // the player.
                                SaveRoleSuccessCallBack();
                            }
                        } 
                    }, true);
                }
                else
                {
                    ChangeSelectState(false, isOk);
                    if (isOk) GotoFightMessage();//跳转战斗
                }

                
            }
            else
            {
                //玩家
                ChangeSelectState(false, isOk);
                if (isOk)
                {
                    GotoFightMessage();
                }               
            }          
        }
        else //对方
        {
            SetRoleRecovery("0");
            CheckCountDownTime();
            var isOk = CheckSelectIsOk();
            ChangeSelectState(true, isOk);
            if (isOk) GotoFightMessage();//跳转战斗            
        }
        // The turn passes after every saved pick, whichever side made it.
        mModel.isMy = !mModel.isMy;
     
        // 设置按钮状态
        SetButtonState();
        CloseMySelectIcon(mModel.isMy);
    }

    void ChangeMySelectRole(params object[] args)
    {
        //就为了判断最后一个出队的时候. 高效.
        if(mModel.cacheHeros.Count > 0)
            SetButtonState();
        
    }

    void ChangeDownMySelectRole(params object[] args)
    {
        if(args.Length > 0)
        {
            var tag = (bool)args[0];
            var sid = (string)args[1];  
            var count = mModel.myRoles.Count;
            // Only the slots after the confirmed roles are offered the change. The first slot that
            // accepts it ends the loop.
            for(int i = count; i < mRoleMsgs.Count; i ++)
            {
                if(mRoleMsgs[i].TryChooseRole(tag, sid))
                {
                    break;
                }
            } 
        }
    }

    void onClose(params object[] args)
    {
        //通知主界面.12点
        ((ThreeWorldView)RootView).TimeToTwelveClock();      
        //关闭自己
        Close();
        //解绑Pvp
        GameNetBase.getNet<ThreeWorldNet>().DestoryPvPScene(null);               
        Log.l("中控断开连接");
    }

    void onDisconnect(params object[] args)
    {
        onClose();
    }

    /// <summary>
    /// Preview slots for the player's picks. SetMySelectRoleShow creates them once and reuses them
    /// on later calls.
    /// </summary>
    List<TwHeroMsgShow> mRoleMsgs = new List<TwHeroMsgShow>();

}
