/*
 * Shows one guild tech effect as a card. The card has icon, name, level, experience bar, effect
 * text, unlock condition, and either a donate button or an appoint ("change") button. SetData
 * stores the data, the scroll view, the owner view and the show mode, then calls InitData to
 * rebuild every visual state, so a pooled card can be given new data. In donate mode the donate
 * button opens a SociatySienceWidget under the owner view's Content. In appointDonate mode a click
 * sends an appoint request. On success the new skill is stored in SociatySystemModel and
 * SociatySystemRefreshAddSkill is dispatched.
 */
using UnityEngine;

public class TechEffectItem : BaseViewWidgets
{
    private Transform mTransform;

    private FUITexture m_icon;                      //图标
    private FUILabel m_name;                        //名字
    private FUILabel m_lv;                          //等级

    private FUIProgress m_expProgress;              //经验条
    private FUILabel m_expProgressCount;            //经验计数

    private FUILabel m_tips1;                       //tips1，效果描述
    private FUILabel m_tips2;                       //tips2，解锁条件

    private FUIButton m_donateBtn;                  //捐献按钮

    /// <summary>
    /// Appoint button; Start wires it to the same handler as a click on the card itself.
    /// </summary>
    private FUIButton UI_ChangeBtn;                  //指派按钮
    private GameObject m_lockObj;                   //锁
    private UIDragScrollView m_dragscroll;
    private UIScrollView m_scrollView;
    private FUIButton m_itemselfBtn;                //自身按钮
    private UISprite m_bg;

    /// <summary>
    /// Marker on the icon, visible only while this card's tech is the appointed one.
    /// </summary>
    private GameObject m_pointTech;

    /// <summary>
    /// Owner view used as parent and context for the donate widget; null when the card is created
    /// by AppointDonateView.
    /// </summary>
    SociatyTechView m_SociatyTechView = null;
    GameObject m_SociatySienceWidgetPrefab;

    SociatyEffectData m_effectData = null;
    /// <summary>
    /// Decides the button set: donate shows the donate button, while appointDonate hides it and
    /// shows the change button for unlocked techs.
    /// </summary>
    TechEffectShowType m_showType = TechEffectShowType.donate;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_icon = mTransform.Find("icon").GetComponent<FUITexture>();
        m_name = mTransform.Find("name").GetComponent<FUILabel>();
        m_lv = mTransform.Find("lv").GetComponent<FUILabel>();
        m_expProgress = mTransform.Find("expProgress").GetComponent<FUIProgress>();
        m_expProgressCount = mTransform.Find("expProgress/label").GetComponent<FUILabel>();
        m_tips1 = mTransform.Find("tips1").GetComponent<FUILabel>();
        m_tips2 = mTransform.Find("tips2").GetComponent<FUILabel>();
        m_donateBtn = mTransform.Find("donateBtn").GetComponent<FUIButton>();
        UI_ChangeBtn = mTransform.Find("ChangeBtn").GetComponent<FUIButton>();
        m_lockObj = mTransform.Find("lock").gameObject;
        m_itemselfBtn = mTransform.GetComponent<FUIButton>();

        m_pointTech = mTransform.Find("icon/pointTech").gameObject;
        m_pointTech.SetActive(false);

        m_bg = GetComponent<UISprite>();

