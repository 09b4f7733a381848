/*
 * Builds a hero-skill widget from two child widgets, a role-info group under the child "Ri" and a
 * skill view under the child "Jn". Awake finds those children and Init creates any child widget
 * not already assigned, then drops this object's alpha to almost zero. Start brings alpha back to
 * 1, either at once or after the AsyncCombiner completes. UpdateData refreshes both children,
 * notifies the guide model and calls Finish.
 */
using UnityEngine;

/// <summary>
/// 角色技能
/// </summary>
public class HeroRoleJiNeng : BaseViewWidgets
{
    private Transform mTrans;

    /// <summary>
    /// 角色信息组
    /// </summary>
    private GameObject mRi;

    /// <summary>
    /// 技能组件
    /// </summary>
    private GameObject mJn;

    /// <summary>
    /// 角色信息组
    /// </summary>
    public HeroRoleInfo HeroRoleInfo;
    /// <summary>
    /// 技能组件
    /// </summary>
    public HeroSkillView HeroSkillView;


    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        // Children named "Ri" and "Jn" must exist under this transform; Init relies on both
        // references, so Awake must run first.
        mRi = mTrans.Find("Ri").gameObject;
        mJn = mTrans.Find("Jn").gameObject;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init() 
    {       
        base.Init();
        // A widget already assigned, for example in the inspector, is kept and not created again.
        if (null == HeroRoleInfo)
        {
            HeroRoleInfo = GetWidgets<HeroRoleInfo>(ViewInfo.TransfDic["RoleInfo"], mRi.transform);
        }
        if (null == HeroSkillView)
        {
            HeroSkillView = GetWidgets<HeroSkillView>(ViewInfo.TransfDic["SkillContent"], mJn.transform);
        }

        SetManuallyFinish();
        // Only one alpha is set: the UIPanel's if present, otherwise the UIWidget's, and nothing
        // if neither exists.
        UIPanel aPanel = gameObject.GetComponent<UIPanel>();
        if(aPanel)
            aPanel.alpha = 0.00001f;
        else
        {
            UIWidget widget = gameObject.GetComponent<UIWidget>();
            if (widget)
                widget.alpha = 0.00001f;
        }
    }

    protected override void Start()
    {
        base.Start();

        // With a combiner, the widget stays almost invisible until its completion call runs.
        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel aPanel = gameObject.GetComponent<UIPanel>();
                if (aPanel)
                    aPanel.alpha = 1;
                else
                {
                    UIWidget widget = gameObject.GetComponent<UIWidget>();
                    if (widget)
                        widget.alpha = 1;
                }
            });
        }
        else
        {
            UIPanel aPanel = gameObject.GetComponent<UIPanel>();
            if (aPanel)
                aPanel.alpha = 1;
            else
            {
                UIWidget widget = gameObject.GetComponent<UIWidget>();
                if (widget)
                    widget.alpha = 1;
            }
        }
       
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void UpdateData(bool isEquip = false, Def.ePropType ePropType = Def.ePropType.end)
    {
        // Both children get the same prop type (default end); isEquip is not read here.
        HeroRoleInfo.UpdateData(ePropType);
        HeroSkillView.UpdateData(ePropType);
        GuideDoSomething();
        Finish();
    }

    public override void Dispose()
    {
        base.Dispose();
        // Both children are disposed without null checks, so Init must have run.
        HeroRoleInfo.Dispose();
        HeroSkillView.Dispose();
    }

    /// <summary>
    /// 新手引导处理
    /// </summary>
    void GuideDoSomething()
    {
        // Runs on every UpdateData call.
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.HeroInfoJiNengShow, -1);
    }
}
