/*
 * Fills one row of the battle-log list with the opponent's name, level, time and head, a win or
 * fail flag, an attack or guard sprite, and an unread red dot. UpdateView reads whether the log
 * was seen before marking it seen, so the dot reflects the state before this display. Clicking the
 * view button requests the replay: an error string becomes a tip, and any other reply sets the
 * opponent, log, camp and hero lists on the models before dispatching the battle replay event.
 */
using UnityEngine;
using System;
/// <summary>
/// 跨服战战报item
/// </summary>
public class ServerWarLogItem : BaseViewWidgets
{
    /// <summary>
    /// 左侧进度的判定
    /// </summary>
    private UISprite mKeySpr;

    /// <summary>
    /// 防守还是攻击
    /// </summary>
    private UISprite mStateSpr;

    /// <summary>
    /// 头像
    /// </summary>
    private FUITexture mHeadTex;

    /// <summary>
    /// 时间
    /// </summary>
    private FUILabel mTimeLab;

    /// <summary>
    ///  名称
    /// </summary>
    private FUILabel mNameLab;

    /// <summary>
    ///  等级
    /// </summary>
    private FUILabel mLevelLab;

    /// <summary>
    /// 查看按钮
    /// </summary>
    private FUIButton mBtn;

    /// <summary>
    /// 红点
    /// </summary>
    private GameObject mRedPoint;

    private ServerWarLogData mData;

    protected override void Awake()
    {
        base.Awake();
        Transform trans = this.transform;
        mKeySpr = find<UISprite>(trans, "keySpr");
        mStateSpr = find<UISprite>(trans, "stateSpr");
        mHeadTex = find<FUITexture>(trans, "iconTex");
        mTimeLab = find<FUILabel>(trans, "timeLab");
        mNameLab = find<FUILabel>(trans, "nameLab");
        mLevelLab = find<FUILabel>(trans, "level/Label");
        mBtn = find<FUIButton>(trans, "lookBtn");
        mRedPoint = trans.Find("red").gameObject;
        
        mBtn.OnClickCallback = OnClickLookBattle;
    }

    public void UpdateView(ServerWarLogData data)
    {
        mData = data;
        ServerWarModel model = ServerWarModel.inst;

        // Order matters: the seen flag is read before LookFile marks it, otherwise the dot could
        // never appear.
        mData.isLook = model.IsLookLog(mData.logSid);
        model.LookFile(mData.logSid);

        mNameLab.text = mData.nameStr;
        mLevelLab.text = mData.lv.ToString();
        mTimeLab.text = Utils.FormatDateTime(mData.time);
        GameUtils.SetSkinIconTex(mData.iconStr, false, mHeadTex);
        // State "1" is drawn as an attack, so the red dot appears only on unseen guard logs.
        mRedPoint.SetActive(!mData.isLook && !mData.state.Equals("1"));

        // Result "1" draws the win flag; every other value draws the fail flag.
        mKeySpr.spriteName = mData.result.Equals("1") ? "win_flag" : "fail_flag";
        mStateSpr.spriteName = mData.state.Equals("1") ? "attack" : "guard";
    }

    /// <summary>
    /// 点击查看战报
    /// </summary>
    /// <param name="go"></param>
    private void OnClickLookBattle(GameObject go)
    {
		// The log's state value is converted to an int and stored as the head position before the
		// request is sent.
		BattleSceneManager.inst.PVPNetMng.myHeadPos=ClassStaticEx.ToInt(mData.state);
        GameNetBase.getNet<ServerWarNet>().LookBattleLog(mData.logSid, (logMsg) =>
        {
            object logInfo = logMsg.getValue("msg");
            // An ErlString "msg" is treated as an error text and shown as a tip, and no replay is
            // started.
            if (logInfo is ErlString)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)logInfo).getValueString());
            }
            else
            {
                TeamFightUser newOpponent = new TeamFightUser();
                newOpponent.Name = mData.nameStr;
                newOpponent.Icon = mData.iconStr;
                newOpponent.IsNpc = false;
                newOpponent.Server = mData.serverStr;
                newOpponent.Lv = mData.lv;
                ServerWarModel.inst.Opponent = newOpponent;
                ServerWarModel.inst.CurrentLog = mData;
                BattleBackModel.inst.GameOverCamp = ClassStaticEx.ToByte( mData.result);
                // When the local side attacked (state "1"), the attack team is "mine" and the
                // guard team is the enemy; otherwise the two are swapped.
                ServerWarModel.inst.FightMyHerosList = mData.state.Equals("1") ? mData.AttackTeamHeros : mData.GuardTeamHeros;
                ServerWarModel.inst.FightEnemyHerosList = mData.state.Equals("1") ? mData.GuardTeamHeros : mData.AttackTeamHeros;
                SyncUiEvent evetn = new SyncUiEvent(new BattleLogInfo { logId = mData.logSid, type = Def.eSceneType.ServerWar, logMsg = logMsg });
                // TryFinish is called after the dispatch, once listeners have had the chance to
                // join the event.
                GlobalEvent.dispatch(eEventName.BattleBackShow, evetn);
                evetn.TryFinish();
            }
        });
    }
}
