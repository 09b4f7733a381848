/*
 * Ties the rank view, its show and close events, and RankModel together.
 */
using UnityEngine;
using Lorbebex;

public class RankController : BaseController
{
    public RankController()
        : base(typeof(RankView), eEventName.RankShow, eEventName.RankClose)
    {
        SetModel<RankModel>();
    }
}
