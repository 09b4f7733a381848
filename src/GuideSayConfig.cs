/*
 * Plain data row for a guide message with position, type and speed.
 */
using UnityEngine;
using Lorbebex;

public class GuideSayConfig : GameConfigData
{
	public string id;

	public string msg;

	public Vector3 pos;

	public int type;

	public int speed;
}
