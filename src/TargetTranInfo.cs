/*
 * Groups a source transform, a target transform and a Vector3 offset as one value.
 */
using UnityEngine;

public struct TargetTranInfo
{
    public Transform Source;
    public Transform Target;
    public Vector3 Offset;
}
