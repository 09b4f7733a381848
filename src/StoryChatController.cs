/*
 * Controls StoryChatView. Story start and battle end events toggle whether the view should be
 * destroyed, and each show request passes a StoryChatContent to the view.
 */
using UnityEngine;

public class StoryChatController : BaseController
{
    public StoryChatController()
        : base(typeof(StoryChatView), eEventName.StoryChatShow, eEventName.StoryChatClose)
    { 
        //事件监听
        BattleSceneManager.inst.AddEvent(BattleSystem.BattleDef.eEvent.EndStorySystem, StoryOverHandle);
        GlobalEvent.add(eEventName.StartStory, StoryStartHandle);
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    private void StoryOverHandle(params object[] objs)
    {
        if (view != null)
        {
            GetView<StoryChatView>().SetNeedDestory(true);
        }
        Log.l("close story chat window...");
    }

    private void StoryStartHandle(params object[] objs)
    {
        if (view != null)
        {
            GetView<StoryChatView>().SetNeedDestory(false);
        }
        Log.l("close story chat window...");
    }

    protected override void onShow(params object[] args)
    {
        HideOrShowMovieBar(true);

        // With no arguments, only the movie bar is shown; otherwise args[0] is read as a
        // StoryChatContent.
        if (args.Length == 0) return;
        ((object)GetView() as StoryChatView).SayChat(args[0] as StoryChatContent);
    }

    public void HideOrShowMovieBar(bool isShowMovieBar)
    {
        if (GetView<StoryChatView>() != null)
            GetView<StoryChatView>().ShowOrHideMovieBar(isShowMovieBar);
    }

    protected override void onPreShow(params object[] args)
    {
        // When the view is already showing, the request skips the normal pre-show and goes
        // straight to onShow, so the new line appears in the open view.
        if (!BaseView.isShow(viewName))
        {
            base.onPreShow(args);
        }
        else
        {
            onShow(args);
        }
    }
}
