using System;
using System.Reflection;
using PlatformSDK;

/// <summary>
/// Bridge to the platform SDK. SendMsg passes a named request to the SDK. The SDK answers with a
/// callback name and one text argument; the answer is delivered on the next frame by calling the
/// Handler's method of that name (SDKHandler's private login_success, auth_failed, ...).
/// </summary>
public class SDKManager
{
	public static readonly SDKManager inst = new SDKManager();

	/// <summary>The object whose methods receive the SDK's answers (SDKHandler.inst).</summary>
	public object Handler;

	SDKManager()
	{
		PlatformService.OnAnswer = onAnswer;
	}

	public void SendMsg(string msg, params object[] args)
	{
		Log.lHide("SDKManager.SendMsg", msg);
		PlatformService.Send(msg, args);
	}

	void onAnswer(string callbackName, string arg)
	{
		SetTimeout.add(0f, () => callHandler(callbackName, arg), true);
	}

	void callHandler(string callbackName, string arg)
	{
		if (Handler == null) return;
		MethodInfo method = Handler.GetType().GetMethod(callbackName,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
		if (method == null)
		{
			Log.warning("SDKManager: no handler method", callbackName);
			return;
		}
		try
		{
			method.Invoke(Handler, new object[] { arg });
		}
		catch (TargetInvocationException e)
		{
			Log.error("SDKManager " + callbackName, e.InnerException);
		}
	}
}
