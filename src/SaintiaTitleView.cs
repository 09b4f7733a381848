/*
 * Lists the achievements in the model's nowTitleList, each cloned from the item template into
 * nowGrid, and lets the player claim their rewards. Each row is filled from the TitleConfig
 * matching the achievement's title id: colored background, icon, title name, liking bonus and one
 * label per property bonus. The row's state picks the button: 2 shows the claimed button, 0 a
 * disabled one, and any other value a live claim button. A successful claim writes the result into
 * AData, TitleModel and AchievementModel before swapping the row's buttons.
 */
using System;
using UnityEngine;

public class SaintiaTitleData
{

}

public class SaintiaTitleView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "Content/Close")]
    public FUIButton CloseBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/time")]
    public FUILabel timeLabel;
    [ViewComponentBindAttribute(AbsolutePath = "Content/item")]
    public GameObject item;
    [ViewComponentBindAttribute(AbsolutePath = "Content/nowTitle/Scroll View/Grid")]
    public UIGrid nowGrid;
    private SaintiaActivityModel model = null;

    protected override void Awake() { base.Awake(); }
    protected override void Start()
    {
        base.Start();
        // model must be set before InitView, which reads the activity dates and the title list
        // from it.
        model = SaintiaActivityModel.Inst;
        InitView();
        CloseBtn.OnClickCallback = (go) => { this.Close(); };
    }

    protected override void OnDisable()
    {
        GlobalEvent.dispatch(eEventName.SaintiaActivityRedPointShow);
        base.OnDisable();
    }

    private void InitView()
    {
        DateTime startTime = STime.ConvertLongDateTime(model.m_ActivityData.startTime);
        DateTime endTime = STime.ConvertLongDateTime(model.m_ActivityData.startTime + model.m_ActivityData.operationTime);
        timeLabel.setText(Lang.get("SaintiaActivity_ActivityView_ActivityTimeDesc",
            startTime.Month, startTime.Day, endTime.Month, endTime.Day));
        // AData and tmpGo are declared inside the loop body, so each claim callback below captures
        // its own row rather than the last one.
        for (int i = 0; i < model.nowTitleList.Count; i++)
        {
            AchieveSmallData AData = model.nowTitleList[i];
            GameObject tmpGo = GameUtils.AddChild(item, nowGrid.transform);
            TitleConfig titleConfig = GameConfig.get<TitleConfig>(AData.con.title.ToString());
            // The color value names both the background texture under Achievement/ and, with a 1
            // appended, the sprite of the inner bg.
            tmpGo.transform.Find("titleBg").GetComponent<FUITexture>().load("Achievement/" + titleConfig.color);
            tmpGo.transform.Find("titleBg/bg").GetComponent<UISprite>().spriteName = titleConfig.color + "1";
            tmpGo.transform.Find("titleBg/icon").GetComponent<FUITexture>().load(titleConfig.icon);
            tmpGo.transform.Find("titleBg/title").GetComponent<FUILabel>().setText(titleConfig.name);
            GameUtils.SetTitleName(titleConfig.color, tmpGo.transform.Find("titleBg/title").GetComponent<FUILabel>());
            tmpGo.transform.Find("frame/titleText/Label").GetComponent<FUILabel>().setText(AData.con.name);
            tmpGo.transform.Find("frame/titleValue/Label").GetComponent<FUILabel>().setText(Lang.get("Achieve_tips16"));
            tmpGo.transform.Find("frame/titleValue/Label/Label").GetComponent<FUILabel>().setText("+ " + titleConfig.liking);
            // props holds pairs of property id and value; j is 1-based to match the LabelN
            // objects, e.g. two props fill and show Label1 and Label2 while any further LabelN
            // keep their template state.
            for (int j = 1; j < titleConfig.props.Length + 1; j++)
            {
                tmpGo.transform.Find("frame/titleValue/Label" + j).GetComponent<FUILabel>().setText(Lang.get("RoleProp_" + titleConfig.props[j - 1][0]));
                tmpGo.transform.Find("frame/titleValue/Label" + j + "/Label").GetComponent<FUILabel>().setText("+ " + titleConfig.props[j - 1][1]);
                tmpGo.transform.Find("frame/titleValue/Label" + j).gameObject.SetActive(true);
            }
            if (AData.state == 2)
            {
                tmpGo.transform.Find("frame/Btn").gameObject.SetActive(false);
                tmpGo.transform.Find("frame/BtnOk").gameObject.SetActive(true);
            }
            else if (AData.state == 0)
            {
                tmpGo.transform.Find("frame/Btn").GetComponent<FUIButton>().SetButtonState(UIButtonColor.State.Disabled, false);
                tmpGo.transform.Find("frame/Btn").gameObject.SetActive(true);
                tmpGo.transform.Find("frame/BtnOk").gameObject.SetActive(false);
            }
            else
            {
                tmpGo.transform.Find("frame/Btn").GetComponent<FUIButton>().OnClickCallback = delegate (GameObject gos)
                {
                    // Local state changes only inside this callback, after the server call reports
                    // back.
                    GameNetBase.getNet<AchievementNet>().OnGetAward(AData.id.ToInt(), () =>
                    {
                        AData.state = 2;
                        CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAwardView"));
                        if (AData.con.award != null)
                        {
                            view.ShowAwards(AData.con.award);
                        }
                        else
                            view.ShowAwards(null);
                        // Title bookkeeping runs only for a nonzero title not yet in HadGetTitle,
                        // which also keeps the Add below from meeting a duplicate key.
                        if (AData.con.title != 0 && !TitleModel.inst.HadGetTitle.ContainsKey(AData.con.title.ToString()))
                        {
                            view.ShowTitle(AData.con.title.ToString());
                            if (!TitleModel.inst.NewGetTitle.ContainsKey(AData.con.title.ToString()))
                                TitleModel.inst.NewGetTitle.Add(AData.con.title.ToString(), 1);
                            TitleModel.inst.HadGetTitle.Add(AData.con.title.ToString(), 0);
                            // Props and fighting values are recomputed after the title is added so
                            // both include it.
                            TitleModel.inst.InitProp();
                            TitleModel.inst.UpdateAllFighting();
                        }
                        if (!AchievementModel.inst.HadCompleteAchieveDic.ContainsKey(AData.id))
                            AchievementModel.inst.HadCompleteAchieveDic.Add(AData.id, AData.con);
                        // The completion count for the achievement's rootType is recomputed after
                        // the dictionary update so it counts this achievement.
                        AchievementModel.inst.InitCompleteCount(AData.con.rootType);
                        tmpGo.transform.Find("frame/Btn").gameObject.SetActive(false);
                        tmpGo.transform.Find("frame/BtnOk").gameObject.SetActive(true);
                    });
                };
            }
            tmpGo.SetActive(true);
        }
        // Repositioning once after all rows are added lays out the grid in a single pass.
        nowGrid.repositionNow = true;
    }
}
