/*
 * Turns left mouse button input into static events each frame. onPress fires on press and on
 * release. onAccumulate reports the hold time while the button is held and once more on release.
 * onRelease carries the release position and hold duration. Times come from Time.fixedTime, so
 * they advance in fixed-timestep steps.
 */
using UnityEngine;

public delegate void ArcheryRelase(GameObject obj, Vector3 pos, float seconds);
public delegate void ArcheryPress(bool pressFlag, Vector3 pos);
public delegate void ArcheryAccumulate(Vector3 pos, bool flag, float AccumulateTime);
public class ArcheryGestures : MonoBehaviour
{
    public static event ArcheryRelase onRelease;
    public static event ArcheryPress onPress;
    [HideInInspector]
    public Vector3 m_TargetPos;

    private bool GesturesDown = false;
    private bool GesturesUp = false;
    private float PastTime = 0;

    public static event ArcheryAccumulate onAccumulate;
    private bool AccumulateFlag = false;
    private float AccumulateTime = 0;

    float Seconds = 0;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            GesturesDown = true;
            AccumulateFlag = true;
            PastTime = Time.fixedTime;
        }

        if (AccumulateFlag)
        {
            AccumulateTime = Time.fixedTime - PastTime;
            // m_TargetPos is set by the blocks below, so on the press frame this sends the last
            // release position and afterwards the press position.
            onAccumulate(m_TargetPos,AccumulateFlag,AccumulateTime);
        }

        if (Input.GetMouseButtonUp(0))
        {
            AccumulateFlag = false;
            GesturesUp = true;
            onAccumulate(m_TargetPos,AccumulateFlag,AccumulateTime);
        }

        if (GesturesDown)
        {
            GesturesDown = false;
            m_TargetPos = Input.mousePosition;
            Seconds = Time.fixedTime;
            onPress(true, m_TargetPos);
        }
        if (GesturesUp)
        {
            
            GesturesUp = false;
            // With no onRelease subscriber, the release onPress(false) is skipped too.
            if (onRelease==null)
            {
                return;
            }
            m_TargetPos = Input.mousePosition;
            Seconds = Time.fixedTime - Seconds;
            onPress(false, m_TargetPos);
            onRelease(this.gameObject, m_TargetPos,Seconds);
        }
 
    }
}
