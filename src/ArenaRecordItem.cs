/*
 * One row of the arena battle record list, filled from an ArenaMoreRecordInfo with name, time,
 * power, icon, level, points and a win or loss flag. Awake caches the child widgets by path;
 * InitItemInfo then writes them and shows the record button only for entries with isRecord set.
 */
using UnityEngine;

public class ArenaRecordItem : MonoBehaviour
{
    private Transform m_Transform;
    private FUILabel m_Name;
    private FUILabel mfightValue;
    private FUILabel mTime;
    private FUILabel getPointsValue;
    private FUITexture m_Icon;
    private FUIButton recordButton;
    private FUILabel m_Lv;
    private UISprite m_Rank;
    private UISprite m_RankUnit;
    private Transform m_RankCon;
    private UIGrid m_RankGrid;
    private ArenaMoreRecordInfo m_RankData;
    private FUIButton BtnMore;

    void Awake()
    {
        m_Transform = this.gameObject.transform;
        m_Name = Utils.FindObj<FUILabel>(m_Transform, "Name");
        mfightValue = Utils.FindObj<FUILabel>(m_Transform, "fightValue");
        mTime = Utils.FindObj<FUILabel>(m_Transform, "time");
        getPointsValue = Utils.FindObj<FUILabel>(m_Transform, "getPoints/Value");
        m_Icon = Utils.FindObj<FUITexture>(m_Transform, "Head");
        m_Lv = Utils.FindObj<FUILabel>(m_Transform, "Head/Lv/Lv");
        m_Rank = Utils.FindObj<UISprite>(m_Transform, "Rank");
        recordButton = Utils.FindObj<FUIButton>(m_Transform, "BtnRecord");
        BtnMore = m_Transform.GetComponent<FUIButton>();
        recordButton.OnClickCallback = OnClickRecord;
    }
    private void OnClickRecord(GameObject go) { }
    public void InitItemInfo(ArenaMoreRecordInfo info)
    {
        m_RankData = info;
        m_Name.text = m_RankData.name;
        // fightTime is turned into display text by GameUtils.GetTimeFormat.
        mTime.text = GameUtils.GetTimeFormat(m_RankData.fightTime);
        // The power label is the rolePower text followed directly by fightValue.
        mfightValue.text = Lang.get("rolePower") + info.fightValue;
        // iconId is a string read with int.Parse, which throws on non-numeric text.
        ArenaMoreModel.Inst.SetIcon(int.Parse(m_RankData.iconId), m_Icon);

        if (info.isRecord) recordButton.gameObject.SetActive(true);
        else {
            recordButton.gameObject.SetActive(false);
        }
        // Level and points are assigned as they are, with no formatting.
        m_Lv.text = m_RankData.level;
        getPointsValue.text = m_RankData.mPoints;
        // A win shows "win_flag"; anything else shows "fail_flag".
        m_Rank.spriteName = m_RankData.win ? "win_flag" : "fail_flag";
    }
}
