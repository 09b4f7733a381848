/*
 * Fills one horizontal strip of hero heads for one liking group and lets the player page it with
 * left and right buttons. OnRefresh clears the grid and adds one head per group member that the
 * shared release list allows. Each head's click either opens the clothing screen for an owned hero
 * or the compose screen for an unowned one. Start wires the page buttons and the background drag.
 * Update then shows one page button or the other from the panel's x position. The click handler
 * moves the same panel to one end of the strip or the other.
 */
using UnityEngine;

public class HeroLikingGroupItem : BaseViewWidgets
{
    private Transform mTrans;
    private FUILabel mName;
    private UIScrollView scrollView;
    private UIGrid mGrid;
    private Transform mItemTemp;
    private Transform mHeadTemp;
    private FUIButton g_Lbtn;
    private FUIButton g_Rbtn;
    private Transform bgTrans;

    /// <summary>
    /// Not read anywhere in this class; paging uses 111 and the grid's cellWidth instead.
    /// </summary>
    private const float MOVE_X = 410;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;
        mName = Utils.FindObj<FUILabel>(mTrans, "Name");
        bgTrans = Utils.FindObj<Transform>(mTrans, "Bg");
        scrollView = Utils.FindObj<UIScrollView>(mTrans, "scrollView");
        mGrid = Utils.FindObj<UIGrid>(mTrans, "scrollView/Grid");
        mHeadTemp = Utils.FindObj<Transform>(mTrans, "HeadTemp");

