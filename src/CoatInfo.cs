/*
 * Holds one coat's properties by key: owned values, pending additions, and whether it is unlocked.
 */
using System.Collections.Generic;

/// <summary>
/// 印记信息
/// </summary>
public class CoatInfo
{
    public string id;                                                       //印记id

    public Dictionary<string,CoatProperty> mProps;                          //已经拥有的印记属性
    public Dictionary<string, CoatProperty> WaitAddProps;                   //等待增加的印记属性
    /// <summary>
    /// True whenever WaitAddProps is non-empty.
    /// </summary>
    public bool IsKY { get { return this.WaitAddProps.Count > 0; } }        //是否升级中
    public bool IsUnLock = false;                                           //是否激活

    public CoatInfo()
    {
        mProps = new Dictionary<string, CoatProperty>();
        WaitAddProps = new Dictionary<string, CoatProperty>();
    }
}
