/*
 * Lists five skill rows, one for each star level 1 through 5. Each row's icon, name and
 * description come from a StoleSkillConfig looked up with MStoleID and the level. The row is
 * marked as reached or as still locked by comparing its level with the stole's current star.
 * OnShow rebuilds the list each time through UpdateData.
 */
using UnityEngine;
public class ClothSkillView : BaseViewWidgets
{
    private FUIButton mCloseBtn;
    private UIScrollView mScrollView;
    private UIGrid mGrid;
    private GameObject mItem;
    private ClothModel mModel;
    /// <summary>
    /// Star count cached by UpdateData, 0 when the model has no stole data.
    /// </summary>
    private int mCurrentStar;
    protected override void Awake()
    {
        base.Awake();

        string name = "Content/Inner/ScrollContent/";

        mCloseBtn = Utils.FindObj<FUIButton>(transform,"Content/CloseBtn");
        mScrollView = Utils.FindObj<UIScrollView>(transform,name+"Scroll View");
        mGrid = Utils.FindObj<UIGrid>(mScrollView.transform,"Grid");
        mItem = transform.Find(name+"Item").gameObject;
        mModel = ClothModel.Inst;
    }
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
    }
    protected override void OnShow()
    {
        base.OnShow();
        UpdateData();
    }


    public void UpdateData()
    {
        if (mModel.MStoleData() != null)
        {
            mCurrentStar = mModel.MStoleData().CurrentStar;
        }
        else
            mCurrentStar = 0;
        Utils.clearChild(mGrid.transform);
        // Levels run 1 to 5 inclusive, one row each.
        for (int i = 1; i < 6; i++)
        {
            // Every level needs a config row, since fields of starConfig are read without a null
            // check.
            StoleSkillConfig starConfig = GameConfig.get<StoleSkillConfig>(mModel.MStoleID + i);
            // Old rows are removed from the grid first, so every call to UpdateData shows
            // five rows.
            GameObject SkillObj = GameObject.Instantiate(mItem.gameObject);
            SkillObj.transform.parent = mGrid.transform;
            SkillObj.transform.localPosition = Vector3.zero;
            SkillObj.transform.localScale = Vector3.one;
            SkillObj.gameObject.SetActive(true);
            UISprite skillRect = Utils.FindObj<UISprite>(SkillObj.transform, "Bg");
            FUITexture skillIcon = Utils.FindObj<FUITexture>(SkillObj.transform, "Bg/Icon");
            UILabel skillName = Utils.FindObj<UILabel>(SkillObj.transform, "Name");
            UILabel skillInfo = Utils.FindObj<UILabel>(SkillObj.transform, "Info");
            UILabel SkillStatus = Utils.FindObj<UILabel>(SkillObj.transform, "Bj");
            skillIcon.load(starConfig.icon);
            // The frame colour depends only on the level, not on whether it is reached.
            skillRect.spriteName = GetSkillBgName(i);
            skillName.text = starConfig.skillName;
            skillInfo.text = starConfig.skillDes;
            // A level counts as reached when the current star is at least that level: at star 3,
            // rows 1 to 3 show the reached text, while rows 4 and 5 show a red "4" or "5" followed
            // by ScriptLang_233.
            if (mCurrentStar >= i)
            {
                SkillStatus.text = Lang.get("ScriptLang_232");
            }
            else
            {
        
                SkillStatus.text = "[ff0000]" + i.ToString() +Lang.get("ScriptLang_233");
            }
        }
        // The grid is repositioned after a 0.1 second delay rather than during the rebuild.
        SetTimeout.add(0.1f, new CallBack(() =>{
            mGrid.Reposition();
        }));
    }
    /// <summary>
    /// Maps a level to a frame sprite name; any value outside 1 to 5 returns an empty string.
    /// </summary>
    private string GetSkillBgName(int star)
    {
        string tempName = "";
        switch (star)
        {
            case 1:
                tempName = "btn_86x86_black";
                break;
            case 2:
                tempName = "btn_86x86_green";
                break;
            case 3:
                tempName = "btn_86x86_blue";
                break;
            case 4:
                tempName = "btn_86x86_Purple";
                break;
            case 5:
                tempName = "btn_86x86_orange";
                break;
        }
        return tempName;
    }
}
