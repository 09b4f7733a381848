/*
 * Lists the previous honour war winners from HonourWarModel.wjrank as cloned rows, with a close
 * button and a localised title. Start records the winner count in Wj, then TtemShow clones the
 * hidden template row once per winner. InfoShow fills each clone from the winner at the same index
 * and counts Wj down, so the rank labels run from the winner count down to 1.
 */
using System;
using System.Linq;
using UnityEngine;


public class HonourRankingView:BaseViewWidgets 
{
	GameObject item ;
	FUIButton coles;
	FUILabel mTittle;
	/// <summary>
	/// Holds the rank number for the next row filled; it is set to the winner count before any rows
	/// are built.
	/// </summary>
	int Wj =0;

	/// <summary>
	/// 数据管理类
	/// </summary>
	HonourWarModel m_HonourWarModel;
	protected override void Awake ()
	{
		base.Awake();
		string Path = "ItemRoot/Scroll View/itemBG/";
		// The template row stays inactive, and each clone is activated and parented beside it.
		item = transform.Find(Path).gameObject;
		coles=transform.Find("Close").GetComponent<FUIButton>();
		mTittle = transform.Find("title/name").GetComponent<FUILabel>();

		m_HonourWarModel = HonourWarModel.inst;
	}


	protected override void Start ()
	{
		base.Start ();
		Wj=m_HonourWarModel.wjrank.Count;
		TtemShow(item, m_HonourWarModel.wjrank.Count);
		coles.OnClickCallback = this.OnClose;
		mTittle.setText(Lang.get("HonourWar_lastWinners"));
	}
	void OnClose(GameObject arg0)
	{
		Close ();
	}

	void TtemShow(GameObject obj ,int munber)
	{	
		Log.l(munber + "个数");
		for(int i = 0 ; i<munber;i++)
		{	
			GameObject go = UnityEngine.Object.Instantiate(obj);
			go.gameObject.SetActive(true);
			go.transform.parent = obj.transform.parent;
			go.transform.localScale= Vector3.one;
			// Rows are placed 140 units apart starting at y -36, so the third row (i = 2) sits at
			// y -316.
			go.transform.localPosition = new Vector3(-39, -36+(i * -140));
			InfoShow(go,i);
		}
	}

	void InfoShow(GameObject obj ,int i)
	{
		// With 3 winners the first row shows 3 and the next rows show 2 and 1, because Wj drops by
		// one after each row.
		obj.transform.Find("Index").GetComponent<FUILabel>().setText(Lang.get("therIndex_number",Wj.ToString()));
		obj.transform.Find("IconBG/Icon").GetComponent<FUITexture>().load(m_HonourWarModel.wjrank[i].Wjhead);
		obj.transform.Find("Nane").GetComponent<FUILabel>().setText(m_HonourWarModel.wjrank[i].Wjname);
		obj.transform.Find("Servicer").GetComponent<FUILabel>().setText(m_HonourWarModel.wjrank[i].WjServer);
		obj.transform.Find("Attack").GetComponent<FUILabel>().setText(Lang.get("RisesStageView_tips4"));
		obj.transform.Find("Attack/Attack").GetComponent<FUILabel>().setText(m_HonourWarModel.wjrank[i].akk.ToString());
		obj.transform.Find("LVBG/Label").GetComponent<FUILabel>().setText(m_HonourWarModel.wjrank[i].lv.ToString());
		Wj--;
	}

}
