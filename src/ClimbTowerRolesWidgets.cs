/*
 * Only passes its lifecycle calls on to the base view.
 */
using Lorbebex;
using UnityEngine;

public class ClimbTowerRolesWidgets : BaseView
{

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}
}
