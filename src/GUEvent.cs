/*
 * Holds one global reload callback, null until some code assigns it.
 */
using UnityEngine;
using BattleSystem;
using MiniJSON;

public class GUEvent
{
	public static EventCallBack onReload = null; 
}
