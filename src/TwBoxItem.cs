/*
 * Shows one box row: its point threshold, a status area and its reward icons. InitItem picks one
 * of three states: claimed (status group hidden and claimed mark shown), not reached (plain text
 * and the button hidden), or claimable (outlined text). The reward icons are rebuilt on every
 * call. A click sends the claim request only when playCount has reached the threshold; the
 * request's callback marks the data claimed and passes it to the parent TwBoxAwardWidget.
 */
using UnityEngine;

public class TwBoxItem : BaseViewWidgets
{
    UILabel pointsLabel;
    UIGrid rewardItemRoot;
    FUILabel rewardLabel;
    FUIButton getBtn;
    Transform hasGet;
    /// <summary>
    /// Assigned by the parent before InitItem; AddRwardItems clones it, so it must be set first.
    /// </summary>
    public Transform itemTemp;

    TwBoxData mData;

    protected override void Awake()
    {
        base.Awake();
        pointsLabel = Utils.FindObj<UILabel>(transform, "PointsValue/Num");
        rewardItemRoot = this.transform.GetComponentInChildren<UIGrid>();
        rewardLabel = Utils.FindObj<FUILabel>(transform, "GetReward/Label");
        getBtn = Utils.FindObj<FUIButton>(transform, "GetReward/BtnGetReward");
        hasGet = Utils.FindObj<Transform>(transform, "hasGet");
    }

    protected override void Start()
    {
        base.Start();
        getBtn.OnClickCallback = OnClickGet;
    }

    void AddRwardItems(int[] award)
    {
        CommonItem item = GetWidgets<CommonItem>(itemTemp, rewardItemRoot.transform);
        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, null);
    }

    public void InitItem(TwBoxData data)
    {
        mData = data;
        pointsLabel.text = mData.baseData.points.ToString();
        if (mData.isGet)
        {
            // Hides the parent of the label, which is the GetReward group that also holds the
            // claim button.
            rewardLabel.transform.parent.gameObject.SetActive(false);
            hasGet.gameObject.SetActive(true);
        }
        else if (ThreeWorldModel.inst.playCount < mData.baseData.points)
        {
            rewardLabel.text = Lang.get("threeWold_get");
            rewardLabel.effectStyle = UILabel.Effect.None;
            rewardLabel.alpha = 1;
            getBtn.gameObject.SetActive(false);
        }
        else
        {
            rewardLabel.text = Lang.get("ScriptLang_150");
            rewardLabel.alpha = 1;
            rewardLabel.effectStyle = UILabel.Effect.Outline;
            rewardLabel.effectColor = new Color(0.3647059f, 0.04313726f, 0.04705882f);
        }
        // The parent reuses rows, so old icons are cleared first to keep them from piling up.
        Utils.clearChild(rewardItemRoot.transform);
        int[][] rewards = mData.baseData.rwardArr;
        for (int i = 0; i < rewards.Length; i++)
        {
            AddRwardItems(rewards[i]);
        }
        rewardItemRoot.Reposition();
    }

    void OnClickGet(GameObject go)
    {
        // This is the same threshold test the parent's GetSort uses to score a box as claimable.
        if (ThreeWorldModel.inst.playCount >= mData.baseData.points)
            GameNetBase.getNet<ThreeWorldNet>().GetEveryDayAward(mData.sid, () =>
            {
                // The flag is set inside the request's callback, before the data is handed to the
                // parent.
                mData.isGet = true;
                (ParentView as TwBoxAwardWidget).ShowGetAward(mData);
            });
    }
}
