/*
 * A popup describing the combined skill. It fills the name and description from the skill config,
 * and OK closes this popup first and then the passed-in final-level view.
 */
using UnityEngine;

public class JiBanCombineSkillView : BaseViewWidgets
{
    private FUIButton okBtn;
    private UILabel skillNameLabel;
    private UILabel skillDesLabel;

    protected override void Awake()
    {
        base.Awake();
        okBtn = Utils.FindObj<FUIButton>(transform, "okBtn");
        skillDesLabel = Utils.FindObj<UILabel>(transform, "skillDes");
        skillNameLabel = Utils.FindObj<UILabel>(transform, "skillName");
    }

    public void InitCombineSkillView(string skillId, JiBanPassFinalLevelView passFinalLevelEffectView)
    {
        SkillConfig skillInfo = GameConfig.get<SkillConfig>(skillId);
        skillDesLabel.text = skillInfo.desc;
        skillNameLabel.text = skillInfo.name;
        okBtn.OnClickCallback = (go) => 
        {
            Close();
            passFinalLevelEffectView.Close();
        };
    }
}
