extern alias gs;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Starts the program as host/ does, beside the game-server stand-in on the port the shipped server list names.</summary>
static class TestGame
{
	public const int Port = 18801;
	public static gs::GameServer Server;
	// This run's own settings folder: a battle caches the tables' rows there and reads them back by line, so a run beside
	// another checkout's must not share it.
	static readonly string RunDataPath = Directory.CreateTempSubdirectory("game-persistent-").FullName;

	public static Main Start(string replyDir = null)
	{
		Engine.PersistentDataPath = RunDataPath;
		Stop();
		Server = new gs::GameServer();
		if (replyDir != null) Server.ReplyDir = replyDir;
		Server.Start(Port);
		Main main = Host.Boot();
		awaiting = pushesTaken = 0;
		GlobalEvent.add(eYKNetEvent.SendMsg, args => awaiting++);
		GlobalEvent.add(eYKNetEvent.ReceiveMsg, args => awaiting--);
		GlobalEvent.add(eYKNetEvent.ReceiveGlobalMsg, args => pushesTaken++);
		return main;
	}

	// Requests sent and not yet answered, and pushes taken in. A frame here takes no time, where Unity's takes some:
	// frames that wait on a reply or a push sent don't count against a RunUntil's budget (for up to 30 s), so a busy
	// machine doesn't end it early; those that wait on a reply take no game time, so a slow reply lets no timer of the game run on.
	static int awaiting, pushesTaken;

	/// <summary>A returning player: the last server and account are saved, so the player only presses Play.</summary>
	public static void StartAsReturningPlayer(string replyDir = null)
	{
		Start(replyDir);
		PlayerPrefs.SetString("F_TempServer", "[0]Local_Int");
		PlayerPrefs.SetString("F_TempUserName", "tester");
		Click("LoginView", "Play");
	}

