/*
 * Controller for the full-screen color mask. It shows nothing during TeamServerWarFinal and
 * TeamServerWarGroup levels. When the mask view already exists, it calls Open on that view instead
 * of running the normal pre-show.
 */
using System.ComponentModel.Design;
using static Def;
using UnityEngine;

public class ScreenMaskController : BaseController
{
    public ScreenMaskController() : base(typeof(ScreenMaskView), eEventName.ScreenMaskShow, eEventName.ScreenMaskClose)
    {
    }

    protected override void onPreShow(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB != null && (BattleSceneManager.inst.LevelDB.type == eSceneType.TeamServerWarFinal || BattleSceneManager.inst.LevelDB.type == eSceneType.TeamServerWarGroup)) return;
        if(view == null)
            base.onPreShow(args);
        else
            GetView<ScreenMaskView>().Open();
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
		GetView<ScreenMaskView>().Open();
    }
}
