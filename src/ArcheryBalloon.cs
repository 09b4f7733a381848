/*
 * Drives one archery balloon: after Init supplies manager, root and config, CreateBalloon dresses
 * a given GameObject under the root, attaches a trigger relay and starts an ArcheryGravity drift
 * that Update advances. An object whose name contains "ArcheryArrow:" hides the balloon and
 * recycles it after a short delay, while a "Border" object recycles it at once. Recycling returns
 * the GameObject to the manager's per-id pool, dispatches DisposeArcheryObj and clears references,
 * while Reset destroys it outright.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArcheryBalloon : ArcheryObj
{
    public Transform m_Root;
    public ArcheryManager m_Manager;
    public ArcheryGravity m_Gravity;
    public ArcheryBalloonConfig DB;
    public BalloonSpecialType m_BalloonType;
    private GameObject m_GameObj;
    private ArcheryCollider m_Collider;

    private static ArcheryBalloon inst;
    /// <summary>
    /// Creates one shared instance on first access and returns it after.
    /// </summary>
    public static ArcheryBalloon Inst
    {
        get
        {
            if (inst == null)
                inst = new ArcheryBalloon();

            return inst;
        }
    }

    public virtual ArcheryBalloon Init(ArcheryManager _manager, Transform root, ArcheryBalloonConfig configData)
    {
        m_Manager = _manager;
        m_Root = root;
        DB = configData;
        return this;
    }
    public virtual void Update(float time)
    {
        // Stops motion before CreateBalloon has run and after recycling has cleared m_Root and
        // m_Gravity.
        if (m_Root == null || m_GameObj == null || m_Gravity==null) return;
        m_Gravity.Update(time);
    }

    /// <summary>
    /// Row 0 becomes the x range (min, max) and row 1 the y range, as ArcheryGravity reads them.
    /// </summary>
    private Vector2[] ParseRoleLimitPos(float[][] limitPos)
    {
        var pos1 = new Vector2(limitPos[0][0], limitPos[0][1]);
        var pos2 = new Vector2(limitPos[1][0], limitPos[1][1]);
        return new Vector2[] {pos1, pos2};
    }
    public GameObject CreateBalloon(GameObject gameObj, string path)
    {
        m_GameObj = gameObj;
        m_GameObj.name = string.Format("ArcheryBalloon:" + DB.id);
        m_GameObj.transform.SetParent(m_Root);
        m_GameObj.transform.localPosition = Vector3.zero;
        m_GameObj.transform.localScale = new Vector3(DB.objScale[0], DB.objScale[1], DB.objScale[2]);
        var icon = m_GameObj.transform.GetComponent<FUITexture>();
        if(icon!=null)
            icon.load(DB.icon, null, true);

        // Both fields must be set for a special balloon; the type must name a BalloonSpecialType
        // member or Enum.Parse throws, and an "Icon" child must exist.
        if (!string.IsNullOrEmpty(DB.type) && !string.IsNullOrEmpty(DB.buffID))
        {
            m_BalloonType = (BalloonSpecialType)Enum.Parse(typeof(BalloonSpecialType), DB.type);
            var typeIcon = m_GameObj.transform.Find("Icon").GetComponent<FUITexture>();
            var buffConfig = Config.get<ArcheryBuffConfig>(DB.buffID);
            if (buffConfig != null && typeIcon != null)
            {
                typeIcon.load(buffConfig.icon, null, true);
            }
        }
        m_GameObj.SetActive(true);
        var script = GameUtils.AddScript(m_GameObj, typeof(ArcheryCollider).FullName);
        m_Collider = script as ArcheryCollider;

        m_Collider.onArcheryTrigger += OnArcheryTrigger;
        
        // 初始化飞行功能
        m_Gravity = new ArcheryGravity(this, m_GameObj.transform, DB.gravity,ParseRoleLimitPos(DB.limitPos));
        // Zero velocity with updates on: the balloon starts at the root's origin and moves only
        // under DB.gravity.
        m_Gravity.SetForce(Vector3.zero);

        return m_GameObj;
    }

    /// <summary>
    /// 设置气球飞行起始时间
    /// </summary>
    /// <param name="time"></param>
    /// <param name="pauseFlag"></param>
    public void ResetTime(float time,bool pauseFlag)
    {
        m_Gravity.ResetStartTime(time, pauseFlag);
    }

    /// <summary>
    /// 碰撞回调
    /// </summary>
    /// <param name="gameObj"></param>
    private void OnArcheryTrigger(GameObject gameObj)
    {
        if (gameObj.name.Contains("ArcheryArrow:"))
        {
            m_GameObj.SetActive(false);
            SetTimeout.add(0.1f, DelayDesctroy, true, true);
        }
        if (gameObj.name.Contains("Border"))
        {
            DesctroyThis();
        }
    }

    private void DelayDesctroy()
    {
        DesctroyThis();
    }
    /// <summary>
    /// 销毁实例
    /// </summary>
    public override void DesctroyThis()
    {
        // DB is cleared below, so a second call, from the delay timer, a border hit or the gravity
        // bounds, returns here instead of pooling the GameObject twice.
        if (DB == null)
            return;
        
        UnityEngine.Object.Destroy(m_GameObj.GetComponent<ArcheryCollider>());
        m_GameObj.SetActive(false);
        m_GameObj.transform.localPosition = new Vector3(0, 100000, 0);
        if (m_Manager.m_BalloonObj.ContainsKey(DB.id))
        {
            m_Manager.m_BalloonObj[DB.id].Add(m_GameObj);
        }
        else
        {
            var list = new List<GameObject>();
            list.Add(m_GameObj);
            m_Manager.m_BalloonObj.Add(DB.id,list);
        }

        m_Manager.m_ArcheryEvent.Dispatch(eEventName.DisposeArcheryObj,
            ArcheryObjType.Balloon,this);

        // 清空资源
        m_Root = null;
        DB = null;
        m_Gravity = null;

        // Cancels a delayed destroy still pending from an arrow hit.
        SetTimeout.remove(DelayDesctroy, false);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // 清空资源
        m_Root = null;
        DB = null;
        m_Gravity = null;
        SetTimeout.remove(DelayDesctroy, false);
        // Unlike DesctroyThis, nothing is pooled and no dispose event is sent.
        UnityEngine.Object.Destroy(m_GameObj);
    }
}
