/*
 * Sets up the RoleTitleView controller. It runs onPreShow at once when MainGame.inst.InitIndex is
 * -1, and otherwise waits for the GameInitComplete event. Create, Get and Remove pass scene
 * objects on to the view's item methods.
 */
using BattleSystem;
using UnityEngine;

public class RoleTitleController : BaseController
{
    public RoleTitleController() : base(typeof(RoleTitleView))
    {
        if (MainGame.inst.InitIndex == -1)
            onPreShow();
        else
            MainGame.inst.AddEvent(eMainGameEvent.GameInitComplete, onInitComplete, true, false);
    }

    void onInitComplete(object[] args)
    {
        onPreShow();
    }

    public RoleTitleItem Create(IRoleTitleSceneObj sceneObj, BattleRole battleRole = null)
    {
        return GetView<RoleTitleView>().CreateItem(sceneObj, battleRole);
    }

    public void Remove(IRoleTitleSceneObj sceneObj)
    {
        // Remove does nothing while no view exists. Create and Get have no such check and call
        // GetView directly.
        if (view != null)
            GetView<RoleTitleView>().RemoveItem(sceneObj);
    }

    public RoleTitleItem Get(IRoleTitleSceneObj sceneObj)
    {
        return GetView<RoleTitleView>().GetItem(sceneObj);
    }
}
