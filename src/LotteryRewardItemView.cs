/*
 * Displays one drawn reward as a slot. SetData stores the reward and an item template and hides
 * the content. Start then, if data was already set, activates the quality glow and calls ItemShow.
 * ItemShow adds a child copy of the template, initialises it as a role, item or resource
 * CommonItem, and colours the name. SetData therefore has to run before Start.
 */
using UnityEngine;

public class LotteryRewardItemView : BaseViewWidgets
{
	public bool isHero = false;

	private float delayTime = 0;
	private FUIButton m_itemButton;
	private Transform mTransform;
	private FUILabel mNameLabel;

	private LotteryRewardData mLotteryRewardData;

	private GameObject mEffect;
    private Animator mJiguangAnim;

	private GameObject _up;
	private GameObject _down;
	private GameObject mContent;
	private GameObject mShowup;

	private ItemShowType mShowType;
	private string mHeroId;

    private GameObject m_commonItem;
	protected override void Awake()
	{
		base.Awake();

		mTransform = transform;
		mNameLabel = mTransform.Find ("content/name").GetComponent<FUILabel> ();
        mJiguangAnim = mTransform.Find("lightLine/jiguang_up").GetComponent<Animator>() ;
		_up = transform.Find ("lightLine/jiguang_up").gameObject;
		_down = transform.Find ("lightLine/luodijiguang").gameObject;
		mContent = transform.Find ("content").gameObject;
		mEffect = transform.Find ("content/effect").gameObject;
		mShowup = transform.Find ("showup_cheng").gameObject;
		m_itemButton = gameObject.GetComponent<FUIButton> ();
	}


    public void SetData(LotteryRewardData data, GameObject commonItem, bool isTheLastOne = false)
    {
        m_commonItem = commonItem;
		mLotteryRewardData = data;
		isHero = mLotteryRewardData.IsHeroChange;
		mContent.SetActive (false);
		if (isHero)
			mHeroId = (System.Convert.ToInt32 (data.GoodResID) - 3000).ToString ();
        else
			mHeroId = "0";
		// The show-up sound plays only for the last reward of a batch, and never for a converted
		// hero.
		if(!isHero & isTheLastOne)
			Audio.PlaySound ("EffectUI/common_showup");
       
	}

	protected override void Start()
	{
		base.Start();
		if (mLotteryRewardData != null)
		{
			// The quality child is activated while its parent effect node is hidden. ItemShow
			// reactivates the parent at the end, so the glow appears together with the content.
			SetEffect (mLotteryRewardData.m_qualityName,mLotteryRewardData.itemConfig);
			mEffect.SetActive(false);
            mShowup.SetActive(false);
			ItemShow();
		}
	}

	public LotteryRewardData lotteryRewardData{
		get{ return mLotteryRewardData;}
	}

	public void ItemShow()
    {
		mContent.SetActive(true);
		if(mLotteryRewardData.goodsResType == Def.GoodsResType.role)
        {
            GameObject itemObj = NGUITools.AddChild(mContent, m_commonItem);
            CommonItem roleItem = itemObj.AddComponent<CommonItem>();
            RoleConfig roleConfig = GameConfig.get<RoleConfig>(mLotteryRewardData.GoodResID);
            roleItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(roleConfig) { C_IsClick = true });
            // Roles and resources always use stage colour 5, while items use their config quality.
            // The name is wrapped in that colour code and closed with "[-]".
            string str = GameUtils.GetItemStageColor(5);
            mNameLabel.text = str + mLotteryRewardData.NormalName + "[-]";
		}
        else if(mLotteryRewardData.goodsResType == Def.GoodsResType.item)
        {
            GameObject itemObj = NGUITools.AddChild(mContent, m_commonItem);
            CommonItem itemItem = itemObj.AddComponent<CommonItem>();
            itemItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(mLotteryRewardData.itemConfig, mLotteryRewardData.RewardAmount,"", false) { C_IsClick = true });
            string str = GameUtils.GetItemStageColor(mLotteryRewardData.itemConfig.quality);
            mNameLabel.text = str + mLotteryRewardData.NormalName + "[-]";
		}
        else
        {
            GameObject itemObj = NGUITools.AddChild(mContent, m_commonItem);
            CommonItem resItem = itemObj.AddComponent<CommonItem>();
            resItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mLotteryRewardData.goodsResType, mLotteryRewardData.RewardAmount, true, 1) { C_IsClick = true });
            string str = GameUtils.GetItemStageColor(5);
            mNameLabel.text =  str + mLotteryRewardData.NormalName + "[-]";
        }
        if (null != mEffect)
            mEffect.SetActive(true);
    }

    private void AddItween(GameObject obj_)
    {
        if(obj_)
            iTween.ScaleAdd(obj_, iTween.Hash("amount", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.5f));
    }
    private void SetEffect(string iconname,ItemConfig con)
    {
		// Quality defaults to 1 without a config, which selects no effect. Heroes always get
		// orange. Otherwise quality 5 maps to orange, 4 to purple, and anything else to none.
		int _q = 1;
		if(con != null)
			_q = con.quality;
		GameObject _tmp = null;
		if(isHero)
		{
			_tmp = mTransform.Find("content/effect/orange").gameObject;
		}
		else
		{
			if(_q == 5)
				_tmp =  mTransform.Find("content/effect/orange").gameObject;
			else if(_q == 4)
				_tmp = mTransform.Find("content/effect/purple").gameObject;
		}
        if(_tmp != null)
			_tmp.SetActive(true);
	}
	//点击Icon回调
	private void onItemPressCallBack(GameObject go, bool isPress)
	{
		// With no reward data the press is ignored. A press anchors the tooltip to the pressed
		// object's content/icon child, and a release hides it.
		Def.GoodsResType type = Def.GoodsResType.None;
		object id = null;
		if (mLotteryRewardData != null) {
            type = mLotteryRewardData.goodsResType;
            id = mLotteryRewardData.GoodResID;
		} else {
			return;
		}
		if(isPress)
		{
            ToolTipsManager.Instance.ShowGoodsResTipsByType(type, go.transform.Find("content/icon").gameObject, id);
        }
		else
		{
			ToolTipsManager.Instance.HideItemTips();
		}
	}

	public void SetDelayTime(float value)
	{
		delayTime = value;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
