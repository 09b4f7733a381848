/*
 * Opens LevelUpView on its show event and also whenever the user level changes, logging each
 * pre-show.
 */
using UnityEngine;

public class LevelUpController : BaseController 
{
    public LevelUpController():base(typeof(LevelUpView),eEventName.LevelUpShow,eEventName.LevelUpClose)
    {
        GlobalEvent.add(eEventName.UserInfoLvChange, onPreShow);
    }
    protected override void onPreShow(params object[] args)
    {
        Log.l("LevelUpController PreShow");     
        base.onPreShow(args);
    }
}
