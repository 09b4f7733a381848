/*
 * Row with an integer id and an untyped list of stage objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDetailConfig : GameConfigData
{
	public int id;
	public List<object> stages;
}
