/*
 * Routes the guild boss feature's requests to ArmyBossNet and turns their untyped results into
 * typed callbacks. Refreshes come from three sources: the army_boss server push, the five o'clock
 * and guild-release events, and the RefreshArmyBossData event. Each re-fetches the initial info,
 * and the first two also dispatch ArmyBossViewRefresh. Showing the view loads the boss list first
 * when the model has none, then the initial info, and shows the view only when that succeeds.
 * Kill-award claims also update the claim records in ArmyBossModel that the award widgets read.
 */
using System;

public class ArmyBossController : BaseController
{
    public ArmyBossController() : base(typeof(ArmyBossView),eEventName.ArmyBossViewShow, eEventName.ArmyBossViewClose)
    {
        this.SetModel<ArmyBossModel>();
        Listening();
        GlobalEvent.add(eEventName.RefreshArmyBossData, GetBossInfoToRadio);
        GlobalEvent.add(eEventName.TimeToFiveClock, OnFiveHourRefresh); //时间五点刷新
        GlobalEvent.add(eEventName.SociatyCancelReleaseEnd, OnFiveHourRefresh); //联盟释放十五分钟走的时间也是5点刷新时间
    }

    /// <summary>
    /// 监听事件推送
    /// army_boss
    /// </summary>
    public void Listening()
    {
        GlobalNet.addEvent("army_boss", (msg,connect) =>
           {
               Log.l( "~~~~" + msg.toJsonString());
               // The push body is only logged. The data is re-fetched with GetInitInfo, and the
               // view refresh is dispatched whatever that request returns.
               GetInitInfo(b=>
               GlobalEvent.dispatch(eEventName.ArmyBossViewRefresh));
           });
    }

    void OnPreShowGetInfo(bool result, params object[] args)
    {
        
    }

    void OnFiveHourRefresh(params object[] args)
    {
        // Only players whose guild name is set refresh. The refresh also loads the initial info,
        // and both events fire whatever the result.
        if (!SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
            GetBossInfo(b =>
            {
                GlobalEvent.dispatch(eEventName.ArmyBossViewRefresh);
                GlobalEvent.dispatch(eEventName.TimeToArmyBossRefresh);//功能开了 红点数据推送
            },true);
    }

    /// <summary>
    /// boss刷新推送
    /// </summary>
    void GetBossInfoToRadio(params object[] args)
    {
        // Skips the fetch while the guild boss activity is closed.
        if (!SociatySystemModel.s_instance.CheckSociatyActOpen(eSociatyActivity.armyBoss)) return;
        GetInitInfo(null);
    }

    protected override void onPreShow(params object[] args)
    {
        // The handle keeps the UI sync combiner waiting until the callback below finishes it,
        // which happens on success and failure alike.
        AsyncCombiner.AsyncHandle handle = SyncUiEvent.Get(args).Combiner.CreateAsyncHandle();
        CallBack<bool> call = (b) => 
        {
            if (b)
            {
                base.onPreShow(args);
            }
            else
            {
                // On failure the boss view is not shown. The guild system view is opened instead,
                // unless it is already up.
                if (!BaseView.isShow<SociatySystemView>())
                {
                    SyncUiEvent ui = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.SociatySystemShow, ui);
                }
            }
            handle.Finish();
        };
        // A missing or empty boss id map means the boss list has not been loaded, so it is fetched
        // first with the initial info chained after it.
        if (ArmyBossModel.inst.bossIdDic ==null || ArmyBossModel.inst.bossIdDic.Count == 0)
        {
            GetBossInfo(call, true);
        }
        else
        {
            GetInitInfo(call);
        }
    }

    /// <summary>
    /// 刷新五点 推送 s_army_boss_refresh
    /// </summary>
    public void GetBossInfo(CallBack<bool> call,bool isGetInitInfo = false)
    {
        if (!SociatySystemModel.s_instance.CheckSociatyActOpen(eSociatyActivity.armyBoss))
        {
            // With the activity closed, the callback fires at once with false and no request is
            // sent.
            if (call != null) call(false);
            return;
        }
        this.getNet<ArmyBossNet>().GetBossList((object result) =>
        {
            // Results other than bool invoke no callback.
            if (result is bool)
            {
                bool b = (bool)result;
                // When chaining, the boss-list result is not checked. The initial info is
                // requested, and its result alone reaches the caller.
                if (isGetInitInfo)
                {
                    GetInitInfo(val1 =>
                    {
                        if (call != null) call(val1);
                    } );
                }
                else
                {
                    if (call != null) call(b);
                }
            }
        });
    }

