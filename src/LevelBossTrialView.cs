/*
 * Shows the boss-trial screen: a ring of boss-type buttons, the level list for the selected type,
 * and that type's drop awards, all read from ArmyTrialModel.Inst. Its 1-based BossTypeIndex picks
 * the row set in AllLevelBossData. Start names each button after the type it shows, beginning with
 * the current one, then refreshes. Clicking another type shrinks the old button, turns the buttons
 * with iTween while their colliders are off, stores the new index and refreshes; the last turn's
 * completion enlarges the new choice. Each refresh waits for a LevelGetInfo reply before
 * rebuilding the list and award grid.
 */
using UnityEngine;

using System.Collections;

/// <summary>
/// 关卡Boss详情界面
/// </summary>
public class LevelBossTrialView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UserTitle;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/LevelShow")]
    public Transform UI_LevelSV;
    [ViewComponentBind(ParentPath = "Content/LevelShow")]
    public GameObject UI_LevelItem;

    [ViewComponentBind(ParentPath = "Content/AwardDesc/AwardShow")]
    public Transform UI_AwardSV;
    [ViewComponentBind(ParentPath = "Content/AwardDesc")]
    public FUILabel UI_LevelDesc;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_TrialNum;

    /// <summary>
    /// Buttons in slot order, found as children named 0 to LevelTypeNum-1. Start overwrites each
    /// name with the 1-based type it shows, which ClickBoss and ChangeCurChooseScale read back.
    /// </summary>
    FUIButton[] bossBtn;
    /// <summary>
    /// Set just before the final turn, so only that turn's tween completion re-enables the buttons
    /// and enlarges the new choice.
    /// </summary>
    bool changeScale;
    protected override void Awake()
    {
        base.Awake();
        // Sized from the model, so the scene needs one BossShow child per type.
        bossBtn = new FUIButton[ArmyTrialModel.Inst.LevelTypeNum];
        for (int i = 0; i < ArmyTrialModel.Inst.LevelTypeNum; i++)
        {
            bossBtn[i] = find<FUIButton>("Content/BossShow/" + i);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Remaining attempts are max minus used; for example 5 and 2 show 3.
        UI_TrialNum.text = Lang.get("LotteryActNum", ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount);
      
        UI_Close.OnClickCallback = delegate
        {
            Close();
        };
        // Labels run from the current type onward and wrap past LevelTypeNum to 1. With five types
        // and BossTypeIndex 4, buttons 0 to 4 become 4, 5, 1, 2, 3, so at start button 0 holds the
        // selection.
        int index = ArmyTrialModel.Inst.BossTypeIndex;
        for (int i = 0; i < ArmyTrialModel.Inst.LevelTypeNum; i++)
        {
            // The wrap is checked before use, so index never exceeds LevelTypeNum when it indexes
            // AllLevelBossData.
            if (index > ArmyTrialModel.Inst.LevelTypeNum) index = 1;
            bossBtn[i].OnClickCallback = ClickBoss;
            bossBtn[i].name = index.ToString();
            // Icon and label come from the first level row of that type.
            bossBtn[i].GetComponent<FUITexture>().load(ArmyTrialModel.Inst.AllLevelBossData[index][0].DB.bossIcon);
            bossBtn[i].transform.Find("Label").GetComponent<FUILabel>().text = ArmyTrialModel.Inst.AllLevelBossData[index][0].DB.bossType;
            index++;
        }
        // The first selection is enlarged at once; later ones are enlarged in OnMoveOver.
        ChangeCurChooseScale(ArmyTrialModel.Inst.BossTypeIndex,false);
        RefreshView();

        CommonUserTittle gui = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        gui.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);

        // When TimeToFiveClock fires, attempts and levels are fetched again after a delay.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, RefreshTimes, false, false);
    }

    /// <summary>
    /// Rebuilds inside the LevelGetInfo reply, reading BossTypeIndex as it stands when the reply
    /// arrives; the reply object itself is not read.
    /// </summary>
    void RefreshView()
    {
        GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(delegate(object obj)
        {
            ShowBossAward();
            UI_LevelDesc.text = ArmyTrialModel.Inst.AllLevelBossData[ArmyTrialModel.Inst.BossTypeIndex][0].DB.levelDesc;
            // Old items are cleared and the scroll view is reset to its start position and zero
            // clip offset before refilling.
            GameUtils.TransfClearChilds(UI_LevelSV);
            UI_LevelSV.localPosition = new Vector3(0, 28, 0);
            UI_LevelSV.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
            // One clone of UI_LevelItem per level row of the selected type, each activated
            // explicitly.
            for (int i = 0; i < ArmyTrialModel.Inst.AllLevelBossData[ArmyTrialModel.Inst.BossTypeIndex].Count; i++)
            {
                GameObject oneLevel = GameUtils.AddChild(UI_LevelItem, UI_LevelSV);
                oneLevel.SetActive(true);
                SetLevelShow(oneLevel,ArmyTrialModel.Inst.AllLevelBossData[ArmyTrialModel.Inst.BossTypeIndex][i]);
            }
            UI_LevelSV.GetComponent<UIGrid>().repositionNow = true;
        });
    }
    /// <summary>
    /// levelBg serves both as a texture suffix ("1" loads ArmyTrial/level1) and, parsed to an int,
    /// as the case that picks the boss name colour.
    /// </summary>
    void SetLevelShow(GameObject go, OneBossLevelInfo data)
    {
        go.transform.Find("Tex").GetComponent<FUITexture>().load("ArmyTrial/level"+data.DB.levelBg);
        SetLevelLabColor(go, data.DB.levelBg.ToInt(),data.DB.levelBossName);
        go.transform.Find("Name").GetComponent<FUILabel>().text = data.DB.levelName;
        go.transform.Find("State").GetComponent<FUILabel>().text = data.state;
        go.transform.Find("Icon").GetComponent<FUITexture>().load(data.DB.levelIcon);
        go.transform.Find("Death").gameObject.SetActive(data.isDeath);

        // Locked levels are greyed, and clicking them only shows a tip. Unlocked ones fetch boss
        // HP for the current type and level id, then open LevelBossDescView under ArmyTrialView
        // with the returned info.
        if (data.isClick==false)//未解锁
        {
            go.transform.Find("Tex").GetComponent<FUITexture>().SetGray(true);
            go.transform.Find("Icon").GetComponent<FUITexture>().SetGray(true);
            go.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject args)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips29"));
            };
        }
        else
        {
            go.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject args)
            {
                GameNetBase.getNet<ArmyTrialNet>().BossHp(
                    ArmyTrialModel.Inst.BossTypeIndex, 
                    data.DB.levelId.ToInt(),
                    delegate(OneBossLevelInfo info)
                {
                    BaseView.getView<ArmyTrialView>().ChildView<LevelBossDescView>(delegate(LevelBossDescView v) { v.InitWindow(info, null); });
                });
            };
        }
    }

    void RefreshTimes(params object[] args)
    {
        StartCoroutine(DelayRefresh());
    }

    /// <summary>
    /// Waits 30 seconds and fetches level info, then calls RefreshView, which sends its own
    /// LevelGetInfo, and updates the attempts label.
    /// </summary>
    IEnumerator DelayRefresh()
    {
        yield return new WaitForSeconds(30f);
        GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(delegate(object r) 
        {
            RefreshView();
            UI_TrialNum.text = Lang.get("LotteryActNum", ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount);
        });
    }

    /// <summary>
    /// Cases 1 to 5 set a gradient on the BossName label; any other value keeps the existing
    /// gradient and only sets the text.
    /// </summary>
    void SetLevelLabColor(GameObject go,int index,string name)
    {
        Color topColor = new Color();  Color bottomColor = new Color();
        switch (index)
        {
            case 1: topColor = new Color(1, 1, 1); bottomColor = new Color(1, 0.7529412f, 0); 
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientTop = topColor;
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientBottom = bottomColor; break;
            case 2: topColor = new Color(1f, 0.8705882f, 0.9647059f); bottomColor = new Color(0.8039216f,0.2117647f,1);
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientTop = topColor;
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientBottom = bottomColor; break;
            case 3: topColor = new Color(0.8509804f, 1, 1); bottomColor = new Color(0.01568628f, 0.7529412f, 0.9647059f); 
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientTop = topColor;
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientBottom = bottomColor; break;
            case 4: topColor = new Color(0.8705882f, 1, 0.8784314f); bottomColor = new Color(0.1137255f, 0.9921569f, 0.2352941f); 
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientTop = topColor;
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientBottom = bottomColor; break;
            case 5: topColor = new Color(1, 0.8705882f, 0.8705882f); bottomColor = new Color(1, 0.2117647f, 0.2117647f); 
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientTop = topColor;
                go.transform.Find("BossName").GetComponent<FUILabel>().gradientBottom = bottomColor; break;
        }
        go.transform.Find("BossName").GetComponent<FUILabel>().text = name;
    }

    /// <summary>
    /// The type comes from the name given in Start, and clicking the current type does nothing.
    /// CalculateMoveIndex must run first, because it shrinks the old button by the old index. The
    /// new index must be stored before the tween ends, since OnMoveOver enlarges the button for
    /// BossTypeIndex.
    /// </summary>
    void ClickBoss(GameObject go)
    {
        int index = go.name.ToInt();
        if (ArmyTrialModel.Inst.BossTypeIndex == index) return;
        CalculateMoveIndex(ArmyTrialModel.Inst.BossTypeIndex, index);
        ArmyTrialModel.Inst.BossTypeIndex = index;
        RefreshView();
    }

    /// <summary>
    /// The case table covers types 1 to 5 as a ring: left when newPos is one or two places after
    /// oldPos. In SetMove, a difference of 1 or 4 means one step and 2 or 3 means two. So 4 to 1 is
    /// left with difference 3, two steps (4, 5, 1); 1 to 5 is right with difference 4, one step.
    /// </summary>
    void CalculateMoveIndex(int oldPos, int newPos)
    {
        ChangeCurChooseScale(oldPos, true);
        bool click = false;
        int value = FMath.Abs(oldPos - newPos);
        switch (oldPos)
        {
            case 1: if ((newPos == 2) || (newPos == 3)) click = true; break;
            case 2: if ((newPos == 3) || (newPos == 4)) click = true; break;
            case 3: if ((newPos == 4) || (newPos == 5)) click = true; break;
            case 4: if ((newPos == 5) || (newPos == 1)) click = true; break;
            case 5: if ((newPos == 1) || (newPos == 2)) click = true; break;
        }
        SetMove(click, value);
    }

    /// <summary>
    /// Clicks stay off during the turn. For two steps, ChangePos queues the second turn, and only
    /// that turn sets changeScale.
    /// </summary>
    void SetMove(bool left, int count)
    {
        EnableBtns(false);
        if ((count == 1) || (count == 4))
        {
            changeScale = true;
            ChangePos(left, null);
        }
        else if ((count == 2) || (count == 3))
        {
            ChangePos(left, delegate()
            {
                changeScale = true;
                ChangePos(left, null);
            });
        }
    }

    /// <summary>
    /// Left sends button i to button i-1's position and button 0 to the last button's; right does
    /// the reverse. Targets are read before any tween moves, so each is a slot from before the
    /// turn. Each tween runs 0.5 s and calls OnMoveOver.
    /// </summary>
    void ChangePos(bool left, CallBack call)
    {
        if (left)
        {
            Vector3 pos = bossBtn[bossBtn.Length - 1].transform.localPosition;
            for (int i = ArmyTrialModel.Inst.LevelTypeNum - 1; i >= 0; i--)
            {
                if (i == 0)
                {
                    Hashtable moveArgs = new Hashtable();
                    moveArgs.Add("easetype", iTween.EaseType.linear);
                    moveArgs.Add("time", 0.5f);
                    moveArgs.Add("position", pos);
                    moveArgs.Add("f_oncomplete", new CallBack(OnMoveOver));
                    iTween.MoveTo(bossBtn[i].gameObject, moveArgs);
                }
                else
                {
                    Hashtable moveArgs = new Hashtable();
                    moveArgs.Add("easetype", iTween.EaseType.linear);
                    moveArgs.Add("time", 0.5f);
                    moveArgs.Add("position", bossBtn[i - 1].transform.localPosition);
                    moveArgs.Add("f_oncomplete", new CallBack(OnMoveOver));
                    iTween.MoveTo(bossBtn[i].gameObject, moveArgs);
                }
            }
        }
        else
        {
            Vector3 pos = bossBtn[0].transform.localPosition;
            for (int i = 0; i < ArmyTrialModel.Inst.LevelTypeNum; i++)
            {
                if (i == ArmyTrialModel.Inst.LevelTypeNum - 1)
                {
                    Hashtable moveArgs = new Hashtable();
                    moveArgs.Add("easetype", iTween.EaseType.linear);
                    moveArgs.Add("time", 0.5f);
                    moveArgs.Add("position", pos);
                    moveArgs.Add("f_oncomplete", new CallBack(OnMoveOver));
                    iTween.MoveTo(bossBtn[i].gameObject, moveArgs);
                }
                else
                {
                    Hashtable moveArgs = new Hashtable();
                    moveArgs.Add("easetype", iTween.EaseType.linear);
                    moveArgs.Add("time", 0.5f);
                    moveArgs.Add("position", bossBtn[i + 1].transform.localPosition);
                    moveArgs.Add("f_oncomplete", new CallBack(OnMoveOver));
                    iTween.MoveTo(bossBtn[i].gameObject, moveArgs);
                }
            }
        }
        // The follow-up runs at 0.6 s, after the 0.5 s tweens, so it reads settled positions; the
        // check skips it if this view has been destroyed.
        if (call != null)
        {
            SetTimeout.add(0.6f,delegate()
            {
                if (this) { call(); }
            }, true, true);
        }
    }

    void EnableBtns(bool b)
    {
        for (int i = 0; i < bossBtn.Length; i++)
        {
            bossBtn[i].GetComponent<BoxCollider>().enabled = b;
        }
    }

    /// <summary>
    /// Called once per button tween. The first call after changeScale is set re-enables clicks and
    /// enlarges the selection, then clears the flag so the rest do nothing.
    /// </summary>
    void OnMoveOver()
    {
        if (changeScale)
        {
            EnableBtns(true);
            ChangeCurChooseScale(ArmyTrialModel.Inst.BossTypeIndex, false);
            changeScale = false;
        }
    }

    //改变大小
    void ChangeCurChooseScale(int index,bool recover)
    {
        // Matches buttons by name. recover restores scale 1 and the unselected frame textures;
        // otherwise it applies scale 1.2 and the selected pair. No match changes nothing.
        if (recover)
        {
            for (int i = 0; i < bossBtn.Length; i++)
            {
                if (bossBtn[i].name == index.ToString())
                {
                    bossBtn[i].transform.localScale = new Vector3(1, 1, 1);
                    bossBtn[i].transform.Find("kuang").GetComponent<FUITexture>().load("ArmyTrial/lankuang");
                    bossBtn[i].transform.Find("bg").GetComponent<FUITexture>().load("ArmyTrial/lankuangdi");
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < bossBtn.Length; i++)
            {
                if (bossBtn[i].name == index.ToString())
                {
                    bossBtn[i].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    bossBtn[i].transform.Find("kuang").GetComponent<FUITexture>().load("ArmyTrial/huangkuang");
                    bossBtn[i].transform.Find("bg").GetComponent<FUITexture>().load("ArmyTrial/huangkuangdi");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// One item per outAwards entry of the selected type's first level row, shown at 0.8 size
    /// without a count.
    /// </summary>
    void ShowBossAward()
    {
        GameUtils.TransfClearChilds(UI_AwardSV);
        for (int i = 0; i < ArmyTrialModel.Inst.AllLevelBossData[ArmyTrialModel.Inst.BossTypeIndex][0].DB.outAwards.Length; i++)
        {
            CommonItem ui = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), UI_AwardSV);
            AwardData ad = Utils.FormatCfgAward(ArmyTrialModel.Inst.AllLevelBossData[ArmyTrialModel.Inst.BossTypeIndex][0].DB.outAwards[i]);

            // Owned amount of the same item id from ArmySummonBossModel's consume list, first
            // match only, or 0 if absent.
            int havecount = 0;
            for(int k = 0;k<ArmySummonBossModel.Instance.m_HaveConsumeList.Count;k++)
            {
                if(ArmySummonBossModel.Instance.m_HaveConsumeList[k].mItemData.baseData.id == ad.mItemData.baseData.id)
                {
                    havecount = (int)(ArmySummonBossModel.Instance.m_HaveConsumeList[k].mCount);
                    break;
                }
            }
            // The tip shows this prop award with the owned count, not the configured award.
            AwardData award = new AwardData(ad.mItemData.baseData.id, havecount, AwardType.prop);
            ItemUtils.LoadAwardItem(ui, ad, new GeneralCommonInfo() { C_Scroll = true, C_Size = 0.8f, C_ShowNum = false },
                delegate(GameObject go, CommonInfo info)
                {
                    go.GetComponentInChildren<FUIButton>().onPressCallBack = delegate(GameObject item, bool b)
                    {
                        ArmyTrialView view = BaseView.getView<ArmyTrialView>();
                        // The tip widget is created once on ArmyTrialView and stays hidden until a
                        // press.
                        if (view.TipsView == null)
                        {
                            view.TipsView = view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), view.transform);
                            view.TipsView.gameObject.SetActive(false);
                        }
                        if (b)
                        {
                            // The tip moves under the item's great-grandparent and is placed 20
                            // right and 175 up from the grandparent's local position.
                            Vector3 v = go.transform.parent.parent.localPosition;
                            view.TipsView.transform.parent = go.transform.parent.parent.parent;
                            view.TipsView.transform.localPosition = new Vector3(v.x + 20, v.y + 175, 0);
                            view.TipsView.gameObject.SetActive(true);
                            view.TipsView.InitData(award,true);
                        }
                        else
                        {
                            // On release the tip returns to ArmyTrialView's root at the origin and
                            // is hidden.
                            view.TipsView.transform.parent = view.transform;
                            view.TipsView.transform.localPosition = Vector3.zero;
                            view.TipsView.gameObject.SetActive(false);
                        }
                    };
                });
        }
        UI_AwardSV.GetComponent<UIGrid>().repositionNow = true;
    }
}
