/*
 * Opponent entry for the honour war: it hides the win count and rank rows, and on attack it
 * records the opponent in the model and raises the embattle event.
 */
using UnityEngine;

/// <summary>
/// 荣耀战角色信息
/// </summary>
public class HonourWarChallengeInfo : ChallengeInfoBase
{
    public override void Init()
    {
        base.Init();
        mWinNum.transform.parent.gameObject.SetActive(false);
        mRank.transform.parent.gameObject.SetActive(false);
    }
    public override void OnClickAttackBtn(GameObject go)
    {
        HonourWarModel.inst.GetChallengeGuard();
        HonourWarModel.inst.GetChallengeTeam();
        HonourWarModel.inst.siftingRival = mOpponentRole;
        GlobalEvent.dispatch(eEventName.HonourWarShowSiftingEmbattle, false);
    }
}
