/*
 * Plain data row placing a guide icon: position, rotation rows, start and end positions, anchor.
 */
using UnityEngine;
using Lorbebex;

public class GuideIconConfig : GameConfigData
{
	public string id;

	public string icon;

	public Vector3 pos;

	public float[][] rotation;

	public Vector3 mStartPos;

	public Vector3 mEndPos;

	public int mType;

	public int anchor;
}
