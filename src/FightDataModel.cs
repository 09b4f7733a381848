/*
 * Model holding the enemy role list, reached through a static accessor that looks it up via
 * FightDataController.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightDataModel : BaseModel
{
    public static FightDataModel inst
    {
        get
        {
            return Facade.getModuleModel<FightDataController, FightDataModel>();
        }
    }

    public List<RoleData> EnemyDataList = new List<RoleData>();
}
