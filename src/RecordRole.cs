/*
 * A Unity component that caches a role's id, hate and position type whenever Role is assigned.
 */
using UnityEngine;

public class RecordRole : MonoBehaviour
{
    private RoleData _role;

    /// <summary>
    /// The setter reads value.baseData, so assigning null throws; the cached fields are copies
    /// taken at assignment.
    /// </summary>
    public RoleData Role { get { return _role; } set { _role = value; id = value.baseData.Sid; hate = value.baseData.hate; type = value.baseData.RolePosType; } }

    public string id;
    public int hate;
    public DefRole.eRolePosType type;
    public Transform roleTrans;
}
