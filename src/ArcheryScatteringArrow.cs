/*
 * Fires a spread of arrows from one prefab. Every child of the arrow object becomes its own
 * projectile, fanned out around the aim direction by angles read from the config script arguments.
 * Each projectile gets a collider hook, a timeout and an ArcheryGravity that moves it. Update and
 * ResetTime forward to those gravity objects. DesctroyThis removes the colliders, reports disposal
 * through the manager's event channel and destroys the child objects.
 */
using UnityEngine;

public class ArcheryScatteringArrow : ArcheryArrow
{
    public ArcheryGravity[] gravitys;

    private float[] angles;
    private GameObject[] _gameObj;

    public override void Init(ArcheryManager _manager, Transform root, ArcheryArrowConfig configData)
    {
        base.Init(_manager, root, configData);
        // Each script argument is one offset angle in degrees, applied mirrored on both sides of
        // the centre arrow.
        angles = new float[DB.scriptArgs.Length];
        for (int i = 0; i < DB.scriptArgs.Length; i++)
        {
            angles[i] = ClassStaticEx.ToFloat(DB.scriptArgs[i]);
        }
    }

    public override void CreateArrow(GameObject gameObj, Vector3 vec, float rate, float maxSpeed)
    {
        m_GameObj = gameObj;
        m_GameObj.name = string.Format("ArcheryArrow:" + DB.id);
        m_GameObj.transform.SetParent(m_Root);
        m_GameObj.transform.localPosition = Vector3.zero;
        m_GameObj.transform.localScale = Vector3.one;

        _gameObj = new GameObject[m_GameObj.transform.childCount];
        gravitys = new ArcheryGravity[m_GameObj.transform.childCount];
        for (int i = 0; i < _gameObj.Length; i++)
        {
            _gameObj[i] = m_GameObj.transform.GetChild(i).gameObject;
        }

        // Children are assigned outward from the middle. With 5 children, index 2 flies straight,
        // indices 1 and 0 get -angles[0] and -angles[1], and indices 3 and 4 get +angles[0] and
        // +angles[1]. With 4 children the right side gets only index 3. The config needs at least
        // childCount/2 angles.
        int index = _gameObj.Length / 2;

        gravitys[index] = InitArrow(_gameObj[index], vec, rate, 0, maxSpeed);

        int s = 0;
        while (index > 0)
        {
            index--;
            gravitys[index] = InitArrow(_gameObj[index], vec, rate, -angles[s], maxSpeed);
            s++;
        }

        index = _gameObj.Length / 2;
        s = 0;
        while (index < _gameObj.Length - 1)
        {
            index++;
            gravitys[index] = InitArrow(_gameObj[index], vec, rate, angles[s], maxSpeed);
            s++;
        }
    }

    public override void Update(float time)
    {
        if (gravitys == null || gravitys.Length == 0)
            return;
        int size = gravitys.Length;
        for (int i = 0; i < size; i++)
        {
            // Null slots are skipped.
            if (gravitys[i] == null)
                continue;
            gravitys[i].Update(time);
        }
    }

    public override void ResetTime(float time, bool pauseFlag)
    {
        for (int i = 0; i < gravitys.Length; i++)
        {
            gravitys[i].ResetStartTime(time, pauseFlag);
        }
    }

    private ArcheryGravity InitArrow(GameObject _tempObj, Vector3 vec, float rate, float angle, float maxSpeed)
    {
        _tempObj.name = string.Format("ArcheryArrow:" + angle);
        _tempObj.transform.localPosition = Vector3.zero;
        // The aim direction is the target minus the root's screen position, so vec is expected in
        // screen coordinates.
        Vector3 dir = UICamera.mainCamera.WorldToScreenPoint(m_Root.position);

        Vector3 tempDir = vec - dir;
        // Vector3.Angle is unsigned (0 to 180), so the sign is restored from y to give a full -180
        // to 180 rotation.
        float tempAngle = Vector3.Angle(Vector3.right, tempDir);
        tempAngle = tempDir.y < 0 ? -tempAngle : tempAngle;
        _tempObj.transform.Rotate(Vector3.forward, tempAngle + angle);

        _tempObj.transform.localScale = new Vector3(DB.objScale[0], DB.objScale[1], DB.objScale[2]);
        _tempObj.SetActive(true);

        //挂载碰撞检测组件
        Component component = GameUtils.AddScript(_tempObj, typeof(ArcheryCollider).FullName);
        ArcheryCollider ac = component as ArcheryCollider;
        ac.onArcheryTrigger += OnArcheryTrigger;

        // 飞行物体几秒后自动消失，未接触点靶。
        SetTimeout.add(DB.timeOver, DelayDesctroy, true, true);

        // 重力管理器 4 方向边缘限定
        ArcheryGravity ag = new ArcheryGravity(_tempObj.transform, DB.gravity, ParseRoleLimitPos(DB.limitPos));

        // The launch vector is the aim direction rotated by this arrow's offset, then scaled by
        // the smaller of maxSpeed and speedRate*rate. For example, speedRate 10 and rate 1.5 give
        // 15, which is capped to 12 when maxSpeed is 12.
        Vector3 force = Quaternion.AngleAxis(angle, Vector3.forward) * tempDir.normalized;
        if (maxSpeed < DB.speedRate * rate)
        {
            force *= maxSpeed;
        }
        else
        {
            force *= DB.speedRate;
            force *= rate;
        }
        ag.SetForce(force, true);
        return ag;
    }

    public override void DesctroyThis()
    {
        // Once DB has been cleared by a previous teardown, later calls return here.
        if (DB == null)
            return;
        for (int i = 0; i < m_GameObj.transform.childCount; i++)
        {
            Transform tran = m_GameObj.transform.GetChild(i);
            UnityEngine.Object.Destroy(tran.GetComponent<ArcheryCollider>());
        }
        // Disposal is dispatched before the fields are cleared, with this instance as the payload.
        m_Manager.m_ArcheryEvent.Dispatch(eEventName.DisposeArcheryObj, new object[] { ArcheryObjType.Arrow, this });
        m_Root = null;
        DB = null;
        gravitys = null;
        SetTimeout.remove(DelayDesctroy, false);
        for (int i = 0; i < _gameObj.Length; i++)
        {
            UnityEngine.Object.Destroy(_gameObj[i]);
        }
    }
}
