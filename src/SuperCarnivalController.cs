/*
 * Binds SuperCarnivalView to its show and close events and attaches SuperCarnivalModel.
 */
using UnityEngine;

public class SuperCarnivalController : BaseController
{
	public SuperCarnivalController() : base(typeof(SuperCarnivalView), eEventName.SuperCarnivalShow, eEventName.SuperCarnivalClose)
	{
		SetModel<SuperCarnivalModel>();
	}
}