    /// <summary>
    /// 公会boss 界面的初始信息 
    /// </summary>
    public void GetInitInfo(CallBack<bool> _call)
    {
        this.getNet<ArmyBossNet>().GetInitInfo((object result) =>
        {
            if (result is bool && _call != null)_call((bool)result);
        });
    }

    /// <summary>
    /// boss HP
    /// </summary>
    public void GetBossHp(int index, CallBack<ArmyBossHpInfo> call)
    {
        this.getNet<ArmyBossNet>().GetBossHp(index, (object result) =>
        {
            if (result is ArmyBossHpInfo && call != null) call((ArmyBossHpInfo)result);
        });
    }

    //战斗
    public void Fight(int index, string roles)
    {
        this.getNet<ArmyBossNet>().Fight(index, roles, (object result) =>
        {
            // The fight result is read as a nested ErlArray whose first element's first value is
            // the level id used to load the battle scene. The full result is handed to the scene
            // loading as well.
            ErlArray fightinfo = result as ErlArray;
            string level_id = ((fightinfo.Value[0] as ErlArray)).Value[0].getValueString();
            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(level_id), result);
           
        });

    }


    /// <summary>
    /// 领取击杀奖励
    /// index boss的 index 值
    /// type 0,接击杀奖励,1.领取伤害奖励
    /// eg:{s_army_boss_award,Boss的index,0.击杀}   
    /// </summary>
    public void GetKillAward(int bossIndex,CallBack<bool, bool> _call)
    {
        // Type 0 requests the kill award.
        this.getNet<ArmyBossNet>().GetAward(bossIndex, 0, (object result) =>
        {
            if (result is bool)
            {
                bool success = (bool)result;
                // First-kill status is read before the model is updated, so the callback reports
                // which award was claimed. Example: the first claim on index 2 adds 2 to the list,
                // records 0 and reports (true, true); a later claim records 1 and reports (true,
                // false).
                bool isfirstkill = !ArmyBossModel.inst.alreadyGetFirstKillAwardList.Contains(bossIndex);
                if (success)
                {
                    if(isfirstkill)
                    {
                        ArmyBossModel.inst.alreadyGetFirstKillAwardList.Add(bossIndex);
                        // The entry is set rather than added, so an existing entry for the index is overwritten.
                        ArmyBossModel.inst.alreadyGetKillAwardDic[bossIndex] = 0;
                    }
                    else
                    {
                        ArmyBossModel.inst.alreadyGetKillAwardDic[bossIndex] = 1;
                    }
                }
                if (_call != null) _call(success, isfirstkill);
            }
        });
    }

    /// <summary>
    /// 领取伤害奖励
    /// index boss的 index 值
    /// type 0,接击杀奖励,1.领取伤害奖励
    /// eg:{s_army_boss_award,Boss的index,1.伤害}   
    /// </summary>
    public void GetHurtAward(int bossIndex, CallBack<bool> _call)
    {
        this.getNet<ArmyBossNet>().GetAward(bossIndex, 1, (object result) =>
        {
            // A bool result with a null callback also reaches the error log.
            if (result is bool && _call != null)
            {
                _call((bool)result);
            }
            else
            {
                Log.error("伤害领奖参数错误");
            }
        });
    }

    /// <summary>
    /// c_army_boss_rank 获取合计页 排名
    /// </summary>
    public void GetSumBossRank(CallBack<MyList<RankData>> _call)
    {
        // Rank request 0 asks for the summary page. The callback runs even when the result is not
        // a rank list, and then receives null.
        this.getNet<ArmyBossNet>().GetRankInfo(0, (object result) =>
        {
            MyList<RankData> list = result as MyList<RankData>;
            _call(list);
        });
    }

    /// <summary>
    /// c_army_boss_rank 获取boss页 排名
    /// </summary>
    public void GetUnitBossRank(int bossIndex,CallBack<MyList<RankData>> _call)
    {
        this.getNet<ArmyBossNet>().GetRankInfo(bossIndex ,(object result) =>
        {
            MyList<RankData> list = result as MyList<RankData>;
            // Per-boss results that are not a rank list are dropped without calling back.
            if (list != null) _call(list);
        });
    }
}
