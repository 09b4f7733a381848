/*
 * A quantity picker popup that spends an item on a hero's liking experience. The owner calls
 * InitUpgradeDat to set the role, the item and the upper bound count. Start then wires the buttons
 * and the slider, which all change the shared current value and refresh the label and the slider.
 * Confirm removes current items from the bag, adds their experience to the role, refreshes the
 * parent gift item and view, and plays an effect if the stage or level rose.
 */
using UnityEngine;

public class HeroLikingQuickUpLevel : BaseViewWidgets
{
    private RoleData roleData;
    private ItemConfig mItemCfg;
    private FUIButton mCloseBtn;
    private FUIButton mMin;
    private FUIButton mSub;
    private FUILabel mPercent;
    private FUIButton mAdd;
    private FUIButton mMax;
    private UISlider mSlider;
    private FUIButton mConfirm;
    /// <summary>
    /// count is the upper bound set by InitUpgradeDat; current is the chosen quantity, shown as
    /// current/count.
    /// </summary>
    private int count = 0;
    private int current = 0;
    protected override void Awake()
    {
        base.Awake();
        var trans = base.transform.Find("Bg/UpLevel");
        mMin=find<FUIButton>(trans, "BtnMin");
        mSub=find<FUIButton>(trans, "BtnSub");
        mPercent=find<FUILabel>(trans,"percent");
        mAdd=find<FUIButton>(trans,"BtnAdd");
        mMax=find<FUIButton>(trans,"BtnMax");
        mSlider=find<UISlider>(trans,"Slider");
        mConfirm=find<FUIButton>(base.transform, "Bg/BtnConfirm");
        mCloseBtn=find<FUIButton>(base.transform, "closeBtn");
        
        this.find<FUILabel>(trans,"tittle").text=Lang.get("ChooseUseCount");
        this.find<FUILabel>(base.transform,"Bg/BtnConfirm/Label").text=Lang.get("ConfirmUse");
        mCloseBtn=find<FUIButton>(base.transform, "closeBtn");
    }
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback=(GameObject obj)=>{Close();};
        mAdd.OnClickCallback=(GameObject obj)=>{
            // Add and Sub keep current within 0..count, while Min and Max jump straight to a
            // bound.
            if (this.current<this.count)
            {
                this.current++;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mSub.OnClickCallback=(GameObject obj)=>{
            if (this.current>0)
            {
                this.current--;
                UpdatePercentText();
                UpdateSlider();
            }
        };
        mMin.OnClickCallback=(GameObject obj)=>{
                this.current=1;
                UpdatePercentText();
                UpdateSlider();
        };
        mMax.OnClickCallback=(GameObject obj)=>{
            this.current=this.count;
            UpdatePercentText();
            UpdateSlider();
        };
        mConfirm.OnClickCallback=(GameObject obj)=>{
            if (this.current>0)
            {
                // Stage and level are captured before experience is added, so they can be compared
                // afterwards to pick the effect.
                LikingExpConfig currentLikingLecelAndExp = roleData.LikingData.BaseLikingExpConfig;
                int currentLikingLevel = roleData.LikingData.BaseLikingExpConfig.lv.ToInt();
                int currentLikingStage = roleData.LikingData.BaseLikingStageConfig.id.ToInt();
                HeroLikingGiftItem heroLikingGiftItem = this.ParentView as HeroLikingGiftItem;
                HeroRoleModel.inst.AddPropToList(this.roleData.Sid, this.mItemCfg.id, this.current, null);
                // The parent's tool count and the bag are both reduced by current before the
                // parent redraws its item number.
                heroLikingGiftItem.toolCount -= this.current;
                BagModel.inst.RemoveItem(this.mItemCfg.id, this.current);
                heroLikingGiftItem.SetItemNumber(false);
                // Experience per item is the first entry of the item config's propValue, so 50 per
                // item with 3 chosen adds 150.
                int expPerItem = Utils.StrToInt(GameConfig.get<ItemConfig>(this.mItemCfg.id.ToString()).propValue[0][0]);
                this.roleData.AddLikingDataExp(expPerItem * this.current);
                heroLikingGiftItem.mHeroLikingView.SetMax();
                HeroLikingModel.Inst.UpdateLikingProp(this.roleData);
                GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, new object[]
                {
                    true,
                    Def.ePropType.Liking
                });
                // A stage change takes precedence; the level effect (true) plays only when the
                // stage stayed the same but the level rose.
                if (currentLikingStage < roleData.LikingData.BaseLikingStageConfig.id.ToInt())
                {
                    heroLikingGiftItem.mHeroLikingView.OnShowRoleEffect(currentLikingLecelAndExp, false);
                }
                else if (currentLikingLevel < roleData.LikingData.BaseLikingExpConfig.lv.ToInt())
                {
                    heroLikingGiftItem.mHeroLikingView.OnShowRoleEffect(currentLikingLecelAndExp, true);
                }
                this.Close();
                
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
                {
                    Lang.get("UseCountZeroHint")
                });
            }
            HeroRoleModel.inst.SendGradeUp(null);

        };
        this.mSlider.value = 0f;
        this.mSlider.numberOfSteps = 1;
        EventDelegate.Add(this.mSlider.onChange, new EventDelegate.Callback(this.OnSliderChange));
        this.current = 1;
        this.UpdatePercentText();
        this.UpdateSlider();
    }
    private void UpdatePercentText()
    {
        this.mPercent.setText(this.current + "/" + this.count, new string[0]);
    }
    private void UpdateSlider()
    {
        // Maps current to a 0..1 fraction, so 3 of 12 gives 0.25.
        this.mSlider.value = this.current * 1f / this.count;
    }
    private void OnSliderChange()
    {
        float sliderValue = 0f;
        if (this.mSlider.value >= 0f && this.mSlider.value <= 1f)
        {
            sliderValue = this.mSlider.value;
        }
        // Reverse mapping: count times the fraction is truncated, and the 0.001 offset stops
        // results like 2.9999 from becoming 2. A value outside 0..1 counts as 0.
        this.current = (int)(this.count * sliderValue + 0.001f);
        this.UpdatePercentText();
    }
    /// <summary>
    /// Start's first label and slider refresh reads count, which is set here.
    /// </summary>
    public void InitUpgradeDat(int num,ItemConfig mItemCfg,RoleData roleData){
        this.mItemCfg = mItemCfg;
        this.roleData = roleData;
        // maxExp is the needExp of the config whose key is Count-1, and it serves as the cap for
        // liking experience.
        int maxExp = GameConfig.get<LikingExpConfig>((Config.getConfig<LikingExpConfig>().Count - 1).ToString()).needExp;
        // The division check keeps num*exp from overflowing int; a larger num is first clamped to
        // int.MaxValue/exp.
        if(num<int.MaxValue/mItemCfg.exp){//number multiple exp not overflow
          if((num*mItemCfg.exp)>(maxExp-roleData.LikingData.Exp)){
            // If the items would overshoot the cap, count becomes the number needed to reach it:
            // maxExp 1000, Exp 900 and exp 30 give 100/30+1 = 4. Otherwise count is num.
            this.count=(maxExp-roleData.LikingData.Exp)/mItemCfg.exp+1;
          }
          else{
            this.count=num;
          }
        }
        else{
          num=int.MaxValue/mItemCfg.exp;
          if((num*mItemCfg.exp)>(maxExp-roleData.LikingData.Exp)){
            this.count=(maxExp-roleData.LikingData.Exp)/mItemCfg.exp+1;
          }
          else{
            this.count=num;
          }
        }
    }
}
