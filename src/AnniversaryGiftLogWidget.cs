/*
 * Shows the anniversary gift log in a pooled scroll view. On Start it wires the close button and
 * title, requests the log over the net, stores the returned list and reloads the scroll with that
 * many rows. The scroll's Init event builds a new row and records it in nodeList, while UpdateItem
 * refills an existing row. Both go through items, which reads mYGLogInfo by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnniversaryGiftLogWidget : BaseViewWidgets
{
	private FUIButton cloese;
	private GameObject item;
	private FUILabel title;
	private FUIScrollView m_Scroll;
	private List<YGLogInfo> mYGLogInfo;

	protected override void Awake ()
	{
		base.Awake ();
		Transform container = transform.Find ("Container");
		cloese = container.Find ("Cloes").GetComponent<FUIButton> ();
		title = container.Find ("Title_BG/Label").GetComponent<FUILabel> ();
		item = container.Find ("item").gameObject;
		m_Scroll = container.Find ("Root/Container/Scroll View").GetComponent<FUIScrollView> ();
	}

	protected override void Start ()
	{
		base.Start ();
		cloese.OnClickCallback = go => {
			Close ();
		};
		title.setText (Lang.get ("YearGift2"));
		m_Scroll.AddEvent (eFUIScrollViewEvent.Init, itemShow, false, false);
		m_Scroll.AddEvent (eFUIScrollViewEvent.UpdateItem, Updatitem, false, false);
		// mYGLogInfo is set before reLoad because the row callbacks index into it.
		GameNetBase.getNet<AnniversaryGiftNet> ().GetLog (logs => {
			mYGLogInfo = logs;
			m_Scroll.cleanAll ();
			m_Scroll.reLoad (logs.Count);
		});
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		m_Scroll.RemoveEvent (eFUIScrollViewEvent.Init, itemShow);
		m_Scroll.RemoveEvent (eFUIScrollViewEvent.UpdateItem, Updatitem);
	}

	private void itemShow (params object[] obj)
	{
		int index = (int)obj [0];
		GameObject node = items (index, null);
		m_Scroll.nodeList [index] = node;
	}

	private void Updatitem (params object[] obj)
	{
		int index = (int)obj [0];
		GameObject node = (GameObject)obj [1];
		items (index, node);
	}

	private GameObject items (int index, GameObject o)
	{
		if (o == null) {
			o = NGUITools.AddChild (m_Scroll.gameObject, item);
		}
		YGLogInfo info = mYGLogInfo [index];
		DateTime time = Utils.UnixTimeToDateTime (info.time);
		o.transform.Find ("time").GetComponent<FUILabel> ().setText (time.ToString ("yyyy-MM-dd HH:mm"));
		string text = "";
		// Type 0 rows use the system template with no nickname, while other types include the
		// sender's nickname. The gift name key is built from the type, so type 3 reads "YG3".
		if (info.type == 0) {
			text = Lang.get ("YearGift4_system", Lang.get ("YG" + info.type), info.count.ToString ());
		} else {
			text = Lang.get ("YearGift4", info.nickName, Lang.get ("YG" + info.type), info.count.ToString ());
		}
		o.transform.Find ("info").GetComponent<FUILabel> ().setText (text);
		return o;
	}
}
