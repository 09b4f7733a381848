/*
 * Ties the snowman view to its show and close events, attaches its model, and starts roll-tip
 * setup on the network side.
 */
using UnityEngine;

public class AnniversarySnowmanController : BaseController{
	public AnniversarySnowmanController():base(typeof(AnniversarySnowmanView),eEventName.AnniversarySnowmanShow, eEventName.AnniversarySnowmanClose){
		SetModel<AnniversarySnowmanModel>();

		GameNetBase.getNet<AnniversarySnowmanNet>().InitRollTips();
	}

 }
