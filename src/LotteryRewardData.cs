/*
 * A lottery reward type that adds nothing to BaseRewardData, and a holder that resolves a role
 * config from its sid in SetData.
 */
using UnityEngine;

public class LotteryRewardData : BaseRewardData {
    public LotteryRewardData() { }
}
public class LotterySpeicalStarData{
    string mRoleSid;
    RoleConfig mRoleConfig;

    public void SetData(string sid)
    {
        mRoleSid = sid;
        mRoleConfig = Config.get<RoleConfig>(mRoleSid);
    }

    public RoleConfig roleConfig { get { return mRoleConfig; } }
}
