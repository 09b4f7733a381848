/*
 * Holds battle-replay state, shared through the static inst, which resolves the model owned by
 * BattleBackController: the scene init data, the recorded commands, the side flag and a game-over
 * camp defaulting to -1. Setting IsLogBattle to false clears the current message and closes the
 * replay view.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;

public class BattleBackModel : BaseModel 
{   
    public ErlArray BattleSceneInitData { get; set; }

    bool isLogBattle = false;

    public bool IsLogBattle
    {
        get { return isLogBattle; }

        set
        {
            // The close event is dispatched before the flag is stored, so listeners still read
            // IsLogBattle as true.
            if (value == false)
            {
                currentMsg = null;
                GlobalEvent.dispatch(eEventName.BattleBackClose);
            }

            isLogBattle = value;
        }
    }

    public static BattleBackModel inst
    {
        get { return Facade.getModuleModel<BattleBackController, BattleBackModel>(); }
    }

    public int GameOverCamp = -1;

    public ErlKVMessage currentMsg = null;

    public List<BattleDef.BattleRecordCmdData> CmdRecordsList = null;

    /// <summary>
    /// 进攻方
    /// </summary>
    public bool IsAttacker = true;

    /// <summary>
    /// Resets the records, the side and the camp, but leaves BattleSceneInitData and currentMsg as
    /// they are.
    /// </summary>
    public void ClearData()
    {
        CmdRecordsList = null;
        IsAttacker = true;
        GameOverCamp = -1;
    }
}
