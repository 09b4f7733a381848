/*
 * Groups a hero's battle data and role config with private level, experience, star, stage,
 * fighting, state, max level and equipment fields.
 */
using UnityEngine;
using BattleSystem;

/// <summary>
/// 英雄身上带的属性
/// </summary>
public class NewRoleData
{

    public BattleRoleData BattleData;
    public RoleConfig DB;

    private int mLv;
    private int mExp;
    private int mStar;
    private int mStage;

    private int mFighting;
    private int mState;
    private int mMaxLv;

    private string[] mEquips;

    public NewRoleData() { }

    public void UpdateProp()
    {
    }

    public void UpdateFighting()
    {
    }
}
