/*
 * Confirmation popup shown during a real-time PVP battle that lets the player concede. OK sends
 * GiveUp and closes, NO only closes, and both button labels are set from Lang. The message takes a
 * number from config "9". Listeners on the battle scene hide the popup while a super skill plays
 * and show it again afterwards.
 */
using UnityEngine;

public class GalaxyRTPVPLoserView : BaseViewWidgets
{
    private FUIButton OnCloesBtn;
    private FUIButton OnOkbtn;

    private FUILabel info;

    private int munber;

    protected override void Awake()
    {
        base.Awake();
        this.OnCloesBtn = base.transform.Find("BG/NO").GetComponent<FUIButton>();
        this.OnOkbtn = base.transform.Find("BG/OK").GetComponent<FUIButton>();
        this.info = base.transform.Find("BG/info").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        // Close runs right after GiveUp is sent; the callback does not wait for a server reply.
        this.OnOkbtn.OnClickCallback = new CallBack<GameObject>((go) =>
        {
            GameNetBase.getNet<GalaxyRTPVPNet>().GiveUp();
            Close();
        });

        this.OnCloesBtn.OnClickCallback = new CallBack<GameObject>((g) =>
        {
            Close();
        });

        this.OnCloesBtn.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("cancelSpace"));
        this.OnOkbtn.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("sureSpace"));

        // Config "9" supplies the number inserted into the galaxy_Loes text.
        GalaxyRTPVPConfig config = GameConfig.get<GalaxyRTPVPConfig>("9");
        munber = config.num;

        GalaxyRTPVPGradeConfig grad = GalaxyRTPVPModel.Inst.GetCurrentGrade(false);
        this.info.setText(Lang.get("galaxy_Loes", munber.ToString()));
        // Both listeners target BattleSceneManager.inst.Scene, so this view expects a battle scene
        // to exist when Start runs.
        this.AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleSystem.BattleDef.eEvent.SUPER_SKILL_BEGIN, OnSuperSkillBegin);
        this.AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleSystem.BattleDef.eEvent.SUPER_SKILL_END, OnSuperSkillEnd);
    }
    void OnSuperSkillBegin(object[] args)
    {
        this.gameObject.SetActive(false);
    }

    void OnSuperSkillEnd(object[] args)
    {
        this.gameObject.SetActive(true);
    }
}
