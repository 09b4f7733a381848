/*
 * Opens the acquisition-route panel by passing the show arguments to one of two GetWayView
 * initializers, chosen by a GetWayItemType. GetWayInfo holds the display strings, open flag and
 * click callback for one acquisition route.
 */
using UnityEngine;

public class GetWayController : BaseController
{
    public GetWayController()
        : base(typeof(GetWayView), eEventName.GetWayViewShow, eEventName.GetWayViewClose)
    {
    }
    /// <summary>
    /// args holds, in order, the owner object, an ItemConfig and a GetWayItemType. Nothing is shown
    /// when args[1] is not an ItemConfig, and a type outside the three cases leaves the view
    /// uninitialized.
    /// </summary>
    protected override void onShow(params object[] args)
    {
        ItemConfig itemConfig = args[1] as ItemConfig;
        if (itemConfig == null)
            return;
        switch ((GetWayItemType)args[2])
        {
            case GetWayItemType.stoneStar:
                GetView<GetWayView>().InitGetWayView(args[0] as RoleData, args[1] as ItemConfig);
                break;
            case GetWayItemType.stone:
                GetView<GetWayView>().InitGetWayView(args[0] as RoleConfig, args[1] as ItemConfig);
                break;
            case GetWayItemType.item:
                // The optional args[3] box number and args[4] goto-button flag are read only for
                // plain items; -1 and true are used when the caller omits them.
                int boxNum = -1;
                if (args.Length > 3)
                {
                    boxNum = (int)args[3];
                }
                bool isShowGotoBt = true;
                if (args.Length > 4)
                {
                    isShowGotoBt = (bool)args[4];
                }
                GetView<GetWayView>().InitItemGetWay(args[0] as ItemData, args[1] as ItemConfig, boxNum, isShowGotoBt);
                break;
        }
    }
}
/// <summary>
/// 获得途径对应的UI数据
/// </summary>
public class GetWayInfo
{
    public string ChapterStyle = "";//关卡样式
    public string name;
    public string num;
    public string getWayWord;
    public string getWayIcon;
    public string getWayTitle;
    public string getWayDesc;
    public string getWayCompletNum;//完成度
    public bool isOpen = false;
    public CallBack<bool> getWayClickCallBack;
    public string ID;
}
