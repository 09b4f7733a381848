/*
 * Builds the help panel's rule list. Start wires the close button, then InfoSpe gathers every
 * non-empty desc from the ThreeWorldHelpConfig table into infodec, and ItemShow clones the text
 * template once per entry before laying out the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class TwHelpWidget:BaseViewWidgets{

    private  FUIButton OnCloes;
	private  GameObject item;
	private UITable uitable;
	private List<string> infodec = new List<string> ();

	protected override void Awake ()
	{
		base.Awake ();
		OnCloes = transform.Find("Content/exitBtn").GetComponent<FUIButton>();
		item = transform.Find ("Content/root/week/desc/Table/text").gameObject;
		uitable = transform.Find ("Content/root/week/desc/Table").GetComponent<UITable> ();
	}

	protected override void Start ()
	{
		base.Start ();
		OnCloes.OnClickCallback = delegate(GameObject go) {
			this.Close();
		};
			InfoSpe ();
			ItemShow ();
	}

	private void InfoSpe(){
		Dictionary<string,ConfigData> datas = Config.getConfig<ThreeWorldHelpConfig> ();

		foreach(KeyValuePair<string,ConfigData> item in datas){
			ThreeWorldHelpConfig cfg = item.Value as ThreeWorldHelpConfig;
			if (!string.IsNullOrEmpty (cfg.desc)) {
				infodec.Add (cfg.desc);
			}
		}
	}

	void ItemShow(){
		for (int i = 0; i < infodec.Count; i++) {
			// Each clone is parented beside the template under Table. SetActive(true) is needed
			// because the copy keeps the template's active state.
			GameObject task = NGUITools.AddChild (item.transform.parent.gameObject, item);
			task.SetActive (true);
			task.transform.Find ("rule").GetComponent<FUILabel> ().setText (infodec [i]);
		}
		uitable.Reposition ();

	}

}
