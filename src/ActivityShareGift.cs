/*
 * Lists reward tiers that unlock by share count, each row with its awards and a claim button.
 * Awake caches child widgets, and Init takes the award-item template from the root view's
 * dictionary. Load stores the ActivityData, whose obj must be a List<ActivityShareData>. OnShow
 * builds the description and reaches RefreshItem through InitData; RefreshItem reuses or creates
 * grid rows and ties every award item's load to an AsyncCombiner that calls ActivityView.Finish.
 * Clicking an eligible button sends a network request, and its callback shows the awards, marks
 * the tier claimed and redraws only that row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityShareGift : BaseViewWidgets
{
	private Transform mTransform;

	private FUITexture m_tittle;
	private FUILabel m_activityTime;
	private FUILabel m_desc;
	private UIScrollView m_scroll;
	private UIGrid m_grid;
	private GameObject m_commonItem;

	private FUITexture m_hero;
	private FUILabel m_heroSay;
	private FUITexture m_bg;

	private GameObject m_item;

	private ActivityData m_data;
	private List<ActivityShareData> m_itemDataList;

	protected override void Awake()
	{
		base.Awake();
		mTransform = transform;
		m_tittle = mTransform.Find("tittle").GetComponent<FUITexture>();
		m_activityTime = mTransform.Find("time").GetComponent<FUILabel>();
		m_desc = mTransform.Find("desc").GetComponent<FUILabel>();
		m_scroll = mTransform.Find("scroll").GetComponent<UIScrollView>();
		m_grid = mTransform.Find("scroll/grid").GetComponent<UIGrid>();

		m_item = mTransform.Find("item").gameObject;
		m_bg = mTransform.Find("bgTexture").GetComponent<FUITexture>();

		m_hero = mTransform.Find("Container/hero").GetComponent<FUITexture>();
		m_heroSay = mTransform.Find("heroSay/say").GetComponent<FUILabel>();
	}

	public override void Init()
	{
		base.Init();
		m_commonItem = RootView.ViewInfo.TransfDic["Item"].gameObject;
		m_bg.load("BgTexture/tex_0");
	}

	protected override void Start()
	{
		base.Start();
		m_tittle.load("Activity/title/shareGift");	 
		m_heroSay.text = Lang.get("ScriptLang_88");
	}

	public void Load(ActivityData data)
	{
		m_data = data;

	}

	protected override void OnShow()
	{
		base.OnShow();
		// A direct cast throws if obj holds another type.
		m_itemDataList = (List<ActivityShareData>)m_data.obj;

		m_hero.load(m_data.GetRoleIcon(), () => 
		{
			if (null == this)
				return;
			m_data.MakeHroIconPerfect(m_hero);
		});

		// Every segment except the last is indented four spaces and ends in a newline; for
		// example, "a;b" becomes "    a\nb".
		string[] desc = m_data.baseData.desc.Split(';');
		string totalDesc = "";
		for (int i = 0; i < desc.Length; i++)
		{
			if (i != (desc.Length - 1)) 
			{
				totalDesc += "    " + desc[i] + "\n";
			}
			else
			{
				totalDesc += desc[i];
			}
		}
		m_desc.text = totalDesc;
		InitData();
	}

	private void InitData()
	{
		m_activityTime.setText(ActivityModel.inst.getActivityEndTimeStr(m_data));
		RefreshItem();
	}

	private void RefreshItem()
	{
		// Each award item takes one handle, and the completion call runs once the handles are
		// finished. RefreshAsyncHandles is invoked only after every handle has been created.
		AsyncCombiner combine = new AsyncCombiner();
		combine.AddCompletionCall(() =>
		{
			BaseView.getView<ActivityView>().Finish();
		});
		int dataCount = m_itemDataList.Count;
		int trueItem = m_grid.transform.childCount;
		int shareCount = ActivityModel.inst.ShareGiftCount;

		for (int i = 0; i < dataCount; i++)
		{
			Transform tempItem;
			// Existing children are reused by position, and only missing rows are instantiated
			// from the m_item template.
			if (i >= trueItem)
			{
				tempItem = NGUITools.AddChild(m_grid.gameObject, m_item).transform;
			}
			else
			{
				tempItem = m_grid.transform.GetChild(i);
			}
			tempItem.gameObject.SetActive(true);
			tempItem.Find("tittleBg/tittle").GetComponent<FUILabel>().text = Lang.get("ScriptLang_89");
			// This shows the current share count in red over the tier's requirement, for example
			// "(3/5)".
			tempItem.Find("tittleBg/count").GetComponent<FUILabel>().text = "[5F330D]（[9B1212]" + shareCount + "[-]/" + m_itemDataList[i].needShareCount + "）[-]";

			UIGrid grid = tempItem.Find("grid").GetComponent<UIGrid>();
			int numAwards = m_itemDataList[i].awards.Count;
			for (int j = 0; j < numAwards; ++j)
			{
				InitAwardItem(m_itemDataList[i].awards[j], grid, combine.CreateAsyncHandle());
			}
			grid.repositionNow = true;

			FUIButton btn = tempItem.Find("getBtn").GetComponent<FUIButton>();
			FUILabel btnText = tempItem.Find("getBtn/label").GetComponent<FUILabel>();
			// There are three cases: already claimed shows the claimed text; too few shares greys
			// the button and assigns no handler; otherwise the button is wired to claim.
			if (m_itemDataList[i].hasGet)
			{
				btnText.setText(Lang.get("Army_getted"));
			}
			else
			{
				btnText.setText(Lang.get("get"));
				if (ActivityModel.inst.ShareGiftCount < m_itemDataList[i].needShareCount)
				{
					btn.GetComponent<UISprite>().color = Color.grey;
					btn.defaultColor = Color.grey;
				}
				else
				{
					SetBtnClick(m_itemDataList[i].awards, btn, m_itemDataList[i].id, i);
				}
			}
		}
		m_grid.repositionNow = true;
		combine.RefreshAsyncHandles();
	}

	private void SetBtnClick(List<AwardData> data, FUIButton btn, string id, int index)
	{
		// The lambda captures data, id and index, so each button claims only its own tier.
		btn.OnClickCallback = (GameObject go) => 
		{
			CallBack cb = new CallBack(()=> 
			{
				// The response may arrive after the widget is destroyed, and in that case the
				// result is ignored.
				if (this == null)
					return;
				var getAward = this.GetWidgets<CommonGetAwardView>(
					ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
				getAward.ShowAwards(data); 
				// The tier is marked claimed only after the server callback. RefreshOneItem then
				// removes the click handler so the tier cannot be claimed twice.
				m_itemDataList[index].hasGet = true;
				RefreshOneItem(index);
			});
			GameNetBase.getNet<ActivityNet>().GetShareGiftAward(m_data.id, Utils.StrToInt(id), cb);
		};
	}

	private void RefreshOneItem(int index)
	{
		// An empty grid is skipped. A non-empty one is assumed to contain a row at the given
		// index.
		if (m_grid.transform.childCount == 0)
			return;
		Transform tempItem = m_grid.transform.GetChild(index);
		FUIButton btn = tempItem.Find("getBtn").GetComponent<FUIButton>();
		FUILabel btnText = tempItem.Find("getBtn/label").GetComponent<FUILabel>();

		if (m_itemDataList[index].hasGet)
		{
			btnText.setText(Lang.get("Army_getted"));
			btn.OnClickCallback = null;
		}
		else
		{
			btnText.setText(Lang.get("get"));
			if (ActivityModel.inst.ShareGiftCount < m_itemDataList[index].needShareCount)
			{
				btn.GetComponent<UISprite>().color = Color.grey;
				btn.defaultColor = Color.grey;
			}
			else
			{
				SetBtnClick(m_itemDataList[index].awards, btn, m_itemDataList[index].id, index);
			}
		}
	}

	private void InitAwardItem(AwardData data, UIGrid root, AsyncCombiner.AsyncHandle handle)
	{
		// Creates one item from the shared template under the row's grid.
		var item = this.GetWidgets<CommonItem>(m_commonItem.transform, root.transform);
		Def.GoodsResType resType = Def.GoodsResType.None;

		ItemUtils.LoadAwardItem(item, data, new GeneralCommonInfo
		{
			C_IsClick = true,
			C_Scroll = true,
			C_Size = 0.8f,
			C_ShowTips = true,
		}, (GameObject go, CommonInfo info) =>
		{
			// The grid is re-laid out after each item loads, and finishing the handle counts
			// toward the combiner's completion.
			root.repositionNow = true;	
			handle.Finish();
		});
	}

	
}
