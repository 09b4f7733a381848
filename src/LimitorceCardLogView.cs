/*
 * Lists summon award log entries in a recycled scroll view, switching between a personal log and a
 * list of all awards. Awake finds the child widgets by path. Start takes the full list from the
 * model and registers the scroll handlers, and InitView supplies the personal list and title. Each
 * toggle sets LogType, clears the scroll view and reloads it with the matching list's count, and
 * items reads LogType to decide which list an index refers to.
 */
using System.Collections.Generic;

public class LimitorceCardLogView : BaseViewWidgets
{
	#region UI

	private FUIButton cloese;

	private UnityEngine.GameObject item;
	private FUILabel title;
	private FUIScrollView m_Scroll;
	/// <summary>
	/// Personal entries set by InitView; MLogBtn reads their count, so InitView has to run before
	/// that toggle is used.
	/// </summary>
	private List<LimitorceSummonModel.GlobalAward> infos;
	private List<LimitorceSummonModel.GlobalAward> AllInfos;
	[ViewComponentBind(AbsolutePath = "Container/MyToggle")]
	public FUIButton UI_MToggle;
	[ViewComponentBind(AbsolutePath = "Container/AllToggle")]
	public FUIButton UI_AToggle;

	#endregion UI
	protected override void Awake()
	{
		base.Awake();
		UnityEngine.Transform trans = base.transform.Find("Container");
		cloese = trans.Find("Cloes").GetComponent<FUIButton>();
		title = trans.Find("Title_BG/Label").GetComponent<FUILabel>();
		item = trans.Find("item").gameObject;
		m_Scroll = trans.Find("Root/Container/Scroll View").GetComponent<FUIScrollView>();
	}
	protected override void Start()
	{
		base.Start();
		// This refers to the model's list itself, so the all-players tab shows whatever that list
		// holds when it reloads.
		AllInfos = LimitorceSummonModel.Inst.sAwardLists;
		cloese.OnClickCallback = (UnityEngine.GameObject g) =>
		{
			Close();
		};
		
		m_Scroll.AddEvent(eFUIScrollViewEvent.Init, itemShow);
		m_Scroll.AddEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
		UI_MToggle.OnClickCallback = MLogBtn;
		UI_AToggle.OnClickCallback = AllLogBtn;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Handlers registered in Start are removed here so the scroll view stops calling back into
		// this view.
		m_Scroll.RemoveEvent(eFUIScrollViewEvent.Init, itemShow);
		m_Scroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
	}

	private int LogType = 1;//打开的界面  默认个人记录
	public void MLogBtn(UnityEngine.GameObject go)
	{
		LogType = 1;
		m_Scroll.cleanAll();
		m_Scroll.reLoad(infos.Count);
		UI_AToggle.transform.Find("red").gameObject.SetActive(false);
		UI_MToggle.transform.Find("red").gameObject.SetActive(true);
	}

	public void AllLogBtn(UnityEngine.GameObject go)
	{
		LogType = 2;
		m_Scroll.cleanAll();
		m_Scroll.reLoad(AllInfos.Count);
		UI_AToggle.transform.Find("red").gameObject.SetActive(true);
		UI_MToggle.transform.Find("red").gameObject.SetActive(false);
	}

	public void InitView(List<LimitorceSummonModel.GlobalAward> logList, string titleName = null)
	{
		// A null or empty title falls back to the localized lottery_show_award text.
		if (string.IsNullOrEmpty(titleName))
			title.text = Lang.get("lottery_show_award");
		else
			title.text = titleName;

		infos = logList;
		m_Scroll.cleanAll();
		m_Scroll.reLoad(infos.Count);
		m_Scroll.transform.parent.Find("Outline").gameObject.SetActive(false);
		m_Scroll.IsAsyncLoad = false;
	}

	void itemShow(params object[] obj)
	{
		int index = (int)obj[0];
		// Init builds the node through items with no existing object and stores it at its index;
		// Updatitem passes the reused node instead.
		m_Scroll.nodeList[index] = items(index, null);
	}

	void Updatitem(params object[] obj)
	{
		int index = (int)obj[0];
		UnityEngine.GameObject go = (UnityEngine.GameObject)obj[1];
		items(index, go);
	}

	private UnityEngine.GameObject items(int index, UnityEngine.GameObject go)
	{
		if (go == null)
			go = NGUITools.AddChild(m_Scroll.gameObject, item);
		string infoStr = "";
		if (LogType == 1)
		{
			// Timestamps are converted from a long value and shown as year-month-day
			// hours:minutes.
			go.transform.Find("time").GetComponent<FUILabel>().setText(STime.ConvertLongDateTime(infos[index].time).ToString("yyyy-MM-dd HH:mm"));
			var data = infos[index];
			// The record type picks the name source: this first type and force_card use id, prop
			// uses sid, and role_money and rmb use fixed currency text. Any other type leaves the
			// info label unchanged.
			if (data.type == "英雄")
			{
				AwardData ad = new AwardData(data.id);
				string name = GameUtils.GetItemAndResourceName(ad);
				infoStr = Lang.get("Limitorce_log_2", data.name, name);
				go.transform.Find("info").GetComponent<FUILabel>().setText(infoStr);
			}
			else if (data.type == "prop")
			{
				AwardData ad = new AwardData(data.sid);
				string name = GameUtils.GetItemAndResourceName(ad);
				infoStr = Lang.get("Limitorce_log_4", data.name, name, data.num);
				go.transform.Find("info").GetComponent<FUILabel>().setText(infoStr);
			}
			else if (data.type == "force_card")
			{
				AwardData ad = new AwardData(data.id);
				string name = GameUtils.GetItemAndResourceName(ad);
				infoStr = Lang.get("Limitorce_log_4", data.name, name, data.num);
				go.transform.Find("info").GetComponent<FUILabel>().setText(infoStr);
			}
			else if (data.type == "role_money")
			{
				AwardData ad = new AwardData(data.id);
				infoStr = Lang.get("Limitorce_log_4", data.name, "金币", data.num);
				go.transform.Find("info").GetComponent<FUILabel>().setText(infoStr);
			}
			else if (data.type == "rmb")
			{
				AwardData ad = new AwardData(data.id);
				infoStr = Lang.get("Limitorce_log_4", data.name, "钻石", data.num);
				go.transform.Find("info").GetComponent<FUILabel>().setText(infoStr);
			}
			return go;
		}
		else if (LogType == 2)
		{
			go.transform.Find("time").GetComponent<FUILabel>().setText(STime.ConvertLongDateTime(AllInfos[index].time).ToString("yyyy-MM-dd HH:mm"));
			var data = AllInfos[index];
			AwardData ad = new AwardData(data.id);
			string name = GameUtils.GetItemAndResourceName(ad);
			// A server value of none drops the server from the line, using Limitorce_log_4 with
			// name, item and count instead of Limitorce_log_1 with the server first.
			if (data.server == "none")
			{
				infoStr = Lang.get("Limitorce_log_4", data.name, name, data.num);
			}
			else
			{
				infoStr = Lang.get("Limitorce_log_1", data.server, data.name, name, data.num);
			}
			go.transform.Find("info").GetComponent<FUILabel>().setText(infoStr);
			return go;
		}
		// Any LogType other than 1 or 2 returns the node unchanged.
		return go;
	}
}
