// The start. Unity loads the first scene, whose root object carries Main, beside the NGUI root; this host
// makes both in code, then runs the engine stand-in's frame loop until it is stopped (Ctrl+C) or, with
// --frames N, for N frames. It prints each view that opens.
using System;
using UnityEngine;

public static class Host
{
	public static Main Boot()
	{
		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>();
		UIPanel panel = uiRoot.AddComponent<UIPanel>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = uiRoot.transform;
		Camera uiCamera = camera.AddComponent<Camera>();
		uiCamera.nearClipPlane = -2; // its ray starts before the screen's parts, so that it meets what stands in front of them first
		uiCamera.orthographicSize = 1; // NGUI's UI camera: the screen 2 units high (its root scales the pixels to them)
		camera.AddComponent<UICamera>();
		UICamera.fallThrough = uiRoot; // a press that meets nothing lands on the root (NGUI's fallThrough), as the showcase's and the guide's taps read it
		GameObject root = new GameObject("Main");
		Main main = root.AddComponent<Main>();
		main.UI_NGUIRoot = panel;
		// A scene is missing art: its loaded blank root stands for the scene asset, which carries the scene's
		// SceneEditorData and camera that SceneManager waits for.
		Engine.SceneLoaded += (name, sceneRoot) => { sceneRoot.AddComponent<SceneEditorData>(); sceneRoot.transform.Find("Camera").GetComponent<Camera>(); };
		Engine.PrefabLoaded += Art.Place;
		Engine.ScriptAdded += Art.Carried;
		Engine.CopyShown += Art.Copied;
		Engine.IsScript = Art.IsScript;
		GlobalEvent.add(eEventName.ViewShow, args => Console.WriteLine("view shown: " + args[0].GetType().Name));
		return main;
	}

	public static int Main(string[] args)
	{
		int frames = args.Length > 1 && args[0] == "--frames" ? int.Parse(args[1]) : int.MaxValue;
		bool stop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };
		Boot();
		for (int i = 0; i < frames && !stop && !Engine.QuitRequested; i++)
		{
			Engine.Frame();
			if (frames == int.MaxValue) System.Threading.Thread.Sleep(33);
		}
		return 0;
	}
}
