/*
 * Shows the popup after the player's three-world rank rises or falls. Init caches the content,
 * effect anchor, tip label, the "from" and "to" icons and names, and the mask. OnGradeChange
 * chooses the up or down text and loads a matching UI effect. The loaded effect is then placed
 * under the effect node. It fills the "from" side with the level for integralOldCount and the "to"
 * side with the current level. Clicking the mask copies integralCount into integralOldCount before
 * closing, so the next comparison starts from the current points.
 */
using UnityEngine;

public class TwRankChangeWidget : BaseViewWidgets
{
    private Transform mContent;
    private Transform mEffect;

    private FUILabel mTips;
    private FUITexture mFrom;
    private FUILabel mFromName;

    private FUITexture mTo;
    private FUILabel mToName;

    private GameObject mMask;

    public override void Init()
    {
        base.Init();
        // Init must run before Start and OnGradeChange, because both use the nodes looked up here.
        // Every path is relative to this widget's transform.
        mContent = transform.Find("Content");
        mEffect = mContent.Find("Effect");
        mMask = transform.Find("Mask").gameObject;

        mTips = find<FUILabel>(mContent, "Tips");

        mFrom = find<FUITexture>(mContent, "From");
        mFromName = find<FUILabel>(mContent, "From/Name");
        
        mTo = find<FUITexture>(mContent,"To");
        mToName = find<FUILabel>(mContent,"To/Name");
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(mMask).onClick = (GameObject go) => 
        {
            var m = ThreeWorldModel.inst;
            // Once the current points are stored as the old points, a later OnGradeChange compares
            // against this total rather than the one before this change.
            m.integralOldCount = m.integralCount;
            Close();
        };
    }


    public void OnGradeChange(bool up)
    {
        if (up)
        {
            mTips.setText(Lang.get("galaxyRTPVP_grade_up"));
            // The callback swaps the title texture inside the loaded effect for the grade-up
            // image, then re-parents the effect under mEffect.
            Loader.getUIEffect("RoleUpStage/Victory", (go) => 
            {
                var t = find<FUITexture>(go.transform, "Victory(Clone)/GameObject/wenzi");
                t.load("TittleIcon/GradeUp");
                Utils.setParent(go.transform, mEffect, true);
            });
        }
        else 
        {
            mTips.setText(Lang.get("galaxyRTPVP_grade_down"));
            Loader.getUIEffect("GameOver_Defeat/GameOver_Defeat", (go) => 
            {
                // The defeat effect's inner root is switched on here by hand; the victory branch
                // has no such step.
                go.transform.Find("GameOver_Defeat(Clone)").gameObject.SetActive(true);
                Log.l("loadUIEffect->:GameOver_Defeat");
                var t = find<FUITexture>(go.transform, "GameOver_Defeat(Clone)/GameOver_Defeat/wenzi");
                t.load("TittleIcon/GradeDown");
                Utils.setParent(go.transform, mEffect, true);
            });
        }

        var m = ThreeWorldModel.inst;
        // lv1 is looked up from the stored old point total and lv2 is the current level, so the
        // two panels read old rank then new rank.
        var lv1 = m.GetLevelConfig(m.integralOldCount, false);
        var lv2 = m.GetNowLevel();     
        mFrom.load(lv1.icon);
        mFromName.setText(lv1.name);
        mTo.load(lv2.icon);
        mToName.setText(lv2.name);
    }

}
