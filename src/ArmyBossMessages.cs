/*
 * Collapsible panel that shows the boss damage log from ArmyBossModel. Clicking the panel switches
 * between a collapsed state showing only the latest message at minHeight and an expanded state
 * listing every stored message at maxHeight. Each change reruns the SetInfo coroutine, which
 * clears the table, waits a frame, rebuilds the labels and repositions the scroll view.
 */
using UnityEngine;

public class ArmyBossMessages : MonoBehaviour
{
    private Transform mTran;
    private UISprite mBg;
    private FUILabel labPre;
    private UIScrollView sv;
    private UITable table;
    private bool isBig;
    void Awake()
    {
        mTran = transform;
        mBg = GetComponent<UISprite>();
        labPre = Utils.FindObj<FUILabel>(mTran, "labPre"); ;
        sv = Utils.FindObj<UIScrollView>(mTran, "sv"); ;
        table = Utils.FindObj<UITable>(mTran, "sv/table"); ;
    }
    void Start()
    {
        // isBig starts false, so the panel always opens collapsed.
        mBg.height = minHeight;
        UIEventListener.Get(gameObject).onClick = OnBtnClick;
        Refresh();
    }

    public void Refresh()
    {
        // The coroutine is started by name, so it must keep the name SetInfo.
        StartCoroutine("SetInfo");
    }
    int maxHeight = 293;
    int minHeight = 76;
    private void OnBtnClick(GameObject obj)
    {
        isBig = !isBig;
        mBg.height = isBig ? maxHeight : minHeight;
        // The scroll view is enabled during the rebuild, and SetInfo leaves it enabled only when
        // expanded, so the single collapsed line cannot be scrolled.
        sv.enabled = true;
        Refresh();
    }
    System.Collections.IEnumerator SetInfo()
    {
        Utils.clearChild(table.transform);
        // Removing any SpringPanel stops an unfinished spring movement from carrying over onto the
        // rebuilt content.
        Object.Destroy(sv.GetComponent<SpringPanel>());
        // Waits one frame so the deferred Object.Destroy calls take effect before new labels are
        // added.
        yield return 1;
        if (isBig)
        {
            // Expanded content is pinned to the top and collapsed content to the bottom.
            sv.contentPivot = UIWidget.Pivot.Top;
            MyList<ArmyBossDamageMsg> list = ArmyBossModel.inst.damageMsgInfoList;
            for (int i = 0; i < list.size; i++)
            {
                ArmyBossDamageMsg msg = list[i];
                // The boss index is resolved to a role id through bossIdDic and then to the role's
                // name. The line shows the time as HH:mm:ss, the player, the boss and the damage.
                string bossId = ArmyBossModel.inst.bossIdDic[msg.bossIndex];
                FUILabel lab = NGUITools.AddChild(table.gameObject, labPre.gameObject).GetComponent<FUILabel>();
                lab.gameObject.SetActive(true);
                RoleConfig rolecfg = GameConfig.get<RoleConfig>(bossId);
                lab.setText(Lang.get("Army_boss_hurtMsg",
                    STime.ConvertLongDateTime(msg.time).ToString("HH:mm:ss"),
                    msg.playerName, rolecfg.name, msg.damage.ToString()));
            }
        }
        else
        {
            sv.contentPivot = UIWidget.Pivot.Bottom;
            // The label is added before the null check, so with an empty log it keeps labPre's own
            // text.
            FUILabel lab = NGUITools.AddChild(table.gameObject, labPre.gameObject).GetComponent<FUILabel>();
            lab.gameObject.SetActive(true);
            ArmyBossDamageMsg msg = ArmyBossModel.inst.GetLastBossHurtMessage();
            if (msg != null)
            {
                string bossId = ArmyBossModel.inst.bossIdDic[msg.bossIndex];

                RoleConfig rolecfg = GameConfig.get<RoleConfig>(bossId);
                lab.setText(Lang.get("Army_boss_hurtMsg",
                   STime.ConvertLongDateTime(msg.time).ToString("HH:mm:ss"),
                   msg.playerName, rolecfg.name, msg.damage.ToString()));
            }
        }
        table.Reposition();
        sv.ResetPosition();
        sv.enabled = isBig;
    }
}