	public static void Stop()
	{
		if (Server != null) { Server.Stop(); Server = null; }
		ConnectManager.manager().closeAllConnects();
		Engine.Reset();
		// A fresh install: nothing saved by an earlier run.
		File.Delete(Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.txt"));
		GlobalEvent.remove();
		SetTimeout.Clear();
		BaseView.showViewDic.Clear();
		BaseView.showViewList.Clear();
		Facade.clearModule();
		GameNetBase.Dispose();
		// What the game's own restart resets (GameNetTipsView).
		GlobalNet.Clear();
		BaseView.History.Clear();
		FunOpenManager.GetInstance().Reset();
		GuideModel.RUN_GUIDE = true; // a new process: the guide runs until the player's finished guides say otherwise
		Config.Clear();
		AssetsCachePool.sameLoadDic.Clear(); // no load of the last run is still in flight
		// A new process in Unity: the scenes loaded before are gone.
		SceneManager.s_SceneDic.Clear();
		SceneManager.s_SceneCameraDic.Clear();
		AssetsCachePool.cacheDic.Clear();
		SceneManager.s_CurrentScene = SceneManager.s_LastScene = "";
		// Nor a battle scene manager, a result or a screen queued for the main city's next show by the last battle.
		BattleSceneManager.inst = null;
		GameOverController.m_overData = null;
		MainUIController.s_CallBack = null;
		MainUIController.s_ShowEventAndArgs = null;
		MainUIController.onShowedDispatchEvent = eEventName.NULL;
		MainUIController.onDispatchEventNoShowMainUI = false;
		ToolTipsManager.Instance = new ToolTipsManager();
		// Nor the input locks whose timed unlock Clear() dropped.
		((System.Collections.IDictionary)typeof(BaseView).GetField("LockUIFlagDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		// Nor the swipe handlers of the last run's screens.
		foreach (string slip in new[] { "sLRSlip", "sUDSlip" }) typeof(GesturesSwipe).GetField(slip, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	public static bool RunUntil(Func<bool> done, int maxFrames = 1800)
	{
		DateTime until = DateTime.UtcNow.AddSeconds(30);
		for (int i = 0; i < maxFrames; )
		{
			if (done()) return true;
			bool reply = awaiting > 0 && GlobalEvent.hasEvent(eYKNetEvent.ReceiveMsg);
			bool waiting = (reply || Server != null && Server.Pushes > pushesTaken) && DateTime.UtcNow < until;
			if (waiting && reply) Engine.Frame(0f); else Engine.Frame();
			if (waiting) System.Threading.Thread.Sleep(1); else i++;
		}
		return done();
	}

	/// <summary>What the program writes to the console while <paramref name="act"/> runs (its log: exceptions, config errors).</summary>
	public static string Logged(Action act)
	{
		var log = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(log);
		try { act(); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	public static bool Shown(string view) => BaseView.showViewDic.ContainsKey(view);

	/// <summary>Whether a shown label reads <paramref name="text"/> (a rule or help panel's line) within a few frames.</summary>
	public static bool Reads(string text) => RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.text == text), 120);

	/// <summary>This run's folder of reply copies; those of runs that have ended are deleted, so runs don't fill the disk.</summary>
	static readonly string copies = Copies();

	static string Copies()
	{
		foreach (string d in Directory.GetDirectories(Path.GetTempPath(), "replies-run-*"))
		{
			try { System.Diagnostics.Process.GetProcessById(int.Parse(d.Substring(d.LastIndexOf('-') + 1))); }
			catch (ArgumentException) { try { Directory.Delete(d, true); } catch (IOException) { } } // another run may delete it first
		}
		return Path.Combine(Path.GetTempPath(), "replies-run-" + Environment.ProcessId);
	}

	/// <summary>A copy of the stand-in's default replies that a test may change.</summary>
	public static string Replies()
	{
		string dir = Path.Combine(copies, Guid.NewGuid().ToString("N"));
		string from = gs::GameServer.FindDefaultReplyDir();
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(from, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		return dir;
	}

	public static void Reply(string dir, string route, string term)
	{
		string file = Path.Combine(dir, route.TrimStart('/') + ".txt");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, term);
	}

	/// <summary>Presses a shown button of a shown view once the player could: the view is up and drawn, and input is unlocked (no
	/// lock, and no request waiting for its reply: the net tips' mask covers the screen until the last reply is read).</summary>
	public static void Click(string view, string button)
	{
		FUIButton b = null;
		Xunit.Assert.True(RunUntil(() => Shown(view) && (b = Find<FUIButton>(view, button, false)) != null && CanPress(b), 900), "no " + view + "/" + button + " to press");
		UICamera.Click(b.gameObject);
	}

	/// <summary>Presses a button already found (a row's, where rows share its name) once the player could, as Click does.</summary>
	public static void Press(FUIButton b)
	{
		Xunit.Assert.True(RunUntil(() => CanPress(b), 900), "no " + b.name + " to press");
		UICamera.Click(b.gameObject);
	}

	/// <summary>The pointer put on a part where it stands, a point of the screen; returns what the UI camera's ray there meets,
	/// the widget that NGUI sends the pointer's press to.</summary>
	public static GameObject PointAt(Transform at) => PointAt(at.position, at.name);

	/// <summary>The pointer put on a point of the world (<paramref name="name"/>d in a failure), as PointAt(part) does.</summary>
	public static GameObject PointAt(Vector3 world, string name)
	{
		Vector3 point = Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(world);
		Xunit.Assert.True(point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height, name + " off the screen, at " + point);
		Xunit.Assert.True(Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit), "no hit box under " + name);
		return hit.collider.gameObject;
	}

	static bool CanPress(FUIButton b) => b.gameObject.activeInHierarchy && b.isEnabled && b.OnClickCallback != null && !FUIButton.isDisabledBtn && !NetMask() && InputOn() && Drawn(b);

	/// <summary>Whether the UI camera takes taps: BaseView.LockUI turns its touch and mouse off while any lock is held.</summary>
	public static bool InputOn() => UICamera.list.size == 0 || UICamera.list[0].useTouch;

	/// <summary>Whether the net tips' mask is up: a request waits for its reply.</summary>
	public static bool NetMask()
	{
		GameNetTipsView tips = BaseView.getView<GameNetTipsView>();
		return tips != null && tips.M_mask != null && tips.M_mask.activeSelf;
	}

	/// <summary>No panel above it is drawn at alpha 0 (NGUI's raycast passes over what such a panel holds).</summary>
	static bool Drawn(Component c) => Array.TrueForAll(c.GetComponentsInParent<UIPanel>(true), p => p.finalAlpha > 0);

	/// <summary>Those of a part's templates (paths under it) that stand shown: templates rest hidden (the code shows their copies).</summary>
	public static string[] ShownOf(Component at, params string[] templates) => templates.Where(t => at.transform.Find(t).gameObject.activeSelf).ToArray();

	/// <summary>The child of a shown view, found by name, as the player sees it (a hidden one too unless <paramref name="hidden"/> is false).</summary>
	public static T Find<T>(string view, string name, bool hidden = true) where T : Component
	{
		foreach (T c in BaseView.showViewDic[view].GetComponentsInChildren<T>(hidden))
			if (c.name == name) return c;
		return null;
	}
}
