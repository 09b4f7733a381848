/*
 * Shows a steward reward popup. ShowView credits items, money, star soul and experience to the
 * player and merges the currency amounts into the award list. It then adds each card to the card
 * model with a card cell, and spawns one CommonItem per award in the grid. The popup closes when
 * there is nothing to show, or when the button is pressed. Card cells show border, icon, colored
 * name and one star per star level, and open a card detail widget on click.
 */
using System.Collections.Generic;
using UnityEngine;
using RoleEquipCard;

public class StewardAwardView:BaseViewWidgets
{
    #region UI组件绑定
    [ViewComponentBind(AbsolutePath = "bg/transform/Scroll View/Grid")]
    public UIGrid UI_Grid;
    [ViewComponentBind(AbsolutePath = "Btn")]
    public FUIButton UI_Btn;
    #endregion
    protected override void Start()
    {
        base.Start();
        UI_Btn.OnClickCallback = OnClickBtn;
    }

    /// <summary>
    /// Adds award's count into the first entry of the same goods type, changing that entry in
    /// place, or appends award when none matches; a list holding money 100 merged with money 50
    /// ends with one money entry of 150.
    /// </summary>
    void AwardMerge(ref List<AwardData> data,AwardData award)
    {
        bool add = true;
        for(int i=0;i<data.Count;i++)
        {
            if (data[i].mGoodsType == award.mGoodsType)
            {
                data[i].mCount += award.mCount;
                add = false;
                return;
            }
        }
        if(add)
        {
            data.Add(award);
        }
    }

    public void ShowView(SaintStewardAwardData data)
    {
        // AddAwards runs before the currency entries are merged in, so those amounts are credited
        // only by the AddMoneyByType and AddExp calls below.
        ItemUtils.AddAwards(data.AwardList);
        if(data.glob!=0)
        {
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, data.glob);
            var temp = new AwardData(Def.GoodsResType.money, (int)data.glob);
            AwardMerge(ref data.AwardList, temp);
        }
        if(data.soulStar!=0)
        {
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, data.soulStar);
            var temp = new AwardData(Def.GoodsResType.starSoul, (int)data.soulStar);
            AwardMerge(ref data.AwardList, temp);
        }
        if(data.exp!=0)
        {
            UserInfoModel.inst.AddExp(data.exp);
            var temp = new AwardData(Def.GoodsResType.exp, (int)data.exp);
            AwardMerge(ref data.AwardList, temp);
        }

        if (data.AwardList.Count == 0 && data.CardList.Count == 0)
        {
            Close();
        }

       
        for(int i=0;i< data.CardList.Count;i++)
        {
            RoleEquipCardModel.Inst.AddCard(data.CardList[i]);
            // Each card cell is a clone of the CardItem template placed under the grid.
            var temp = GameUtils.AddChild(ViewInfo.TransfDic["CardItem"].gameObject, UI_Grid.transform);
            temp.SetActive(true);
            SetSmallCard(data.CardList[i],temp);
        }
       

        for (int i=0;i<data.AwardList.Count;i++)
        {
            var temp = GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"],UI_Grid.transform);

            // The grid is repositioned each time an item finishes loading, since items load after
            // this loop returns.
            ItemUtils.LoadAwardItem(temp, data.AwardList[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, delegate {

                this.UI_Grid.Reposition();

            });
        }

        // A grid with no children after both loops means nothing was shown, so the popup closes.
        if(UI_Grid.transform.childCount==0)
        {
            Close();
        }
    }

    void SetSmallCard(RoleEquipCard.CardData  data,GameObject go)
    {
       go.transform.Find("Size/Bg").GetComponent<FUITexture>().load("RoleEquipCard/CardBorder/" + data.DB.Quality + "-small");
       go.transform.Find("Size/Tex").GetComponent<FUITexture>().load(data.DB.Icon + "-small");
       go.transform.Find("Name").GetComponent<FUILabel>().text = GameUtils.GetItemStageColor(data.DB.Quality) + data.DB.Name + "[-]";
       
        UnityEngine.Transform stars = go.transform.Find("Size/Stars");
        // Trims extra stars: with 5 template stars and Star 3, children at index 3 and 4 are
        // destroyed.
        for (int i=data.Star;i< stars.childCount;i++)
        {
            GameObject.Destroy(stars.GetChild(i).gameObject);
        }
        var temp = stars.GetChild(0);
        // Adds copies of the first star for higher levels: with 1 star and Star 4, three copies
        // are added.
        for(int i= stars.childCount;i< data.Star;i++)
        {
            GameUtils.AddChild(temp.gameObject, stars);
        }
        stars.GetComponent<UIGrid>().repositionNow = true;

        // Clicking the cell opens a CardDetailView under this view, filled with the same card
        // data.
        go.GetComponent<FUIButton>().OnClickCallback = delegate (GameObject c) {
            GetWidgets<RoleEquipCard.CardDetailView>("RoleEquipCard/CardDetailView", delegate (RoleEquipCard.CardDetailView v) {
                v.InitData(data);
            }, transform,false);
        };

    }

    private void OnClickBtn(GameObject go)
    {
        Close();
    }
}
