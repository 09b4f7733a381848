/*
 * Trial-play prompt: Go sets the model's trial flag, clears enemyUser, asks the server to create
 * the PvP scene and, in its callback, opens the matching widget with Close. mClickOk blocks repeat
 * clicks until that callback or the delayed reset.
 */
using UnityEngine;

public class TwTryPalyWidget : BaseViewWidgets
{
    private bool mClickOk = false;
    protected override void Start()
    {
        base.Start();
        find<FUIButton>(transform, "Content/close").OnClickCallback = (g) => Close();
        find<FUIButton>(transform, "Content/go").OnClickCallback = OnClickGoto;
    }

    void OnClickGoto(GameObject go)
    {
        if (mClickOk) return;
        mClickOk = true;
        ThreeWorldModel model = ThreeWorldModel.inst;
        model.isTryPlay = true;
        model.enemyUser = null;
        GameNetBase.getNet<ThreeWorldNet>().CreatePvPSence(() =>
        {
            mClickOk = false;
            (RootView as ThreeWorldView).OpenTwMatchingWidget(Close);
        });

        // Releases the click lock after 3 if no reply came; if (this) is false once the widget is
        // destroyed, so a destroyed widget is not written to.
        DelayRun(3, ()=> {
            if (this)
                mClickOk = false;
        });
    }
}
