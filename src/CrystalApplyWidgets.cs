/*
 * Shows guilds that applied, as GfResultData, in a recycling scroll view with one row per entry.
 * SetList must assign GFList before OnShow, because OnShow sizes the scroll view from GFList.Count
 * and registers InitItem and UpdateItem; OnDestroy unregisters them. Both handlers take the row
 * index from args[0] and end in DetailsMessageUpdate. That method adds a CrystalApplyItem to the
 * row on first use and lets it fill its labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrystalApplyItem : MonoBehaviour
{
	private FUILabel nameLab;
	private FUILabel lvLab;
	private FUILabel joinLab;
	private UISprite honorSpr;
	
	private bool mInit = false;
	
	
	/// <summary>
	/// Caches the row's first four children by position: name, level, join count and honor sprite.
	/// mInit keeps this lookup to once per row.
	/// </summary>
	public void InitWidgets()
	{
		if(mInit)
			return;
		nameLab = transform.GetChild(0).GetComponent<FUILabel>();
		lvLab = transform.GetChild(1).GetComponent<FUILabel>();
		joinLab = transform.GetChild(2).GetComponent<FUILabel>();
		honorSpr = transform.GetChild(3).GetComponent<UISprite>();
		mInit = true;
	}
	
	//查看所有申请联军CS的战队信息
	public void UpdateMessage(GfResultData data)
	{
		InitWidgets();
		nameLab.text = data.guildName;
		lvLab.text = string.Format( "{0}{1}", Lang.get("lv"), data.guildLv);
		joinLab.text = data.joinNum.ToString();
		honorSpr.spriteName = InitIcon(data.honorLv);

	}

	/// <summary>
	/// Maps honor levels 1 to 5 to sprite names, so 3 gives "advanced"; any other value gives null.
	/// </summary>
	public string InitIcon(int id)
	{
		if(id == 1)
		{
			return "junior";
		}
		else if(id == 2)
		{
			return "middle";
		}
		else if(id == 3)
		{
			return "advanced";
		}
		else if(id == 4)
		{
			return "elite";
		}
		else if(id == 5)
		{
			return "master";
		}
		return null;
	}
}
public class CrystalApplyWidgets : BaseViewWidgets
{
	[ViewComponentBind(ParentPath="Content/title/")]
	public FUILabel UI_Label;
	[ViewComponentBind(ParentPath="Content/")]
	public Transform UI_title2;
	
	[ViewComponentBind(ParentPath="Content/scrollrect")]
	public FUIScrollView UI_ScrollView;
	
	[ViewComponentBind(ParentPath="Content/")]
	public GameObject UI_msgPrefab;
	
	[ViewComponentBind(ParentPath="Content/")]
	public FUIButton UI_exitBtn;
	
	public List<GfResultData> GFList;


	protected override void Start ()
	{
		base.Start ();
		
		UI_Label.setText(Lang.get("GF_Apply_Details_Hint1"));
		
		UI_title2.GetChild(0).GetComponent<FUILabel>().text = Lang.get("Army_name");
		UI_title2.GetChild(1).GetComponent<FUILabel>().text = Lang.get("Army_level");
		//纹章
		UI_title2.GetChild(2).GetComponent<FUILabel>().text = Lang.get("GF_Apply_Details_Hint3");
		UI_title2.GetChild(3).GetComponent<FUILabel>().text = Lang.get("GF_Apply_Details_Hint4");
		
		UI_exitBtn.OnClickCallback = (go)=>{
			Close();
		};
	}
	protected override void OnShow ()
	{
		base.OnShow ();

		UI_ScrollView.reLoad(GFList.Count);
		UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitItem);
		UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
		UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
	}

	public void InitItem( params object[] args )
	{
		if(args == null)return;
		int index = (int)args[0];

		// Only the upper bound is checked here. The created row is stored in the scroll view's
		// node list at the same index.
		if(index < GFList.Count)
		{
			GfResultData data = GFList[index];
			UI_ScrollView.nodeList[index] = DetailsMessageInit(data);
		}

	}
	
	public void UpdateItem(params object[] args)
	{
		if(args == null)return;
		int index = (int)args[0];
		// Out-of-range indexes are ignored. args[1] is the existing row GameObject, which is
		// rebound to the entry at that index.
		if( index >= GFList.Count || index < 0)return;
		GameObject go = (GameObject)args[1];
		GfResultData data = GFList[index];
		DetailsMessageUpdate(go, data);
	}
	

	
	private GameObject DetailsMessageInit( GfResultData data )
	{
		// Clones the prefab, activates the clone and parents it with worldPositionStays false, so
		// its local transform is kept under the scroll view.
		GameObject ob  = Object.Instantiate(UI_msgPrefab);
		ob.SetActive(true);
		Transform trans = ob.transform;
		trans.SetParent(UI_ScrollView.transform, false);

		DetailsMessageUpdate(ob, data);
		return ob;
	}

	public void SetList(List<GfResultData> data)
	{
		GFList = data;
	}

	private void DetailsMessageUpdate(GameObject obj ,GfResultData data)
	{
		CrystalApplyItem itemCom = obj.GetComponent<CrystalApplyItem>();
		if( itemCom == null)
			itemCom = obj.AddComponent<CrystalApplyItem>();
		itemCom.UpdateMessage(data);
	}


}
