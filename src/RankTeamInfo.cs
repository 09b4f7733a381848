/*
 * Fills one team ranking row with name, power, rank number and picture, plus an optional VIP
 * badge, and turns clicks into a player-state request.
 */
using UnityEngine;
using System;

using Lorbebex;

public class RankTeamInfo :MonoBehaviour
{
    private FUILabel m_Name;
    private FUILabel m_Power;
    private FUILabel m_PowerValue;
    private UISprite m_RankIcon;
    private FUILabel m_RankNum;
    private GameObject mVipObj;
    private FUILabel mVipCount;

    private RankData m_RankData;
    private int m_Index;

    private void InitObject ()
    {
        m_Name = Utils.FindObj<FUILabel> (transform, "Name");
        m_Power = Utils.FindObj<FUILabel> (transform, "Power");
        m_PowerValue = Utils.FindObj<FUILabel> (transform, "Power/Value");
        m_RankIcon = Utils.FindObj<UISprite> (transform, "RankIcon");
        m_RankNum = Utils.FindObj<FUILabel> (transform, "RankNum");
        mVipObj = transform.Find("vip").gameObject;
        mVipCount = transform.Find("vip/count").GetComponent<FUILabel>();
    }

    public void OnClickIcon(GameObject arg0)
    {
        // Clicking your own row does nothing. Any other row asks RankModel for that player's state
        // in the team ranking, passing the row's data and index.
        if (!m_RankData.userId.Equals(UserInfoModel.inst.Uid))
        {
            RankModel.inst.GetRankPlayerState(m_RankData, m_Index, Rank.team, m_RankData.userId);
        }
    }

    public void Init (RankData r,int index)
    {
        InitObject ();

        m_Index = index;

        m_RankData = r;
        m_Name.text = r.userName;
        m_Power.text = Lang.get("teamPower");
        m_PowerValue.text = r.power.ToString ();
        RankModel.inst.SetRankPic (r.rank, gameObject);
        m_RankNum.text = r.rank.ToString ();

        // The VIP badge shows only for a level above zero and is hidden otherwise, which also
        // clears it on reused rows.
        if (r.vip>0)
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
