/*
 * A popup tip panel for the SpinParty feature. InitData fills it with one of three layouts (buy,
 * reset or pay), chosen by an eBoxTipsType, and takes its text from Lang and, for buy, its counts
 * and costs from SpinPartyModel.inst. Start wires the close button to close the panel and both
 * action buttons to one handler. That handler dispatches a Click event carrying this view and the
 * clicked button's GameObject name, then closes. A listener can tell the choices apart by that
 * name together with the stored type field, which InitData sets.
 */
using UnityEngine;

public class SpinPartyBoxTipsView : BaseViewWidgets
{
    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public FUILabel UI_TopLab;	

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public FUILabel UI_StepLab;

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public FUILabel UI_GetLab;

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public FUIButton UI_Btn1;

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public FUIButton UI_Btn2;
    

    [ViewComponentBindAttribute(ParentPath = ("Content/Btn1/"))] 
    public FUILabel UI_Lab1;

    [ViewComponentBindAttribute(ParentPath = ("Content/Btn2/"))]
    public FUILabel UI_Lab2;

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public FUIButton UI_Close;

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]   
    public GameObject UI_Consume;

    [ViewComponentBindAttribute(ParentPath = ("Content/Bg/"))]   
    public GameObject UI_Bg1;

    /// <summary>
    /// Set by InitData and kept public so a Click listener, which receives this view, can read
    /// which layout was shown.
    /// </summary>
    public eBoxTipsType type;

    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = delegate(GameObject go)
        {
            Close();
        };


        UI_Btn1.OnClickCallback = OnclickBtn;
        UI_Btn2.OnClickCallback = OnclickBtn;
        
    }

    /// <summary>
    /// Both action buttons share this handler, so the event payload is the button GameObject's
    /// name, and renaming either button object changes what listeners receive.
    /// </summary>
    private void OnclickBtn(GameObject go)
    {
        DispatchEvent(eEventName.Click, this, go.name);
        Close();
    }

    public void InitData(eBoxTipsType type)
    {
        this.type = type;

        switch (type)
        { 
            case eBoxTipsType.buy:
                UI_TopLab.gameObject.SetActive(true);
                UI_TopLab.text = Lang.get("SpinParty_Tips3");
                UI_StepLab.text = Lang.get("SpinParty_Tips4", SpinPartyModel.inst.Steps);
                UI_GetLab.text = Lang.get("SpinParty_Tips5", 10);
                UI_Lab1.text = Lang.get("SpinParty_Tips6");
                // The buy layout indexes BuyData[0] and BuyData[1], so the model must hold at
                // least two entries before this case runs.
                UI_Lab2.text = Lang.get("SpinParty_Tips7", SpinPartyModel.inst.BuyData[1].count);
                UI_Bg1.SetActive(true);
                UI_Consume.SetActive(true);
                UI_Close.gameObject.SetActive(true);
                // C1 and C2 both show the sonsume of BuyData[0], and C3 shows that of BuyData[1].
                UI_Consume.transform.Find("C1").GetComponent<FUILabel>().text = "X" + SpinPartyModel.inst.BuyData[0].sonsume;
                UI_Consume.transform.Find("C2").GetComponent<FUILabel>().text = "X" + SpinPartyModel.inst.BuyData[0].sonsume;
                UI_Consume.transform.Find("C3").GetComponent<FUILabel>().text = "X" + SpinPartyModel.inst.BuyData[1].sonsume;
                break;
            // Reset and pay hide the cost row and the close button, so the two action buttons are
            // the only way to leave the panel; pay also hides the top label and the background. A
            // type outside these three cases leaves every label as it was.
            case eBoxTipsType.reset:
                UI_TopLab.gameObject.SetActive(true);
                UI_TopLab.text = Lang.get("SpinParty_Tips9");
                UI_StepLab.text = Lang.get("SpinParty_Tips8");
                UI_GetLab.text = string.Empty;
                UI_Lab1.text = Lang.get("SuperGroup_11");
                UI_Lab2.text = Lang.get("SuperGroup_12");
                UI_Bg1.SetActive(true);
                UI_Consume.SetActive(false);
                UI_Close.gameObject.SetActive(false);
                break;
            case eBoxTipsType.pay:
                UI_TopLab.gameObject.SetActive(false);
                UI_StepLab.text = Lang.get("SpinParty_Tips10");
                UI_GetLab.text = string.Empty;
                UI_Lab1.text = Lang.get("SuperGroup_11");
                UI_Lab2.text = Lang.get("recharge");
                UI_Bg1.SetActive(false);
                UI_Consume.SetActive(false);
                UI_Close.gameObject.SetActive(false);
                break; 
        }
    }
}
