/*
 * Shows a legion's detail panel built from a ranking entry plus a server reply, and lets a player
 * without a legion apply to join it. SetData copies the member count, declaration and join-limit
 * key out of the reply array, then calls InitData. InitData fills the labels and decides whether
 * to show the apply button, the already-applied label, or neither. OnApplyCkick checks the
 * player's level, sends the application and handles the reply: an array records a pending
 * application, while string codes either open the joined legion's screens or adjust the button and
 * label.
 */
using UnityEngine;

using Lorbebex;

//排名--军团详细信息
public class RankUnionDetailInfo :BaseViewWidgets
{
    private Transform mTransform;

    private FUITexture m_icon;
    private FUILabel m_name;
    private FUILabel m_lv;
    private FUILabel m_rank;
    private FUILabel m_member;  //成员
    private FUILabel m_active;  //活跃
    private FUILabel m_declaration;   //宣言
    private FUIButton m_closeBtn;

    private FUIButton m_applyBtn;        //申请加入按钮
    private FUILabel m_applyBtnLabel;   //申请按钮文本
    private FUILabel m_hadApply;        //已申请加入

    private RankUnionData m_data;
    private int m_memberCount;           //人数
    private string m_declarationTex;     //宣言
    private string m_joinLimit;        //加入限制
    private string m_advertise;          //口号
    private FUILabel m_applyLv;         //申请等级
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;

        m_icon = mTransform.Find("Content/info/icon").GetComponent<FUITexture>();
        m_name = mTransform.Find("Content/info/name").GetComponent<FUILabel>();
        m_lv = mTransform.Find("Content/info/lv").GetComponent<FUILabel>();
        m_rank = mTransform.Find("Content/info/rank").GetComponent<FUILabel>();
        m_member = mTransform.Find("Content/info/member").GetComponent<FUILabel>();
        m_active = mTransform.Find("Content/info/active").GetComponent<FUILabel>();
        m_declaration = mTransform.Find("Content/info/declaration/declaration").GetComponent<FUILabel>();
        m_closeBtn = mTransform.Find("Content/close").GetComponent<FUIButton>();

