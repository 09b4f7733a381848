/*
 * Confirmation dialog for withdrawing the defending team from the current production point. OK
 * sends a change-array request for that point and hides the dialog at once. The reply callback
 * grants hero experience under a level cap, frees the point's heroes, marks the point idle with
 * the server's cooldowns, and redraws the related Sharasojyu views. Cancel only dispatches the
 * close event.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveBackWorningView : BaseView
{

    public FUIButton m_ok;
    public FUIButton m_cancel;
    public GameObject m_mask;

    private FUILabel m_tips;

    private Transform m_Transform;

    private void Awake()
    {
        base.Awake();
        m_Transform = transform;

        m_ok = m_Transform.Find("ok").GetComponent<FUIButton>();
        m_cancel = m_Transform.Find("cancel").GetComponent<FUIButton>();
        m_tips = m_Transform.Find("content").GetComponent<FUILabel>();
        m_mask = m_Transform.Find("Mask").gameObject;
    }

    private void Start() {
        m_tips.text = Lang.get("Sharasojyu_MoveBackTip");
        m_ok.OnClickCallback = _go =>
        {
            CallBack<SharasojyuModel.ProductionPointInfoFromServer, List<AwardData>> callback = (_data,awards) =>
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_MoveBackWorningClose);
                // Point indexes start at 0 while config IDs start at 1, so index 0 reads config
                // "1".
                int index = SharasojyuModel.s_instance.m_currentPointIndex;
                var config = Config.get<SharasojyuConfig>((index + 1).ToString());

                for (int i = 0; i < awards.Count; i++)
                {
                    if (awards[i].m_heroExpInfo != null)
                    {
                        var role = BagModel.inst.GetRoleDataBySid(awards[i].m_heroExpInfo.id);
                        if (role != null)
                        {
                            // Experience is added only to heroes more than LvLimit below the
                            // player's level; for example, with player level 40 and LvLimit 5,
                            // only heroes below level 35 gain it.
                            if (role.Lv < UserInfoModel.inst.Lv - config.LvLimit)
                            {
                                long Exp = role.Exp + awards[i].m_heroExpInfo.exp;
                                int LvAfterAddExp = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), Exp);
                                LvAfterAddExp = System.Math.Min(LvAfterAddExp, UserInfoModel.inst.Lv);

                                if (LvAfterAddExp > role.Lv)
                                {
                                }
                                role.Exp += awards[i].m_heroExpInfo.exp;
                            }
                        }
                    }
                }

                // The withdrawn heroes are removed from the selected-hero dictionary so they can
                // be chosen again, and the point's hero list is then emptied.
                List<RoleData> list = SharasojyuModel.s_instance.m_choosenHeroesList[index];
                for (int j = 0; j < list.Count; j++)
                {
                    SharasojyuModel.s_instance.m_selectedHeroInfoDic.Remove(list[j].Sid);
                }

                SharasojyuModel.s_instance.m_choosenHeroesList[index].Clear();
                // Withdrawing returns one defend count and leaves the point idle, with cooldown
                // times taken from the server reply.
                SharasojyuModel.s_instance.m_remainDefendCount++;
                var info = SharasojyuModel.s_instance.m_ProductionPointInfoList[index];
                info.m_ProductionState = SharasojyuModel.ProductionState.Idle;
                info.m_cdChangeTeamTime = _data.m_cdChangeTeamTime;
                info.m_cdLeftTimeToGain = _data.m_cdLeftTimeToGain;
                info.m_canGet = 1;
                SharasojyuModel.s_instance.m_ProductionPointInfoList[index].m_canGet = 1;
                //刷新生产点的界面
                Facade.getModuleView<SharasojyuController,SharasojyuView>().m_productionItemArray[index].GetComponent<ProductionItem>().OnRefresh(info,index,info.m_sid);

                //刷新布阵界面
                Facade.getModuleView<SharasojyuController,SharasojyuView>().m_CheckBattleArrayPanelView.OnEnsureMoveBack();

                Facade.getModuleView<SharasojyuController,SharasojyuView>().m_CheckBattleArrayPanelView.OnRefresh();
                Facade.getModuleView<SharasojyuController,SharasojyuView>().ShowGarrison();
                SelectRolePanelView roleView = Facade.getModuleView<SharasojyuController,SharasojyuView>().m_SelectRolePanelView;
                // Closes the role chooser widget when the selection panel and its chooser exist.
                if (roleView)
                {
                    if (roleView.m_chooseRole)
                    {
                        roleView.m_chooseRole.CloseWiget(true);
                    }
                }
            };
            // The argument 2 and the empty string are passed through to the change-array request
            // for the current point's SID. The dialog hides without waiting for the reply.
            GlobalEvent.dispatch(eEventName.Sharasojyu_ChangeArray, SharasojyuModel.s_instance.m_currentPointSID, 2, "", callback);
            gameObject.SetActive(false);
        };
        m_cancel.OnClickCallback = _go => {
            GlobalEvent.dispatch(eEventName.Sharasojyu_MoveBackWorningClose);
        };
    }

    /// <summary>
    /// Each time the dialog is enabled it plays its show tween.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();

        tweenShow();
    }

    /// <summary>
    /// Plays the close tween and deactivates the dialog when it ends.
    /// </summary>
    public void OnClose() {
        CallBack a;
        a = () => {
            gameObject.SetActive(false);
        };

        tweenClose(a);
    }
}
