/*
 * Test keyboard control for a battle role. Number keys choose which RoleControl instances respond,
 * A and D move, and J, U, I, K, L and H cast skills 0 to 5. Start takes the BattleRoleView on the
 * same object, which Move and UseSkill then drive. Move keeps the current direction, the last
 * non-zero direction and the time of the last press so it can spot double taps.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 测试用角色控制脚本，挂在角色模型上
/// </summary>
public class RoleControl : MonoBehaviour
{
    ///是否对角色进行控制
    public bool IsEnabled = true;

    ///强制使用技能，如果当前角色正在释放技能中，则强制中断并释放新的技能
    public bool ForceUseSkill = false;

    ///不同的键控制不同的角色，因为可以同屏幕操作多个角色
    public int RoleIndex = 0;

    ///使用技能后是否重置CD
    public bool IsClearCD = true;

    //上次横向移动时按键时间
    private float mLastKeyMoveTime = 0;

    //当前横向移动方向
    private int mMoveForward = 0;

    //上次非零横向移动方向
    private int mLastMoveForward = 0;

    /// <summary>
    /// 角色引用
    /// </summary>
    public BattleRoleView RoleView;
    public void Start()
    {
        RoleView = this.GetComponent<BattleRoleView>();
    }

    /// <summary>
    /// 用数字切换到不同的角色上
    /// </summary>
    public void Update()
    {
        //选择角色
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // Each instance checks its own RoleIndex, so pressing 2 enables only instances with
            // RoleIndex 2 and disables the rest. Pressing 0 enables every instance.
            IsEnabled = RoleIndex == 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            IsEnabled = RoleIndex == 2;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            IsEnabled = RoleIndex == 3;
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            IsEnabled = RoleIndex == 4;
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            IsEnabled = RoleIndex == 5;
        }

        //显示所有
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            IsEnabled = true;
        }

        //非当前控制的角色则不操作
        if (!IsEnabled)
        {
            return;
        }

        //键盘AD横向移动
        if (Input.GetKey(KeyCode.A))
        {
            // A takes priority when both keys are held.
            Move(-1);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            Move(1);
        }

        //放开移动按键时停止移动
        //记录按下方向的时间，如果是跟上次同方向按下时间小于0.3秒的，则认为双击该方向，角色会跑动
        if ((Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D)) && !Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D))
        {
            // Releasing a key sends 0 only when neither movement key is still held.
            Move(0);
        }

        //键盘 UIHJKL 释放技能
        if (Input.GetKeyDown(KeyCode.J))
        {
            UseSkill(0);
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            UseSkill(1);
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            UseSkill(2);
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            UseSkill(3);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            UseSkill(4);
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            UseSkill(5);
        }
    }

    //移动并判断是否有双击加速
    private void Move(double forward)
    {
        // Holding a key calls Move every frame, but this check forwards only the first call for a
        // direction to BattleRole.Move.
        if (forward == mMoveForward)
        {
            return;
        }
        mMoveForward = (int)forward;
        // A press within 0.3 s of the last non-zero move in the same direction doubles the speed.
        // For example, 1 becomes 2, so a double tap runs.
        if (forward == mLastMoveForward && (Time.time - mLastKeyMoveTime) <= 0.3)
        {
            forward *= 2;
        }
        RoleView.BattleRole.Move(forward);
        // Stopping does not update the timestamp, so the 0.3 s window is measured from the
        // previous press, not from the release.
        if (forward != 0)
        {
            mLastKeyMoveTime = Time.time;
            mLastMoveForward = mMoveForward;
        }
    }

    //使用技能并判断是否需要强制使用
    private void UseSkill(int index)
    {
        if (ForceUseSkill)
            RoleView.BattleRole.Skill.StopSkill();
        // The index must be within Data.Skills. With IsClearCD set, the cooldown is removed before
        // casting, so a skill can be used again at once.
        BattleSkillData skillData = RoleView.BattleRole.Data.Skills[index];
        if (IsClearCD)
            RoleView.BattleRole.Skill.CDRemove(skillData.DB.id);
        RoleView.BattleRole.Skill.UseSkill(skillData, true, true, null);
    }
}
