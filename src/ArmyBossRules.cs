/*
 * Rules panel. Awake finds the content root, the rule label, the reward grid, the close button,
 * the reward item template and an atlas, then fills the label from the help config entry keyed
 * "0". Start wires the close button and, 0.3 seconds later, logs the content root's widget bounds.
 * AddChild puts a copy into a UITable and repositions the table from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ArmyBossRules : BaseViewWidgets
{
    Transform contentRoot;
    UIGrid rewardGrid;
    FUIButton closeBtn;
    GameObject rewardItemPre;
    UIAtlas myAtlas;
    FUILabel mDes;
    protected override void Awake()
    {
        base.Awake();
        contentRoot = Utils.FindObj<Transform>(transform, "ContentPanel/Root");
        mDes = Utils.FindObj<FUILabel>(contentRoot, "BattleRule");
        rewardGrid = Utils.FindObj<UIGrid>(contentRoot, "RankRewardRules/RewardContent");
        closeBtn = Utils.FindObj<FUIButton>(transform, "close");
        rewardItemPre = Utils.FindObj<Transform>(transform, "RewardItem").gameObject;
        // The atlas is taken from the sprite on the "tmp" node.
        myAtlas = Utils.FindObj<UISprite>(transform, "tmp").GetComponent<UISprite>().atlas;
        mDes.text = GameConfig.get<ArmyBossHelpConfig>("0").text;
       
    }
    protected override void Start()
    {
        base.Start();
        InitRulesView();
    }

    public void InitRulesView()
    {
        closeBtn.OnClickCallback = delegate(GameObject g) { OnClose(); };
        //调试打印下顶部View尺寸以及 centerY
        SetTimeout.add(0.3f, delegate()
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(contentRoot);
            Log.l(contentRoot.name, b.size, b.center);
        }, true);
    }

    GameObject AddChild(UITable t, GameObject child)
    {
        GameObject n =  NGUITools.AddChild(t.gameObject, child);
        StartCoroutine(UpdatePosition(t));
        return n;
    }

    IEnumerator UpdatePosition(UITable t)
    {
        // Repositioning happens 0.1 seconds after the child is added, not in the same frame.
        yield return new WaitForSeconds(0.1f);
        t.repositionNow = true;
    }
}