        // A maximum of 1 lets InitData pass the exp ratio straight to SetValue.
        m_expProgress.SetMaxValue(1);
        m_SociatySienceWidgetPrefab = ViewInfo.TransfDic["SociatySienceWidget"].gameObject;
    }

    protected override void Start()
    {
        m_itemselfBtn.OnClickCallback = OnItemClick;
        UI_ChangeBtn.OnClickCallback = OnItemClick;
    }

    public void SetData(SociatyEffectData data, UIScrollView scrollview, SociatyTechView _SociatyTechView = null, TechEffectShowType _showtype = TechEffectShowType.donate)
    {
        m_SociatyTechView = _SociatyTechView;
        m_scrollView = scrollview;
        m_effectData = data;
        m_showType = _showtype;
        // The object is renamed to the effect id, the same way category items are named after
        // their config ids.
        transform.name = data.id;
        InitData(data);
    }

    private void InitData(SociatyEffectData data)
    {
        m_icon.load(data._baseConfig.icon);
        m_name.text = data._baseConfig.name;

        m_expProgress.gameObject.SetActive(true);
        // Unlocked branch. For example, with 5 entries in effectArr: lv 0 shows the level-1 value;
        // lv 2 shows effectArr[2] plus either the next value or a full-level note; lv 4 shows the
        // max-level text and hides donate, progress and change buttons.
        if (data.isOpen)
        {
            //科技已解
            UI_ChangeBtn.gameObject.SetActive(false);
            m_donateBtn.gameObject.SetActive(true);
            m_donateBtn.OnClickCallback = OnDonateClick;
            m_lv.text = "[FCF3E4]" + "Lv." + data.lv + "[-]";
            string desc = data._baseConfig.desc;
            string str = "";
            if (data.lv == 0)
            {
                string value = SociatySystemModel.s_instance.GetValueEffectStr(data.id, 1);
                str = "[23A3BE]" + value + "[-]";
                // At level 0 there is no current value, so the text shows what level 1 would give.
                m_tips1.text = Lang.get("ScriptLang_500") + TechAddEffect(desc, str) + "[-]";
            }
            else if (data._baseConfig.effectArr.Length - 1 >= data.lv)
            {
                string value = GetEffectValue(data);
                str = "[23A3BE]" + value + "[-]";
                // The level is at or beyond the last effectArr index, so the tech is at its top
                // level and nothing more can be donated.
                if (data._baseConfig.effectArr.Length - 1 <= data.lv)
                {
                    m_tips1.text = "[5F330D]" + TechAddEffect(desc, str) + Lang.get("ScriptLang_501");
                    m_donateBtn.gameObject.SetActive(false);
                    m_expProgress.gameObject.SetActive(false);
                    UI_ChangeBtn.gameObject.SetActive(false);
                }
                else
                {
                    // The model can cap the level below the config's last index; in that case
                    // donation and progress are hidden, while the change button is left as set
                    // above.
                    if (SociatySystemModel.s_instance.IsEffecFullLv(data.id, data.lv))
                    {
                        m_tips1.text = "[5F330D]" + TechAddEffect(desc, str) + Lang.get("ScriptLang_502");
                        m_donateBtn.gameObject.SetActive(false);
                        m_expProgress.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Appends the next level's value so the player sees what a donation leads
                        // to.
                        var nexteffectResult = SociatySystemModel.s_instance.GetValueEffectStr(data.id, data.lv + 1);
                        m_tips1.text = "[5F330D]" + TechAddEffect(desc, str) + Lang.get("ScriptLang_503") + nexteffectResult + "[-][5F330D]）[-]";
                    }
                }
            }
            m_tips2.gameObject.SetActive(false);
            m_lockObj.SetActive(false);

            SociatyTechConfig co = Config.GameConfig.get<SociatyTechConfig>(data.id.ToString());
            if (co != null)
            {
                // The exp needed is indexed by the current level. For example, data.exp 30 with
                // co.exp[lv] 120 shows "30/120" and fills the bar to 0.25.
                m_expProgressCount.text = data.exp + "/" + co.exp[data.lv];
                m_expProgress.SetValue(1f * data.exp / co.exp[data.lv]);
            }
        }
        else
        {
            //科技未解锁
            m_lv.text = Lang.get("ScriptLang_504");
            m_tips1.text = "[5F330D]" + data._baseConfig.descLock + "[-]";
            m_tips2.gameObject.SetActive(true);
            // An unlockLv of 0 means the tech is unlocked by a boss, so the boss tip is shown;
            // otherwise the required level is shown.
            if (data._baseConfig.unlockLv == 0)
                m_tips2.text = Lang.get("ArmyTrial_LevelTrial_Tips24") + "[9b1212]" + data._baseConfig.unlockboss + "[-]" + Lang.get("ArmyTrial_LevelTrial_Tips25");
            else
                m_tips2.text = Lang.get("ScriptLang_505") + data._baseConfig.unlockLv + Lang.get("ScriptLang_506");
            m_expProgress.gameObject.SetActive(false);
            m_lockObj.SetActive(true);
            m_donateBtn.gameObject.SetActive(false);
            UI_ChangeBtn.gameObject.SetActive(false);
        }
        m_tips2.transform.Find("arrow").gameObject.SetActive(false);
        // m_sociatySkill is numeric, so it is turned into a string to compare with the string id.
        if (SociatySystemModel.s_instance.m_sociatySkill.ToString().Equals(data.id))
        {
            m_tips2.gameObject.SetActive(true);
            // The text shown is "+10%", passed to the PointTechTip format.
            string str = Lang.get("PointTechTip","+10%");
            m_tips2.setText(str);
            m_pointTech.SetActive(true);
            m_tips2.transform.Find("arrow").gameObject.SetActive(true);
            m_bg.spriteName = "back_content_6";
            // normalSprite is set as well so the button's normal state keeps the highlighted
            // background.
            m_bg.GetComponent<FUIButton>().normalSprite = "back_content_6";
        }
        else
        {
            // Resets the background and hides the marker, since a reused card may have been the
            // appointed one before.
            m_bg.spriteName = "new_bg";
            m_bg.GetComponent<FUIButton>().normalSprite = "new_bg";
            m_pointTech.SetActive(false);
        }
        // Applied last so it overrides the button visibility set by the branches above.
        if (m_showType == TechEffectShowType.appointDonate)
        {
            m_donateBtn.gameObject.SetActive(false);
            UI_ChangeBtn.gameObject.SetActive(data.isOpen);
        }
    }

    #region onclick event

    /// <summary>
    /// 捐献按钮点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnDonateClick(GameObject _go)
    {
        //实例化捐献部件
        if (null == m_SociatyTechView)
        {
            Log.error("SociatyTechView is null.");
            return;
        }

        // The donate widget lives under the owner view's Content. It is looked up by name so a
        // second donate click reuses it instead of creating another.
        GameObject mContent = m_SociatyTechView.transform.Find("Content").gameObject;
        Transform sociatySienceTransform = mContent.transform.Find("SociatySienceWidget");

        SociatySienceWidget ss = null;
        if (null == sociatySienceTransform)
        {
            ss = RootView.GetWidgets<SociatySienceWidget>(m_SociatySienceWidgetPrefab.transform, mContent.transform, null);
            sociatySienceTransform = ss.transform;
            // The name must be exactly this, because later lookups, here and in
            // SociatyTechView.OnReconnectRefresh, find the widget by it.
            sociatySienceTransform.gameObject.name = "SociatySienceWidget";
            sociatySienceTransform.gameObject.SetActive(true);
        }
        else
        {
            ss = sociatySienceTransform.GetComponent<SociatySienceWidget>();
        }
        
        ss.gameObject.SetActive(true);
        // Hands the widget this card's current effect data and the owner view.
        ss.OnInit(m_effectData, m_SociatyTechView);
    }

    /// <summary>
    /// 科技项点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnItemClick(GameObject _go)
    {
        // A locked tech only shows a tip, whichever show mode is active.
        if (!m_effectData.isOpen)
        {
            //科技未解锁
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_507"));
            return;
        }

        // In donate mode, a click on an unlocked card does nothing more.
        if (m_showType == TechEffectShowType.appointDonate)
        {
            CallBack<string> CBHandler;
            CBHandler = (string str) =>
            {
                // On "ok" the model is updated before SociatySystemRefreshAddSkill is sent, so
                // listeners rebuild with the new appointed tech. A "set_err" reply only shows a
                // tip, and any other reply is ignored.
                if (str.Equals("ok"))
                {
                    SociatySystemModel.s_instance.m_sociatySkill = Utils.StrToInt(m_effectData.id);
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_508"));
                    GlobalEvent.dispatch(eEventName.SociatySystemRefreshAddSkill);
                }
                else if (str.Equals("set_err"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_509"));
                }
            };
            // Sends the guild id, the numeric effect id and the reply handler through the event
            // system.
            GlobalEvent.dispatch(eEventName.SociatySystemSetAddSkill, SociatySystemModel.s_instance.m_sociatyID, Utils.StrToInt(m_effectData.id), CBHandler);
        }
    }
    #endregion

    #region others method function

    /// <summary>
    /// 获取科技效果值
    /// </summary>
    /// <returns></returns>
    private string GetEffectValue(SociatyEffectData data)
    {
        string result = "";
        //获取当前效果值
        result = data._baseConfig.effectArr[data.lv].ToString();
        return result;
    }

    /// <summary>
    /// 科技效果文字输出
    /// </summary>
    /// <param name="s"></param>
    /// <param name="add"></param>
    private string TechAddEffect(string s,params string[] add)
    {
        // desc is the format string. The string[] is passed as the argument array, so {0} becomes
        // the first added string; for example, "+{0} attack" with "[23A3BE]5[-]" gives
        // "+[23A3BE]5[-] attack".
        return string.Format(s, add);
    }

    #endregion
}
