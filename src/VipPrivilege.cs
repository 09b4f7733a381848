/// <summary>
/// Twenty-eight VIP privilege identifiers numbered 0 to 27 in declaration order; inserting or
/// reordering members shifts every later number, so anything relying on those integers would see
/// different members.
/// </summary>
public enum VipPrivilege
{
    sweepOne,
    sweepTen,
    levelReset,
    emLevelReset,
    pveAuto,
    powerBuyLimit,
    arenaBuyLimit,
    arenaRefresh,
    resetArenaCD,
    pointGoldLimt,
    pointGoldCrit,
    mysticalMan,
    signVipAward,
    retroactive,
    mysticalBoxShow,
    mysticalBoxUse,
    mazeResetLimit,
    athenaResetLimit,
    athenaGold,
    stoleSweepOpen,
    stoleBuyLimt,
    unionDonateLimitGold,
    unionDonateLimitDiamond,
    unionSoldiers,
    banquet,
    sharaBuyLimit,
    garrisonResources,
    rewardLimit,
}
