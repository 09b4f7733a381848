/*
 * Lets the player pick one guild member as commander and then sign up with that choice. Start gets
 * the guild member list and the crystal battle model, wires the buttons and scroll events, and
 * reloads the scroll with one slot per member. The scroll builds rows through InitItem and refills
 * reused rows through UpdateItem, and both fill a row through SetMemberData. The chosen member's
 * uid is kept only in model.CommanderID, which every row's nominate handler, the cancel handler
 * and the sign-up request share, so row visuals are kept in step by walking all scroll children.
 * Sign-up sends that uid and, once the request completes, closes the view and raises CsSignOk.
 */
using System;
using UnityEngine;

/// <summary>
/// 水晶战选帅
/// </summary>
public class CsCommanderView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")] public FUILabel UI_Des;          //描述
    [ViewComponentBind(ParentPath = "Content/")] public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")] public FUIButton UI_Cancel;      //取消按钮
    [ViewComponentBind(ParentPath = "Content/")] public FUIButton UI_SignUpBtn;   //报名按钮
    [ViewComponentBind(ParentPath = "Content/")] public GameObject UI_MemberItem; //成员Item
    [ViewComponentBind(ParentPath = "Content/")] public FUIScrollView UI_Scroll;  //成员列表

    /// <summary>
    /// Holds CommanderID, the single shared selection that every row and button reads and writes.
    /// </summary>
    private CrystalBattleModel model;
    private SociatySystemModel sociatyModel;

    protected override void Start()
    {
        base.Start();
        sociatyModel = SociatySystemModel.s_instance;
        model = CrystalBattleModel.Inst;
        // Handlers are registered before reLoad is called with the member count.
        AddListener();  
        UI_Scroll.reLoad(sociatyModel.m_MemberList.Count);
    }

    //添加监听
    private void AddListener()
    {
        UI_Close.OnClickCallback = OnClickClose;
        UI_Cancel.OnClickCallback = OnClickCancel;
        UI_SignUpBtn.OnClickCallback = OnClickSign;
        UI_Scroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        UI_Scroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    //加载Item
    private void InitItem(params object[] args)
    {
        if (args == null)
            return;
        // args[0] is the slot index, and indexes outside the member list are ignored; with 10
        // members, idx 10 or -1 returns without building a row.
        int idx = (int)args[0];

        if (idx >= sociatyModel.m_MemberList.Count || idx < 0)
            return;

        // A new row is cloned from the template item, activated, filled and stored in nodeList at
        // its index, and the scroll position is reset after each add.
        GameObject go = NGUITools.AddChild(UI_Scroll.gameObject, UI_MemberItem);
        go.SetActive(true);
        SetMemberData(sociatyModel.m_MemberList[idx],go.transform);
        UI_Scroll.nodeList[idx] = go;
        UI_Scroll.GetComponent<UIScrollView>().ResetPosition();
    }

    //更新Item
    private void UpdateItem(params object[] args)
    {
        if (args == null)
            return;
        int idx = (int)args[0];

        if (idx >= sociatyModel.m_MemberList.Count || idx < 0)
            return;

        // A reused row arrives as args[1], so only its contents are rewritten and no new object is
        // created.
        GameObject go = (GameObject)args[1];
        SetMemberData(sociatyModel.m_MemberList[idx], go.transform);
    }

    //设置Vip等级
    private void SetShowVip(Transform vipTran, int vip)
    {
        // The badge shows only for a vip above zero; 0 or a negative value hides it.
        if (vip > 0)
        {
            vipTran.gameObject.SetActive(true);
            vipTran.Find("Label").GetComponent<FUILabel>().text = vip.ToString();
        }
        else
            vipTran.gameObject.SetActive(false);
    }

    //设置ItemInfo
    private void SetMemberData(SociatySystemModel.MemberInfo _info, Transform trans)
    {
        //成员名称
        FUILabel Names = trans.Find("MemberName").GetComponent<FUILabel>();
        if (null != Names)
        {
            Names.setText(_info.m_name);
        }

        //icon
        FUITexture icon = trans.Find("playerIcon").GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(_info.m_icon, false, icon);

        //等级数量
        FUILabel level = trans.Find("playerIcon/playerLevel").GetComponent<FUILabel>();
        // Level is not stored on the member; it is derived from total experience through the user
        // config.
        int lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), _info.m_exp);
        level.setText(lv.ToString());

        //Vip
        Transform vipTran = trans.Find("Vip");
        SetShowVip(vipTran, _info.vip);

        //职位
        FUILabel post = trans.Find("position").GetComponent<FUILabel>();
        post.setText(SociatySystemModel.s_instance.OnGetPositionName(_info.m_position));
        //贡献值
        FUILabel dedicationNum = trans.Find("DedicationNum").GetComponent<FUILabel>();
        dedicationNum.setText(_info.m_contribution.ToString());
        //离线时间
        FUILabel offLineTime = trans.Find("OfflineTime").GetComponent<FUILabel>();
        offLineTime.setText(Lang.get("Army_offLine", GameUtils.QuitTime(_info.m_lastQuitTime)));
        // A quit time of 0 clears the offline text set just above, so such rows show nothing.
        if (0 == _info.m_lastQuitTime)
            offLineTime.text = string.Empty;

        //提名
        FUIButton nominate = trans.Find("Nominate").GetComponent<FUIButton>();
        GameObject commander = trans.Find("CommanderTex").gameObject;

        // Each row's handler captures its own member info: it shows this row's commander mark,
        // hides the nominate button on every child of the scroll, and stores this member's uid as
        // the shared choice.
        nominate.OnClickCallback = (obj) =>
        {
            commander.SetActive(true);
            for (int i = 0; i < UI_Scroll.transform.childCount; i++)
            {
                UI_Scroll.transform.GetChild(i).Find("Nominate").gameObject.SetActive(false);
            }
            model.CommanderID = _info.m_uid;
        };

        // Rows filled later follow the shared choice, which keeps reused rows consistent after
        // scrolling. With no choice, nominate shows and the mark hides; with one, nominate hides
        // and only the row whose uid matches shows the mark.
        if (string.IsNullOrEmpty(model.CommanderID))//没有设置
        {
            nominate.gameObject.SetActive(true);
            commander.SetActive(false);
        }
        else
        {
            nominate.gameObject.SetActive(false);
            commander.SetActive(model.CommanderID == _info.m_uid);
        }
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    /// <param name="go"></param>
    public void OnClickClose(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// 点击取消
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickCancel(GameObject arg0)
    {
        //没有选帅
        if (string.IsNullOrEmpty(model.CommanderID))
            return;
        // An empty string makes the IsNullOrEmpty checks treat the choice as unset; every row then
        // gets its nominate button back and any shown mark is hidden.
        model.CommanderID = "";
        for (int i = 0; i < UI_Scroll.transform.childCount; i++)
        {
            Transform trans = UI_Scroll.transform.GetChild(i);
            trans.Find("Nominate").gameObject.SetActive(true);
            GameObject commander = trans.Find("CommanderTex").gameObject;
            if (commander.activeSelf)
                commander.SetActive(false);
        }
    }

    /// <summary>
    /// 点击报名按钮
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickSign(GameObject arg0)
    {
        // Without a chosen commander, a small tip is shown and no request is sent.
        if (string.IsNullOrEmpty(model.CommanderID))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_NoRole"));
            return;
        }
        // The request carries the chosen uid. Its callback adds a completion call that closes this
        // view and dispatches CsSignOk, then calls TryFinish after that call is added.
        GameNetBase.getNet<CrystalBattleNet>().SignUp(model.CommanderID, () =>
        {
            SyncUiEvent sync = new SyncUiEvent();
            sync.Combiner.AddCompletionCall(() =>
            {
                Close();
                GlobalEvent.dispatch(eEventName.CsSignOk);
            });
            sync.TryFinish();
        });
    }
}
