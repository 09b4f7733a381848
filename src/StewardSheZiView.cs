/*
 * Settings popup for a steward entry, with two layouts. For StoleTest entries it shows six
 * armor-slot toggles; the slot is read from PlayerPrefs under the entry's storeKey plus "Toggle".
 * The chosen slot is saved to PlayerPrefs and SaintStewardModel.Inst.optionType only when save is
 * pressed. Other entries show an on/off pair that reflects IsDrawAward; flipping it updates the
 * data at once and, for JJC and Astrogeddon, writes 1 or 0 under the model's matching store key.
 * SetItem must be called before any button is used, since every handler reads Data.
 */
using static Def;
using UnityEngine;
/// <summary>
/// 圣域管家摄子界面
/// </summary>
public class StewardSheZiView:BaseViewWidgets
{

    #region UIBinder
    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_Close;

    [ViewComponentBind(AbsolutePath = "Content/style1")]
    public GameObject UI_style1;

    [ViewComponentBind(AbsolutePath = "Content/style1/On")]
    public FUIButton UI_On;

    [ViewComponentBind(AbsolutePath = "Content/style1/Off")]
    public FUIButton UI_Off;

    [ViewComponentBind(AbsolutePath = "Content/style1/tip")]
    public FUILabel UI_tip;


    [ViewComponentBind(AbsolutePath = "Content/style2")]
    public GameObject UI_style2;

    [ViewComponentBind(AbsolutePath = "Content/style2/save")]
    public FUIButton UI_save;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table")]
    public Transform UI_Table;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table/toggle1")]
    public FUIButton UI_toggle1;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table/toggle2")]
    public FUIButton UI_toggle2;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table/toggle3")]
    public FUIButton UI_toggle3;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table/toggle4")]
    public FUIButton UI_toggle4;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table/toggle5")]
    public FUIButton UI_toggle5;

    [ViewComponentBind(AbsolutePath = "Content/style2/Table/toggle6")]
    public FUIButton UI_toggle6;


    #endregion
    /// <summary>
    /// The entry being edited; set by SetItem and changed in place by the on/off handlers.
    /// </summary>
    private StewardData Data;
    private const string STEWARD_OPTION = "SaintStewardOption";
    /// <summary>
    /// Pending armor slot; only OnSaveClick persists it, so closing by other means discards the
    /// choice.
    /// </summary>
    private ArmorType _optionType;
    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = (go) => { Close(); };
        UI_On.OnClickCallback = OnOnClick;
        UI_Off.OnClickCallback = OnOffClick;
        UI_save.OnClickCallback = OnSaveClick;

        UI_toggle1.OnClickCallback = OnToggle1Click;
        UI_toggle2.OnClickCallback = OnToggle2Click;
        UI_toggle3.OnClickCallback = OnToggle3Click;
        UI_toggle4.OnClickCallback = OnToggle4Click;
        UI_toggle5.OnClickCallback = OnToggle5Click;
        UI_toggle6.OnClickCallback = OnToggle6Click;
    }

    public void SetItem(StewardData data)
    {
        Data = data;
        if (Data.type == StewardDataType.StoleTest)
        {
            UI_style1.SetActive(false);
            UI_style2.SetActive(true);

            // A missing key reads as 0, which matches none of toggles 1 to 6 in SetSweepType, so
            // no slot is highlighted.
            int index = PlayerPrefs.GetInt(Data.baseData.storeKey + "Toggle");
            _optionType = (ArmorType)index;
            SetSweepType(_optionType);
        }
        else
        {
            UI_style1.SetActive(true);
            UI_style2.SetActive(false);

            // JJC entries get their own tip text; every other non-StoleTest type shares one.
            if (data.type == StewardDataType.JJC)
            {
                UI_tip.setText(Lang.get("SaintStewar_Tips_47"));
            }
            else
            {
                UI_tip.setText(Lang.get("SaintStewar_Tips_40"));
            }
           
            // The On button is visible while drawing is enabled, Off while it is disabled.
            if (Data.IsDrawAward)
            {
                UI_On.gameObject.SetActive(true);
                UI_Off.gameObject.SetActive(false);
            }
            else
            {
                UI_On.gameObject.SetActive(false);
                UI_Off.gameObject.SetActive(true);
            }
        }

       
    }
    /// <summary>
    /// Pressing the visible On button turns drawing off and swaps to the Off button.
    /// </summary>
    void OnOnClick(GameObject go)
    {
        Data.IsDrawAward = false;
        UI_On.gameObject.SetActive(false);
        UI_Off.gameObject.SetActive(true);

        // Types other than JJC and Astrogeddon change only the in-memory Data; nothing is stored
        // here.
        if (Data.type == StewardDataType.JJC)
        {
            PlayerPrefs.SetInt(SaintStewardModel.Inst.StewardJJCStoreKey, 0);
        }
        else if (Data.type == StewardDataType.Astrogeddon)
        {
            PlayerPrefs.SetInt(SaintStewardModel.Inst.StewardAstrogeddonStoreKey, 0);
        }

    }

    void OnOffClick(GameObject go)
    {
        Data.IsDrawAward = true;
        UI_On.gameObject.SetActive(true);
        UI_Off.gameObject.SetActive(false);

        // Mirrors OnOnClick, storing 1 instead of 0 under the same keys.
        if (Data.type == StewardDataType.JJC)
        {
            PlayerPrefs.SetInt(SaintStewardModel.Inst.StewardJJCStoreKey, 1);
        }
        else if (Data.type == StewardDataType.Astrogeddon)
        {
            PlayerPrefs.SetInt(SaintStewardModel.Inst.StewardAstrogeddonStoreKey, 1);
        }

    }

    void OnSaveClick(GameObject go)
    {
        int index = (int)_optionType;
        // Written under the same key SetItem reads, so the choice is restored on the next open.
        PlayerPrefs.SetInt(Data.baseData.storeKey + "Toggle", index);
        SaintStewardModel.Inst.optionType = _optionType;
        Close();
    }

    /// <summary>
    /// Each toggle only changes the pending slot and its highlight; nothing is stored until save.
    /// </summary>
    void OnToggle1Click(GameObject go)
    {
        _optionType = ArmorType.Helm;
        SetSweepType(_optionType);
    }
    void OnToggle2Click(GameObject go)
    {
        _optionType = ArmorType.Shoulder;
        SetSweepType(_optionType);
    }
    void OnToggle3Click(GameObject go)
    {
        _optionType = ArmorType.Cuirass;
        SetSweepType(_optionType);
    }
    void OnToggle4Click(GameObject go)
    {
        _optionType = ArmorType.Armlet;
        SetSweepType(_optionType);
    }
    void OnToggle5Click(GameObject go)
    {
        _optionType = ArmorType.Belt;
        SetSweepType(_optionType);
    }
    void OnToggle6Click(GameObject go)
    {
        _optionType = ArmorType.Boots;
        SetSweepType(_optionType);
    }

    void SetSweepType(ArmorType type)
    {
        // Each toggle's select child is on only when its number equals (int)type, so exactly one
        // toggle lights up for values 1 to 6.
        for (int i = 1; i <= 6; i++)
        {
            if (i == (int)type)
            {
                UI_Table.Find("toggle" + i + "/select").gameObject.SetActive(true);
            }
            else
            {
                UI_Table.Find("toggle" + i + "/select").gameObject.SetActive(false);
            }
        }
    }
}
