/*
 * Fills one arena battle report row from an ArenaBattleReportInfo. Awake looks up the child
 * widgets once, and InitArenaReportItem then sets the win/lose flag, the rank-change arrow and
 * amount, the opponent icon, the attack or defence marker, the level, the name and the elapsed
 * time. The report button asks BattleBackNet for the battle log. When the log comes back, it
 * copies the report's sides, name, icon and level into ArenaModel and the result into
 * BattleBackModel, then dispatches BattleBackShow with the log.
 */
using System;
using UnityEngine;
public class ArenaReportItem : BaseViewWidgets
{
    private UISprite WinLose;//胜利
    private UISprite arrowSp;//排名升降
    private UILabel changeValue;//排名升降值
    private FUITexture roleIcon;//挑战者头像
    private UILabel roleLevel;//挑战者等级
    private UILabel roleName;//挑战者名字
    private UILabel roleTime;//距上一次挑战时间
    private FUIButton shareBtn;//分享
    private FUIButton battleReprotBtn;//战报
    private UISprite UI_AtkOrDef;//攻守标记
    ArenaBattleReportInfo mReportInfo;

    protected override void Awake()
    {
        base.Awake();
        WinLose = Utils.FindObj<UISprite>(transform, "RankValue");
        arrowSp = Utils.FindObj<UISprite>(transform, "Anchor");
        changeValue = Utils.FindObj<UILabel>(transform, "Value");
        roleIcon = Utils.FindObj<FUITexture>(transform, "challengerIcon");
        roleLevel = Utils.FindObj<UILabel>(transform, "Level");
        roleTime = Utils.FindObj<UILabel>(transform, "TimeValue");
        shareBtn = Utils.FindObj<FUIButton>(transform, "BtnShare");
        roleName = Utils.FindObj<UILabel>(transform, "ChallengerName");
        battleReprotBtn = Utils.FindObj<FUIButton>(transform, "BtnReport");

        UI_AtkOrDef = this.find<UISprite>("AtkOrDef");

    }
    /// <summary>
    /// Both button callbacks are reassigned on every call, so a reused row keeps only the latest
    /// handlers. An AtkOrDef of 1 shows the attack marker, 0 shows the guard marker, and any other
    /// value hides the marker. An empty OpponentIcon clears the texture instead of loading one.
    /// </summary>
    public void InitArenaReportItem(ArenaBattleReportInfo reportInfo)
    {
		mReportInfo = reportInfo; 
        //分享
        shareBtn.OnClickCallback = (GameObject _go) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openArenaShare"), Vector3.zero);
            };
        //战报
        battleReprotBtn.OnClickCallback = (GameObject _go) =>
        {
            GameNetBase.getNet<BattleBackNet>().GetLogInfo(mReportInfo.BattleLogId, (logMsg) =>
            {
                var errMsg = logMsg.getValue("msg");
                // An error comes back as an ErlString under "msg"; any other value there is
                // treated as a valid log.
                if (errMsg is ErlString)//返回错误信息
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, errMsg.getValueString());
                }
                else//正确信息
                {
                    //转数据
                                        ArenaModel.Inst.currentFightRole=new ArenaOpponentInfo();
                    // reportInfo is the parameter captured when the handler was assigned, while
                    // BattleLogId and IsWin are read from mReportInfo; the start of this method
                    // sets both to the same object.
                    ArenaModel.Inst.currentFightRole.oppoentRoleInfos = reportInfo.oppoentRoleInfos;
                    ArenaModel.Inst.currentFightRole.myRoleInfos = reportInfo.myOppoentRoleInfos;
                    ArenaModel.Inst.currentFightOppoentName = reportInfo.OpponentName;
                    ArenaModel.Inst.currentFightOppoentStyle = reportInfo.OpponentIcon;
                    ArenaModel.Inst.m_currentFightOpponetLevel = reportInfo.OpponentLevel.ToInt();

                    BattleBackModel.inst.GameOverCamp = mReportInfo.IsWin ?1:0;
                    var sync =new SyncUiEvent( new object[] { new BattleLogInfo() { logId= mReportInfo.BattleLogId,type= Def.eSceneType.PVP,logMsg= logMsg ,otherDatas=new object[]{ mReportInfo} } });
					 GlobalEvent.dispatch(eEventName.BattleBackShow,sync);

					sync.TryFinish();
                }
            });
        };
		
        //胜利失败
        if (reportInfo.IsWin)
        {
            WinLose.spriteName = "win_flag";
        }
        else
        {
                WinLose.spriteName = "fail_flag";
        }
        //升降变化量
        changeValue.text = Mathf.Abs( Utils.StrToInt(reportInfo.RankChange)).ToString();
        // A changeWay of 1 shows the up arrow and any other nonzero value shows the down arrow; 0
        // leaves the sprite as it already is.
        if (reportInfo.changeWay == 1)
        {
            arrowSp.spriteName = "btn_up_1";
        }
        else if (reportInfo.changeWay != 0)
        {
            arrowSp.spriteName = "btn_down";
        }
        //对手头像
             if (!string.IsNullOrEmpty(reportInfo.OpponentIcon))
                 GameUtils.SetSkinIconTex(reportInfo.OpponentIcon, false, roleIcon);
             else 
             roleIcon.mainTexture = null;
        //攻守标记
                if (reportInfo.AtkOrDef == 1)
                    UI_AtkOrDef.spriteName = "attack";
                else if (reportInfo.AtkOrDef == 0)
                    UI_AtkOrDef.spriteName = "guard";
                else
                    UI_AtkOrDef.gameObject.SetActive(false);
        //对手等级
                roleLevel.text = reportInfo.OpponentLevel;

        roleName.text = reportInfo.OpponentName;
        //时间
		
        roleTime.text = DateDiff(reportInfo.BattleTime);
    }
    private string DateDiff(string seconds)
    {
        string dateDiff = string.Empty;
        // Appending seven zeros multiplies the seconds by 10,000,000, the number of TimeSpan ticks
        // per second. For example, "90" becomes 900000000 ticks, which is 90 seconds and lands in
        // the minutes branch as 1.
        TimeSpan ts = new TimeSpan(Utils.StrToLong(seconds + "0000000"));
                // Only the largest unit is shown. Over 365 days gives whole years; 31 to 365 days
                // gives Days / 30, so 45 days gives 1.
                if (ts.Days > 365)
                {
                    dateDiff += (ts.Days / 365) + Lang.get("tips_yearsBefore");
                }
                else if (ts.Days > 30 && ts.Days <= 365 )
                {
                    dateDiff += (ts.Days / 30) + Lang.get("ScriptLang_151");
                }
                else if (ts.Days <= 30 && ts.Days * 24 >= 24 && ts.Hours <= ts.Days * 24)
                {
                    dateDiff += ts.Days + Lang.get("tips_daysBefore");
                }
                else if (ts.Days <= 0 && ts.Hours > 0)
                {
                    dateDiff += ts.Hours + Lang.get("tips_hoursBefore");
                }
                else if (ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes > 0)
                {
                    dateDiff += ts.Minutes + Lang.get("tips_minsBefore");
                }
                else if (ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes <= 0 && ts.Seconds > 0)
                {
                    dateDiff += ts.Seconds + Lang.get("ScriptLang_35");

                }
        // A zero or negative span matches no branch and returns an empty string.
        return dateDiff;

    }
}
