/*
 * Builds the loading-screen info for a multi-team summit battle from the model's battle and
 * loading data.
 */
using UnityEngine;

public static class SummitPVPNetUtils
{
    /// <summary>
    /// 获取战斗信息
    /// </summary>
    /// <returns></returns>
    public static TeamFightLoadingInfo GetBattleLoading()
    {
        SummitPVPNetModel model = SummitPVPNetModel.Inst;
        TeamFightLoadingInfo data = new TeamFightLoadingInfo();

        data.LevelDB = GameConfig.get<LevelConfig>(model.BattleDatas[0].Value[0].getValueString());
        data.FightType = Def.eLoadTeamFightType.SummitPVPNetMulti;
        data.Team = model.BattleCurBout;
        data.IsLoadNewScene = true;
        // The bout is one-based: bouts 0 and 1 both use BattleDatas[0], and bout 2 uses index 1.
        data.BattleData = model.BattleDatas[model.BattleCurBout > 0 ? model.BattleCurBout - 1 : 0];
        // Slot 0 holds this player's side and slot 1 the enemy.
        data.Owner = model.BattleLoadingDatas[0];
        data.Enemy = model.BattleLoadingDatas[1];
        data.ShowCompleteCall = () => BaseView.closeAllView(typeof(TeamFightLoadingView).Name);
        return data;
    }
}
