/// <summary>
/// Controller that ties SaintiaCopyView to its show and close events and to SaintiaCopyModel. On
/// show, it acts only when the synced arguments are exactly two and the first is
/// SaintiaCopyDiffShow. The second argument is used as a string id, or empty if it is not a string,
/// and is matched against the model's SaintiaCopyDataList. For a matching entry, while the model
/// reports the activity open, the view's difficulty panel opens for that id and entry. An unmatched
/// id shows nothing.
/// </summary>
public class SaintiaCopyController : BaseController
{
    public SaintiaCopyController()
        : base(typeof(SaintiaCopyView), eEventName.SaintiaCopyViewShow, eEventName.SaintiaCopyViewClose)
    {
        SetModel<SaintiaCopyModel>();
    }
    protected override void onShow(params object[] _args)
    {
        base.onShow(_args);
        var pArgs = SyncUiEvent.GetArgs(_args);
        if (pArgs != null && pArgs.Length == 2)
        {
            if (pArgs[0] is eEventName && (eEventName)pArgs[0] == eEventName.SaintiaCopyDiffShow)
            {
                string id = string.Empty;
                if (pArgs[1] is string)
                {
                    id = (string)pArgs[1];
                }
                SaintiaCopyData data = null;
                for (int i = 0; i < SaintiaCopyModel.Inst.SaintiaCopyDataList.Count; i++)
                {
                    if (id == SaintiaCopyModel.Inst.SaintiaCopyDataList[i].id)
                    {
                        data = SaintiaCopyModel.Inst.SaintiaCopyDataList[i];


                        if (SaintiaCopyModel.Inst.IsOpen)
                        {
                            SaintiaCopyView v = GetView<SaintiaCopyView>();
                            v.ShowDifficultyView(id, data);
                        }

                    }
                }
            }
        }
    }
}
