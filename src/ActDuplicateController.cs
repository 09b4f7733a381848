/*
 * Drives the activity dungeon screens. On show it fetches all activity data from the server before
 * letting the base controller open the view, and it fetches again whenever the refresh event
 * fires, then announces that the refresh has ended. When it is shown with a difficulty request, it
 * opens that difficulty's panel directly. Fight sends the chosen team, records the current
 * activity, difficulty and first-win flag on the model, starts scene loading and updates the
 * player's PVE points.
 */
using UnityEngine;
using BattleSystem;

public class ActDuplicateController:BaseController
{
    public ActDuplicateController():base(typeof(ActDuplicateView),eEventName.ActDuplicateShow,eEventName.ActDuplicateClose)
    {
        this.SetModel<ActDuplicateModel>();
        GlobalEvent.add(eEventName.ActDuplicateDataRefesh,DoGetNewInfo,false);
    }

    protected override void onPreShow(params object[] args)
    {
        // base.onPreShow runs only inside the callback, so the view opens after the server reply
        // instead of with stale model data.
        GetAllInfo(()=>
            {
                base.onPreShow(args);
            });
    }

    protected override void onShow(params object[] _args)
    {
        base.onShow (_args);
        object[] args = SyncUiEvent.GetArgs(_args);
        // Expects exactly three args: the event name, the activity id string and the difficulty
        // int. A wrong type leaves actid empty or diff at -1, and an unknown id or a failed
        // CheckIsShow shows nothing extra.
        if(args != null && args.Length == 3)
        {
            if(args[0] is eEventName && (eEventName)args[0] == eEventName.ActDuplicateDiffShow)
            {
                string actid = string.Empty;
                int diff = -1;

                if(args[1] is string)
                    actid = (string)args[1];
                if(args[2] is int)
                    diff = (int)args[2];

                ActDuplicateData data = null;
                if(ActDuplicateModel.inst.dataDic.TryGetValue(actid,out data))
                {
                    if(ActDuplicateModel.inst.CheckIsShow(data))
                    {
                        ActDuplicateView mView = this.GetView<ActDuplicateView>();
                        mView.ShowDifffView(data,diff);
                    }
                }
            }
        }
    }

    public void GetAllInfo(CallBack _call)
    {
        GameNetBase.getNet<ActDuplicateNet>().GetAllInfo(o=>{
            if(_call != null)
                _call();
        });
    }

    public void Fight(string chooseRole,string actId,int diff,string levelid,CallBack<object> _call)
    {
        GameNetBase.getNet<ActDuplicateNet>().Fight(chooseRole,actId,diff,o=>{
            var o1 = o as ErlArray;
            string battleid = ((o1.Value[0] as ErlArray).Value[0]).getValueString();
            
            ActDuplicateModel.inst.currActId = actId;
            ActDuplicateModel.inst.currDifficulty = diff;
            ActDuplicateData data = ActDuplicateModel.inst.dataDic[actId];
            ActDuplicateModel.inst.currIsFirst = data.CheckFirstWin(diff);

            SceneLoadingController.dispatch(eEventName.SceneLoading,GameConfig.get<LevelConfig>(battleid),o1);
            
            // Reply slots used: slot 0 holds a nested array whose first value is the battle id,
            // slot 2 the new point total and slot 3 the recovery timeout.
            int points = o1.Value[2].getValueString().ToInt();
            long timeout = o1.Value[3].getValueString().ToLong();
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint,points);
            UserInfoModel.inst.SetInitPveTime(timeout,points);

            GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
            GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
        });
    }

    public void DoGetNewInfo(params object[] args)
    {
        GetAllInfo(()=>
            {
                GlobalEvent.dispatch(eEventName.ActDuplicateDataRefeshEnd);
            });
    }
}
