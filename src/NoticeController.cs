/*
 * Ties NoticeView to the NoticeShow and NoticeClose events, with NoticeModel.
 */
using UnityEngine;

public class NoticeController : BaseController
{
    public NoticeController() :
        base(typeof(NoticeView), eEventName.NoticeShow, eEventName.NoticeClose)
    {
        SetModel<NoticeModel>();
    }
}
