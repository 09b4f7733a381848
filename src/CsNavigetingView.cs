/*
 * Confirmation dialog for walking the current team to a map coordinate, showing the target and the
 * walk cost; the buttons get their handlers only in ShowNavigateView.
 */
using UnityEngine;

public class CsNavigetingView : BaseViewWidgets
{  
    [ViewComponentBind(ParentPath="Content/")] 
    public FUIButton UI_NCancel;
    
    [ViewComponentBind(ParentPath="Content/")] 
    public FUIButton UI_NSure;
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Confirm hands off to the battle view's OnClickNSure and then closes.
    /// </summary>
    void OnClickNSure( GameObject arg0)
    {
        var view = RootView as CrystalBattleView;
        view.OnClickNSure();
        Close();
    }
    
    void OnClickNCancel(GameObject arg0)
    {
        CrystalBattleModel.Inst.aStartMoving = false;
        Close();
    }

    public void ShowNavigateView(int x, int y,int walkValue)
    {
        transform.Find("Content/NLabel1").GetComponent<FUILabel>().text =
            Lang.get("Crystal_Battle_NavigateSure", x, y);
                            
        // The current team is read at index currentMyTeamId minus one, so team id 1 is MyTeam[0].
        var tk = CrystalBattleModel.Inst.currentMyTeamId - 1;
        var myTeam = CrystalBattleModel.Inst.MyTeam[tk];
        // The cost check is inclusive: walkValue 5 against a cost of 5 allows the move; with 4,
        // the cancel button is hidden and Sure, moved to x 0, only cancels.
        if(myTeam.walkValue >= walkValue)  
        {
            UI_NCancel.OnClickCallback = OnClickNCancel; 
            UI_NSure.OnClickCallback = OnClickNSure;
            transform.Find("Content/NLabel3").GetComponent<FUILabel>().text =
                Lang.get("Crystal_Battle_NavigateSure2",walkValue);     
        }
        else
        {
            UI_NCancel.gameObject.SetActive(false);
            UI_NSure.OnClickCallback = OnClickNCancel; 
            Vector3 pos = UI_NSure.transform.localPosition;
            UI_NSure.transform.localPosition = new Vector3(0,pos.y,0);
                transform.Find("Content/NLabel3").GetComponent<FUILabel>().text =
                Lang.get("Crystal_Battle_NavigateSure3",walkValue); 
        }
    }
}
