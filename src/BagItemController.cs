/*
 * Controller that opens and closes the bag item view through the given open and close events, with
 * the bag model as its data source.
 */
using UnityEngine;

public class BagItemController : BaseController
{
    /// <summary>
    /// The base class receives the view type and both event names, and SetModel links the bag model
    /// to it.
    /// </summary>
    public BagItemController()
        : base(typeof(BagItemView), eEventName.BagItemUIOpen, eEventName.BagItemUIClose)
    {
        SetModel<BagModel>();
    }

    void ClearModel(params object[] args)
    {

        BagModel.inst.ClearAllData();

    }

    void UpdateFighting(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            string roleSid = (string)args[0];
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
            if (roleData != null)
            {
            }
        }
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }

}
