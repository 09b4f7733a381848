/*
 * Shows the end of a sweep: InitShow spawns a RollAnimWidget under "win" and starts it with count,
 * and OK invokes the optional callback with null and then closes.
 */
using UnityEngine;

public class ArenaSweepOverWidget : BaseViewWidgets
{
    FUIButton confirmBtn;
    protected override void Awake()
    {
        base.Awake();
        confirmBtn = this.find<FUIButton>(transform, "win/ok");
    }


    public void InitShow(int count, CallBack<GameObject> call)
    {
        var rollAnim = this.GetWidgets<RollAnimWidget>(ViewInfo.TransfDic["rollAnim"], transform.Find("win"));
        confirmBtn.OnClickCallback = (GameObject obj) => 
        {
            if (call != null) call(null);
            Close();
        };
        rollAnim.InitWidget(count);
    }
}
