/*
 * Sets a child of the role, found by the path in "str", active or inactive while the effect lives,
 * and flips it the other way on destroy.
 */
using UnityEngine;


/// <summary>
/// 临时显示或隐藏组件 (Mono部分 不依赖战斗系统)
/// </summary>
public class ShowOrHideEffect : EffectScript
{
    bool state;
    string str;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        // A "state" of 1 shows the child and any other value hides it; teardown does the opposite.
        state = args.DicGet("state").Str.ToInt() == 1;
        str = args.DicGet("str").Str;

        Transform child = RoleView.transform.Find(str);
        GameObject go = null != child ? child.gameObject : null;

        if (null != go)
            go.SetActive(state);
    }

    protected override void OnDestroy()
    {
        Transform child = RoleView.transform.Find(str);
        GameObject go = null != child ? child.gameObject : null;

        if (null != go)
            go.SetActive(!state);

        base.OnDestroy();
    }
}
