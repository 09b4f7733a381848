using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Handbook page listing the card recipes eight per page: each the card it builds and the cards it
/// takes (RoleEquipCardItemCfg.Composes), with the count held of each.
/// </summary>
public class HandBookComposeView : BaseViewWidgets
{
    private int mCurPageIndex = 0;

    public UIGrid UI_Root;
    public GameObject UI_Template;

    public FUIButton UI_LeftBtn;
    public FUIButton UI_RightBtn;
    public FUILabel UI_PageLabel;

    private List<RoleEquipCardItemCfg> allCompose;

    protected override void Awake()
    {
        base.Awake();

        UI_Root = find<UIGrid>("Root");
        UI_Template = find("Item");
        UI_LeftBtn = find<FUIButton>("PageLeft");
        UI_RightBtn = find<FUIButton>("PageRight");
        UI_PageLabel = find<FUILabel>("PageIndex");
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Every card that is composed of others is a recipe.
        allCompose = Config.getConfig<RoleEquipCardItemCfg>().Values.Cast<RoleEquipCardItemCfg>().Where(c => c.Composes.Length > 0).ToList();
        UI_LeftBtn.OnClickCallback = OnClickPageLeft;
        UI_RightBtn.OnClickCallback = OnClickPageRight;
        UpdateComposes();
    }

    /// <summary>
    /// 下一页
    /// </summary>
    /// <param name="go"></param>
    private void OnClickPageRight(GameObject go)
    {
        if (allCompose.Count <= (mCurPageIndex + 1) * 8)
            return;

        mCurPageIndex++;
        UpdateComposes();
    }

    /// <summary>
    /// 上一页
    /// </summary>
    /// <param name="go"></param>
    private void OnClickPageLeft(GameObject go)
    {
        if (mCurPageIndex <= 0)
            return;
        mCurPageIndex--;
        UpdateComposes();
    }

    private void UpdateComposes()
    {
        GameUtils.TransfClearChilds(UI_Root.transform);
        int total = allCompose.Count;
        for (int i = mCurPageIndex * 8; i < total && i < (mCurPageIndex + 1) * 8; i++)
        {
            RoleEquipCardItemCfg cfg = allCompose[i];
            GameObject go = GameUtils.AddChild(UI_Template, UI_Root.transform);
            go.name = cfg.id;
            go.SetActive(true);
            ToWidgets<RoleEquipCard.ComposeCardItemView>(go.transform, "ParentCard").InitData(cfg.id, HaveCards(cfg.id));
            // Slots past the recipe length are shown empty.
            Transform childs = find<Transform>(go, "ChildCards");
            for (int j = 0; j < childs.childCount; j++)
            {
                string sid = j < cfg.Composes.Length ? cfg.Composes[j] : null;
                ToWidgets<RoleEquipCard.ComposeCardItemView>(childs.GetChild(j)).InitData(sid, HaveCards(sid));
            }
        }
        UI_Root.Reposition();

        UI_PageLabel.text = (mCurPageIndex + 1) + "/" + ((total % 8 == 0) ? total / 8 : total / 8 + 1);
        UI_LeftBtn.gameObject.SetActive(mCurPageIndex > 0);
        UI_RightBtn.gameObject.SetActive((mCurPageIndex + 1) * 8 < total);
    }

    /// <summary>
    /// The held cards of a config id, counted on the card as held/1.
    /// </summary>
    private List<RoleEquipCard.CardData> HaveCards(string sid)
    {
        return RoleEquipCardModel.Inst.CardList.FindAll(c => c.Sid == sid);
    }
}