        // Template taken from the view's transform table; the heads themselves are cloned from
        // mHeadTemp, not from this.
        mItemTemp = ViewInfo.TransfDic["item"];
        g_Lbtn = find<FUIButton>(transform, "L");
        g_Rbtn = find<FUIButton>(transform, "R");
    }

    protected override void Start()
    {
        base.Start();

        g_Lbtn.OnClickCallback = OnClickPageBtn;
        g_Rbtn.OnClickCallback = OnClickPageBtn;

        // Only the second UIDragScrollView on the background is rewired, so dragging the
        // background scrolls this strip. The grid's child count is read once, when Start runs.
        int size = bgTrans.GetComponents<UIDragScrollView>().Length;

        if (size > 1)
        {
            bgTrans.GetComponents<UIDragScrollView>()[1].scrollView = scrollView;

            if (mGrid.transform.childCount > 10)
            {
                bgTrans.GetComponents<UIDragScrollView>()[1].enabled = true;
            }
            else
            {
                bgTrans.GetComponents<UIDragScrollView>()[1].enabled = false;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // With ten or fewer heads everything fits, so both page buttons stay hidden every frame.
        if (mGrid.transform.childCount <= 10)
        {
            g_Lbtn.gameObject.SetActive(false);
            g_Rbtn.gameObject.SetActive(false);
            return;
        }

        // size is the child count halved and rounded up, minus 5. For example, 15 heads give 8 - 5
        // = 3, the number of cell widths the right button scrolls by.
        int size = 0;
        size = mGrid.transform.childCount / 2;
        if (mGrid.transform.childCount % 2 > 0)
        {
            size++;
        }
        size -= 5;

        // The panel sits on the scroll view's own GameObject, so this x is the value
        // OnClickPageBtn writes. With cellWidth 100, x at or below 11 (scrolled at least one cell
        // to the right) shows only the left button. Any larger x reaches the second test, and with
        // size of 1 or more that test always holds, so only the right button is shown.
        if (scrollView.GetComponent<UIPanel>().transform.localPosition.x <= 111f - mGrid.cellWidth)
        {
            g_Rbtn.gameObject.SetActive(false);
            g_Lbtn.gameObject.SetActive(true);
        }
        else if (scrollView.GetComponent<UIPanel>().transform.localPosition.x >= 111f - size * mGrid.cellWidth)
        {
            g_Lbtn.gameObject.SetActive(false);
            g_Rbtn.gameObject.SetActive(true);
        }
    }

    private void OnClickPageBtn(GameObject obj)
    {
        if (obj == g_Lbtn.gameObject)
        {
            // Left returns the strip to its start by resetting the scroll view and asking the grid
            // to lay out again.
            scrollView.ResetPosition();
            mGrid.repositionNow = true;

            g_Lbtn.gameObject.SetActive(false);
            g_Rbtn.gameObject.SetActive(true);
        }
        else
        {
            int size = 0;
            size = mGrid.transform.childCount / 2;
            if (mGrid.transform.childCount % 2 > 0)
            {
                size++;
            }
            size -= 5;

            // Only y and z of the old position are kept; x is overwritten below.
            Vector3 vec = new Vector3(scrollView.transform.localPosition.x, scrollView.transform.localPosition.y, scrollView.transform.localPosition.z);
            
            // The transform and the panel's clipOffset are set together, so the content shifts
            // while the clip window still lines up. With 15 heads and cellWidth 100, x becomes 111
            // - 300 = -189 and clipOffset becomes (300, 0). This assumes the start position is x
            // 111 with a zero clip offset.
            scrollView.transform.localPosition = new Vector3(111f - size * mGrid.cellWidth, vec.y, vec.z);

            scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(size * mGrid.cellWidth, 0);

            g_Lbtn.gameObject.SetActive(true);
            g_Rbtn.gameObject.SetActive(false);
        }
    }

    public void OnRefresh(string groupId)
    {
        LikingConfig likingConfig = GameConfig.get<LikingConfig>(groupId);

        mName.text = likingConfig.name;

        // The release list is always read from the RoleNeedConfig entry keyed "1". Members not
        // listed there get no head.
        RoleNeedConfig rnCfg = GameConfig.get<RoleNeedConfig>("1");

        Utils.clearChild(mGrid.transform);

        int mlen = likingConfig.group.Length;

        for (int i = 0; i < mlen; i++)
        {
            if (!HeroLikingModel.Inst.isRelease(rnCfg, likingConfig.group[i]))
            {
                continue;
            }

            GameObject head = NGUITools.AddChild(mGrid.gameObject, mHeadTemp.gameObject);
            head.SetActive(true);

            RoleConfig cfg = GameConfig.get<RoleConfig>(likingConfig.group[i]);
            head.transform.GetComponentInChildren<FUITexture>().load(cfg.icon);
            // Unowned heroes still get a head, but its button is switched to the disabled look.
            if (BagModel.inst.GetRoleDataBySid(cfg.Sid) == null)
                FunOpenManager.GetInstance().SetBtn(head, eFunOpenButtonState.Disable);
            else
                FunOpenManager.GetInstance().SetBtn(head, eFunOpenButtonState.Normal); //设置状态

            // The second drag component in Icon forwards drags to the scroll view above this item,
            // so the outer list of groups can scroll. The first is enabled only when the group has
            // more than ten members, counting unreleased ones too.
            int size = head.transform.Find("Icon").GetComponentsInChildren<UIDragScrollView>().Length;
            if (size > 1)
            {
                head.transform.Find("Icon").GetComponentsInChildren<UIDragScrollView>()[1].scrollView = transform.parent.GetComponentInParent<UIScrollView>();
                if (mlen > 10)
                {
                    head.transform.Find("Icon").GetComponentsInChildren<UIDragScrollView>()[0].enabled = true;
                }
                else
                {
                    head.transform.Find("Icon").GetComponentsInChildren<UIDragScrollView>()[0].enabled = false;
                }
            }

            FUIButton btnIcon = head.transform.GetComponentInChildren<FUIButton>();
            // The button's name carries the hero Sid, and the click handler reads it back from
            // obj.name.
            btnIcon.name = cfg.Sid;
            // Clearing this callback leaves only OnClickCallback to handle the click, even though
            // the button may be drawn disabled.
            btnIcon.OnClickCheckFunOpenCallback = null;

            btnIcon.OnClickCallback = (GameObject obj) =>
            {
                string id = obj.name;

                // 已经拥有的英雄，显示更换衣服界面
                RoleData data = BagModel.inst.GetRoleDataBySid(id);
                if (data != null)
                {
                    // If the hero view cannot be found, the click does nothing and this group view
                    // stays open.
                    HeroRoleView view = Facade.getModuleView<HeroRoleController, HeroRoleView>();
                    if (view != null)
                    {
                        ParentView.Close();
                        view.GoIntoAnyoneHeroCloth(id);
                    }
                }
                // 没有拥有的英雄, 直接跳转到合成界面
                else
                {
                    // The soul stone id comes from the hero's RoleSummonConfig and is looked up as
                    // an item.
                    ItemConfig itemConfig = GameConfig.get<ItemConfig>(GameConfig.get<RoleSummonConfig>(id).stoneId);
                    if (itemConfig == null)
                    {
                        Log.l("the soul stone " + GameConfig.get<RoleSummonConfig>(id).stoneId + " not exist.");
                        return;
                    }
                    // A missing soul stone is logged and the click goes no further.
                    HeroRoleModel.inst.SetMRoleEquipInfo(itemConfig.id, 1, GameConfig.get<RoleConfig>(id), false, -1, null, true);
                    // Equip info is stored on HeroRoleModel before the event is raised, so the
                    // compose screen that opens can read it.
                    GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
                }
            };

            // The red dot shows when an owned hero has a usable liking item and is below the top
            // liking level.
            head.transform.Find("RedPoint").gameObject.SetActive(HeroLikingModel.Inst.CheckIsCanUpRoleLiking(cfg.Sid));
        }

        // Asked for once, after all heads are added, so the grid lays them out together.
        mGrid.repositionNow = true;
    }
}
