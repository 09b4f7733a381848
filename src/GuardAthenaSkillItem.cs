/*
 * Shows one Guard Athena skill button with its "Lv.N" label. Awake finds the child label and
 * button, initData binds the skill, its id and the owning view, and UpdateSkill swaps the data and
 * refreshes the level text.
 */
using BattleSystem;
using UnityEngine;

public class GuardAthenaSkillItem : MonoBehaviour {
    public UILabel lvLabel;
    public FUIButton btn;
    public BattleSkillData skillData;
    GuardAthenaView guardView;
    private string m_id;
    private Vector3 mInitPos;

    private void Awake()
    {
        lvLabel = transform.Find("lv").gameObject.GetComponent<UILabel>();
        btn = transform.Find("icon").GetComponent<FUIButton>();
    }

    public void initData(BattleSkillData _skillData, GuardAthenaView _view)
    {
        skillData = _skillData;
        m_id = skillData.DB.id;
        lvLabel.text = "Lv."+_skillData.Lv;

        guardView = _view;
        
    }

    public void UpdateSkill(BattleSkillData _skillData)
    {
        skillData = _skillData;
        lvLabel.text = "Lv." + _skillData.Lv;
    }

}
