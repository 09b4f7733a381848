/*
 * Shows one hero's star points within a single nebula and lets the player light them one at a time
 * in a fixed order. ShowStartLife stores the hero and nebula, fills the left panel, lays out the
 * star nodes under hss and opens with a tween, while Start wires the buttons. Each light spends
 * star soul locally, updates MicrocosmModel and the widgets through Refresh, and records the star
 * id in a pending batch. SendToStarLife posts that batch to the server after ten lights, on a
 * failed level or cost check, when the whole nebula is lit, or on the close button, then clears
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class StarLifeView : BaseViewWidgets
{
    #region 属性
    /// <summary>
    /// Hero sid set by ShowStartLife; every model, bag and network lookup in this view uses it.
    /// </summary>
    private string sid;
    /// <summary>
    /// Nebula being shown; its Id selects the nebula inside the hero's microcosm data and is sent
    /// with the Close event.
    /// </summary>
    private NebulaData nData;
    private Transform closeBtn;
    private Transform sName;
    private Transform starSoul;
    private Transform illume;
    private Transform illumed;
    private Transform hss;
    /// <summary>
    /// Tip templates taken from the root view; pressing a star node clones one of them into tipIns.
    /// </summary>
    private Transform tipOk, tipNo;
    private Transform Left;

    private GameObject mTj;
    private FUILabel mNeedLv;
    private FUILabel mNeedNe;
    private FUIButton mNeedBtn;

    private FUIButton stardustAdd;

    private MicrocosmModel mm;
    private GameObject noSelectGo;
    private Transform Info;
    /// <summary>
    /// Holds at most one live tip; any new press destroys the previous tip before creating another.
    /// </summary>
    GameObject tipIns = null;
    private Transform mTx;
    private string illumeSpriteName = "illume";//点亮后的星点名
    private string disableSpriteName = "illume_disable";//可亮的星点名

    //点亮信息
    private string mHeroSid = "";
    /// <summary>
    /// With mHeroSid these fields form the pending batch of lights not yet sent; ResetCountData
    /// clears them together.
    /// </summary>
    private int mNebnaSid = 0;
    /// <summary>
    /// Star ids joined by commas in light order, e.g. lighting a, then b, then c gives "a,b,c".
    /// </summary>
    private string mIllumeStarLifeId = "";
    private int mStarLifeCount = 0;
    /// <summary>
    /// Set after the first light so OnClose recomputes the hero's Microcosm properties.
    /// </summary>
    bool IsHandle = false;

    /// <summary>
    /// Star node by star id, filled by InitHeroStarLifeView so IllumeMovie can find the node just
    /// lit.
    /// </summary>
    Dictionary<string, Transform> sDic = new Dictionary<string, Transform>();
    FUITexture background;
    #endregion

    public override void Init()
    {
        base.Init();
        mm = MicrocosmModel.inst;

        background = Utils.FindObj<FUITexture>(transform, "bg");

        Info = transform.Find("Content/Info");
        // Info and hss start at zero scale so nothing shows until ShowStartLife either tweens them
        // in or snaps them to full size.
        Info.localScale = Vector3.zero;
        hss = transform.Find("Content/hss");
        hss.localScale = Vector3.zero;
        closeBtn = transform.Find("Content/Info/close");
        sName = transform.Find("Content/Info/name");
        starSoul = transform.Find("Content/Info/starSoul/val");
        stardustAdd = Utils.FindObj<FUIButton>(transform, "Content/Info/starSoul/add");
        illume = transform.Find("Content/Info/illume");
        illumed = transform.Find("Content/Info/illumed");
        mTx = transform.Find("Content/Info/tx");
        Left = transform.Find("Content/Info/Left");
        mTj = transform.Find("Content/Info/Tj").gameObject;
        mNeedLv = Utils.FindObj<FUILabel>(mTj.transform, "NeedLv");
        mNeedNe = Utils.FindObj<FUILabel>(mTj.transform, "NeedNe");
        mNeedBtn = Utils.FindObj<FUIButton>(mTj.transform, "Btn");
        tipNo = RootView.ViewInfo.TransfDic["TipNo"];
        tipOk = RootView.ViewInfo.TransfDic["TipYes"];
        // The requirement panel, level button and both light-state buttons stay hidden until
        // InitHeroStarLifeView decides which to show.
        mTj.SetActive(false);
        mNeedBtn.gameObject.SetActive(false);
        illume.gameObject.SetActive(false);
        illumed.gameObject.SetActive(false);
        // Routes CloseCallBack to the same handler as the close button, which sends any pending
        // batch before closing.
        CloseCallBack = OnCloseClick;

    }

    protected override void Start()
    {
        base.Start();
        background.gameObject.SetActive(false);
        // Shows the current star soul balance; it is rewritten after each light.
        starSoul.GetComponent<UILabel>().text = UserInfoModel.inst.StarSoul.ToString();
        closeBtn.GetComponent<FUIButton>().OnClickCallback = OnCloseClick;
        stardustAdd.GetComponent<FUIButton>().OnClickCallback = (arg0) =>
        {
            // Opens GetStardustView from the parent view's template, anchored to the add button,
            // and hands it the current nebula.
            var stardustView = GetWidgets<GetStardustView>(ParentView.ViewInfo.TransfDic["GetStardust"], stardustAdd.transform);
            stardustView.ResetPos(new Vector3(-110, -80));
            stardustView.Nebula = nData;
        };
        mNeedBtn.OnClickCallback = OnNeedBtn;

        illume.GetComponent<FUIButton>().OnClickCallback = (arg0) =>
        {
            //点亮
            StarLifeData sData = mm.GetNextStarSoulData(sid);
            // No next star means there is nothing to light.
            if (sData == null)
                return;
            // A star already lit is ignored.
            if (!sData.Illume)
            {
                RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
                // MaxLv acts as the required hero level; on a shortfall the pending batch is sent
                // first, then a tip is shown.
                if (roleData.Lv < sData.MaxLv)
                {
                    SendToStarLife();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoghLv"), Vector3.zero);
                    return;
                }
                // The cost is stored as a string and parsed on each use; int.Parse throws on a
                // non-numeric value.
                if (UserInfoModel.inst.StarSoul < int.Parse(sData.AssestNum))
                {
                    SendToStarLife();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_412"), Vector3.zero);
                    return;
                }

                // The batch keeps the hero and nebula of the latest light; nothing reaches the
                // server until SendToStarLife.
                mHeroSid = roleData.baseData.Sid;
                mNebnaSid = int.Parse(nData.Id);

                if (mIllumeStarLifeId.Equals(""))
                    mIllumeStarLifeId = sData.Id;
                else
                    mIllumeStarLifeId = mIllumeStarLifeId + "," + sData.Id;
                mStarLifeCount++;

                // Star soul is deducted and the star marked lit locally before the server hears of
                // it; the request goes out later with the batch.
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.starSoul, int.Parse(sData.AssestNum));
                starSoul.GetComponent<UILabel>().text = UserInfoModel.inst.StarSoul.ToString();
                mm.IllumeStarSoul(sid, sData.Id);
                IsHandle = true;
                // Order matters: IllumeMovie repaints the lit node first, then properties, combat
                // power and Refresh read the already-updated model.
                IllumeMovie(sData);
                LoadAppProp();
                // OnUpdateProp recomputes Microcosm properties, and its ChangeFighting value is
                // shown as a floating combat-power tip.
                RoleData r = BagModel.inst.GetRoleDataBySid(sid).OnUpdateProp(Def.ePropType.Microcosm);
                GlobalEvent.dispatch(eEventName.FightTipsShow, r.ChangeFighting, new Vector3(30, 150));
                LoadFighting();
                Refresh();
                Audio.PlaySound("EffectUI/common_activate_star_point");
                GlobalEvent.dispatch(eEventName.MicrocosmDataRefresh);

                // Caps the batch at ten lights; if Refresh already sent it because the nebula is
                // complete, the count is zero here and nothing more is sent.
                if (mStarLifeCount >= 10)
                {
                    SendToStarLife();
                }
            }
        };

    }

    private void OnCloseClick(GameObject go)
    {
        // Sends the pending batch before closing, since OnClose itself does not send it.
        SendToStarLife();
        OnClose();
    }

    public void ShowStartLife(string id, NebulaData data, bool isanim = true)
    {
        sid = id;
        nData = data;
        // Published on the model while this view is open; OnClose clears it.
        MicrocosmModel.inst.CurrentNebulaData = nData;

        LoadInfo();
        InitHeroStarLifeView();

        // Without animation, Info and hss appear at full size at once.
        if (isanim)
            OpenAnim();
        else
        {
            Info.gameObject.SetActive(true);
            Info.localScale = Vector3.one;
            hss.transform.localScale = Vector3.one;
        }
    }

    private void OpenAnim()
    {
        // Info stays hidden until the hss fade ends; its scale is set now so it appears at full
        // size then.
        Info.gameObject.SetActive(false);
        Info.localScale = Vector3.one;
        TweenScale.Begin(hss.gameObject, 0.3f, Vector3.one);
        TweenAlpha alpha = TweenAlpha.Begin(hss.gameObject, 0.2f, 1f);

        alpha.from = 0;
        // When the fade ends, tells the guide system the view is ready, reveals Info and removes
        // both tween components from hss.
        EventDelegate.Add(alpha.onFinished, () =>
        {
            GuideDoSomething();
            Info.gameObject.SetActive(true);

            Destroy(hss.GetComponent<TweenScale>());
            Destroy(hss.GetComponent<TweenAlpha>());
        });
    }

    private void OnNeedBtn(GameObject obj)
    {
        (RootView as HeroRoleView).ShowJinjie();
    }

    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.StarLifeView, -1);
    }

    protected override void OnClose()
    {
        // Unity's overloaded bool test returns when the component is already destroyed, e.g. a
        // delayed close arriving after the view was closed.
        if (!this) return;
        base.OnClose();
        tipIns = null;        
        MicrocosmModel.inst.CurrentNebulaData = null;

        // Recomputes the hero's Microcosm properties only when at least one star was lit in this
        // session.
        if (IsHandle)
        {           
            BagModel.inst.GetRoleDataBySid(sid).OnUpdateProp(Def.ePropType.Microcosm);
        }
        // Listeners receive the hero sid and nebula id, so nData must have been set by
        // ShowStartLife.
        DispatchEvent(eCommonEvent.Close, sid, nData.Id);
    }

    private void UpTj()
    {
        // Runs only while the requirement panel is visible, which InitHeroStarLifeView and Refresh
        // tie to the nebula not being fully lit.
        if (mTj.activeSelf)
        {
            FUITexture mTexture = find<FUITexture>(mTj.transform, "icon");
            mTexture.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.starSoul));
            StarLifeData data = mm.GetNextStarSoulData(sid);
            RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
            // A level below MaxLv shows the required level and the shortcut button and disables
            // the light button; otherwise the button is enabled again.
            if (roleData.Lv < data.MaxLv)
            {
                mNeedLv.text = Lang.get("ScriptLang_413") + data.MaxLv + Lang.get("ScriptLang_414");
                mNeedBtn.gameObject.SetActive(true);
                illume.GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Disabled, true);
            }
            else
            {
                mNeedLv.text = Lang.get("ScriptLang_415") + roleData.baseData.name + Lang.get("GF_Apply_Details_Hint2") + data.MaxLv + Lang.get("ScriptLang_105");
                mNeedBtn.gameObject.SetActive(false);
                illume.GetComponent<FUIButton>().SetBttonDisableState(UIButtonColor.State.Normal, false);
            }

            // Cost text uses NGUI color tags, one when the balance is below the cost and another
            // when it covers it; e.g. a cost of 50 with a balance of 30 takes the first.
            long val = UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.starSoul);
            if (val < long.Parse(data.AssestNum))
            {
                mNeedNe.text = "[EB4C4C]X" + data.AssestNum + "[-]";
            }
            else
            {
                mNeedNe.text = "[D1C298]X" + data.AssestNum + "[-]";
            }
        }

    }

    private void InitHeroStarLifeView()
    {
        // Only the nebula whose Id matches nData is drawn; the loop over the hero's nebulas finds
        // it.
        RoleMicrocosmData starMicData = mm.RoleMicDic[sid];
        for (int j = 0; j < starMicData.NebulaDatas.Count; j++)
        {
            if (starMicData.NebulaDatas[j].Id.Equals(nData.Id))
            {
                sName.GetComponent<UILabel>().text = starMicData.Desc + starMicData.NebulaDatas[j].Name;
                illume.gameObject.SetActive(!starMicData.NebulaDatas[j].Illume);
                illumed.gameObject.SetActive(starMicData.NebulaDatas[j].Illume);

                mTj.SetActive(!starMicData.NebulaDatas[j].Illume);
                UpTj();

                // Child i of hss shows the i-th star by ascending Pos; children past the star
                // count are hidden.
                for (int i = 0; i < hss.childCount; i++)
                {
                    Transform go = hss.GetChild(i);
                    // Sorted as numbers, so Pos values "1", "2" and "10" order as 1, 2, 10 rather
                    // than the string order 1, 10, 2; the list is rebuilt on every pass.
                    List<StarLifeData> starLifeDataList = starMicData.NebulaDatas[j].StarLifeDatas.OrderBy(o => int.Parse(o.Pos)).ToList();
                    if (i < starLifeDataList.Count)
                    {
                        StarLifeData sData = starLifeDataList[i];
                        // RecordStarLife tags the node with its star so Refresh can match it
                        // later.
                        go.gameObject.AddComponent<RecordStarLife>().StarLife = sData;
                        go.name = sData.Id + "/" + sData.Pos;

                        FUIButton btn = go.GetComponent<FUIButton>();
                        // The model's next star to light; only that star is drawn as lightable.
                        StarLifeData current = mm.GetNextStarSoulData(sid);

                        go.Find("illume").gameObject.SetActive(false);

                        // The next unlit star is activated in the model, drawn with the lightable
                        // sprite and given the CanIllume mark if it is affordable.
                        if (current.Id.Equals(sData.Id) && !current.Illume)
                        {
                            mm.ActiovStarLife(sid, sData.Id);
                            go.GetComponent<UISprite>().spriteName = disableSpriteName;
                            btn.normalSprite = disableSpriteName;

                            LoadCanIllumeIcon(go, sData);
                        }
                        else
                        {
                            //已点亮
                            if (sData.Illume)
                            {
                                // A lit star gets the lit sprite and loses the CanIllume mark.
                                go.GetComponent<UISprite>().spriteName = illumeSpriteName;
                                btn.normalSprite = illumeSpriteName;
                                go.Find("CanIllume").gameObject.SetActive(false);
                            }
                            //未点亮
                            else
                            {
                                go.GetComponent<UISprite>().spriteName = disableSpriteName;
                                btn.normalSprite = disableSpriteName;
                            }
                        }

                        LoadEffect(sData, go);
                        // Pressing shows a tip above the node; releasing removes it.
                        btn.onPressCallBack = (gd, b) =>
                        {
                            if (!b)
                            {
                                // Release removes the tip only when it hangs under this node, so
                                // releasing a different node keeps the other node's tip.
                                if (tipIns && gd.transform.Find("tip"))
                                {
                                    Destroy(tipIns);
                                    tipIns = null;
                                }
                            }
                            else
                            {
                                // A new press always replaces the previous tip.
                                if (tipIns)
                                {
                                    Destroy(tipIns);
                                    tipIns = null;
                                }
                                // A lit star's tip lists only the granted properties; an unlit
                                // star's tip adds the level and star soul requirements.
                                if (sData.Illume)//已点亮
                                {
                                    tipIns = NGUITools.AddChild(gd, tipOk.gameObject);
                                    tipIns.name = "tip";
                                    // Placed 5 units above the node's height, e.g. a node 40 high
                                    // puts the tip at y = 45.
                                    var sh = gd.GetComponent<UIWidget>().height + 5;
                                    tipIns.transform.localPosition = new Vector3(0, sh, 0);
                                    UILabel val = tipIns.transform.Find("val").GetComponent<UILabel>();
                                    string attr = "";
                                    // One line per award, name then +value, joined by newlines
                                    // with none after the last line.
                                    for (int k = 0; k < sData.PropertyAwards.Length; k++)
                                    {
                                        if (k != 0)
                                        {
                                            attr += "\n";
                                        }
                                        attr += "[CDC298]" + Lang.get(sData.PropertyAwards[k][0]) + "[-]" + "[60D736]+" + sData.PropertyAwards[k][1] + "[-]";
                                    }
                                    val.text = attr;



                                }
                                else//还未点亮
                                {
                                    tipIns = NGUITools.AddChild(gd, tipNo.gameObject);
                                    tipIns.name = "tip";
                                    var sh = gd.GetComponent<UIWidget>().height + 5;
                                    tipIns.transform.localPosition = new Vector3(0, sh, 0);

                                    RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);

                                    UILabel val = tipIns.transform.Find("val").GetComponent<UILabel>();
                                    UILabel cdj = tipIns.transform.Find("need/dj/val").GetComponent<UILabel>();
                                    UILabel ncdj = tipIns.transform.Find("need/dj/maxVal").GetComponent<UILabel>();
                                    UILabel xh = tipIns.transform.Find("need/xh/val").GetComponent<UILabel>();
                                    UILabel nxh = tipIns.transform.Find("need/xh/maxVal").GetComponent<UILabel>();
                                    string attr = "";
                                    for (int k = 0; k < sData.PropertyAwards.Length; k++)
                                    {
                                        if (k != 0)
                                        {
                                            attr += "\n";
                                        }
                                        attr += "[CDC298]" + Lang.get(sData.PropertyAwards[k][0]) + "[-]" + "[60D736]+" + sData.PropertyAwards[k][1] + "[-]";
                                    }
                                    val.text = attr;

                                    // The current level and balance are colored by whether they
                                    // meet the star's MaxLv and cost.
                                    if (roleData.Lv < sData.MaxLv)
                                    {
                                        cdj.text = "[EB4C4C]" + roleData.Lv + "[-]";
                                    }
                                    else
                                    {
                                        cdj.text = "[CDC298]" + roleData.Lv + "[-]";
                                    }
                                    ncdj.text = sData.MaxLv.ToString();

                                    if (UserInfoModel.inst.StarSoul < int.Parse(sData.AssestNum))
                                    {
                                        xh.text = "[EB4C4C]" + UserInfoModel.inst.StarSoul + "[-]";
                                    }
                                    else
                                    {
                                        xh.text = "[CDC298]" + UserInfoModel.inst.StarSoul + "[-]";
                                    }
                                    nxh.text = sData.AssestNum.ToLower();
                                }
                            }
                        };
                        // Dictionary.Add throws if the same star id is added twice.
                        sDic.Add(sData.Id, go);
                    }
                    else
                    {
                        // Surplus nodes beyond the number of stars stay hidden.
                        go.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 左侧战斗力
    /// </summary>
    private void LoadInfo()
    {
        // Fills the left panel with combat power, the hero name colored by stage and this nebula's
        // bonus properties.
        LoadFighting();
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        FUILabel mLabel = Left.Find("heroName").GetComponent<FUILabel>();
        mLabel.text = roleData.GetName(true, true);
        GameUtils.SetFUILabelPropByStage1(roleData.Stage, mLabel, true);

        LoadAppProp();
    }

    /// <summary>
    /// 左侧战力
    /// </summary>
    private void LoadFighting()
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        FUILabel mLabel = Left.Find("fight/val").GetComponent<FUILabel>();
        mLabel.text = roleData.Fighting.ToString();
    }

    /// <summary>
    /// 左侧加成属性
    /// </summary>
    private void LoadAppProp()
    {
        FUILabel attr = Left.Find("AddProp/prop").GetComponent<FUILabel>();
        // Bonuses for this hero and nebula; each becomes a line "name + value" ending in a
        // newline, so the text keeps a trailing newline.
        Dictionary<string, double> appProp = MicrocosmModel.inst.GetStarLifeAddProp(sid, nData.Id, false);
        StringBuilder appAttr = new StringBuilder();
        foreach (KeyValuePair<string, double> kp in appProp)
        {
            appAttr.Append(Lang.get(kp.Key)).Append("[38C03E] + ").Append(kp.Value).Append("[-]\n");
        }
        attr.text = appAttr.ToString();
    }

    /// <summary>
    /// 加特效
    /// </summary>
    /// <param name="sData"></param>
    /// <param name="starLife"></param>
    private void LoadEffect(StarLifeData sData, Transform starLife)
    {
        // Any older effect is destroyed first so repeated calls never stack effects on one node.
        if (starLife.Find("effect"))
        {
            Destroy(starLife.Find("effect").gameObject);
        }
        StarLifeData current = mm.GetNextStarSoulData(sid);
        // The next star to light and every unlit star get no effect; only lit stars receive one.
        if (current.Id.Equals(sData.Id) && !current.Illume)//将要点亮的星魂
        {
        }
        else
        {
            if (sData.Illume)//已点亮
            {
                GameObject effect = Loader.getUIEffect("MicrocosmXingMingPoint/MicrocosmXingMingPoint", null).gameObject;
                // Named "effect" so the next call can find and remove it.
                effect.name = "effect";
                effect.transform.SetParent(starLife, false);
            }
            else//未点亮
            {
            }


        }
    }

    /// <summary>
    /// 点亮的动画
    /// </summary>
    /// <param name="sData"></param>
    private void IllumeMovie(StarLifeData sData)
    {
        // Each award shows a floating text 0.3 s after the previous one, e.g. three awards appear
        // at 0, 0.3 and 0.6 s.
        for (int i = 0; i < sData.PropertyAwards.Length; i++)
        {
            string msg = Lang.get(sData.PropertyAwards[i][0]) + "+" + sData.PropertyAwards[i][1];
            msg = "[" + GameUtils.ColorToString(new Color(0.274509817f, 0.894117653f, 0.254901977f)) + "]" + msg + "[-]";
            SetTimeout.add(i * 0.3f, new CallBack(() =>
            {
                GlobalEvent.dispatch(eEventName.TextTipsShow, msg, Vector3.zero, new Vector2(1f, 1f), new Vector3(9f, 8f, 9f), 20);
            }));

            // After the last award, an empty text tip is dispatched with the same delay.
            if (i == sData.PropertyAwards.Length - 1)
            {
                SetTimeout.add(i * 0.3f, new CallBack(() =>
                {
                    GlobalEvent.dispatch(eEventName.TextTipsShow, "", Vector3.zero, new Vector2(1f, 1f), new Vector3(9f, 8f, 9f), 20);
                }));
            }
        }

        // Repaints the node just lit if InitHeroStarLifeView laid it out.
        if (sDic.ContainsKey(sData.Id))
        {
            sDic[sData.Id].GetComponent<UISprite>().spriteName = illumeSpriteName;
            sDic[sData.Id].GetComponent<FUIButton>().normalSprite = illumeSpriteName;
            sDic[sData.Id].Find("CanIllume").gameObject.SetActive(false);
            LoadEffect(sData, sDic[sData.Id]);
        }

    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void Refresh()
    {
        RoleMicrocosmData starMicData = mm.RoleMicDic[sid];
        for (int j = 0; j < starMicData.NebulaDatas.Count; j++)
        {
            if (starMicData.NebulaDatas[j].Id.Equals(nData.Id))
            {
                //可以点亮的spri提前修改
                StarLifeData current = MicrocosmModel.inst.GetNextStarSoulData(sid);
                // After a light the model's next star has moved on; activating it lets its node be
                // turned lightable below.
                MicrocosmModel.inst.ActiovStarLife(sid, current.Id);

                // Only the first active node tagged with that unlit star is updated; the loop
                // stops there.
                for (int i = 0; i < hss.childCount; i++)
                {
                    Transform go = hss.GetChild(i);
                    if (go.gameObject.activeSelf)
                    {
                        RecordStarLife comp = go.GetComponent<RecordStarLife>();
                        if (comp && comp.StarLife.Id.Equals(current.Id) && !current.Illume)
                        {

                            FUIButton btn = go.GetComponent<FUIButton>();
                            btn.isEnabled = true;
                            go.GetComponent<UISprite>().spriteName = disableSpriteName;
                            btn.normalSprite = disableSpriteName;
                            LoadCanIllumeIcon(go, current);
                            break;
                        }
                    }
                }

                // True only when every star in this nebula is lit; an empty star list also counts
                // as all lit.
                bool allIllume = true;
                for (int i = 0; i < starMicData.NebulaDatas[j].StarLifeDatas.Count; i++)
                {
                    if (!starMicData.NebulaDatas[j].StarLifeDatas[i].Illume)
                    {
                        allIllume = false;
                        break;
                    }
                }
                // The light button is hidden once nothing is left to light.
                illume.gameObject.SetActive(!allIllume);
                //这是恒星提亮  然后关闭界面打开恒星效果界面
                if (allIllume)
                {
                    // Completing the nebula sets model flags, sends the pending batch at once,
                    // plays the burst effect under mTx and closes the view two seconds later.
                    MicrocosmModel.inst.IsShowDianEffect = true;
                    MicrocosmModel.inst.ActiveNebulaId = nData.Id;
                    SendToStarLife();
                    Loader.getUIEffect("MicrocosmXingYunStar/MicrocosmXingYunStar_bao", effect =>
                         {
                             effect.gameObject.name = "effect_bao";
                             FUITexture texture = effect.GetComponentInChildren<FUITexture>();
                             texture.load("TittleIcon/nebulaActive", () =>
                             {
                                 // Sizes the title texture to its pixels once it has loaded.
                                 texture.MakePixelPerfect();
                             });
                         }).transform.SetParent(mTx, false);
                    Audio.PlaySound("EffectUI/common_activate_nebula");

                    SetTimeout.add(2f, () =>
                     {
                         // Guards the delayed close in case the view is already gone.
                         if (null != this)
                             OnClose();
                     });


                }

                // Any open tip is dropped, since its requirement text may now be stale.
                if (null != tipIns)
                {
                    Destroy(tipIns);
                    tipIns = null;
                }

                illumed.gameObject.SetActive(starMicData.NebulaDatas[j].Illume);
                mTj.SetActive(!starMicData.NebulaDatas[j].Illume);

                // Refreshes the requirement text for the new next star.
                UpTj();
            }
        }
    }

    /// <summary>
    /// 加载可点亮的图标
    /// </summary>
    /// <param name="SInst"></param>
    /// <param name="sData"></param>
    private void LoadCanIllumeIcon(Transform SInst, StarLifeData sData)
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        // Shows CanIllume only when both level and star soul suffice; this method never hides the
        // mark, other paths hide it when the star is lit.
        if (roleData.Lv >= sData.MaxLv)
        {
            if (UserInfoModel.inst.StarSoul >= int.Parse(sData.AssestNum))
            {
                SInst.Find("CanIllume").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 重置点亮信息
    /// </summary>
    private void ResetCountData()
    {
        mHeroSid = "";
        mNebnaSid = 0;
        mIllumeStarLifeId = "";
        mStarLifeCount = 0;
    }

    /// <summary>
    /// 发送点亮请求到服务端
    /// </summary>
    private void SendToStarLife()
    {
        // Copies and then clears the batch before checking it, so the counters are reset after
        // every call even when nothing is sent.
        string heroSid = mHeroSid;
        int nebulaSid = mNebnaSid;
        string illumeStarLifeId = mIllumeStarLifeId;
        int starLifeCount = mStarLifeCount;
        ResetCountData();

        // Nothing is sent without a hero or with zero lights.
        if (heroSid.Equals("") || starLifeCount == 0)
            return;
        // One request carries the hero, the nebula id and the comma-joined star ids, with no
        // callback.
        GameNetBase.getNet<MicrocosmNet>().OpenMicrocosStarLife(heroSid, nebulaSid, illumeStarLifeId, null);
    }
}
