/*
 * Warning popup opened when ocean fishing starts. Start fills the title, button and description
 * text and wires up the confirm button. Confirming leaves the battle scene and returns either to
 * the main UI with a tip or to the ocean columns view, depending on IsInOpen, just as the result
 * screen's next button does.
 */
using UnityEngine;
/// <summary>
/// date: 2016/11/8
/// desc: 开启海钓后打开,用于提示开启海钓后，武将会上场战斗，玩家在海钓活动过程中无法切换武将.
/// </summary>
public class OceanWarningTipsView : BaseViewWidgets
{
    Transform mContent;
    FUILabel mTittle;
    FUILabel mDesc;
    FUILabel mBtnLabel;
    FUIButton mSureBtn;
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
       mTittle = mContent.Find("tittle").GetComponent<FUILabel>();
        mDesc = mContent.Find("desc").GetComponent<FUILabel>();
        mBtnLabel = mContent.Find("sureBtn/label").GetComponent<FUILabel>();
        mSureBtn = mContent.Find("sureBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        mSureBtn.OnClickCallback = OnSureClick;

        // Runs in Start so the labels found in Awake exist. The description text comes from the
        // model's config, not from a language key.
        InitData();
    }


    void InitData()
    {

        mTittle.setText(Lang.get("Ocean_warningTittle"));
        mBtnLabel.setText( Lang.get("ShakaEpiphanySure"));

        mDesc.setText(OceanColumnsModel.inst.OceanCon.warningTips);
    }


    void OnSureClick(GameObject go)
    {

        //进入战场失败，子节点没清空问题
        BattleSceneManager.inst.ClearBattleLogInfo();
        // The scene is exited before the UI events below, so the views they open appear after the
        // battle has been torn down.
        BattleSceneManager.inst.ExitScene(false);

        //回到主界面
        if (!OceanColumnsModel.inst.IsInOpen)
        {
            //回到主界面
            SyncUiEvent evt = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.MainUIShow, evt);
            GlobalEvent.dispatch(eEventName.OceanColumnsFightViewClose, evt);

            //自动退出
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips7"));
            evt.TryFinish();
        }
        else
        {
            SyncUiEvent evt = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.OceanColumnsViewShow, evt);
            GlobalEvent.dispatch(eEventName.OceanColumnsFightViewClose, evt);
            evt.TryFinish();
        }

    }
}
