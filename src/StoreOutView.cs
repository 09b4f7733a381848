/*
 * A popup that loads its picture in Start and then either opens the store or just closes.
 */
using UnityEngine;

public class StoreOutView : BaseView
{
    private GameObject mMask;
    private FUITexture UI_Tex;
    private FUIButton mOpen, mKnown;

    protected override void Awake()
    {
        base.Awake();
        mMask = transform.Find("Mask").gameObject;
        UI_Tex = this.find<FUITexture>("Content/Th/Texture");
        mOpen = Utils.FindObj<FUIButton>(transform, "Content/Open");
        mKnown = Utils.FindObj<FUIButton>(transform, "Content/Known");

        CloseCallBack = OnClickClose;
    }

    protected override void Start()
    {
        base.Start();
        UI_Tex.load("StoreLaderIcon/SM");
        mOpen.OnClickCallback = OnClickOpenSm;
        mKnown.OnClickCallback = OnClickClose;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    void OnClickOpenSm(GameObject arg0)
    {
        // Clearing the callback first blocks repeat taps. Close is added as a completion call on
        // the event's combiner. The level view is closed through the same event if it is showing,
        // the store is asked to show with that event, and TryFinish runs last.
        mOpen.OnClickCallback = null;
        SyncUiEvent evt = new SyncUiEvent(StoreType.Mysic);
        evt.Combiner.AddCompletionCall(() => { Close(); });
        if (isShow<LevelView>()) GlobalEvent.dispatch(eEventName.LevelClose, evt);
        GlobalEvent.dispatch(eEventName.StoreNormalShow, evt);
        evt.TryFinish();
    }
    
    private void OnClickClose(GameObject arg0)
    {
        mKnown.OnClickCallback = null;
        Close();
    }
}
