/*
 * Drives the archer character under a root transform by swapping between its idle and shooting
 * child objects and applying a timed random shake to the root. A single shared instance is reached
 * through Inst, and Init binds the root and config and then returns that instance. Shake records a
 * start time; Update, fed the same clock, jitters the position until the duration passes and then
 * restores it. DesctroyThis destroys the root's first child and drops the references.
 */
using System;
using UnityEngine;

public class ArcheryRole
{
    public Transform m_Root;

    /// <summary>
    /// These hold the shake amplitude per axis, the position to restore, and the timing values, all
    /// in the units of the time passed to Shake and Update.
    /// </summary>
    private Vector3 m_ShakePos;
    private Vector3 m_ShakeOriginal;
    private float m_ShakeDuration;
    private float m_ShakeStartTime;
    private float m_ShakeLastTime;
    private float m_ShakeInterval;

    private Animator m_Animator;
    private ArcheryRoleConfig DB;
    private static ArcheryRole inst;
    public static ArcheryRole Inst
    {
        get
        {
            if (inst == null)
                inst = new ArcheryRole();
            return inst;
        }
    }

    private ArcheryRoleState currentState = ArcheryRoleState.Idle;

    public virtual ArcheryRole Init(Transform root, ArcheryRoleConfig configData)
    {
        m_Root = root;
        DB = configData;
        // The state is set to Shoot first so that ChangeState's same-state guard does not skip.
        // This forces the idle and shoot objects to be toggled during init.
        currentState = ArcheryRoleState.Shoot;
        ChangeState(ArcheryRoleState.Idle);
        return Inst;
    }

    public virtual void Update(float time)
    {
        // A zero duration means no shake is running.
        if (m_ShakeDuration > 0)
        {
            // The position changes at most once per interval; an interval of 0.05 gives about 20
            // jitters per second.
            if (time - m_ShakeLastTime >= m_ShakeInterval)
            {
                m_ShakeLastTime = time;
                // Once the elapsed time exceeds the duration, the saved position is restored so
                // the shake leaves no offset.
                if (time - m_ShakeStartTime > m_ShakeDuration)
                {
                    m_ShakeDuration = 0;
                    m_Root.transform.localPosition = m_ShakeOriginal;
                    return;
                }
                Vector3 pos = m_Root.transform.localPosition;
                // x and y are drawn around the saved origin rather than the current position, so
                // offsets never accumulate; z is kept.
                pos.x = UnityEngine.Random.Range(m_ShakeOriginal.x - m_ShakePos.x, m_ShakeOriginal.x + m_ShakePos.x);
                pos.y = UnityEngine.Random.Range(m_ShakeOriginal.y - m_ShakePos.y, m_ShakeOriginal.y + m_ShakePos.y);
                m_Root.transform.localPosition = pos;
            }
        }
    }

    public void Shake(Vector3 vec, float duration, float interval, float time)
    {
        m_ShakeInterval = interval;
        m_ShakeLastTime = time;
        m_ShakeOriginal = m_Root.transform.localPosition;
        // The amplitude is a tenth of the passed vector: (10, 5, 0) jitters by up to ±1 in x and
        // ±0.5 in y.
        m_ShakePos = vec * 0.1f;
        m_ShakeDuration = duration;
        m_ShakeStartTime = time;
    }

    private Vector2[] ParseRoleLimitPos(float[][] limitPos)
    {
        Vector2 pos1 = new Vector2(limitPos[0][0], limitPos[0][1]);
        Vector2 pos2 = new Vector2(limitPos[1][0], limitPos[1][1]);
        return new Vector2[] { pos1, pos2 };
    }

    public void CreateRole()
    {

    }

    public void ChangeState(ArcheryRoleState state)
    {
        // Asking for the current state again does nothing.
        if (currentState == state)
            return;
        currentState = state;

        // Both child objects must exist under the root with exactly these names; they are looked
        // up again on every state change.
        GameObject idleObj = m_Root.Find("Archer_Idle").gameObject;
        GameObject shootObj = m_Root.Find("Archer_Shoot").gameObject;

        switch (state)
        {
            case ArcheryRoleState.Idle:
                idleObj.SetActive(true);
                shootObj.SetActive(false);
                break;
            case ArcheryRoleState.Shoot:
                idleObj.SetActive(false);
                shootObj.SetActive(true);
                break;
        }
    }

    public void DesctroyThis()
    {
        var go = m_Root.GetChild(0).gameObject;
        m_Root = null;
        DB = null;
        if (go != null)
            UnityEngine.Object.Destroy(go);
        GC.Collect();
    }
}
