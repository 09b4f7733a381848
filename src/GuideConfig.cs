/*
 * Plain data row describing one guide step: its actions, delay, trigger and related condition ids,
 * finish type and time, start and finish events with their arguments, input flags, and the view
 * and content path it targets; it has no behaviour of its own.
 */
using Lorbebex;

public class GuideConfig : GameConfigData
{
	public string id;

	public bool enable;

	public string[] action;

	public float delayTime;

	public string triggerId;

	public string[] affConIds;

	public int finishType;

	public float time;

	public bool constraint;

	public string[][] closeWigets;

	public string[] startEvents;

	public string[] startArgs;

	public string[] finishEvents;

	public string[] endArgs;

	public string[][] throwEvent;

	public bool addMask;

	public bool drag;

	public bool click;

	public bool button;

	public string viewCloseFinish;

	public string view;

	public string viewContentPath;

	public string bindEvent;

	public string funCmd;

	public string biRecord;
}
