/*
 * Moves a chain-lightning effect along the path of its role's ChainLightningBuff. It follows the
 * buff's currentPos in x and y. Its depth blends from where the effect stood toward the current
 * target's view as the buff closes in.
 */
using UnityEngine;
using BattleSystem;
public class ChainLightningEffect : EffectScript
{
    private ChainLightningBuff _buff;

    private BattleRole currentTarget;

    private double initDis;
    private float lastRolePosZ;
    private float disZOffset;

    private float offsetY;

    private double _dis;
    private double _proportion;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        // The effect needs a ChainLightningBuff on its role; without one, it destroys its own
        // object.
        _buff = RoleView.BattleRole.Buff.AllBuffs.Find(x => x is ChainLightningBuff) as ChainLightningBuff;
        if (_buff == null)
        {
            Destroy(gameObject);
            return;
        }

        offsetY = args.Offset.y;
        currentTarget = RoleView.BattleRole;
    }

    protected override void Update()
    {
        base.Update();
        if (_buff.currentTarget == null || _buff.currentTarget.IsDeath)
            return;

        // When the target changes, the start distance and the z gap between this object and the
        // new target's view are recorded. Later frames only update the remaining distance.
        if (currentTarget != _buff.currentTarget)
        {
            currentTarget = _buff.currentTarget;

            lastRolePosZ = transform.position.z;

            initDis = _buff.currentPos.Distance(currentTarget.Pos);

            _dis = initDis;

            BattleRoleView battleRoleView = BattleSceneManager.inst.GetRoleViewByUid(currentTarget.Data.Uid);
            if (battleRoleView == null) return;

            float dis = battleRoleView.transform.position.z;

            disZOffset = dis - lastRolePosZ;
        }
        else
            _dis = _buff.currentPos.Distance(currentTarget.Pos);

        // _proportion is the share of the start distance already covered. With initDis 4 and _dis
        // 1 it is 0.75, so z sits three quarters of the way across disZOffset. A zero start
        // distance or a zero z gap gives 1.
        if (initDis != 0 && disZOffset != 0)
        {
            _proportion = 1 - (_dis / initDis);
        }
        else
            _proportion = 1;

        transform.position = new Vector3( _buff.currentPos.x,  _buff.currentPos.y + offsetY, lastRolePosZ + (float) (disZOffset * _proportion));
    }
}
