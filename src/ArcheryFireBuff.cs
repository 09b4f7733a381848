/*
 * After base buff setup, looks up a scene config by the first script argument and passes it, with
 * the second as a float, to InitFireBalloon.
 */
using UnityEngine;



public class ArcheryFireBuff : ArcheryBuff
{
    private string balloonBaseID;
    private float duration;
    public override void Init(ArcheryManager manager, ArcheryBuffConfig configData, float startTime,BalloonSpecialType type)
    {
        base.Init(manager,configData,startTime,type);
        balloonBaseID = DB.scriptArgs[0];
        duration = DB.scriptArgs[1].ToFloat();
        var scene = Config.get<ArcherySceneConfig>(balloonBaseID);
        m_Manager.InitFireBalloon(scene,duration);
    }
}
