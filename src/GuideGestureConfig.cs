/*
 * Plain data row for a guide gesture: flags, anchor, Vector3 size, position and offset, rotation
 * rows and auto-position arguments, with Target and m3DCamera held as Unity object references.
 */
using UnityEngine;
using Lorbebex;

public class GuideGestureConfig : GameConfigData
{
	public string id;

	public bool hide;

	public bool callBack;

	public bool button;

	public bool screenClick;

	public int anchor;

	public Vector3 size;

	public Vector3 pos;

	public Vector3 offset;

	public float[][] rotation;

	public int mType;

	public string[] autoPosArgs;

	public string[] autoWigetsPosArgs;

	public string[] autoTagArgs;

	public Transform Target;

	public bool is3D;

	public Camera m3DCamera;
}
