/*
 * Shows a selected map position with go and share buttons and the player's air ticket count.
 * SetPos stores the coordinates. Go fetches team HP info and opens CrystalTeamInfoView there.
 * Share requests chat info and posts the position into CrystalChatView before closing. Start sets
 * the model's OpenChildView flag and subscribes to ticket changes, and OnDestroy undoes both.
 */
using UnityEngine;

public class CrystalFlyView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_GoBtn;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_ShareBtn;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/cost/")]
    public FUILabel UI_rem;

    [ViewComponentBind(ParentPath = "Content")]
    public FUILabel UI_Pos;

    /// <summary>
    /// Set by SetPos; both stay zero until it is called.
    /// </summary>
    private int posx;
    private int posy;

    protected override void Start()
    {
        base.Start();
        AddLisenter();
        UI_rem.setText(CrystalBattleModel.Inst.myAirTickets.ToString());
        CrystalBattleModel.Inst.OpenChildView = true;
    }

    private void AddLisenter()
    {
        UI_Close.OnClickCallback = (obj) =>
        {
            Close();
        };

        UI_GoBtn.OnClickCallback = GoPos;

        UI_ShareBtn.OnClickCallback = SharePos;

        GlobalEvent.add(eEventName.CrystalTickesChange,  ChangeTickes);
    }

    public void SetPos(int x , int y)
    {
        posx = x;
        posy = y;

        UI_Pos.text = "(" + x + "," + y+")";
    }


    /// <summary>
    /// Casts RootView to CrystalBattleView and, after the chat info request returns, shares the
    /// stored coordinates and closes this view.
    /// </summary>
    private void SharePos(GameObject arg0)
    {
        string mConetxt = Lang.get("Crystal_Battle_TeamInfo_Tips5", posx, posy);
        GameNetBase.getNet<CrystalBattleNet>().GetChatInfo((int)CrystalBattleModel.Inst.m_CurrentChatType,() =>
        {
            CrystalBattleView rootView = RootView as CrystalBattleView;
            rootView.ChildView<CrystalChatView>(chat =>
            {
                chat.SharePosition(posx,posy);
              
            });

            Close();
        });
    }

    /// <summary>
    /// Does nothing unless hosted by CrystalBattleView; the team info view opens only after
    /// GetTeamHpInfo answers.
    /// </summary>
    private void GoPos(GameObject arg0)
    {
        if (RootView is CrystalBattleView)
        {
            CrystalBattleView battle = RootView as CrystalBattleView;
            GameNetBase.getNet<CrystalBattleNet>().GetTeamHpInfo(() =>
            {
                battle.ChildView<CrystalTeamInfoView>(teamInfo => teamInfo.InitView(posx, posy,true));
            });
        }
    }

    void ChangeTickes(object[] args)
    {
        UI_rem.setText(CrystalBattleModel.Inst.myAirTickets.ToString());
    }



    protected override void OnDestroy()
    {

        // Removes the ticket handler added in AddLisenter and clears the child-view flag set in
        // Start.
        GlobalEvent.remove(eEventName.CrystalTickesChange, ChangeTickes);
        CrystalBattleModel.Inst.OpenChildView = false;
        base.OnDestroy();
    }
}
