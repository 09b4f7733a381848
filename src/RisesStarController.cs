using UnityEngine;
using System.Collections.Generic;
using static Def;

/// <summary>
/// Data shown by the star rise screen: levels before and after, per-attribute names, current values
/// and increases, and a callback.
/// </summary>
public class RisesStarInfo
{
    public string title;

    /// <summary>
    /// 英雄IconId
    /// </summary>
    public string headIconId;
    /// <summary>
    /// 当前英雄被进化的次数
    /// </summary>
    public int cStarLevel;
    /// <summary>
    /// 下一阶目标的英雄被进化的次数
    /// </summary>
    public int nStarLevel;
    /// <summary>
    /// 进化后增加属性的数量
    /// </summary>
    public int attrRisesCount;
    /// <summary>
    /// 增加属性的对应名字列表
    /// </summary>
    public List<string> attrName;
    /// <summary>
    /// 英雄当前属性的值列表
    /// </summary>
    public List<string> cAttrNum;
    /// <summary>
    /// 英雄进化后的属性增量
    /// </summary>
    public List<string> nAttrNum;
    /// <summary>
    /// 英雄进化后的属性增量
    /// </summary>
    public List<string> addHowMuch; 
    /// <summary>
    /// 括号里需要显示的补充属性
    /// </summary>
    public object[] args;

    public SkillData[] m_newSkills;

    public RisesStarCallBack callBack;
}
public class RisesStarController : BaseController
{
    public RisesStarController() : base(typeof(RisesStarView), eEventName.RisesStarViewShow, eEventName.RisesStarViewClose)
    {
        
    }
    /// <summary>
    /// args[0] must be a RisesStarInfo; anything else becomes null through the as cast before it
    /// reaches the view.
    /// </summary>
    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        GetView<RisesStarView>().InitRisesStarView(args[0] as RisesStarInfo);
    }
}
