/*
 * Sends a hero awaken request for a hero sid. When the reply arrives in Read, it either runs the
 * stored callback or shows a tip for a known failure code.
 */
using UnityEngine;

public class RoleAwakeNet : GameNetBase
{
    CallBack mCallBack;

    /// <summary>
    /// 发送觉醒请求
    /// </summary>
    /// <param name="sid">英雄Sid</param>
    /// <param name="callback"></param>
    public void OnRoleAwaken(int sid, CallBack callback)
    {
        // Stored before sending so Read can run it; a later call replaces it.
        mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/awaken");
        msg.addValue("sid", new ErlInt(sid));
        Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        // Replies whose Cmd is not r_ok are ignored after the base handling.
        if (msg.Cmd != "r_ok") return;

        ErlType result = msg.getValue("msg");
        // Non-string results and unlisted codes show nothing and skip the callback.
        if (result is ErlString)
        {
            if (result.getValueString().Equals("condition_limit"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_ConditionLimit"));
            }
            else if (result.getValueString().Equals("already_awaken"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_AwakenBtn"));
            }
            else if (result.getValueString().Equals("hero_sid_input_error"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_HeroSidError"));
            }
            else if (result.getValueString().Equals("hero_sid_no_awaken"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_HeroNoAwaken"));
            }
            else if (result.getValueString().Equals("ok"))
            {
                if (mCallBack != null) mCallBack();
            }             
        }
    }
}
