/*
 * A cell on the main screen that shows one activity's name and role art. Clicking the cell hands
 * its activity to the lottery model, opens the lottery view and closes the main screen. initWidget
 * relies on Awake having found the label and the texture.
 */
using System;
using UnityEngine;

//英灵寻访cell
public class SoulBoxLotteryMainPrefab : BaseViewWidgets {

    private Transform mTrans;

    private FUITexture[] RoleTexture;
    private FUILabel RoleNameLabel;

    private ActivityData m_data;

    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;
        RoleNameLabel = mTrans.Find("TopPanel/RoleNameLabel").GetComponent<FUILabel>();

        // The array is sized for a single texture, RoleTexture0.
        RoleTexture = new FUITexture[1];

        for (int i = 0; i < 1; ++i)
        {
            RoleTexture[i] = mTrans.Find("ClipPanel/RoleTexture" + i).GetComponent<FUITexture>();
        }

        UIEventListener.Get(gameObject).onClick = ButClicked;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void initWidget(ActivityData ad, string bgP) {
        m_data = ad;
        RoleNameLabel.text = m_data.name;

        // The first ';'-separated part of tipIcon is the key for the role card config.
        string[] s = ad.tipIcon.Split(';');
        string t = s[0];

        BagRoleCardConfig cc = GameConfig.@get<BagRoleCardConfig>(t);
        if (cc != null)
        {
           string p = RoleSkinModel.inst.GetBagCardPath(cc.sid, cc.bigIcon);
           // Finish runs only in the load callback, after the texture is sized to 230 by 767. If
           // no config is found, nothing is loaded.
           RoleTexture[0].load(p, () =>
           {
               RoleTexture[0].MakePixelPerfect();
               RoleTexture[0].width = 230;
               RoleTexture[0].height = 767;
               Finish();
           }, true);
        }
    }

    private void ButClicked(GameObject obj)
    {
        // Setting actData also fills the model's soulBoxData from the activity's payload.
        SoulBoxLotteryModel.inst.actData = m_data;

        SyncUiEvent askEvt = new SyncUiEvent();
        // Both dispatches share one SyncUiEvent, and TryFinish runs only after both.
        GlobalEvent.dispatch(eEventName.SoulBoxLotteryShow, askEvt);

        GlobalEvent.dispatch(eEventName.SoulBoxLotteryMainClose, askEvt);

        askEvt.TryFinish();
    }
}
