/*
 * Shows a hero card in a compact layout. A HerobgCard instance fills the shared card fields, with
 * isSmall set to true, and this view adds a chip progress bar and a card image. The progress bar
 * is shown only while isCanCall is not 2. Start and Dispose are forwarded to the card helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroBgCardItemView : BaseViewWidgets {
	
	public FUIProgress UI_Prog;
	private HerobgCard mHerobgCard;
	private GameObject mExp;

	private FUITexture mCardTexture;
	private FUILabel mExpLabel;
	protected override void Awake () {
		base.Awake ();
		mHerobgCard = new HerobgCard();
		mHerobgCard.Awake(transform);
		mExp = transform.Find ("Exp").gameObject;
		mCardTexture = find<FUITexture>("CardTexture");
		UI_Prog     = find<FUIProgress>("Exp/Prog");
		mExpLabel = mExp.transform.Find("Label").GetComponent<FUILabel>();
	}


	protected override void Start(){
		base.Start();
		mHerobgCard.Start();
	}
	public override void Dispose(){
		base.Dispose();
		mHerobgCard.Dispose();
	}

	public void UpdateData(RoleData roleData,RoleConfig roleConfig,int isCanCall,int btnState,int index,List<RoleConfig> roleList,HeroRoleModel.HeroRoleIndex herosIndex){
		// The trailing true is the isSmall argument of HerobgCard.UpdateData.
		mHerobgCard.UpdateData(roleData,roleConfig,isCanCall,btnState,index,roleList,herosIndex,true);
		ShowSliderValue(isCanCall!=2,roleConfig);
		SetCardTexture(roleConfig,isCanCall);
	}


	//经验值显示
	private void ShowSliderValue(bool isShowExp,RoleConfig roleConfig)
	{
		mExp.gameObject.SetActive(isShowExp);
		if(!isShowExp) return;
		
		// The as cast turns an entry of another type into null, which takes the "0/20" branch
		// below.
		RoleSummonConfig role = Config.getConfig("RoleSummonConfig")[roleConfig.Sid] as RoleSummonConfig;
		var item = role != null ? BagModel.inst.GetItemBySid(role.stoneId) : null;
		float value = 0;
		float maxValue = 20;
		if (role != null)
		{
			maxValue = role.needChips;
			if(item != null) value = item.count;
			
			if(maxValue== 0) value = 0;
		}
		else
		{
			value = 0;
		}
		// Clamps the count to the maximum; for example 45 owned chips against 30 needed shows
		// "30/30".
		if(value>=maxValue) value = maxValue;
		
		UI_Prog.SetMaxValue(maxValue);
		UI_Prog.SetValue((value));
		mExpLabel.setText(value + "/" + maxValue);
	}

	//右侧卡牌
	private void SetCardTexture(RoleConfig role,int isCanCall)
	{
		BagRoleCardConfig roleCard = GameConfig.get<BagRoleCardConfig>(role.Sid);
		if(roleCard != null)
		{
			mCardTexture.load(RoleSkinModel.inst.GetBagCardPath(role.Sid,roleCard.bigIcon));

			// State 1 shows the card in gray and every other state shows it in color; SetGray is
			// only called when the state changes.
			if(isCanCall == 1)
			{	//已获得且状态问置灰
				if(!mCardTexture.GetGray())
					mCardTexture.SetGray(true);
			}
			else
			{
				if(mCardTexture.GetGray())
					mCardTexture.SetGray(false);
					
			}
		}
	}
	/// <summary>
	/// When the first child's UI effect is not cached, the child Animator's object is restarted
	/// after 0.2 seconds; tr needs at least one child.
	/// </summary>
	private void Wiat(Transform tr)
	{
		tr.gameObject.SetActive(true);
		var temp = tr.GetChild(0).GetComponent<InspectorPlayUIEffect>();
		if(temp == null)
			return;
		
		var num = temp.EffectName;
		CacheInfoData cacheData = AssetsCachePool.GetFromCache(Paths.getUIEffect(num));
		//有缓存不用等特效
		if(cacheData != null) return;
		//没有缓存等一下特效
		SetTimeout.add(0.2f,()=>{
			var comp = tr.GetComponentInChildren<Animator>();
			if(comp != null)
			{
				comp.gameObject.SetActive(false);
				comp.gameObject.SetActive(true);
			}	
		},true,true);
		
	}
}