        m_applyBtn = mTransform.Find("Content/applyBtn").GetComponent<FUIButton>();
        m_applyBtnLabel = mTransform.Find("Content/applyBtn/label").GetComponent<FUILabel>();
        m_hadApply = mTransform.Find("Content/hadApply").GetComponent<FUILabel>();
        m_applyLv = mTransform.Find("Content/applyLv").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        m_closeBtn.OnClickCallback = OnCloseBtnClick;
    }

    public void SetData(RankUnionData data,ErlArray erarr)
    {
        m_data = data;
        // The reply is read as: 0 member count, 1 declaration, 2 slogan, 3 join-limit key. The
        // array must therefore hold at least four values.
        m_memberCount = Utils.StrToInt(erarr.Value[0].getValueString());
        m_declarationTex = erarr.Value[1].getValueString();
        m_joinLimit = erarr.Value[3].getValueString();
        m_advertise = erarr.Value[2].getValueString();
        InitData();
    }

    private void InitData()
    {
        // Without ranking data nothing is filled in, and the panel keeps its prefab text.
        if(m_data == null)
        {
            Log.error("RankUnionData is null");
            return;
        }
        // The badge config is keyed by the icon number as text; if nothing matches, the icon is
        // left unloaded.
        BadgeConfig badgeConfig = GameConfig.get<BadgeConfig>(m_data.icon.ToString());
        if (badgeConfig != null)
        {
            m_icon.load(badgeConfig.icon);   
        }
        m_name.setText(m_data.name);
        // The level comes from activeness through the SociatyExpConfig table. That level then
        // picks the SociatyConfig row whose content is the member cap, so 12 members with a cap of
        // 30 show as 12/30.
        int lv =  GameUtils.expToLv(GameConfig.getConfig("SociatyExpConfig"), m_data.activeness);
        // Each label pairs a caption and a value, each wrapped in its own colour tag closed by
        // [-].
        m_lv.setText("[a1642e]" + Lang.get("teamLevel") + "[-][5f330d]" + lv.ToString() +"[-]"); 
        m_rank.setText("[a1642e]" + Lang.get("TimeSpecial_curRankLabel") + "[-][5f330d]" + m_data.rank.ToString()+"[-]");

        SociatyConfig con = GameConfig.get<SociatyConfig>(lv.ToString());
        // If there is no config row for the level, the member label is left unset.
        if (con != null)
        {
            m_member.setText("[a1642e]" + Lang.get("Army_member")+"[-][5f330d]"  + m_memberCount.ToString() + "/" + con.content.ToString()+"[-]");
        }
        //军团活力
        m_active.setText("[a1642e]" + Lang.get("ScriptLang_421") + "[-][5f330d]" + m_data.activeness + "[-]");
        m_declaration.setText(m_declarationTex);
        // A non-empty legion name means the player already belongs to a legion, so every apply
        // control is hidden.
        if (SociatySystemModel.s_instance.m_sociatyName != null && !SociatySystemModel.s_instance.m_sociatyName.Equals(""))
        {
            m_applyBtn.gameObject.SetActive(false);
            m_hadApply.gameObject.SetActive(false);
            m_applyLv.gameObject.SetActive(false);
        }
        else
        {
            // An entry for this legion's UID in HadApplySociatyDic means an application is already
            // pending, so only the applied label is shown.
            if (JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(m_data.UID))
            {
                m_hadApply.gameObject.SetActive(true);
                m_hadApply.setText(Lang.get("isApply"));
                m_applyBtn.gameObject.SetActive(false);
                m_applyLv.gameObject.SetActive(false);
                
            }
            else
            {
                m_hadApply.gameObject.SetActive(false);
                m_applyBtn.gameObject.SetActive(true);
                m_applyLv.gameObject.SetActive(true);
                m_applyBtnLabel.setText(Lang.get("Army_ApplyJoinText"));
                // The button is rebound to apply here, since an operate_err reply can point it at
                // closing the panel.
                m_applyBtn.OnClickCallback = OnApplyCkick;
                //加入等级限制
                SociatyGradeConfig limitLv = GameConfig.get<SociatyGradeConfig>(m_joinLimit);
                var config = GameConfig.get<FunOpenConfig>(((int)eOpenLv.ARMY_SYSTEM).ToString());

                // The requirement shown is the higher of the legion's join level and the level
                // that opens the legion system: a limit of 20 against an opening level of 25 shows
                // 25. If either config is missing, fallback text is shown instead.
                if (limitLv != null && config != null)
                {
                    if (limitLv.lv < config.userLv)
                        m_applyLv.setText(Lang.get("ScriptLang_422") + config.userLv + Lang.get("BoxOfLevel"));
                    else
                        m_applyLv.setText(Lang.get("ScriptLang_422") + limitLv.lv + Lang.get("BoxOfLevel"));
                }
                else
                {
                    m_applyLv.setText(Lang.get("ScriptLang_423"));
                }
            }
        }
       
    }

    private void OnCloseBtnClick(GameObject go)
    {
        OnClose();
        
    }

    private void OnApplyCkick(GameObject go)
    {
        //判断玩家等级是否满足，不满足不让申请军团
        var config = GameConfig.get<FunOpenConfig>(((int)eOpenLv.ARMY_SYSTEM).ToString());
        // The player's level is checked locally before any request is sent; below the opening
        // level, only a tip is shown.
        if (config != null && UserInfoModel.inst.Lv < config.userLv)
        {
            string tips = Lang.get("ScriptLang_424") + config.userLv + Lang.get("BoxOfLevel");
            GlobalEvent.dispatch(eEventName.SmallTipsShow, tips);
            return;
        }
   
       
        // The reply is either an array describing the legion, meaning the application was
        // recorded, or a string code.
        CallBack<object> _call = (ob) =>
            {
                if (ob is ErlArray)
                {
                    ErlArray erlArr = ob as ErlArray;

                    SociatyItemData data = new SociatyItemData();
                    data.ID = erlArr.Value[0].getValueString();
                    data.Name = erlArr.Value[1].getValueString();
                    data.BadgeID = erlArr.Value[2].getValueString();
                    data.Exp = Utils.StrToInt(erlArr.Value[3].getValueString());
                    data.Count = Utils.StrToInt(erlArr.Value[4].getValueString());
                    data.Advertisement = erlArr.Value[5].getValueString();
                    data.NeedLevel = Utils.StrToInt(erlArr.Value[6].getValueString());
                    data.State = 1;
                    // The key check stops a repeated success reply from adding the same legion ID
                    // twice. InitData later reads this entry to show the applied label.
                    if (!JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(data.ID))
                         JoinSociatyModel.inst.HadApplySociatyDic.Add(data.ID, data);

                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_applyOk"));
                }
                else
                {
                    if (ob is string)
                    {
                        string str = (string)ob;
                        switch (str)
                        {
                            // The player joined at once: the ranking closes, the legion name is
                            // set locally, and role info and then legion info are fetched before
                            // showCall opens the legion screen.
                            case "add_ok":
                                GlobalEvent.dispatch(eEventName.RankClose);
                                SociatySystemModel.s_instance.m_sociatyName = m_data.name;
                                CallBack showCall = delegate
                                {
                                    // Both dispatched events receive this single SyncUiEvent built
                                    // with 2, and TryFinish runs after both have been dispatched.
                                    SyncUiEvent handle = new SyncUiEvent(2);
                                    GlobalEvent.dispatch(eEventName.SociatySystemShow, handle);
                                    GlobalEvent.dispatch(eEventName.MainUIClose, handle);
                                    handle.TryFinish();
                                };
                                GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, 
                                 (ErlArray erlarr) =>
                                 {
                                     GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(showCall);
                                 });

                                break;
                            // apply_err, like apply_limit and any unknown code, leaves the panel
                            // unchanged and shows no tip.
                            case "apply_err":

                                break;
                            case "apply_level_err":
                                //报错加入军团等级限制
                                SociatyGradeConfig limitLv = GameConfig.get<SociatyGradeConfig>(m_joinLimit);
                                // The tip is skipped when the join-limit key matches no grade
                                // config.
                                if (limitLv != null)
                                {
                                    string tips = Lang.get("ScriptLang_424") + limitLv.lv + Lang.get("BoxOfLevel");
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, tips);
                                }
                                break;
                            // The legion no longer exists, so the button is hidden and the label
                            // is shown with the dissolution text.
                            case "apply_dissolve_err":
                                m_applyBtn.gameObject.SetActive(false);
                                m_hadApply.gameObject.SetActive(true);
                                m_hadApply.setText(Lang.get("Army_tips14"));
                                break;
                            case "apply_limit":
                                break;
                            case "operate_err":
                                // The button becomes a confirm button that closes the panel,
                                // replacing the apply handler.
                                m_applyBtn.gameObject.SetActive(true);
                                m_applyBtnLabel.setText(Lang.get("sure"));
                                m_hadApply.gameObject.SetActive(false);
                                m_applyBtn.OnClickCallback = OnCloseBtnClick;
                                break;
                            default:
                                break;
                        }
                    }
                }
            };
        // Sends the application for this legion's UID; the callback above handles whatever comes
        // back.
        GameNetBase.getNet<JoinSociatyNet>().ApplyJoinSociaty(m_data.UID, _call);
        
    }
}
