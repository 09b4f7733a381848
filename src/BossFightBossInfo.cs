/*
 * Shows a boss's detail panel: a 3D boss model rendered through its own camera into a temporary
 * RenderTexture, special-skill icons and recommended heroes with press tooltips, the challenge
 * count, and a horizontal strip of difficulty items. InitBossFightInfoView stores the config and
 * builds the content. Start later runs BosslevelTFShow, which reads that stored config. The strip
 * snaps between four fixed x positions (mPosX1 to mPosX4), one per page of MAX_UI_SHOW_COUNT
 * items. The arrow buttons and AutoMove choose a page index, and MoveDiff springs the scroll view
 * there. The render texture taken in Awake is released in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossFightBossInfo : BaseViewWidgets
{
    private FUIButton returnBtn;
    private GameObject mUserTitle;
    private UILabel bossNameLabel;
    private UITable specialRoot;
    private UITable roleRoot;
    private FUITexture roleTexture;
    private Camera roleCamera;
    private FUILabel mRoleConor;
    private FUILabel mLeftTimeNum;
    private UIGrid mDiffGrid;
    private UIScrollView mDiffScrollView;
    private FUIButton mBtnL;
    private FUIButton mBtnR;

    private Transform mSpecialSkillTemp;
    private Transform roleItemTemplate;
    private Transform mItemTemp;
    private Transform mDiffItemTemp;

    private BossFightConfig mBossFightConfig;
    private string mBossIndex;
    /// <summary>
    /// The page index 0 to 3, which MoveDiff maps to mPosX1 through mPosX4.
    /// </summary>
    private int mDiffSpringIndex;
    /// <summary>
    /// The number of difficulty entries, set by AddDiff and used by the right arrow to stop at the
    /// last page.
    /// </summary>
    private int bossFightNum;
    private const byte MAX_UI_SHOW_COUNT = 3;

    /// <summary>
    /// Scroll-view x positions for pages 0 to 3; each later page is more negative.
    /// </summary>
    float mPosX1 = -124.0f;
    float mPosX2 = -978.0f;
    float mPosX3 = -1841.0f;
    float mPosX4 = -2130.0f;
    protected override void Awake()
    {
        base.Awake();

        returnBtn = Utils.FindObj<FUIButton>(transform, "ReturnBtn");
        mUserTitle = transform.Find("UserTitle").gameObject;
        bossNameLabel = Utils.FindObj<UILabel>(transform, "BossName");
        specialRoot = Utils.FindObj<UITable>(transform, "BossSpecial/Table");
        roleRoot = Utils.FindObj<UITable>(transform, "RecommendHero/Offset/Panel/HeroRoot");
        mRoleConor = Utils.FindObj<FUILabel>(transform, "RoleConor");
        mLeftTimeNum = Utils.FindObj<FUILabel>(transform, "LeftTime/Num");
        mDiffGrid = Utils.FindObj<UIGrid>(transform, "DiffContent/Scroll View/Grid");
        mDiffScrollView = Utils.FindObj<UIScrollView>(transform, "DiffContent/Scroll View");
        mBtnL = Utils.FindObj<FUIButton>(transform, "DiffContent/BtnL");
        mBtnR = Utils.FindObj<FUIButton>(transform, "DiffContent/BtnR");
        roleItemTemplate = transform.Find("HeroItem");
        mSpecialSkillTemp = transform.Find("SpecialSkill");
        roleTexture = Utils.FindObj<FUITexture>(transform, "BossTex");

        roleCamera = Utils.FindObj<Camera>(transform, "Boss/RoleCamera");

        // The texture matches the panel's width and height with a depth buffer of 8 bits, and
        // OnDestroy hands it back with ReleaseTemporary.
        roleCamera.targetTexture = RenderTexture.GetTemporary((int)GetComponent<UIPanel>().width, (int)GetComponent<UIPanel>().height, 8, RenderTextureFormat.Default);
        roleCamera.targetTexture.filterMode = FilterMode.Point;
        roleTexture.mainTexture = roleCamera.targetTexture;

        // Clones the shared UserTitle prefab from ViewInfo.TransfDic under the UserTitle node and
        // attaches CommonUserTittle to it.
        GameObject go = NGUITools.AddChild(mUserTitle, ViewInfo.TransfDic["UserTitle"].gameObject);
        go.AddComponent<CommonUserTittle>();

        mItemTemp = ViewInfo.TransfDic["Item"];
        mDiffItemTemp = ViewInfo.TransfDic["DiffItem"];

        mDiffSpringIndex = 0;

        // Rewrites the count as "left/max", for example "2/5", every time BossFightNumChange
        // fires.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.BossFightNumChange, (object[] args) =>
        {
            mLeftTimeNum.text = BossFightModel.inst.LeftChallegeTimes.ToString() + "/" + BossFightModel.inst.GetMaxChallengeTimes();
        });
    }

    protected override void Start()
    {
        base.Start();

        returnBtn.OnClickCallback = (GameObject go) =>
        {
            this.Close();
        };
        mBtnL.OnClickCallback = OnBtnLClick;
        mBtnR.OnClickCallback = OnBtnRClick;

        BosslevelTFShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RenderTexture.ReleaseTemporary(roleCamera.targetTexture);
    }

    /// <summary>
    /// Picks the previous page from the current x, not from mDiffSpringIndex. At x = -1000 the
    /// first two tests fail and -1000 &gt;= -1841, so the index becomes 1 and the view springs to
    /// -978. At x &gt;= -124 it is already on the first page and returns. Below -2130 no branch
    /// matches, so the old index is reused.
    /// </summary>
    private void OnBtnLClick(GameObject obj)
    {
        if (mDiffScrollView.transform.localPosition.x >= mPosX1)
        {
            return;
        }
        if (mDiffScrollView.transform.localPosition.x >= mPosX2)
        {
            mDiffSpringIndex = 0;
        }
        else if (mDiffScrollView.transform.localPosition.x >= mPosX3)
        {
            mDiffSpringIndex = 1;
        }
        else if (mDiffScrollView.transform.localPosition.x >= mPosX4)
        {
            mDiffSpringIndex = 2;
        }
        MoveDiff();
    }

    private void OnBtnRClick(GameObject obj)
    {
        // Stops when the next page would start at or past the last item. With 7 items, page 2 is
        // the last because (2 + 1) * 3 = 9 >= 7.
        if ((mDiffSpringIndex + 1) * MAX_UI_SHOW_COUNT >= bossFightNum)
        {
            return;
        }

        // The tests are strict, so exactly -978 counts as page 1 and moves to page 2. At x = -500
        // the target is page 1. At -2130 or below it returns without moving.
        if (mDiffScrollView.transform.localPosition.x > mPosX2)
        {
            mDiffSpringIndex = 1;
        }
        else if (mDiffScrollView.transform.localPosition.x > mPosX3)
        {
            mDiffSpringIndex = 2;
        }
        else if (mDiffScrollView.transform.localPosition.x > mPosX4)
        {
            mDiffSpringIndex = 3;
        }
        else
        {
            return;
        }
        MoveDiff();
    }

    private void AutoMove()
    {
        int fightIndex = -1;
        // Checks difficulty ids built by string concatenation for i from 1 to 8; boss "10" gives
        // "101" through "108". The highest passed i wins.
        for (int i = 1; i <= MAX_UI_SHOW_COUNT * 2 + 2; ++i)
        {
            if (BossFightModel.inst.CheckPass(mBossIndex + i))
            {
                fightIndex = i;
            }
        }
        if (fightIndex < 0)
        {
            return;
        }
        // Integer division maps the item to its page; for example, i = 7 gives (7 - 1) / 3 = 2.
        mDiffSpringIndex = (fightIndex - 1) / MAX_UI_SHOW_COUNT;
        MoveDiff();
    }

    private void MoveDiff()
    {
        Vector3 endPos = Vector3.zero;
        // An index outside 0 to 3 leaves endPos at zero; y and z stay zero in every case.
        switch (mDiffSpringIndex)
        {
            case 0:
                endPos.x = mPosX1;
                break;
            case 1:
                endPos.x = mPosX2;
                break;
            case 2:
                endPos.x = mPosX3;
                break;
            case 3:
                endPos.x = mPosX4;
                break;
        }
        SpringPanel.Begin(mDiffScrollView.gameObject, endPos, 8f);
    }

    private void AddBossTex(string bossId)
    {
        // The callback runs once the model is built and reads mBossFightConfig at that point. It
        // turns off gravity, moves the model onto the role camera's layer, shifts it by
        // deltaPosInMain and scales it uniformly by scaleInMain.
        ShowRoleEx.CreateBy(GameConfig.get<RoleConfig>(bossId), Utils.FindObj<Transform>(transform, "Boss/StandPos"), (showRole) =>
        {
            GameObject role = showRole.transform.gameObject;
            //去除刚体影响
            Rigidbody rigidbody = role.GetComponent<Rigidbody>();
            if (null != rigidbody)
            {
                rigidbody.useGravity = false;
            }
            //layer
            Utils.setLayer(role, roleCamera.gameObject.layer);
            //scale
            float scaleSize = mBossFightConfig.scaleInMain;
            showRole.LoadedAssets.transform.localPosition += new Vector3(mBossFightConfig.deltaPosInMain[0], mBossFightConfig.deltaPosInMain[1], mBossFightConfig.deltaPosInMain[2]);
            showRole.LoadedAssets.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
        });
    }

    private void AddRecommendRole(string[] recommendRoleIds)
    {
        for (int i = 0; i < recommendRoleIds.Length; ++i)
        {
            // Each hero slot is a clone of the template scaled to 0.9. Pressing its icon shows
            // that role's tooltip, and releasing it hides the tooltip.
            Transform roleItemGo = GameObject.Instantiate(roleItemTemplate);
            roleItemGo.gameObject.SetActive(true);
            Utils.setParent(roleItemGo, roleRoot.transform);
            roleItemGo.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            if (roleItemGo != null)
            {
                RoleConfig roleInfo = GameConfig.get<RoleConfig>(recommendRoleIds[i]);
                roleItemGo.Find("Icon").GetComponent<FUITexture>().load(roleInfo.icon);
                roleItemGo.Find("Icon").GetComponent<FUIButton>().onPressCallBack = (GameObject go, bool state) =>
                {
                    if (state)
                        ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.role, roleItemGo.gameObject, roleInfo.Sid);
                    else
                    {
                        ToolTipsManager.Instance.HideItemTips();
                    }
                };
            }
        }
        // The table is repositioned once, after all clones are added.
        roleRoot.repositionNow = true;
    }

    private void AddBossSpecial(string[][] bossSpecial)
    {
        for (int i = 0; i < bossSpecial.Length; ++i)
        {
            // Each entry must hold at least three strings: [0] is the icon, and [0], [1] and [2]
            // are passed to the tooltip. The clone's name holds its index, which the press handler
            // parses back to pick the row.
            Transform specialItemTemp = GameObject.Instantiate(mSpecialSkillTemp);
            specialItemTemp.gameObject.SetActive(true);
            Utils.setParent(specialItemTemp, specialRoot.transform);
            specialItemTemp.GetComponent<FUITexture>().load(bossSpecial[i][0]);
            specialItemTemp.name = i.ToString();

            UIEventListener.Get(specialItemTemp.gameObject).onPress = (GameObject go, bool flag) =>
            {
                if (flag)
                {
                    int index = specialItemTemp.name.ToInt();
                    ToolTipsManager.Instance.ShowOtherTips(Def.GoodsResType.Other, specialItemTemp.gameObject, bossSpecial[index][0], bossSpecial[index][1], bossSpecial[index][2]);
                }
                else
                {
                    ToolTipsManager.Instance.HideItemTips();
                }
            };
        }
        specialRoot.repositionNow = true;
    }

    public void InitBossFightInfoView(string bossIndex)
    {
        mBossIndex = bossIndex;
        // The config stored here is also read later by AddBossTex's callback and by
        // BosslevelTFShow.
        mBossFightConfig = Config.get<BossFightConfig>(bossIndex);

        AddBossSpecial(mBossFightConfig.bossSpeDes);
        AddBossTex(mBossFightConfig.bossId);
        AddRecommendRole(mBossFightConfig.recommendHero);

        RoleConfig bossInfo = GameConfig.get<RoleConfig>(mBossFightConfig.bossId);
        bossNameLabel.text = bossInfo.name;

        mRoleConor.text = mBossFightConfig.desc;
        mLeftTimeNum.text = BossFightModel.inst.LeftChallegeTimes.ToString() + "/" + BossFightModel.inst.GetMaxChallengeTimes();

        AddDiff();
    }

    private void AddDiff()
    {
        Utils.clearChild(mDiffGrid.transform);
        var bossFightDiffList = new List<BossFightReward>();

        var datas = Config.getConfig<BossFightReward>();
        foreach (BossFightReward bossFightReward in datas.Values)
        {
            // The reward's bossID is matched as a string against mBossIndex. Items are named by
            // their position in the filtered list.
            if (bossFightReward.bossID.ToString() == mBossIndex)
            {
                bossFightDiffList.Add(bossFightReward);
            }
        }

        for (var i = 0; i < bossFightDiffList.Count; i++)
        {
            var item = this.GetWidgets<BossFightDiffItem>(mDiffItemTemp, mDiffGrid.transform, null);
            item.name = i.ToString();
            item.UpdateData(bossFightDiffList[i]);
        }
        mDiffGrid.repositionNow = true;

        // Set only after the items are built; AutoMove then springs to the page of the highest
        // passed difficulty.
        bossFightNum = bossFightDiffList.Count;

        AutoMove();
    }

    private void BosslevelTFShow()
    {
        BossFightModel bossFightModel = BossFightModel.inst;
        int passDiff = bossFightModel.GetDiffPassLevelIndex(mBossFightConfig);
        if (passDiff < 0)
        {
            return;
        }
        int diffCount = bossFightModel.GetDiffLevelCount(mBossFightConfig);
        // Near the end, the target is clamped so the last page stays full. With 10 difficulties,
        // any passDiff from 6 upward becomes max(0, 10 - 3) = 7; a passDiff of 5 stays 5.
        if (passDiff >= (diffCount - MAX_UI_SHOW_COUNT - 1))
        {
            passDiff = Mathf.Max(0, diffCount - MAX_UI_SHOW_COUNT);
        }
        // The target x is -cellWidth/2 - passDiff * cellWidth + 10; with a cellWidth of 200 and a
        // passDiff of 2 that gives -100 - 400 + 10 = -490. The strength of 8000 makes the jump
        // almost immediate.
        SpringPanel.Begin(mDiffScrollView.gameObject, new Vector3(-mDiffGrid.cellWidth / 2 + passDiff * -mDiffGrid.cellWidth + 10, 0), 8000);
    }
}
