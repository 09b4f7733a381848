/*
 * Shows the hero roles prepared by ChooseRoleModel in a scroll view and lets the player narrow
 * them with position toggles and attack-type toggles. Each toggle click stores a filter in
 * currType1 (position) or currType2 (attack type) and calls Refresh. Refresh rebuilds the scroll
 * view with the count of the list that GetList picks for that pair. The scroll view's Init and
 * UpdateItem events then index into that same list and fill each item through LoadRoleIcon.
 * Picking a hero sends a request through HOFNet, refreshes the HOF view and closes the picker.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ChooseRoleView : BaseViewWidgets {

	private GameObject heroItem;
	/// <summary>
	/// all clears a filter. q, z and h pick the front, middle and back positions, and w and n pick
	/// the Physical and Magic lists.
	/// </summary>
	public enum eChooseType{all = 0, q = 1, z =2, h = 3, w = 4, n = 5}
	private eChooseType currType1 = eChooseType.all;
	private eChooseType  currType2 = eChooseType.all;

	private FUIScrollView mCenter;
	private FUIButton forward;
	private UIToggle tgForward;
	private FUIButton center;
	private UIToggle tgCenter;
	private FUIButton back;
	private UIToggle tgBack;
	private FUIButton wuli;
	private UIToggle tgWuli;
	private FUIButton nianli;
	private UIToggle tgNianli;

	private HOFView hof;
	

	protected override void Awake () 
	{
		base.Awake();

		mCenter = this.find<FUIScrollView>("center");
		forward = this.find<FUIButton>("top/forward");
		tgForward = this.find<UIToggle>("top/forward");
		center = this.find<FUIButton>("top/center");
		tgCenter = this.find<UIToggle>("top/center");
		back = this.find<FUIButton>("top/back");
		tgBack = this.find<UIToggle>("top/back");
		wuli = this.find<FUIButton>("top/wuli");
		tgWuli = this.find<UIToggle>("top/wuli");
		nianli = this.find<FUIButton>("top/nianli");
		tgNianli = this.find<UIToggle>("top/nianli");

		heroItem = transform.Find("heroItem").gameObject;

		// Clicking the mask turns the HOF view's arrow to -90 degrees about Z and closes the
		// picker; hof is assigned later in Awake, but the delegate reads it only on click.
		UIEventListener.Get(transform.Find("mask").gameObject).onClick = delegate(GameObject go) {
			hof.arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
			Close();
		};

        hof = Facade.getModuleView<HOFController, HOFView>();
	}
		
	protected override void Start()
	{
		base.Start ();

		forward.OnClickCallback = ClickForward;
		center.OnClickCallback = ClickCenter;
		back.OnClickCallback = ClickBack;

		wuli.OnClickCallback = ClickWuli;
		nianli.OnClickCallback = ClickNianli;

		// The first load uses the unfiltered count, which matches the all/all filters the fields
		// start with.
		mCenter.reLoad(ChooseRoleModel.inst.m_allRoleConfigList.Count);
		
		mCenter.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
		mCenter.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
	}

	void ClickForward (GameObject arg0)
	{
		// Unchecking the toggle clears only the position filter and leaves the attack-type filter
		// as it was.
		if(!tgForward.value)
			currType1 = eChooseType.all;
		else
			currType1 = eChooseType.q;
		Refresh ();
	}

	void ClickCenter (GameObject arg0)
	{
		if(!tgCenter.value)
			currType1 = eChooseType.all;
		else
			currType1 = eChooseType.z;
		Refresh ();
	}

	void ClickBack (GameObject arg0)
	{
		if(!tgBack.value)
			currType1 = eChooseType.all;
		else
			currType1 = eChooseType.h;
		Refresh ();
	}

	void ClickWuli (GameObject arg0)
	{
		// Attack-type toggles change only currType2, so a position filter chosen earlier stays
		// applied.
		if(!tgWuli.value)
			currType2 = eChooseType.all;
		else
			currType2 = eChooseType.w;
		Refresh ();
	}

	void ClickNianli (GameObject arg0)
	{
		if(!tgNianli.value)
			currType2 = eChooseType.all;
		else
			currType2 = eChooseType.n;
		Refresh ();
	}

	void Refresh ()
	{
		mCenter.cleanAll ();
		mCenter.reLoad (GetList (currType1, currType2).Count);
		// After reloading, the scroll view is moved back to a fixed local position.
		mCenter.transform.localPosition = new Vector2 (-139f, 121f);

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		mCenter.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
		mCenter.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
	}

	/// <summary>
	/// Maps the filter pair to a model list. For example, q with n returns n_frontList and all with
	/// w returns m_wuRoleConfigList.
	/// </summary>
	List<RoleConfig> GetList(eChooseType type1, eChooseType type2)
	{
		switch(type1)
		{
		case eChooseType.all:
			if(type2 == eChooseType.n)
				return ChooseRoleModel.inst.m_nianRoleConfigList;
			if(type2 == eChooseType.w)
				return ChooseRoleModel.inst.m_wuRoleConfigList;
			return ChooseRoleModel.inst.m_allRoleConfigList;

		case eChooseType.q:
			if(type2 == eChooseType.n)
				return ChooseRoleModel.inst.n_frontList;
			if(type2 == eChooseType.w)
				return ChooseRoleModel.inst.w_frontList;
			return ChooseRoleModel.inst.m_frontRoleConfigList;
		
		case eChooseType.z:
			if(type2 == eChooseType.n)
				return ChooseRoleModel.inst.n_middleList;
			if(type2 == eChooseType.w)
				return ChooseRoleModel.inst.w_middleList;
			return ChooseRoleModel.inst.m_middleRoleConfigList;

		case eChooseType.h:
			if(type2 == eChooseType.n)
				return ChooseRoleModel.inst.n_backList;
			if(type2 == eChooseType.w)
				return ChooseRoleModel.inst.w_backList;
			return ChooseRoleModel.inst.m_backRoleConfigList;

		case eChooseType.w:
			return ChooseRoleModel.inst.m_wuRoleConfigList;
		case eChooseType.n:
			return ChooseRoleModel.inst.m_nianRoleConfigList;
		default:
			return ChooseRoleModel.inst.m_allRoleConfigList;
		}

	}

	private void UpdateFuiScrollView(params object[] args)
	{
		// args[0] is the item index and args[1] is the item object being reused. The index has to
		// fall within the currently filtered list, which holds while the scroll view was last
		// reloaded with that list's count.
		var idx = (int)args[0];
		var obj = (GameObject)args[1];

		RoleConfig rc = GetList(currType1, currType2)[idx];
		LoadRoleIcon(obj.transform, rc);
	}
	
	private void InitFuiScrollView(params object[] args)
	{
		var idx = (int)args[0];
		// New items are cloned from the hidden heroItem template under the scroll view, and each
		// is recorded in nodeList at its index.
		GameObject obj = NGUITools.AddChild(mCenter.gameObject, heroItem);

		RoleConfig rc = GetList(currType1, currType2)[idx];
		LoadRoleIcon(obj.transform, rc);
		
		obj.SetActive(true);
		
		//保存索引
		mCenter.nodeList[idx] = obj;
	}

	void LoadRoleIcon(Transform r, RoleConfig rc)
	{
		Transform heroIcon = r.Find("back/heroIcon");
		FUITexture mIcon = heroIcon.GetComponent<FUITexture>();
		mIcon.load(RoleSkinModel.inst.GetRoleHeadPath(rc));
		
		FUILabel mName = r.Find("back/heroName").GetComponent<FUILabel>();
		mName.text = rc.name;

		// Picking a hero requests own-server or all-server data depending on hof.ownServer,
		// passing Sid converted to int. The picker closes at once, and when the reply arrives the
		// HOF view is refreshed before HOFModel.inst.sid is set.
		r.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject go) {
			hof.arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
			if(hof.ownServer)
			{
				GameNetBase.getNet<HOFNet>().Own(delegate(ErlArray arr) {
					hof.RefreshView();
					HOFModel.inst.sid = rc.Sid;
				}, ClassStaticEx.ToInt(rc.Sid));
			}
			else
			{
				GameNetBase.getNet<HOFNet>().All(delegate(ErlArray arr) {
					hof.RefreshView();
					HOFModel.inst.sid = rc.Sid;
				}, ClassStaticEx.ToInt(rc.Sid));
			}
			Close();
		};
	}
}
