/*
 * Routes incoming messages to handlers registered per command string. init installs onReceive as
 * the default handler on DataAccess's singleton, so messages handed to that default handler arrive
 * here. onReceive first broadcasts each message through GlobalEvent and then calls every callback
 * listed under the message's Cmd. The table is static and shared by all callers until removeEvent
 * or Clear drops entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局网络事件类
/// </summary>
public class GlobalNet
{

	private static Dictionary<string, List<CallBack<ErlKVMessage, Connect>>> mHandlerDic = new Dictionary<string, List<CallBack<ErlKVMessage, Connect>>> ();

	private static void onReceive (Connect c, object obj, object[] args)
	{
		ErlKVMessage erlKVMessage = (ErlKVMessage)obj;
		List<CallBack<ErlKVMessage, Connect>> value = null;
		GlobalEvent.dispatch (eYKNetEvent.ReceiveGlobalMsg, erlKVMessage, c);
		// call back.
		if (mHandlerDic.TryGetValue (erlKVMessage.Cmd, out value)) {
			// Calls from a copy so that a handler which adds or removes callbacks for this command
			// does not disturb the loop.
			CallBack<ErlKVMessage, Connect>[] handlers = value.ToArray ();
			for (int i = 0; i < handlers.Length; i++) {
				handlers [i] (erlKVMessage, c);
			}
		}
	}

	/// <summary> 添加事件(一直监听)。 </summary>
	public static void addEvent (string cmd, CallBack<ErlKVMessage, Connect> callback, bool once = false)
	{
		if (!mHandlerDic.ContainsKey (cmd))
			mHandlerDic [cmd] = new List<CallBack<ErlKVMessage, Connect>> ();
		// Duplicates are kept, so a callback added twice runs twice per message.
		mHandlerDic [cmd].Add (callback);
	}

	/// <summary> 移出事件。 </summary>
	public static void removeEvent (string cmd)
	{
		mHandlerDic.Remove (cmd);
	}

	/// <summary> 移出事件。</summary>
	public static void removeEvent (string cmd, CallBack<ErlKVMessage, Connect> callback)
	{
		if (mHandlerDic.ContainsKey (cmd))
			mHandlerDic [cmd].Remove (callback);
	}

	/// <summary>
	/// 判断是否有cmd的事件。
	/// </summary>
	public static bool hasEvent (string cmd)
	{
		List<CallBack<ErlKVMessage, Connect>> list;
		return mHandlerDic.TryGetValue (cmd, out list) && list.Count > 0;
	}

	/// <summary>
	/// 判断是否有cmd的事件和该callback的响应。
	/// </summary>
	public static bool hasEvent (string cmd, CallBack<ErlKVMessage, Connect> callback)
	{
		if (!mHandlerDic.ContainsKey (cmd))
			return false;
		return mHandlerDic [cmd].Contains (callback);
	}

	/// <summary> 初始化全局网络事件。 </summary>
	public static void init (GameObject go)
	{
		DataAccess.getInstance ().defaultHandle = onReceive;
	}

	/// <summary> 清空全局网络事件表。 </summary>
	public static void Clear ()
	{
		mHandlerDic.Clear ();
	}
}
