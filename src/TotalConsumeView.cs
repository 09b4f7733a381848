/*
 * Shows a cumulative-spend activity panel. Init finds the child widgets and starts texture loads,
 * Load stores the ActivityData, and OnShow fills the text and builds one row per TotalConsumeData
 * tier. Rows are sorted with unclaimed tiers first, then by spend threshold, and each row uses a
 * plain or a two-grid prefab depending on whether the tier has fixed and/or selectable awards.
 * Award icons load asynchronously, and nested AsyncCombiners count them so that
 * ActivityView.Finish is tied to every grid. Claiming goes through a selection dialog or a direct
 * network call; both paths, like the TotalConsumeRefresh event, replace activity and rebuild the
 * table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TotalConsumeView : BaseViewWidgets
{
	private GameObject Item;
	private Transform mAwardItem;
	private GameObject to;
	private FUILabel time;
	private FUILabel desc;
	private FUITexture bg;
	private FUITexture heroIcon;
	private FUITexture title;
	private FUITexture titleBg;
	private UIScrollView scroll;
	private UITable mTable;
	private Transform mItemBigPrefab;
	
	private ActivityData activity;

	private GmRoleMessage mGmRoleMessage;

	public override void Init ()
	{
		base.Init();
		mAwardItem = RootView.ViewInfo.TransfDic["Item"];
		time = Utils.FindObj<FUILabel>(transform, "time");
		Item = Utils.FindObj<Transform>(transform, "item").gameObject;
		Item.gameObject.SetActive(false);
		title = Utils.FindObj<FUITexture>(transform, "Title");
		titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");
		heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
		bg = Utils.FindObj<FUITexture>(transform, "bg");
		desc=Utils.FindObj<FUILabel>(transform,"desc/Label");
		scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
		mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");
		bg.load("BgTexture/tex_0");
		title.load("Activity/title/totalConsume",()=>{
			// The load callback can run after this widget is destroyed; Unity's overloaded null
			// comparison catches that case and skips the destroyed texture.
			if(null == this) return;
			title.MakePixelPerfect();
		});
		titleBg.load("Activity/guang",()=>{
			if(null == this) return;
			titleBg.MakePixelPerfect();
		});
		mItemBigPrefab = transform.Find("itemBigPrefab");

		// The component is added at runtime, and InitNeed runs here so it is ready before Load
		// calls GmRoleMessageShow.
		mGmRoleMessage = transform.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
		mGmRoleMessage.InitNeed();
	}

	protected override void Start()
	{
		AddEventListenerTarget(GlobalEvent.inst, eEventName.TotalConsumeRefresh, RefreshFromSeverHandler, false, false);
		base.Start();
	}

	private void RefreshFromSeverHandler(params object[] args)
	{
		// The event carries the updated ActivityData as its first argument. Updates for other
		// activities are ignored by id, which means this.activity must already have been set by
		// Load.
		if (args.Length == 0)
			return;
		ActivityData activity = args[0] as ActivityData;
		if (activity.id == this.activity.id)
		{
			this.activity = activity;
			RefreshItem();
		}
	}

	private void RefreshItem()
	{
		// Old rows are removed and the scroll position is reset before the rebuild, so new rows do
		// not stack under stale ones.
		Utils.clearChild(mTable.transform);
		scroll.ResetPosition();
		List<TotalConsumeData> list = activity.obj as List<TotalConsumeData>;
		list = OrderList(list);
		InitTable(list);
	}

	/// <summary>
	/// Load must run before OnShow, because OnShow reads activity without a null check.
	/// </summary>
	public void Load(ActivityData act)
	{
		activity = act;
		
		mGmRoleMessage.GmRoleMessageShow(act);
	}
	
	protected override void OnShow()
	{
		base.OnShow ();
		desc.text = activity.desc;
		heroIcon.load(activity.GetRoleIcon(),()=>{
			if(null == this) return;
			activity.MakeHroIconPerfect(heroIcon);
		});
		time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
		// Rows are built only when the activity carries tier data.
		if(activity.obj != null){
			List<TotalConsumeData> list1 = (List<TotalConsumeData>)activity.obj;
			list1 = OrderList(list1);
			InitTable(list1);
		}
	}

	
	/// <summary>
	/// OrderBy on a bool puts false before true, so unclaimed tiers come first, each group
	/// ascending by consume. For example, (100, claimed), (50, unclaimed), (200, unclaimed) becomes
	/// 50, 200, 100.
	/// </summary>
	private List<TotalConsumeData> OrderList(List<TotalConsumeData> list)
	{
		List<TotalConsumeData> holder = list.ToArray().OrderBy(o => o.isGet).ThenBy(o => o.consume).ToList();
		return holder;
	}

	private void InitTable(List<TotalConsumeData> list)
	{
		// Every row creates its handles inside the loop, and RefreshAsyncHandles is called only
		// after the loop, so all handles are registered before the combiner is refreshed.
		AsyncCombiner combiner = new AsyncCombiner();
		combiner.AddCompletionCall(() => {
			(BaseView.getView<ActivityView>()).Finish();
		});
		for (int i = 0; i < list.Count; i++)
		{
			TotalConsumeData consume = list[i];
			// A positive giveNum means the player picks giveNum items. Such a tier with no
			// selectAwards produces no row at all.
			if (consume.giveNum > 0)
			{
				if (consume.awards != null && consume.awards.Count > 0
				    && consume.selectAwards != null && consume.selectAwards.Count > 0)
				{
					//既要选择又固定
					InitSelectMessage(consume,combiner);
					
				}
				else if (consume.selectAwards != null && consume.selectAwards.Count > 0)
				{
					//只需选择
					InitFixMessage(consume,combiner,true);
				}
			}
			else
			{
				//固定
				InitFixMessage(consume,combiner,false);
			}
		}
		
		// Rows were added this frame, so the table is asked to lay them out again.
		mTable.repositionNow = true;
		combiner.RefreshAsyncHandles ();
	}

	private void InitFixMessage(TotalConsumeData consume, AsyncCombiner combiner, bool isSelect)
	{
		GameObject item = NGUITools.AddChild(mTable.gameObject, Item);
		item.SetActive(true);
		item.name = consume.id.ToString();

		FUILabel count = this.find<FUILabel>(item.transform, "count");
		count.setText(Lang.get("totalConsumeCon", consume.consume.ToString()));
		LoadGetBtn(item.transform, consume);

		UIGrid awardTable = item.GetComponentInChildren<UIGrid>();
		Vector3 awardPos = awardTable.transform.localPosition;
		FUILabel selectTitle = item.transform.Find("selectTitle").GetComponent<FUILabel>();
		// Select-only rows scale the grid to 0.8 and move it down to y = -38.5 to make room for
		// selectTitle. Fixed rows use y = -28 at full scale with the title hidden.
		if (isSelect)
		{
			awardPos.y = -38.5f;
			awardTable.transform.localPosition = awardPos;
			awardTable.transform.localScale = Vector3.one * 0.8f;
			selectTitle.text=Lang.get("select_act_hint3",consume.giveNum.ToString());
			selectTitle.gameObject.SetActive(true);
			InitItemTable(consume.selectAwards, awardTable, combiner.CreateAsyncHandle());
		}
		else
		{
			awardPos.y = -28;
			awardTable.transform.localPosition = awardPos;
			awardTable.transform.localScale = Vector3.one;
			selectTitle.gameObject.SetActive(false);
			InitItemTable(consume.awards, awardTable, combiner.CreateAsyncHandle());
		}
	}

	private void InitSelectMessage(TotalConsumeData consume, AsyncCombiner combiner)
	{
		// The big prefab holds two grids, fixGrid and selectGrid, and each gets its own handle
		// from the shared combiner.
		GameObject item = NGUITools.AddChild(mTable.gameObject, mItemBigPrefab.gameObject);
		Transform itemTrans = item.transform;
		item.SetActive(true);
		item.name = consume.id.ToString();

		FUILabel count = this.find<FUILabel>(itemTrans, "count");
		count.setText(Lang.get("totalConsumeCon", consume.consume.ToString()));
		LoadGetBtn(item.transform, consume);
		FUILabel fixTitle = itemTrans.Find("fixTitle").GetComponent<FUILabel>();
		fixTitle.text = Lang.get("select_act_hint2");

		FUILabel selectTitle = itemTrans.Find("selectTitle").GetComponent<FUILabel>();
		selectTitle.text=Lang.get("select_act_hint3",consume.giveNum.ToString());
		InitItemTable(consume.awards, itemTrans.Find("fixGrid").GetComponent<UIGrid>(), combiner.CreateAsyncHandle());
		InitItemTable(consume.selectAwards, itemTrans.Find("selectGrid").GetComponent<UIGrid>(), combiner.CreateAsyncHandle());
	}

	private void InitItemTable(List<AwardData> awards, UIGrid table, AsyncCombiner.AsyncHandle handle)
	{
		// A null award list finishes the handle at once, so the outer combiner is not left
		// waiting.
		if (awards == null)
		{
			handle.Finish();
			return;
		}
		// The inner combiner finishes the outer handle, so the outer combiner counts one handle
		// per grid rather than one per icon.
		AsyncCombiner combiner = new AsyncCombiner ();
		combiner.AddCompletionCall (handle.Finish);
		
		for (int i = 0; i < awards.Count; i++)
		{
			InitstanceObj(awards[i], table, combiner.CreateAsyncHandle());
		}

		table.repositionNow = true;
		combiner.RefreshAsyncHandles ();
	}

	private void LoadGetBtn(Transform itemTrans, TotalConsumeData consume)
	{
		GameObject getted = itemTrans.Find("get/getted").gameObject;
		GameObject get = itemTrans.Find("get/get").gameObject;
		getted.SetActive(false);
		get.SetActive(false);
		FUILabel progress = find<FUILabel>(itemTrans, "get/get/jindu");
		FUIButton branch = get.GetComponent<FUIButton>();
		UISprite sprite = get.GetComponent<UISprite>();
		FUILabel label = find<FUILabel>(itemTrans, "get/get/Label");
		// Once a tier is claimed, only the "getted" marker shows. Otherwise the button shows, and
		// its state depends on progress.
		getted.SetActive(consume.isGet);
		get.SetActive(!consume.isGet);
		if (!consume.isGet)
		{
			// When the threshold is reached, the button claims. For example, current 120 against
			// 100 shows "120/100". Below the threshold, the current value is shown in a second
			// colour and a click jumps via consume.jump.
			if (consume.currentConsume >= consume.consume)
			{
				label.setText(Lang.get("collectGetbtn"));
				progress.setText("[5C3718]" + consume.currentConsume + "/" + consume.consume + "[-]");
				// Setting the button to Normal and the sprite to white gives the claim button its
				// enabled look.
				branch.SetBttonDisableState(UIButtonColor.State.Normal);
				sprite.color = DefColor.WHITE;
				branch.OnClickCallback = (GameObject arg0) => { Get(consume); };
			}
			else
			{
				label.setText(Lang.get("activityGobtn"));
				progress.setText("[801316]" + consume.currentConsume + "[-][5C3718]/" + consume.consume + "[-]");
				branch.OnClickCallback = (GameObject arg0) =>
				{
					ActivityModel.inst.JumpFun(consume.jump);
				};
			}
		}
	}

	private void InitstanceObj(AwardData award, UIGrid table, AsyncCombiner.AsyncHandle handle)
	{
		CommonItem item = GetWidgets<CommonItem>(mAwardItem, table.transform);
		// Each loaded icon sets repositionNow and finishes its handle, so the grid re-lays itself
		// out as icons arrive.
		ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo()
		{
			C_IsClick = true,
			C_Size = 0.9f,
			C_ShowTips = true
		}
		, (g, info) =>
		{
			table.repositionNow = true;
			handle.Finish();
		});
	}
	
	private void Get(TotalConsumeData totalConsume)
	{
		// After a claim, the tier is re-fetched through RefreshData by activity id and tier id,
		// and the whole table is rebuilt.
		CallBack callBack = () =>
		{
			activity = ActivityModel.inst.RefreshData(activity.id, totalConsume.id.ToString());
			RefreshItem();
		};
		// Tiers with choices open the selection dialog hosted by ActivityView; nothing happens if
		// RootView is not an ActivityView. Other tiers are claimed directly with a null selection.
		if (totalConsume.giveNum > 0)
		{
			if (RootView != null && RootView is ActivityView)
			{
				(RootView as ActivityView).OpenSelectRewardView(activity.id, totalConsume.id, totalConsume.giveNum, totalConsume.awards, totalConsume.selectAwards, callBack);
			}
		}
		else
		{
			GameNetBase.getNet<ActivityNet>().GetSelectReward(activity.id, totalConsume.id, null,
			                                                  (array) =>
			                                                  {
				// The reply array becomes the award list shown in a GetAwardView widget, and
				// callBack runs from there.
				CommonGetAwardView getAward = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo
				                                                             .
				                                                             TransfDic["GetAwardView"], transform);
				getAward.ShowAwards(GetAwardList(array), callBack);
			});
		}
	}
	
	private List<AwardData> GetAwardList(ErlArray arr)
	{
		List<AwardData> list = new List<AwardData>();
		// Each element of arr.Value is itself an ErlArray that AwardData parses into one award.
		for (int i = 0; i < arr.Value.Length; i++)
		{
			list.Add(new AwardData(arr.Value[i] as ErlArray));
		}
		return list;
	}
}
