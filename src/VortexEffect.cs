/*
 * Draws a timed swirl over whatever is drawn on render layer 11. Start reads the tunables, builds
 * the swirl material and hangs a child camera under the main camera that sees only that layer,
 * while the main camera drops the layer and clears only depth. The nested CameraEffect tweens the
 * shared Angle from zero to T_ToAngle, holds it for T_KeepTime, tweens it back, and on every frame
 * it renders passes Angle, T_Center and T_Radius to the shader.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class VortexEffect : EffectScript
{
	public Vector2 T_Radius = new Vector2(1, 1);
	public float T_ToAngle = 220;
	public float T_ToRotTime = 2;
	public float T_RevertRotTime = 2;
	public float T_KeepTime = 2;
	public Vector2 T_Center = new Vector2(0.5f, 0.5f);
	public int T_EaseType = (int) iTween.EaseType.easeInOutSine;

	public float Angle = 0f;
	public Material Mat;
	public CameraEffect CameraScript;
	public Camera MainCamera;
	protected override void Start()
	{
		base.Start();
		TryDicGet("Radius", ref T_Radius);
		TryDicGet("ToAngle", ref T_ToAngle);
		TryDicGet("RotTime", ref T_ToRotTime);
		TryDicGet("RevertRotTime", ref T_RevertRotTime);
		TryDicGet("KeepTime", ref T_KeepTime);
		TryDicGet("Center", ref T_Center);
		TryDicGet("EaseType", ref T_EaseType);
		MainCamera = Camera.main;
		Mat = new Material(Shader.Find("FSaint/Effect/VortexEffect"));
		// Culling mask bit for layer 11; the main camera loses it only when the child camera is
		// first created here.
		var layer = (int)Mathf.Pow(2, 11);
		var effectCamera = MainCamera.transform.Find("VortexEffectCamera");
		if (effectCamera == null) {
			effectCamera = new GameObject("VortexEffectCamera", typeof(Camera)).transform;
			effectCamera.transform.SetParent(MainCamera.transform, false);
			MainCamera.cullingMask -= layer;
			MainCamera.clearFlags = CameraClearFlags.Depth;
		}
		else {
			// When the child camera is reused, clearing the previous owner's MainCamera stops that
			// owner's OnDestroy from restoring the mask or destroying the shared camera.
			var temp = effectCamera.GetComponent<CameraEffect>();
			temp.ParamsInfo.MainCamera = null;
			Destroy(temp);
		}
		CameraScript = effectCamera.gameObject.AddComponent<CameraEffect>();
		CameraScript.EffectCamera.orthographic = true;
		CameraScript.EffectCamera.orthographicSize = MainCamera.orthographicSize;
		CameraScript.EffectCamera.depth = -2;
		CameraScript.EffectCamera.cullingMask = layer;
		CameraScript.ParamsInfo = this;
	}
	protected override void Update()
	{
		base.Update();
		// Follows the main camera's zoom so the swirl layer stays lined up with the scene.
		if (CameraScript != null)
			CameraScript.EffectCamera.orthographicSize = MainCamera.orthographicSize;
	}
	protected override void OnDestroy()
	{
		if (MainCamera != null) {
			MainCamera.cullingMask += CameraScript.EffectCamera.cullingMask;
			MainCamera.clearFlags = CameraClearFlags.Skybox;
		}
		if (CameraScript != null && MainCamera != null)
			Destroy(CameraScript.gameObject);
		if (Mat != null)
			Destroy(Mat);
		base.OnDestroy();
	}

	public class CameraEffect : MonoBehaviour
	{
		public VortexEffect ParamsInfo;
		public Camera EffectCamera;
		void Awake()
		{
			EffectCamera = GetComponent<Camera>();
			if (EffectCamera == null)
				Log.error("Cannot Find Camera!");
		}
		void Start()
		{
			// Tweens from 0 to T_ToAngle over T_ToRotTime seconds, writing each value into the
			// owner's Angle, then calls onRevert.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", ParamsInfo.T_ToAngle, "time", ParamsInfo.T_ToRotTime, "f_onupdate", new CallBack<object>(itweenUpdate), "f_oncomplete", new CallBack(onRevert), "easetype", (iTween.EaseType)ParamsInfo.T_EaseType));
		}
		void itweenUpdate(object obj)
		{
			ParamsInfo.Angle = (float)obj;
		}
		void onRevert()
		{
			// A null MainCamera marks an owner whose camera was taken over, and then no
			// hold-and-revert starts.
			if (ParamsInfo.MainCamera != null)
				StartCoroutine(onStartRevertItween());
		}
		IEnumerator onStartRevertItween()
		{
			yield return new WaitForSeconds(ParamsInfo.T_KeepTime);
			iTween.ValueTo(gameObject, iTween.Hash("from", ParamsInfo.T_ToAngle, "to", 0, "time", ParamsInfo.T_RevertRotTime, "f_onupdate", new CallBack<object>(itweenUpdate), "f_oncomplete", new CallBack(onComplete), "easetype", (iTween.EaseType)ParamsInfo.T_EaseType));
		}
		void onComplete()
		{
		}
		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			//Distortion
			RenderDistortion(ParamsInfo.Mat, source, destination, ParamsInfo.Angle, ParamsInfo.T_Center, ParamsInfo.T_Radius);
		}
		public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
		{
			// A negative texel height means the source is stored upside down, so the centre is
			// mirrored (0.3 becomes 0.7) and the angle negated to keep the swirl in place and
			// turning the same way.
			bool invertY = source.texelSize.y < 0.0f;
			if (invertY) {
				// Account for vertical flip
				center.y = 1.0f - center.y;
				angle = -angle;
			}
			Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, angle), Vector3.one);

			material.SetMatrix("_RotationMatrix", rotationMatrix);
			material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
			// The shader gets the angle twice: as a Z rotation matrix built from degrees, and in
			// radians, where 220 degrees becomes about 3.84.
			material.SetFloat("_Angle", angle * Mathf.Deg2Rad);

			Graphics.Blit(source, destination, material);
		}
	}

}
