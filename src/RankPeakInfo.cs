/*
 * Fills one peak-ranking row with the name, the power label and value, the vip badge, and the
 * medal and rank number through RankModel.SetRankPic. Clicking a row other than the local player's
 * asks RankModel for that player's state under Rank.peak.
 */
using System;
using UnityEngine;
using Lorbebex;
public class RankPeakInfo : MonoBehaviour
{
    private FUILabel m_Name;
    private FUILabel m_Power;
    private FUILabel m_PowerValue;
    private GameObject mVipObj;
    private FUILabel mVipCount;
    private UISprite m_RankIcon;
    private FUILabel m_RankNum;

    private RankData m_RankData;
    private int m_Index;

    void InitObject()
    {
        m_Name = Utils.FindObj<FUILabel>(transform, "Name");
        m_Power = Utils.FindObj<FUILabel>(transform, "Power");
        m_PowerValue = Utils.FindObj<FUILabel>(transform, "Power/Value");
        m_RankIcon = Utils.FindObj<UISprite>(transform, "RankIcon");
        m_RankNum = Utils.FindObj<FUILabel>(transform, "RankNum");
        mVipObj = transform.Find("vip").gameObject;
        mVipCount = transform.Find("vip/count").GetComponent<FUILabel>();
    }
    public void OnClickIcon(GameObject arg0)
    {
        if (!m_RankData.userId.Equals(UserInfoModel.inst.Uid))
        {
            RankModel.inst.GetRankPlayerState(m_RankData, m_Index, Rank.peak, m_RankData.userId);
        }
    }
    public void Init(RankData r, int index)
    {
        // Children are looked up on every Init call, so no setup is needed before it.
        InitObject();
        m_Index = index;
        m_RankData = r;

        this.m_Name.text = r.userName;
        this.m_Power.text = Lang.get("peakPower");
        this.m_PowerValue.text = r.power.ToString();

        RankModel.inst.SetRankPic(r.rank, gameObject);
        this.m_RankNum.text = r.rank.ToString();

        // A vip level of 0 or less hides the badge, so a row given new data does not keep an
        // earlier badge.
        if (r.vip > 0)
        {
            mVipObj.SetActive(true);
            mVipCount.text = r.vip.ToString();
        }
        else
        {
            mVipObj.SetActive(false);
        }
    }
}
