extern alias gs;
using System;
using System.IO;
using UnityEngine;

/// <summary>Starts the program as host/ does, beside the game-server stand-in on the port the shipped server list names.</summary>
static class TestGame
{
	public const int Port = 18801;
	public static gs::GameServer Server;

	public static Main Start(string replyDir = null)
	{
		Stop();
		Server = new gs::GameServer();
		if (replyDir != null) Server.ReplyDir = replyDir;
		Server.Start(Port);
		return Host.Boot();
	}

	public static void Stop()
	{
		if (Server != null) { Server.Stop(); Server = null; }
		ConnectManager.manager().closeAllConnects();
		Engine.Reset();
		GlobalEvent.remove();
		SetTimeout.Clear();
		BaseView.showViewDic.Clear();
		BaseView.showViewList.Clear();
		Facade.clearModule();
		Config.Clear();
	}

	public static bool RunUntil(Func<bool> done, int maxFrames = 1800) => Engine.RunUntil(done, maxFrames);

	public static bool Shown(string view) => BaseView.showViewDic.ContainsKey(view);

	/// <summary>A copy of the stand-in's default replies that a test may change.</summary>
	public static string Replies()
	{
		string dir = Path.Combine(Path.GetTempPath(), "replies-" + Guid.NewGuid().ToString("N"));
		string from = gs::GameServer.FindDefaultReplyDir();
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(from, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		return dir;
	}

	public static void Reply(string dir, string route, string term) => File.WriteAllText(Path.Combine(dir, route.TrimStart('/') + ".txt"), term);

	/// <summary>The child of a shown view, found by name, as the player sees it.</summary>
	public static T Find<T>(string view, string name) where T : Component
	{
		foreach (T c in BaseView.showViewDic[view].GetComponentsInChildren<T>(true))
			if (c.name == name) return c;
		return null;
	}
}
