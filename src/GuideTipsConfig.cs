/*
 * Plain data row for guide tip text with position, rotation rows and anchor.
 */
using UnityEngine;
using Lorbebex;

public class GuideTipsConfig : GameConfigData
{
	public string id;

	public string text;

	public Vector3 pos;

	public float[][] rotation;

	public int anchor;
}
