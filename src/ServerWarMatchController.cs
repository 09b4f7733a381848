/*
 * Binds the server-war match view to its show and close events and registers its model.
 */
using UnityEngine;

public class ServerWarMatchController : BaseController
{
    public ServerWarMatchController()
        : base(typeof(ServerWarMatchView), eEventName.ServerWarMatchShow, eEventName.ServerWarMatchClose)
    {
        SetModel<ServerWarMatchModel>();
    }
}
