/*
 * Binds the resource update notice view to its show and close events.
 */
using UnityEngine;

public class UpdateResNoticeController : BaseController
{
    public UpdateResNoticeController() : base(typeof(UpdateResNoticeView), eEventName.UpdateResNoticeShow, eEventName.UpdateResNoticeClose)
    {
    }
}
