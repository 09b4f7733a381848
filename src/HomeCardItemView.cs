/*
 * Shows one card slot on the role's home screen. InitData fills in either the equipped card's
 * icon, level, name, border and stars, or, for an empty slot, an add mark or the unlock conditions
 * from RoleEquipCardPosConditionCfg for slot Pos. A click stores the slot index, parsed from the
 * GameObject name, in RoleEquipCardModel and raises Click. It then opens MyBagView for an empty
 * unlocked slot, or a CardDetailView for a filled one, whose button flag routes to the bag or to
 * StrongStarView.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 继承自<see cref="BaseViewWidgets"/>，主界面显示道具每一个道具的UI
/// </summary>
public class HomeCardItemView:BaseViewWidgets{
    public GameObject UI_Enabled   ;
    public FUITexture UI_Border    ;
    public FUILabel UI_Lv          ;
    public FUILabel UI_Name        ;
    public Transform UI_Stars      ;
    public FUITexture UI_Icon      ;
    public GameObject UI_Disabled  ;
    public FUILabel UI_ConditionLabel;
    public GameObject UI_AddMark   ;
    public RoleEquipCard.CardData Data;
    public RoleData RoleData;
    public int Pos;
    /// <summary>
    /// Resolves child widgets by path: the Enabled branch holds the card display and the Disabled
    /// branch holds the empty-slot display.
    /// </summary>
    protected override void Awake(){
        base.Awake();
        UI_Enabled       =find( "Enabled");
        UI_Disabled      =find( "Disabled");
        UI_Border        =this.find<FUITexture>( "Enabled/Bg");
        UI_Lv            =this.find<FUILabel>( "Enabled/Lv");
        UI_Name          =this.find<FUILabel>( "Enabled/Name");
        UI_Stars         =this.find<Transform>( "Enabled/Stars");
        UI_Icon          =this.find<FUITexture>( "Enabled/Tex");
        UI_AddMark       =find( "Disabled/AddBtn");
        UI_ConditionLabel       =this.find<FUILabel>( "Disabled/Label");
    }
    protected override void OnShow(){
        base.OnShow();
        // Assigning with = replaces any earlier handler, so showing the item again does not stack
        // click handlers.
        UIEventListener.Get(this.gameObject).onClick=OnClickSelf;
    }
    void OnClickSelf(GameObject go){
        // The slot index is parsed from this object's name, so slot objects must be named by
        // number; MyBagView reads SoltIndex to pick the slot and sends SoltIndex+1 to the server.
        RoleEquipCardModel.Inst.SoltIndex =ClassStaticEx.ToInt(go.name);
        DispatchEvent(eEventName.Click,this);
        if (Data==null)
        {
            // An empty slot opens the bag only when InitData showed the add mark, which means the
            // role meets that slot's requirements.
            if(UI_AddMark.activeSelf) {
                BaseView.getView<RoleEquipCardView>( ).ChildView<MyBagView>(v=>v.ShowCard(Data,typeof(HomeView)));
            }
        }else{
            this.GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView",v=>{
                v.InitData(Data,new string[]{Lang.get("changeHeadIcon"),Lang.get("OtherResMicrocosm_tips10")});
                v.AddEvent(eEventName.Click,OnClickDeltaiBtn);
            },ParentView.transform,true);
        }
    }
    void OnClickDeltaiBtn(object[] args){
        var obj=(RoleEquipCard.CardDetailView)args[0];
        // Flag is the index of the pressed detail button: 0 for the first label, which opens the
        // bag to swap, and 1 for the second.
        int flag=(int)args[1];
        if (flag == 0)
        {
            BaseView.getView<RoleEquipCardView>( ).ChildView<MyBagView>(v=>v.ShowCard(Data,typeof(HomeView)));
        }else if (flag == 1)
        {
            var tempCardList=new List<RoleEquipCard.CardData>();
            // Copies the role's equipped cards into a list for StrongStarView; nothing opens when
            // the role's slot array is null or empty.
            var cards=RoleEquipCardModel.Inst.RoleCardDic[this.RoleData.Sid];
            if(cards==null ||cards.Length==0)return;
            tempCardList.AddRange(cards);
            BaseView.getView<RoleEquipCardView>( ).ChildView<RoleEquipCard.StrongStarView>(v=>v.ShowCard(obj.Data,tempCardList,typeof(HomeView)));
        }
    }
    public void InitData(RoleEquipCard.CardData data){
        InitData(null,-1,data);
    }
    public void InitData(RoleData roleData,int pos,RoleEquipCard.CardData data){
        RoleData=roleData;
        Data=data;
        Pos=pos;
        // Exactly one of Enabled or Disabled is active, chosen by whether a card was given.
        UI_Disabled.SetActive(data==null  );
        UI_Enabled.SetActive(!UI_Disabled.activeSelf);
        if (UI_Enabled.activeSelf)
        {
            UI_Icon.load(data.DB.Icon)   ;
            UI_Lv.text=data.Lv.ToString();
            UI_Name.text=data.DB.Name;
            UI_Border.load("RoleEquipCard/CardBorder/"+data.DB.Quality);
            // Removes star icons past data.Star, then clones the first star until the count
            // reaches it; for example, 2 children and Star 4 gives two clones.
            for (int i = data.Star; i < UI_Stars.childCount; i++)
            {
                GameObject.Destroy(UI_Stars.GetChild(i).gameObject  );
            }
            var s=UI_Stars.GetChild(0);
            for (int i = UI_Stars.childCount; i < data.Star; i++)
            {
                GameUtils.AddChild(s.gameObject,UI_Stars);
            }
            UI_Stars.GetComponent<UIGrid >().repositionNow=true;
        }else{
            var config=GameConfig.get<RoleEquipCardPosConditionCfg>(RoleData.Sid);
            // The add mark requires the role's star, stage and level each to reach the slot's
            // entries at index Pos of the config arrays.
            UI_AddMark.SetActive(this.RoleData.Star>=config.Star[Pos]&&this.RoleData.Stage>=config.Quality[Pos]&!(this.RoleData.Lv<config.Lv[Pos]));
            UI_ConditionLabel.gameObject.SetActive(!UI_AddMark.activeSelf);
            if(!UI_AddMark.activeSelf){
                // When the slot is still locked, the label lists the required level, star and
                // stage text for this position.
                string addValue=GameUtils. GetStageDescAddValue( config.Quality[Pos],true);
                UI_ConditionLabel.text=Lang.get("RoleEquipCard_ItemDisabledCondition",config.Lv[Pos],config.Star[Pos],addValue);      
            }
        }


    }

}
