/*
 * Data row linking a role sid to its small and big icon names.
 */
using UnityEngine;

public class BagRoleCardConfig : GameConfigData
{
    public string  sid;//	哈莉蒂
    public string smallIcon;//	1113_thali
    public string bigIcon;//	1113_thali-big
}
