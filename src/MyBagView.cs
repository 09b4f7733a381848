/*
 * Card bag panel. The upper part shows the card in the selected slot
 * (RoleEquipCardModel.Inst.SoltIndex) with its properties, and the lower scroll view lists bag
 * cards filtered by a quality tab and sorted. Awake resolves widgets and copies the model's card
 * list; Start wires the buttons and scroll events and fills the list. Equipping and unequipping go
 * through RoleEquipCardNet, and their callbacks update the model's bag, the role's slot array and
 * the local curCardList together before RefreshCard rebuilds the list and ShowCard redraws the
 * slot. Callers pass ShowCard the view type that opened the bag, which changes what the detail
 * buttons do.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MyBagView:BaseViewWidgets{
    FUIButton closeBtn      ;
    FUIButton leftBtn       ;
    FUIButton rightBtn      ;
    /// <summary>
    /// Number of quality tab buttons, which are found by the names 0 to count-1.
    /// </summary>
    int count=6             ;
    FUIButton[] btns        ;
    FUIButton unload        ;
    FUILabel solt           ;
    FUIScrollView  cardView ;
    GameObject cardItem     ;
    /// <summary>
    /// Cards currently listed in the scroll view after the quality filter; scroll item indices
    /// index into this list.
    /// </summary>
    List<RoleEquipCard.CardData> curCardList=new List<RoleEquipCard.CardData>();
    Transform mCard        ;
    Transform  cardEnabled ;
    Transform  cardDisabled;
    Transform  cardNoOpen  ;
    Transform  sStars      ;
    UISprite state         ;

    Transform mDetails    ;
    Transform detailsEn   ;
    Transform detailsDis  ;
    Transform detailsNo   ;
    FUILabel detailsProp  ;
    RoleData roleData;
    RoleEquipCard.CardData curShowCard;
    public System.Type OpenSrc;
    /// <summary>
    /// 0 means all qualities; tab N lists cards whose DB.Quality is N+1.
    /// </summary>
    int type=0;//卡牌的品质
    RoleEquipCardPosConditionCfg conditionDB;
    protected override void Awake(){
     
        base.Awake();
        closeBtn      =  this.find<FUIButton>("Content/close");
        leftBtn       =  this.find<FUIButton>("Content/CardShow/L");
        rightBtn      =  this.find<FUIButton>("Content/CardShow/R");
        solt          =  this.find<FUILabel>("Content/CardShow/Solt");
        unload        =  this.find<FUIButton>("Content/state");
        cardView      =  this.find<FUIScrollView>("Content/CardBag/CardView");
        cardItem      =  transform.Find("Content/CardBag/CardItem").gameObject;
  
        mCard                   =  transform.Find("Content/CardShow/Card");
        cardEnabled             =  this.find<Transform>("Content/CardShow/Card/Enabled");
        cardDisabled            =  this.find<Transform>("Content/CardShow/Card/Disabled");
        cardNoOpen              =  this.find<Transform>("Content/CardShow/Card/NoOpen");
        sStars                  =  transform.Find("Content/CardShow/Card/Enabled/Stars");
        state                   =  this.find<UISprite>("Content/state");

        mDetails              =  this.find<Transform>("Content/CardShow/Details");
        detailsEn             =  this.find<Transform>("Content/CardShow/Details/Enabled");
        detailsDis            =  this.find<Transform>("Content/CardShow/Details/Disabled");
        detailsNo             =  this.find<Transform>("Content/CardShow/Details/NoOpen");
        detailsProp           =  this.find<FUILabel>("Content/CardShow/Details/Enabled/Prop");

        btns=new FUIButton[count];
        for (int i = 0; i < count; i++)
        {
            btns[i]  = this.find<FUIButton>("Content/CardBag/Btns/"+i);
        }
        // roleData must be set here before Start, which reads its Sid for the slot conditions.
        roleData = BagModel.inst.GetRoleDataBySid( RoleEquipCardModel.Inst.roleSid);
        InitData(RoleEquipCardModel.Inst.CardList);
    }
    /// <summary>
    /// Sort key used by RefreshCard: 1 for cards this role may use, 2 otherwise.
    /// </summary>
    int gba(RoleEquipCard.CardData c){
        return CheckCardCanUse(c);
    }
    /// <summary>
    /// Appends to the existing list rather than replacing it.
    /// </summary>
    public void InitData(List<RoleEquipCard.CardData> list){
        foreach (var item in list)
        {
            curCardList.Add(item);
        }
    }
    protected override void Start()
    {
        
        base.Start();
        conditionDB = GameConfig.get<RoleEquipCardPosConditionCfg>(roleData.Sid);


        // Unequips the shown card. The server gets the 1-based slot SoltIndex+1; on success the
        // slot entry is cleared, the card returns to the model's bag, and it joins the visible
        // list only if it passes the current quality tab.
        unload.OnClickCallback=(go)=>{
            GameNetBase.getNet<RoleEquipCardNet>().RemoveCard(RoleEquipCardModel.Inst.roleSid,RoleEquipCardModel.Inst.SoltIndex+1,()=>{
                RoleEquipCardModel.Inst.RoleCardDic[RoleEquipCardModel.Inst.roleSid][RoleEquipCardModel.Inst.SoltIndex]=null;

                RoleEquipCardModel.Inst.AddCard(curShowCard);
                if (curShowCard.DB.Quality== type+1||type==0)
                    curCardList.Add(curShowCard);

                RefreshCard();
                ShowCard(null,OpenSrc);
                RoleEquipCardModel.Inst.UpdateCardAddProp(roleData.Sid);
            });
        };
        // Moves one slot left; SoltIndex drops only when a slot exists to the left.
        leftBtn.OnClickCallback=(go)=>{
            int curIndex=RoleEquipCardModel.Inst.SoltIndex-1;
            if(curIndex<0)
                return;
            RoleEquipCardModel.Inst.SoltIndex--;
            ShowCard(RoleEquipCardModel.Inst.RoleCardDic[RoleEquipCardModel.Inst.roleSid][curIndex],OpenSrc);
        };
        // Scans rightward for a slot whose star, stage and level requirements the role meets, then
        // advances SoltIndex by one and shows the card at curIndex.
        rightBtn.OnClickCallback=(go)=>{
            int curIndex=RoleEquipCardModel.Inst.SoltIndex+1;
            for (int i = curIndex; i < conditionDB.Lv.Length; i++)
            {
                if (roleData.Star>=conditionDB.Star[i]&&roleData.Stage>=conditionDB.Quality[i]&&!(roleData.Lv<conditionDB.Lv[i]))
                {
                    RoleEquipCardModel.Inst.SoltIndex++;
                    ShowCard(RoleEquipCardModel.Inst.RoleCardDic[RoleEquipCardModel.Inst.roleSid][curIndex],OpenSrc);
                    break;
                }
            }
        };
        closeBtn.OnClickCallback= ClickClose;
        for (int i = 0; i < count; i++)
            {
            btns[i]  .OnClickCallback=OnClick;
            }
        // Init builds an item from the cardItem template for a new index, and UpdateItem refills a
        // reused item; both go through LoginData.
        cardView.AddEvent(eFUIScrollViewEvent.Init,InitCard);
        cardView.AddEvent(eFUIScrollViewEvent.UpdateItem,UpdateCard);
        RefreshCard();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        cardView.RemoveEvent(eFUIScrollViewEvent.Init, InitCard);
        cardView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateCard);
    }
    void UpdateCard(object[] args){
        int index= (int)args[0];
        GameObject go=(GameObject)args[1];
        LoginData(go,index);
    }
    void InitCard(object[] args){
        int index =  (int)args[0];
        GameObject go=GameUtils.AddChild(cardItem,cardView.transform);
        go.SetActive(true);
        // Registers the new item in the scroll view's node list at its index.
        cardView.nodeList[index]=go;
        LoginData(go,index);
    }
    /// <summary>
    /// Fills one list item from curCardList[index]. The click closure captures the card object
    /// rather than the index, so a later re-sort does not change which card it opens.
    /// </summary>
    void LoginData(GameObject go,int index){
        go.transform.Find("Enabled/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/"+curCardList[index].DB.Quality);
        go.transform.Find("Enabled/Lv").GetComponent<FUILabel>().text=curCardList[index].Lv.ToString();
        go.transform.Find("Enabled/Tex").GetComponent<FUITexture>().load(curCardList[index].DB.Icon);
        go.transform.Find("Enabled/Name").GetComponent<FUILabel>().text=curCardList[index].DB.Name;
        var S=go.transform.Find("Enabled/Stars");
        // Destroys star icons past the card's star count, then clones the first star until the
        // count is reached.
        for (int i = curCardList[index].Star; i < S.childCount; i++)
        {
            GameObject.Destroy(S.GetChild(i).gameObject);
        }
        var g=S.GetChild(0);
        for (int i = S.childCount; i < curCardList[index].Star; i++)
        {
            GameUtils.AddChild(g.gameObject,S);
        }
        S.GetComponent<UIGrid>().repositionNow=true;

        var data=curCardList[index];
        go.GetComponent<FUIButton>().OnClickCallback=(ago)=>{
            OnClickCardShowDetail(data);
        };
    }
    void OnClick(GameObject go){
        // Ignores a click on the tab already selected; otherwise it rebuilds the list from the
        // model's full CardList, not from curCardList.
        if (type==ClassStaticEx.ToInt(go.name))return;
        type=ClassStaticEx.ToInt(go.name);
        curCardList=new List<RoleEquipCard.CardData>();
        foreach (var item in RoleEquipCardModel.Inst.CardList)
        {
            // Tab 0 keeps every card; any other tab keeps only cards of quality type+1, so tab 2
            // keeps quality 3.
            if (type==0||item.DB .Quality== type+1&& type!=0)
            curCardList.Add(item);   
        }
        RefreshCard();
    }
    void RefreshCard(){
            // OrderBy is stable, so each later sort only reorders ties of the earlier ones. The
            // final order is usable-by-role first (gba 1 before 2), then quality, level and star,
            // all descending. For example, two usable quality 4 cards are ordered by level, and an
            // unusable quality 5 card comes after both.
            curCardList=curCardList.OrderBy(c=>-c.Star).ToList();
            curCardList=curCardList.OrderBy(c=>-c.Lv).ToList();
            curCardList=curCardList.OrderBy(c=>-c.DB.Quality).ToList();
            curCardList=curCardList.OrderBy(gba).ToList();
        // Clears existing items, then reloads the view with the new count and resets its position.
        if(cardView.nodeList!=null)
            cardView.cleanAll();
        cardView.reLoad(curCardList.Count);
        cardView.transform.localPosition=new Vector3(-185,136,0);
    }
    void OnClickCardDetailBtn(object[] args){
        var detail=(RoleEquipCard.CardDetailView)args[0];
        // When the bag was opened from ComposesView, any detail button just passes the card's Sid
        // back to ComposesView.
        if (OpenSrc==typeof(RoleEquipCard.ComposesView)) {
            var p=(RoleEquipCardView)RootView;
            p.ChildView<RoleEquipCard.ComposesView>(v=>v.SetParentCard( detail.Data.Sid));
        }else{
            int flag=(int)args[1];
            if (flag == 0)
            {
                // Equips the card into 1-based slot SoltIndex+1; the callback receives the card's
                // new Uid.
                GameNetBase.getNet<RoleEquipCardNet>().AddCard(RoleEquipCardModel.Inst.roleSid.ToInt(),detail.Data.Uid, RoleEquipCardModel.Inst.SoltIndex+1,id=>{
                    // A card already in this slot returns to the bag and, if it passes the quality
                    // tab, to the visible list.
                    if (curShowCard!=null)
                    {                   
                        RoleEquipCardModel.Inst.AddCard(curShowCard);
                        if (curShowCard.DB.Quality== type+1||type==0)
                            curCardList.Add(curShowCard);
                    }
                    // The new card is drawn in the slot, removed from the bag, stored in the
                    // role's slot array and dropped from curCardList before the list is rebuilt
                    // and properties are recomputed.
                    detail.Data.Uid = id;
                    curShowCard = detail.Data;
                    ShowCard(curShowCard,OpenSrc);
                    RoleEquipCardModel.Inst.RemoveCard(detail.Data);
                    RoleEquipCardModel.Inst.RoleCardDic[RoleEquipCardModel.Inst.roleSid][RoleEquipCardModel.Inst.SoltIndex]=detail.Data;
                    curCardList.Remove(detail.Data);
                    RefreshCard();
                    RoleEquipCardModel.Inst.UpdateCardAddProp(roleData.Sid);
                });
            }else if (flag == 1)
            {
                // Upgrading opens StrongStarView with the visible list, and the slot's current
                // card is kept in the model's showCard.
                BaseView.getView<RoleEquipCardView>( ).ChildView<RoleEquipCard.StrongStarView>(v=>v.ShowCard(detail.Data,curCardList,typeof(MyBagView)));
                RoleEquipCardModel.Inst.showCard= curShowCard;
            }
        }

    }
    int CheckCardCanUse(RoleEquipCard.CardData data){
         // An empty CanUseRoleSid list means any role may use the card.
         if (data.DB.CanUseRoleSid.Length==0)
             return 1;
        else if (data.DB.CanUseRoleSid.Contains(roleData.Sid))
             return 1;
         else return 2;
    }
    void ClickClose(GameObject arg0){
          // Closing switches the parent RoleEquipCardView back to HomeView.
          BaseView.getView<RoleEquipCardView>().ChildView<HomeView>(null);
    }
    public void ShowCard(RoleEquipCard.CardData data,System.Type src){
        OpenSrc=src;
        curShowCard=data;
        conditionDB = GameConfig.get<RoleEquipCardPosConditionCfg>(roleData.Sid);
        // The left arrow shows only when SoltIndex is above 0 and the role meets slot 0's
        // requirements.
        if (RoleEquipCardModel.Inst.SoltIndex>0&& roleData.Star>=conditionDB.Star[0]&&roleData.Stage>=conditionDB.Quality[0]&!(roleData.Lv<conditionDB.Lv[0]))
            leftBtn.gameObject.SetActive(true);
        else leftBtn.gameObject.SetActive(false);
        // The right arrow hides at the last slot; otherwise the loop below decides.
        if (RoleEquipCardModel.Inst.SoltIndex>=conditionDB.Lv.Length-1)
            rightBtn.gameObject.SetActive(false);
        // The loop exits on its first pass in both branches, so only slot SoltIndex+1 decides: the
        // arrow is shown if the role meets that slot's star, stage and level requirements, and
        // hidden if not.
        for (int i = RoleEquipCardModel.Inst.SoltIndex+1; i < conditionDB.Lv.Length; i++)
        {
        
            if (roleData.Star>=conditionDB.Star[i]&&roleData.Stage>=conditionDB.Quality[i]&&!(roleData.Lv<conditionDB.Lv[i]))
            {
                rightBtn.gameObject.SetActive(true);
                break;            
            }else{
                rightBtn.gameObject.SetActive(false);
                break;            

            }
        }
        // The slot number is shown 1-based.
        solt.text = Lang.get("RoleEquipCard_Tips26",RoleEquipCardModel.Inst.SoltIndex+1) ;
        // The first children of mCard and mDetails are hidden on every call.
        mCard.GetChild(0).gameObject.SetActive(false);
        mDetails.GetChild(0).gameObject.SetActive(false);
        if (data!=null)
        {
            // The unload button is enabled only while the slot holds a card.
            unload.SetBttonDisableState (UIButtonColor.State.Normal,false);
            cardEnabled.gameObject.SetActive(true);
            cardDisabled.gameObject.SetActive(false);
            detailsEn.gameObject.SetActive(true);
            detailsDis.gameObject.SetActive(false);
            cardEnabled.Find("Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/"+data.DB.Quality);
            cardEnabled.Find("Tex").GetComponent<FUITexture>().load(data.DB.Icon);
            cardEnabled.Find("Lv").GetComponent<FUILabel>().text=data.Lv.ToString();
            cardEnabled.Find("Name").GetComponent<FUILabel>().text=data.DB.Name;

            for (int i = data.Star; i < sStars.childCount ;i++)
                GameObject.Destroy(sStars.GetChild(i).gameObject);
            var v = sStars.GetChild(0);
            for (int i = sStars.childCount; i < data.Star; i++)
                GameUtils.AddChild(v.gameObject,sStars);
            sStars.GetComponent<UIGrid>().repositionNow=true;


            detailsEn.Find("Fighting").GetComponent<FUILabel>().text =data.FightValue.ToString() ;
            detailsEn.Find("Skill").GetComponent<FUILabel>().text=data.SkillDesc;
            string tempProp="";
            int pos=0;
            // Works on a copy, so merging keys below leaves data.DB.PropsUp unchanged.
            Dictionary<string,string[]> propsUp=new Dictionary<string, string[]>(data.DB.PropsUp);
            string[] pValues=null;
            string[] mValues=null;
            // Values are picked at index Star-1, so Star counts from 1. If the physical and
            // magical strings at that star are equal, both show as one HurtAdd line: '10' and '10'
            // merge, while '10' and '12' stay separate.
            if (data.DB.PropsUp.TryGetValue("PHurtAdd",out pValues)&&data.DB.PropsUp.TryGetValue("MHurtAdd",out mValues))
            {
                if(pValues[data.Star-1].Equals(mValues[data.Star-1])){
                    propsUp.Remove("PHurtAdd");
                    propsUp.Remove("MHurtAdd");
                    propsUp.Add("HurtAdd",pValues);
                }
            }
            pValues=null;
            mValues=null;
            // Same merge for the two damage-taken keys, shown as one BeHurtAttackAdd line.
            if (data.DB.PropsUp.TryGetValue("BePHurtAttackAdd",out pValues)&&data.DB.PropsUp.TryGetValue("BeMHurtAttackAdd",out mValues))
            {
                if(pValues[data.Star-1].Equals(mValues[data.Star-1])){
                    propsUp.Remove("BePHurtAttackAdd");
                    propsUp.Remove("BeMHurtAttackAdd");
                    propsUp.Add("BeHurtAttackAdd",pValues);
                }
            }
            foreach (var item in propsUp)
            {
                // Attack strength keys are left out of the text.
                if (item.Key=="PAttackStrength"||item.Key=="MAttackStrength")
                {
                    
                }else{
                    string strCount="";
                    // Keys in this list are percentages: value times level divided by 100, so
                    // value 15 at level 4 gives 0.6%. Other keys show value times level as a whole
                    // number.
                    if (item.Key==("BePHurtAttackAdd")||item.Key==("BeMHurtAttackAdd")||item.Key == "CritHurt"||item.Key == "PHurtAdd"||item.Key == "HurtAdd"||item.Key == "MHurtAdd"||item.Key == "DodgeMax"||item.Key == "DamageBack"||item.Key == "ResistCritHurt"||item.Key == "BlockMax"||item.Key == "HitMax"||item.Key == "IgnoreArmor"||item.Key == "Shunt"||item.Key=="BeHurtAttackAdd"){
                        double f =ClassStaticEx.ToInt(item.Value[data.Star-1])*data.Lv/100f;
                        strCount=FMath.Round(f,2)+"%";
                    }else{
                        strCount=(ClassStaticEx.ToInt(item.Value[data.Star-1])*data.Lv).ToString();
                    }
                    // Two properties per line: even positions are followed by spaces, odd ones by
                    // a line break.
                    tempProp+=Lang.get(item.Key)+"：[ffd556]+"+strCount+"[-]"+(pos%2==1?"\n":"         ");
                    pos++;
                }
            }
            // Drops the final character, which belongs to the separator after the last entry.
            detailsProp.text=  tempProp.Substring(0,tempProp.Length-1);


        }else if (data==null)
        {
            // An empty slot disables the unload button and shows the disabled card and details
            // panels.
            unload.SetBttonDisableState (UIButtonColor.State.Disabled,true);
            cardDisabled.gameObject.SetActive(true);
            cardEnabled.gameObject.SetActive(false);
            detailsDis.gameObject.SetActive(true);
            detailsEn.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// The detail buttons depend on context: one compose button when opened from ComposesView, a
    /// change button plus a second one when the slot already holds a card, and otherwise equip plus
    /// the second. The pressed index reaches OnClickCardDetailBtn as the flag.
    /// </summary>
    void OnClickCardShowDetail(RoleEquipCard.CardData data){
        this.GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView",v=>{
            if (OpenSrc==typeof(RoleEquipCard.ComposesView))
                v.InitData(data,new string[]{Lang.get("compsite")});
            else if(cardEnabled.gameObject.activeSelf)
                v.InitData(data,new string[]{Lang.get("changeHeadIcon"),Lang.get("OtherResMicrocosm_tips10")});
            else 
                v.InitData(data,new string[]{Lang.get("equip"),Lang.get("OtherResMicrocosm_tips10")});
            v.AddEvent(eEventName.Click,OnClickCardDetailBtn);
    },ParentView.transform);
    }
}
