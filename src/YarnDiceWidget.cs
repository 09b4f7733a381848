/*
 * Shows a dice-face picker for a skill that moves the player by a chosen number. InitView fills a
 * table with six face buttons, each named after its face. A click marks the chosen face, checks
 * the model's skill points against the config's need and sends UseSkill with the face. On success
 * it deducts the points, moves the player through the root view and closes.
 */
using UnityEngine;

public class YarnDiceWidget : BaseViewWidgets {
    Transform mPrefab;
    UITable mTable;
    FUIButton mExitBtn;
    MissYarnSkillConfig mConfig;

    protected override void Awake()
    {
        base.Awake();
        Transform trans=transform.Find("Content");
        mTable = find<UITable>(trans, "ScrollView/Table");
        mExitBtn = find<FUIButton>(trans, "notBtn");
        mPrefab = trans.Find("Prefab/Dice");
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = OnClickExit;
    }
    
    public void InitView(MissYarnSkillConfig skill)
    {
        mConfig = skill;
        Utils.clearChild(mTable.transform);
        // Faces run from 1 to 6; the child at index 0 of each button is its selection marker,
        // shown at first only on face 1.
        for (int i = 1; i < 7; i++)
        {
            GameObject go = NGUITools.AddChild(mTable.gameObject, mPrefab.gameObject);
            go.transform.GetChild(0).gameObject.SetActive(i == 1);
            // The name holds the face number, which OnClickSelectDice reads back with ToInt.
            go.name = i.ToString();
            FUIButton btn = go.GetComponent<FUIButton>();
            go.GetComponent<UISprite>().spriteName = string.Format("dice_{0}", i);
            btn.OnClickCallback = OnClickSelectDice;
        }
        mTable.Reposition();
        mTable.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    void OnClickExit(GameObject go)
    {
        Close();
    }

    void CloseSelect(int index)
    {
        for (int i = 0; i < mTable.transform.childCount; i++)
        {
            // index is zero-based, which is why the click handler passes dice minus 1.
            mTable.transform.GetChild(i).GetChild(0).gameObject.SetActive(index == i);
        }
    }

    bool mClick=false;
    void OnClickSelectDice(GameObject go)
    {
        if (mClick)
            return;
        // The guard is set before the skill-point check and is not cleared anywhere in this
        // method.
        mClick = true;
        int dice = go.name.ToInt();
        CloseSelect(dice - 1);
        MissYarnModel model = MissYarnModel.inst;
        if (model.skillCount < mConfig.need)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("MissYarn_Hint_21"),Vector3.zero);
            return;
        }
        GameNetBase.getNet<MissYarnNet>().UseSkill(model.baseActData.id, 1, dice, delegate
        {
            Log.l("============>>  遥控骰子"+dice);
            MissYarnView view = (MissYarnView) RootView;
            // The root view is tested first because the callback may arrive after it has been
            // destroyed.
            if (view)
            {
                // Passing the negated need subtracts the skill's cost from the displayed points.
                view.ChangeSkillPoint(-mConfig.need);
                view.PlayerMove(true, dice);
            }
            OnClickExit(null);
        });
    }

    
}
