/*
 * Keeps target transforms following source transforms on screen: Init supplies a camera and the
 * list, and Update repositions each target every frame while enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class F3DModelMoveWithTargets : MonoBehaviour
{
    private bool m_Run = false;
    List<TargetTranInfo> m_targets;
    private Camera m_camera;
    public void Init(Camera camera, List<TargetTranInfo> targets)
    {
        m_camera = camera;
        this.m_targets = targets;
        m_Run = true;
    }

    public void Enable()
    {
        m_Run = true;
    }
    public void DisEnable()
    {
        m_Run = false;
    }

    void Update()
    {
        if (m_Run && m_targets != null)
        {
            for (int i = 0; i < m_targets.Count; i++)
            {
                SetPos(m_targets[i]);
            }
        }
    }
    /// <summary>
    /// Converts the source world position through GameUtils.toUICameraPos, applies it to the
    /// target, then scales local y by localScale.y and adds Offset. For example, local y 10 with
    /// scale 0.5 and offset y 2 gives 7.
    /// </summary>
    private void SetPos(TargetTranInfo target)
    {
        Vector3 sourcePos = target.Source.position;
        sourcePos = GameUtils.toUICameraPos(m_camera,sourcePos );
        target.Target.position = sourcePos;
        sourcePos = target.Target.localPosition;
        sourcePos.y *= target.Target.localScale.y;
        target.Target.localPosition = sourcePos + target.Offset;
    }

}
