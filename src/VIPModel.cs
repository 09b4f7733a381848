/*
 * Holds VIP state for the client and is reached through Inst from the Facade module registry. It
 * keeps the VIP gift levels recorded as bought and a first-recharge flag. The flag's setter
 * dispatches global events to show or close the first-recharge button. It also provides a lookup
 * of one privilege value from the VipConfig of a given level.
 */
using System.Collections.Generic;

public class VipModel:BaseModel
{
    public static VipModel Inst
    {
        get
        {
            return Facade.getModuleModel<VipController, VipModel>();
        }
    }
    public VipModel():base()
    {
        buyVipGifts = new List<string>();
    }
    public void AddBuyVipGift(string vipLv)
    {
        // Duplicates are not filtered. CheckVipGiftIsBuy compares level strings by value, so "5"
        // and "05" count as different levels.
        buyVipGifts.Add(vipLv);
    }
    public bool CheckVipGiftIsBuy(string vipLv)
    {
        return buyVipGifts.Contains(vipLv);
    }
    private bool mIsFirstReCharged;
    public bool isFirstReCharged
    {
        get
        {
            return mIsFirstReCharged;
        }
        set
        {
           
            // Setting true when it is already true does nothing. Setting false when it is already
            // false dispatches ShowFistReChargeBtn. Either change of value dispatches
            // CloseFirstReChargeBtn, so switching the flag from true back to false also closes the
            // button rather than showing it.
            var last = mIsFirstReCharged;
            mIsFirstReCharged = value;
            if (last && value)
                return;
            if (!last && !value)
            {
                GlobalEvent.dispatch(eEventName.ShowFistReChargeBtn);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.CloseFirstReChargeBtn);
            }
        }
    }
    private VipConfig m_VipConfig;

    private List<string> buyVipGifts;//购买过的VIP礼包

    /// <summary>
    /// Loads the VipConfig for the level on every call and caches it in m_VipConfig. It then
    /// returns the field for the privilege as a float; privileges not listed in the switch return
    /// -1.
    /// </summary>
    public float GetVipSpecialPower(VipPrivilege v, int vipLv)
    {
        this.m_VipConfig = GameConfig.get<VipConfig>(vipLv.ToString());
        switch (v)
        {
            case VipPrivilege.sweepOne:
                return m_VipConfig.sweepOne;
            case VipPrivilege.levelReset:
                return m_VipConfig.levelReset;
            case VipPrivilege.emLevelReset:
                return m_VipConfig.emLevelReset;
            case VipPrivilege.pveAuto:
                return m_VipConfig.pveAuto;
            case VipPrivilege.powerBuyLimit:
                return m_VipConfig.powerBuyLimit;
            case VipPrivilege.arenaBuyLimit:
                return m_VipConfig.arenaBuyLimit;
            case VipPrivilege.resetArenaCD:
                return m_VipConfig.resetArenaCD;
            case VipPrivilege.pointGoldLimt:
                return m_VipConfig.pointGoldLimt;
            case VipPrivilege.pointGoldCrit:
                return m_VipConfig.pointGoldCrit;
            case VipPrivilege.mysticalMan:
                return m_VipConfig.mysticalMan;
            case VipPrivilege.signVipAward:
                return m_VipConfig.signVipAward;
            case VipPrivilege.retroactive:
                return m_VipConfig.retroactive;
            case VipPrivilege.mysticalBoxShow:
                return m_VipConfig.mysticalBoxShow;
            case VipPrivilege.mysticalBoxUse:
                return m_VipConfig.mysticalBoxUse;
            case VipPrivilege.mazeResetLimit:
                return m_VipConfig.mazeResetLimit;
            case VipPrivilege.athenaResetLimit:
                return m_VipConfig.athenaResetLimit;
            case VipPrivilege.athenaGold:
                return m_VipConfig.athenaGold;

            case VipPrivilege.stoleSweepOpen:
                return m_VipConfig.stoleSweepOpen;
            case VipPrivilege.stoleBuyLimt:
                return m_VipConfig.stoleBuyLimt;
            case VipPrivilege.garrisonResources:
                return m_VipConfig.garrisonResources;
            case VipPrivilege.rewardLimit:
                return m_VipConfig.rewardLimit;

            default:
                return -1f;


        }
    }
}
