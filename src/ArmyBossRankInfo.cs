/*
 * Fills one row of the boss ranking with the player's name, total damage, rank picture and number,
 * and a VIP badge that is shown only for VIP levels above zero.
 */
using UnityEngine;


public class ArmyBossRankInfo : MonoBehaviour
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

    }

    public void Init(RankData r, int index)
    {
        // The child widgets are looked up again on every Init call, so Init works even before this
        // component's own startup has run.
        InitObject();
        m_Index = index;
        m_RankData = r;
        m_Name.text = r.userName;
        m_Power.text = Lang.get("Army_Boss_SumHurt");
        m_PowerValue.text = r.hurt.ToString();
        // The rank picture is chosen by RankModel from the rank and this row object.
        RankModel.inst.SetRankPic(r.rank, this.gameObject);
        m_RankNum.text = r.rank.ToString();
        if (r.vip > 0)
        {
            mVipObj.SetActive(true);
            mVipCount.text = r.vip.ToString();
        }
        else mVipObj.SetActive(false);


    }
}
