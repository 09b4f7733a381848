/*
 * Sets up a loading screen with a small and a large layout, both hidden once Awake has looked up
 * their parts. OnShow reads the loading source and layout type from ShowArgs and turns on the
 * small layout. CloseHandler closes the view and then runs a callback 0.2 seconds later; for the
 * large layout it waits for the progress bar's animation to end first.
 */
using UnityEngine;

public class LoadingView : BaseView
{
    private Transform MaxLoading;
    private Transform MinLoading;
    private FUITexture tex;
    private FUIProgress progress;
    private Transform loginTips;
    private Transform otherTips;

    protected override void Awake()
    {
        base.Awake();

        MinLoading = transform.Find("Min");
        MaxLoading = transform.Find("Max");

        loginTips = MaxLoading.Find("info/loginTips");
        otherTips = MaxLoading.Find("info/otherTips");

        tex = Utils.FindObj<FUITexture>(MaxLoading, "Texture");
        progress = Utils.FindObj<FUIProgress>(MaxLoading, "FProgress");

        MinLoading.gameObject.SetActive(false);
        MaxLoading.gameObject.SetActive(false);
    }

    LoadingType type = LoadingType.Min;

    /// <summary>
    /// 显示在切换场景或副本时显示的UI
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        // ShowArgs[0] is the source and ShowArgs[1] the layout type. Only the small layout is
        // switched on here, whatever the type.
        LoadingSrc src = (LoadingSrc)ShowArgs[0];
        type = (LoadingType)ShowArgs[1];
        MinLoading.gameObject.SetActive(true);
        switch (src)
        {
            case LoadingSrc.Room:         //战役大厅进入
             
                CallBack callBack = (CallBack)ShowArgs[2];

                GameObject ui;
                break;
            default:
                break;
        }
    }


    void CloseHandler(CallBack call)
    {
        // A null callback schedules nothing, so in that case this method never closes the view.
        if (type == LoadingType.Max)
        {
            progress.AddEvent(eFUIProgressEvent.OnAnimationEnd, delegate (object[] args)
            {
                if (call != null)
                {
                    DelayRun(0.2f, () =>
                    {
                        Close();
                        call();
                    });
                }

            });
        }
        else
        {
            if (call != null)
            {
                DelayRun(0.2f, () =>
                {
                    Close();
                    call();
                });
            }
        }
    }
}
