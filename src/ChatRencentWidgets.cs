/*
 * Looks up the labels, grid and scroll view of the private-chat panel when it wakes. It can switch
 * the panel into a "no person chosen" state, where the recipient label asks the player to pick
 * someone, a stop overlay says messages can't be sent, and a "no person" notice appears under the
 * list.
 */
using UnityEngine;

public class ChatRencentWidgets : BaseViewWidgets
{
    #region 组件
    
    public FUILabel Label_toPerson;

    public GameObject Chat_person;

    public UIGrid Grid;
    public UIScrollView ScrollView;

    public GameObject Obj_stop;
    public FUILabel Label_stop;
    public FUILabel Label_noPerson;

    #endregion

    protected override void Awake()
    {
        base.Awake();
        Label_toPerson = Utils.FindObj<FUILabel>(transform, "Center/To/ToOther");
        Chat_person = Utils.FindObj<Transform>(transform, "Down/Chat/person").gameObject;
        Grid = Utils.FindObj<UIGrid>(transform, "Down/Content/Grid");
        ScrollView = Utils.FindObj<UIScrollView>(transform, "Down/Content");
        Obj_stop = Utils.FindObj<Transform>(transform, "Center/Stop").gameObject;
        Label_stop = Utils.FindObj<FUILabel>(transform, "Center/Stop/Label");
        Label_noPerson = Utils.FindObj<FUILabel>(transform, "Down/NoPerson");
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void InitChatRencent()
    {
        
    }

    void InitPrivateInfo(ChatData person)
    {
       
    }

    /// <summary>
    /// Puts the panel in the no-recipient state first, then shows the empty-list notice.
    /// </summary>
    void InitPrivateInfo()
    {
        SetNoPerson();
        Label_noPerson.text = Lang.get("noPerson");
        Label_noPerson.gameObject.SetActive(true);
    }
    
    void SetNoPerson()
    {
        Label_toPerson.text = Lang.get("choosePerson");
        Obj_stop.SetActive(true);
        Label_stop.text = Lang.get("cantSendMsg");
    }
}
